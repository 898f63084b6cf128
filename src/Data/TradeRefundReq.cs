using Newtonsoft.Json;

namespace ValdeLor.Data
{
    /// <summary>
    /// Gateway body for a refund. It names the original sale and carries the new refund number.
    /// </summary>
    public class TradeRefundReq
    {
        /// <summary>
        /// 原商户交易流水号
        /// </summary>
        public string ext_no;

        /// <summary>
        /// 原支付交易流水号
        /// </summary>
        public string trade_no;

        /// <summary>
        /// 容联的订单号（原始订单）
        /// </summary>
        public string phone_code;

        /// <summary>
        /// 退款交易流水号
        /// </summary>
        public string refund_trade_no;

        /// <summary>
        /// 退款金额
        /// </summary>
        public string refund_amount;

        /// <summary>
        /// 币种
        /// </summary>
        public string currency;
    }

}
