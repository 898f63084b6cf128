using Newtonsoft.Json;

namespace ValdeLor.Data
{
    /// <summary>
    /// Gateway body for both sale and refund queries, with type selecting which.
    /// </summary>
    public class TradeQueryReq
    {
        /// <summary>
        /// common:普通交易 refund:退款交易
        /// </summary>
        public string type;
        
        /// <summary>
        /// 商户交易流水号
        /// </summary>
        public string ext_no;
        
        /// <summary>
        /// 支付交易流水号
        /// </summary>
        public string trade_no;

        /// <summary>
        /// 退款交易流水号（商户必填）
        /// </summary>
        public string refund_trade_no;

        /// <summary>
        /// 商户付款码
        /// </summary>
        public string phone_code;

       
    }
}
