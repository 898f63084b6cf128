// Stand-in for the maker's shared library CommonService (not to be had): the message and payment
// types that the project's code uses.
namespace CommonService.PubData
{
    /// <summary>
    /// An error code and its text.
    /// </summary>
    public class MsgInfo
    {
        public string Code { get; set; }
        public string Msg { get; set; }

        public override string ToString()
        {
            return Code + ":" + Msg;
        }
    }

    public class ErrorMsg
    {
        /// <summary>
        /// 入参错误
        /// </summary>
        public static MsgInfo E2001(string msg)
        {
            return new MsgInfo { Code = "E2001", Msg = msg };
        }

        /// <summary>
        /// 接口参数或调用错误
        /// </summary>
        public static MsgInfo E2002(string msg)
        {
            return new MsgInfo { Code = "E2002", Msg = msg };
        }
    }

    /// <summary>
    /// 收款方式类型
    /// </summary>
    public enum SkfsType
    {
        ST_ZSZF
    }

    /// <summary>
    /// The till side of a payment record.
    /// </summary>
    public class P_PosO2OPay
    {
        public string Orderno { get; set; }
        public string PayCode { get; set; }
        public string PayType { get; set; }
        public string PosId { get; set; }
        public string ReceiptNo { get; set; }
        public string AppType { get; set; }
        public string BuyerCode { get; set; }
        public string Guid { get; set; }
    }

    /// <summary>
    /// The gateway side of a payment record. Amounts are in fen.
    /// </summary>
    public class R_PosO2OPay
    {
        public int actTotalFee { get; set; }
        public string transactionId { get; set; }
        public int couponFee { get; set; }
        public int couponFee_Shop { get; set; }
        public string outTradeNo { get; set; }
        public string outRefundNo { get; set; }
        public string refundId { get; set; }
    }
}
