/*
 * Inner response that PosProc.MakeResponse fills from the gateway reply and that SavePaymentDetail
 * reads to store the payment. Status carries a TradeStatus value as integer text. ReturnCode and
 * ReturnMsg report either the failing gateway code or "0" on success. Which amount and id fields
 * are set depends on the trade type.
 */
using Newtonsoft.Json;

namespace ValdeLor.InnerData
{
    public class R_Innner_Resp
    {
        /// <summary>
        /// 通信状态码
        /// </summary>
        private string returnCode;
        /// <summary>
        /// Set to "0" when both code and sub_code are 100; otherwise it holds whichever of those
        /// two gateway codes was not 100.
        /// </summary>
        [JsonProperty(PropertyName = "returnCode")]
        public string ReturnCode
        {
            get { return returnCode; }
            set { returnCode = value; }
        }

        /// <summary>
        /// 通信信息
        /// </summary>
        private string returnMsg;
        [JsonProperty(PropertyName = "returnMsg")]
        public string ReturnMsg
        {
            get { return returnMsg; }
            set { returnMsg = value; }
        }
        
        /// <summary>
        /// 交易状态
        /// </summary>
        private string status;
        /// <summary>
        /// Holds (int)TradeStatus as text. A query maps TRADE_SUCCESS, TS_NEEDQUERY and
        /// TRADE_FAILED to their statuses, and any other status becomes TS_FAILED.
        /// </summary>
        [JsonProperty(PropertyName = "status")]
        public string Status
        {
            get { return status; }
            set { status = value; }
        }

        /// <summary>
        /// 商户订单号
        /// </summary>
        private string outTradeNo;
        [JsonProperty(PropertyName = "outTradeNo")]
        public string OutTradeNo
        {
            get { return outTradeNo; }
            set { outTradeNo = value; }
        }

        /// <summary>
        /// 支付订单号
        /// </summary>
        private string transactionId;
        /// <summary>
        /// For a refund this is copied from the request, not from the gateway. For a sale or a
        /// query it is the gateway's trade_no.
        /// </summary>
        [JsonProperty(PropertyName = "transactionId")]
        public string TransactionId
        {
            get { return transactionId; }
            set { transactionId = value; }
        }

        /// <summary>
        /// 原退款订单商户订单号
        /// </summary>
        private string outTradeNo_Old;
        /// <summary>
        /// On a refund, this and TransactionId_Old become the gateway's ext_no and trade_no for the
        /// original trade, replacing the request values written first.
        /// </summary>
        [JsonProperty(PropertyName = "outTradeNo_Old")]
        public string OutTradeNo_Old
        {
            get { return outTradeNo_Old; }
            set { outTradeNo_Old = value; }
        }

        /// <summary>
        /// 原退款订单支付订单号
        /// </summary>
        private string transactionId_Old;
        [JsonProperty(PropertyName = "transactionId_Old")]
        public string TransactionId_Old
        {
            get { return transactionId_Old; }
            set { transactionId_Old = value; }
        }

        /// <summary>
        /// 订单时间
        /// </summary>
        private string orderTime;
        /// <summary>
        /// Taken from the gateway reply's timestamp, not from a time in the trade body.
        /// </summary>
        [JsonProperty(PropertyName = "orderTime")]
        public string OrderTime
        {
            get { return orderTime; }
            set { orderTime = value; }
        }

        /// <summary>
        /// 完成时间
        /// </summary>
        private string payTime;
        [JsonProperty(PropertyName = "payTime")]
        public string PayTime
        {
            get { return payTime; }
            set { payTime = value; }
        }

        /// <summary>
        /// 商户id
        /// </summary>
        private string merchantId;
        [JsonProperty(PropertyName = "merchantId")]
        public string MerchantId
        {
            get { return merchantId; }
            set { merchantId = value; }
        }

        /// <summary>
        /// 商户名称
        /// </summary>
        private string merchantName;
        [JsonProperty(PropertyName = "merchantName")]
        public string MerchantName
        {
            get { return merchantName; }
            set { merchantName = value; }
        }

        /// <summary>
        /// 总金额
        /// </summary>
        private string actTotalFee;
        /// <summary>
        /// Must be an integer string when saved, because SavePaymentDetail reads it with int.Parse.
        /// </summary>
        [JsonProperty(PropertyName = "actTotalFee")]
        public string ActTotalFee
        {
            get { return actTotalFee; }
            set { actTotalFee = value; }
        }

        /// <summary>
        /// 优惠金额
        /// </summary>
        private string couponFee;
        /// <summary>
        /// Set only for refunds, as refund_amount minus receipt_amount after StringToMoney. When it
        /// is empty, the first SavePaymentDetail overload saves 0.
        /// </summary>
        [JsonProperty(PropertyName = "couponFee")]
        public string CouponFee
        {
            get { return couponFee; }
            set { couponFee = value; }
        }

        /// <summary>
        /// 商户贴息金额
        /// </summary>
        private string couponFee_Shop;
        /// <summary>
        /// Taken from the gateway's mdiscount_amt for sales and refunds; queries leave it unset.
        /// </summary>
        [JsonProperty(PropertyName = "couponFee_Shop")]
        public string CouponFee_Shop
        {
            get { return couponFee_Shop; }
            set { couponFee_Shop = value; }
        }

        /// <summary>
        /// 微信订单号
        /// </summary>
        private string channelTradeNo;
        [JsonProperty(PropertyName = "channelTradeNo")]
        public string ChannelTradeNo
        {
            get { return channelTradeNo; }
            set { channelTradeNo = value; }
        }

        /// <summary>
        /// 付款类型
        /// </summary>
        private string channelType;
        /// <summary>
        /// Copied from the gateway reply's biz_agency on any response whose code is 100.
        /// </summary>
        [JsonProperty(PropertyName = "channelType")]
        public string ChannelType
        {
            get { return channelType; }
            set { channelType = value; }
        }
    }
}
