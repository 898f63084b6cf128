using System;
using System.Net;
using System.Net.Sockets;
using CommonService.PubData;
using PayGateway;
using ValdeLor.InnerData;
using Xunit;

namespace ValdeLor.Tests
{
    /// <summary>
    /// The gateway stand-in on a free loopback port for the trade tests.
    /// </summary>
    public class GatewayFixture : IDisposable
    {
        public readonly string Url;
        private readonly Gateway gateway;

        public GatewayFixture()
        {
            // Port 0 makes the operating system pick a free loopback port, and stopping the probe
            // lets HttpListener bind that port.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Url = "http://127.0.0.1:" + port + "/";
            // This secret must equal the APPSECRET that TradeTests inserts, or the gateway's
            // signature check fails.
            gateway = new Gateway(port, "gateway-secret");
            gateway.Start();
        }

        public void Dispose()
        {
            gateway.Stop();
        }
    }

    public class TradeTests : TestDb, IClassFixture<GatewayFixture>
    {
        /// <summary>
        /// The gateway refuses a repeated ext_no and keeps its trades across tests, so each test
        /// instance needs its own sale number.
        /// </summary>
        private readonly string saleNo = "S" + Guid.NewGuid().ToString("N");

        public TradeTests(GatewayFixture gateway)
        {
            AddInterface(gateway.Url, "gateway-secret", "-1", "-1");
        }

        private R_Innner_Resp Trade(string tradeType, string outTradeNo, string totalFee)
        {
            R_Innner_Resp resp;
            // buyerCode starts with 13, and the gateway's prefix rule maps 10 to 15 to WECHAT.
            // outTradeNo_Old carries the sale number so that refunds can name the sale.
            MsgInfo msgInfo = General(new { interfaceId = "1", tradeType, sktno = "01", jlbh = "1", storeId = "1001", orderNo = "ORD1",
                outTradeNo, outTradeNo_Old = saleNo, totalFee, buyerCode = "134567890123456789" }, out resp);
            // Every call through this helper is expected to return no MsgInfo.
            // RefundOfMoreThanIsLeft_IsRefused shows a gateway refusal arriving in resp instead.
            Assert.Null(msgInfo);
            return resp;
        }

        [Fact]
        public void Sale()
        {
            R_Innner_Resp resp = Trade("SALE", saleNo, "1234");
            Assert.Equal(new[] { "1", "1234", "WECHAT" }, new[] { resp.Status, resp.ActTotalFee, resp.ChannelType });
            Assert.Equal(1, Count("select count(*) from POS_O2OPAY where APPTYPE='SALE' and ACTTOTALFEE=1234"));
        }

        [Fact]
        public void SaleQuery()
        {
            string transactionId = Trade("SALE", saleNo, "1234").TransactionId;
            R_Innner_Resp resp = Trade("SALEQUERY", saleNo, null);
            Assert.Equal(new[] { "1", transactionId }, new[] { resp.Status, resp.TransactionId });
        }

        [Fact]
        public void Refund()
        {
            Trade("SALE", saleNo, "1234");
            R_Innner_Resp resp = Trade("REFUND", "R" + saleNo, "1000");
            Assert.Equal(new[] { "1", "1000", saleNo }, new[] { resp.Status, resp.ActTotalFee, resp.OutTradeNo_Old });
            Assert.Equal(1, Count("select count(*) from POS_O2OPAY where APPTYPE='REFUND' and ACTTOTALFEE=1000"));
        }

        [Fact]
        public void RefundQuery()
        {
            Trade("SALE", saleNo, "1234");
            Trade("REFUND", "R" + saleNo, "1000");
            R_Innner_Resp resp = Trade("REFUNDQUERY", "R" + saleNo, null);
            // The refund query is expected to report the refund's own 1000, not the sale's 1234.
            Assert.Equal(new[] { "1", "1000" }, new[] { resp.Status, resp.ActTotalFee });
        }

        [Fact]
        public void RefundOfMoreThanIsLeft_IsRefused()
        {
            Trade("SALE", saleNo, "1234");
            Trade("REFUND", "R1" + saleNo, "1000");
            // 1000 + 235 = 1235 exceeds the 1234 sale, so the amount the gateway has left is short
            // of the second refund. The gateway answers sub code 400, and only the first refund
            // row is written.
            R_Innner_Resp resp = Trade("REFUND", "R2" + saleNo, "235");
            Assert.Equal(new[] { "0", "400" }, new[] { resp.Status, resp.ReturnCode });
            Assert.Equal(1, Count("select count(*) from POS_O2OPAY where APPTYPE='REFUND'"));
        }

        [Fact]
        public void SecretNotShared_GivesGatewayCode()
        {
            // The till now signs with 'other' while the gateway checks with its own secret, so the
            // signatures differ. The gateway's 401 is expected inside an E2002 message.
            Execute("update POS_INTERFACE set APPSECRET='other'", new { });
            R_Innner_Resp resp;
            MsgInfo msgInfo = General(new { interfaceId = "1", tradeType = "SALE", outTradeNo = saleNo, totalFee = "1" }, out resp);
            Assert.StartsWith("E2002:401:", msgInfo.ToString());
        }

        [Fact]
        public void InterfaceLog_TwoRowsUnderOneKey()
        {
            Trade("SALE", saleNo, "1234");
            // One call is expected to log a row flagged -1 before sending and a row flagged 1
            // after, under the same LOGKEY. The self-join therefore yields exactly one pair out of
            // two rows.
            Assert.Equal(1, Count("select count(*) from POS_INTERFACE_LOG a join POS_INTERFACE_LOG b on a.LOGKEY=b.LOGKEY where a.FLAG=-1 and b.FLAG=1"));
            Assert.Equal(2, Count("select count(*) from POS_INTERFACE_LOG"));
        }
    }
}
