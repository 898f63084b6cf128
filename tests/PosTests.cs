/*
 * Each test runs on a fresh SQLite database built by TestDb's constructor. The tests check how the
 * till entry point answers malformed requests, how an interface row is matched to a till and
 * store, how payment rows are written, and two small helpers. The row that AddInterface inserts is
 * the only interface configuration a test sees.
 */
using CommonService.PubData;
using ValdeLor.Data;
using ValdeLor.DBProc;
using ValdeLor.InnerData;
using ValdeLor.Utils;
using System.Collections.Generic;
using Xunit;

namespace ValdeLor.Tests
{
    public class PosTests : TestDb
    {
        [Theory]
        [InlineData("", "SALE", "E2001:接口号错误")]
        [InlineData("1", "", "E2001:交易类型错误")]
        [InlineData("1", "sale", "E2001:不支持此交易类型")]
        [InlineData("2", "SALEQUERY", "E2002:此接口参数未定义")]
        public void General_AnswersTillMistakes(string interfaceId, string tradeType, string expected)
        {
            // The gateway URL points at loopback port 1, so each case expects the request to be
            // refused with a message before any trade goes out. The cases are an empty interface
            // id, an empty trade type, a lower-case trade type, and an interface id with no row.
            AddInterface("http://127.0.0.1:1/", "secret", "-1", "-1");
            R_Innner_Resp resp;
            Assert.Equal(expected, General(new { interfaceId, tradeType, outTradeNo = "S1" }, out resp).ToString());
        }

        /// <summary>
        /// By these cases, "-1" in the row's till or store matches any request value, while a set
        /// value must be equal. Row till "01" serves till "01" but not "02", and row store "1001"
        /// serves "1001" but not "1002".
        /// </summary>
        [Theory]
        [InlineData("01", "-1", "01", "1001", true)]
        [InlineData("-1", "-1", "02", "", true)]
        [InlineData("01", "-1", "02", "1001", false)]
        [InlineData("-1", "1001", "01", "1001", true)]
        [InlineData("-1", "1001", "01", "1002", false)]
        public void GetInterfaceParam_PicksRowsByTillAndStore(string rowTill, string rowStore, string sktno, string storeId, bool found)
        {
            AddInterface("http://127.0.0.1:1/", "secret", rowTill, rowStore);
            InterfaceParam param;
            string msg;
            P_Innner_Request req = new P_Innner_Request { InterfaceId = "1", Sktno = sktno, StoreId = storeId };
            Assert.Equal(found, PosDBProc.GetInterfaceParam(req, out param, out msg));
            // The inserted row has VAL3 'T001', so reading it back proves which row was found. A
            // miss expects param to stay null.
            Assert.Equal(found ? "T001" : null, param?.Val3);
        }

        [Fact]
        public void SavePaymentDetail_WritesRowsInFen()
        {
            MsgInfo msgInfo;
            P_Innner_Request req = new P_Innner_Request { TradeType = "SALE", OrderNo = "ORD1", Sktno = "01", Jlbh = "7" };
            R_Innner_Resp res = new R_Innner_Resp { ActTotalFee = "1234", CouponFee_Shop = "34", TransactionId = "T1", OutTradeNo = "S1" };
            Assert.True(PosDBProc.SavePaymentDetail(req, res, out msgInfo));
            req.OrderNo = "ORD3";
            req.RefundNo = "RF1";
            Assert.True(PosDBProc.SavePaymentDetail(req, res, out msgInfo));
            res.CouponFee = "5";
            Assert.True(PosDBProc.SavePaymentDetail("REFUND", "WECHAT", "05", "01", "8", "ORD2", res, out msgInfo));

            // The fee text "1234" is expected to land as 1234, so response amounts are taken as
            // already in fen. A coupon fee never set is stored as 0. Only a request carrying a
            // refund number fills REFUNDID, and it gets the transaction id T1.
            Assert.Equal(1, Count("select count(*) from POS_O2OPAY where ORDERNO='ORD1' and ACTTOTALFEE=1234 and COUPONFEE=0 and COUPONFEE_SHOP=34 and REFUNDID is null"));
            Assert.Equal(1, Count("select count(*) from POS_O2OPAY where ORDERNO='ORD3' and OUTREFUNDNO='RF1' and REFUNDID='T1'"));
            // The positional overload is expected to put "WECHAT" into BUYERCODE and "8" into
            // RECEIPTNO.
            Assert.Equal(1, Count("select count(*) from POS_O2OPAY where ORDERNO='ORD2' and ACTTOTALFEE=1234 and COUPONFEE=5 and RECEIPTNO='8' and BUYERCODE='WECHAT'"));
        }

        [Fact]
        public void GetChannelType_NamesChannels()
        {
            Assert.Equal("ALIPAY", CommonData.GetChannelType(ChannelType.CT_ZFB));
            Assert.Equal("YLEWM", CommonData.GetChannelType(ChannelType.CT_YLEWM));
        }

        [Fact]
        public void CreateLinkString_JoinsSortedFields()
        {
            Assert.Equal("a=1&b=2", WebUtils.CreateLinkString(new SortedDictionary<string, string> { { "b", "2" }, { "a", "1" } }));
        }
    }
}
