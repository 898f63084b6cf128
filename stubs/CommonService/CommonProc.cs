// Stand-in for the maker's shared library CommonService (not to be had): saving payment records.
using System;
using CommonService.PubData;
using CommonService.Utils.Db;

namespace CommonService.CommonProc
{
    public class CommonProc
    {
        /// <summary>
        /// Inserts one POS_O2OPAY row holding every field of both objects.
        /// </summary>
        public static bool SavePayment_o2o(P_PosO2OPay pay, R_PosO2OPay payres, ref MsgInfo msgInfo)
        {
            try
            {
                DbHelper.Execute("insert into POS_O2OPAY (GUID,ORDERNO,PAYCODE,PAYTYPE,POSID,RECEIPTNO,APPTYPE,BUYERCODE,"
                    + "ACTTOTALFEE,TRANSACTIONID,COUPONFEE,COUPONFEE_SHOP,OUTTRADENO,OUTREFUNDNO,REFUNDID) values (:Guid,:Orderno,"
                    + ":PayCode,:PayType,:PosId,:ReceiptNo,:AppType,:BuyerCode,:actTotalFee,:transactionId,:couponFee,"
                    + ":couponFee_Shop,:outTradeNo,:outRefundNo,:refundId)", pay, payres);
                return true;
            }
            catch (Exception ex)
            {
                msgInfo = ErrorMsg.E2002("保存支付记录失败:" + ex.Message);
                return false;
            }
        }
    }
}
