using Newtonsoft.Json;

namespace ValdeLor.Data
{
    /// <summary>
    /// Gateway reply to a refund. refund_amount minus receipt_amount gives the coupon part.
    /// </summary>
    public class TradeRefundRes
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
        /// 支付宝/微信的订单号（原始交易）
        /// </summary>
        public string back_trade_no;

        /// <summary>
        /// 退款金额
        /// </summary>
        public string refund_amount;

        /// <summary>
        /// 实退金额
        /// </summary>
        public string receipt_amount;

        /// <summary>
        /// 币种
        /// </summary>
        public string currency;

        /// <summary>
        /// 退款时间(yyyy-MM-dd HH:mm:ss)
        /// </summary>
        public string refund_pay_time;

        /// <summary>
        /// 支付宝用户号
        /// </summary>
        public string buyer_id;

        /// <summary>
        /// 账号
        /// </summary>
        public string buyer_logon_id;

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
