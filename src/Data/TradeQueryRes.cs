using Newtonsoft.Json;

namespace ValdeLor.Data
{
    /// <summary>
    /// 交易查询返回
    /// </summary>
    public class TradeQueryRes
    {
        /// <summary>
        /// 商户交易流水号
        /// </summary>
        public string ext_no;

        /// <summary>
        /// 支付交易流水号
        /// </summary>
        public string trade_no;
        
        /// <summary>
        /// 支付宝/微信的交易流水号
        /// </summary>
        public string back_trade_no;

        /// <summary>
        /// 商户付款码
        /// </summary>
        public string phone_code;

        /// <summary>
        /// 交易状态 TRADE_SUCCESS支付成功，TS_NEEDQUERY需要查询 TRADE_FAILED失败
        /// </summary>
        public string trade_status;

        /// <summary>
        /// 交易金额
        /// </summary>
        public string total_amount;

        /// <summary>
        /// 币种
        /// </summary>
        public string currency;

        /// <summary>
        /// 支付时间
        /// </summary>
        public string pay_time;

        /// <summary>
        /// 支付宝用户号
        /// </summary>
        public string buyer_id;

        /// <summary>
        /// 支付账号
        /// </summary>
        public string buyer_logon_id;

    }
}
