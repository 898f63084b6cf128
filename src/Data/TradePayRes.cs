using Newtonsoft.Json;

namespace ValdeLor.Data
{
    /// <summary>
    /// Gateway reply to a sale. Amounts are strings and are converted with StringToMoney when
    /// mapped.
    /// </summary>
    public class TradePayRes
    {
        /// <summary>
        /// 支付订单号
        /// </summary>
        public string trade_no;

        /// <summary>
        /// 商户订单号
        /// </summary>
        public string ext_no;

        /// <summary>
        /// 支付宝/微信的订单号
        /// </summary>
        public string back_trade_no;

        /// <summary>
        /// 容联订单号
        /// </summary>
        public string phone_code;

        /// <summary>
        /// 支付金额
        /// </summary>
        public string total_amount;

        /// <summary>
        /// 币种
        /// </summary>
        public string currency;

        /// <summary>
        /// 支付完成时间
        /// </summary>
        public string pay_time;

        /// <summary>
        /// 买家实付金额
        /// </summary>
        public string buyer_pay_amount;

        /// <summary>
        /// 附加信息
        /// </summary>
        public string attach;

        /// <summary>
        /// 参考号
        /// </summary>
        public string reference_no;

        /// <summary>
        /// 现金支付金额
        /// </summary>
        public string account_amt;

        /// <summary>
        /// 商户贴现金额
        /// </summary>
        public string mdiscount_amt;

        /// <summary>
        /// 会员折扣金额
        /// </summary>
        public string member_discount_amount;

        /// <summary>
        /// 会员附加域
        /// </summary>
        public string member_attach;
    }

}
