/*
 * Inner request that PosProc.General builds by serializing whatever object the caller passes and
 * reading it back through these JsonProperty names. TradeType decides which fields matter.
 * MakeRequest turns the fields into gateway request bodies, GetInterfaceParam uses the till and
 * store to choose interface settings, and SavePaymentDetail copies several of them into the stored
 * payment record.
 */
using Newtonsoft.Json;

namespace ValdeLor.InnerData
{
    public class P_Innner_Request
    {
        /// <summary>
        /// 接口ID
        /// </summary>
        private string interfaceId;
        /// <summary>
        /// Must be non-empty, which General checks. It must also be an integer string, because
        /// GetInterfaceParam parses it with int.Parse.
        /// </summary>
        [JsonProperty(PropertyName = "interfaceId")]
        public string InterfaceId
        {
            get { return interfaceId; }
            set { interfaceId = value; }
        }

        /// <summary>
        /// 交易类型
        /// </summary>
        private string tradeType;
        /// <summary>
        /// Compared with string.Equals, which is ordinal and case-sensitive, so only the exact
        /// CommonData constants such as "SALE" are accepted.
        /// </summary>
        [JsonProperty(PropertyName = "tradeType")]
        public string TradeType
        {
            get { return tradeType; }
            set { tradeType = value; }
        }

        /// <summary>
        /// 收款方终端号
        /// </summary>
        private string sktno;
        /// <summary>
        /// Prefixes term_request_id and is saved as PosId. When non-empty, it limits the interface
        /// lookup to rows whose VAL1 equals this value or -1.
        /// </summary>
        [JsonProperty(PropertyName = "sktno")]
        public string Sktno
        {
            get { return sktno; }
            set { sktno = value; }
        }
        
        /// <summary>
        /// 终端流水号
        /// </summary>
        private string jlbh;
        /// <summary>
        /// Follows Sktno in term_request_id and is saved as ReceiptNo. For example, Sktno "01" and
        /// Jlbh "7" give "017" before the seconds count.
        /// </summary>
        [JsonProperty(PropertyName = "jlbh")]
        public string Jlbh
        {
            get { return jlbh; }
            set { jlbh = value; }
        }

        /// <summary>
        /// 操作员号
        /// </summary>
        private string operator1;
        [JsonProperty(PropertyName = "operator1")]
        public string Operator1
        {
            get { return operator1; }
            set { operator1 = value; }
        }

        /// <summary>
        /// 商户订单号
        /// </summary>
        private string outTradeNo;
        /// <summary>
        /// Its role depends on TradeType: it is the ext_no of a sale, the refund_trade_no of a
        /// refund, and both ext_no and refund_trade_no of a refund query.
        /// </summary>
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
        /// For a refund, this and TransactionId_Old identify the original trade as ext_no and
        /// trade_no, and both are echoed back in a successful response.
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
        /// 通道订单
        /// </summary>
        private string channelTradeNo;
        /// <summary>
        /// Sent as phone_code in both query and refund requests.
        /// </summary>
        [JsonProperty(PropertyName = "channelTradeNo")]
        public string ChannelTradeNo
        {
            get { return channelTradeNo; }
            set { channelTradeNo = value; }
        }

        /// <summary>
        /// 总金额 分
        /// </summary>
        private string totalFee;
        /// <summary>
        /// Integer cents as text. MakeRequest divides by 100 for the gateway, so "1234" becomes
        /// "12.34" and "100" becomes "1".
        /// </summary>
        [JsonProperty(PropertyName = "totalFee")]
        public string TotalFee
        {
            get { return totalFee; }
            set { totalFee = value; }
        }

        /// <summary>
        /// 付款码
        /// </summary>
        private string buyerCode;
        /// <summary>
        /// Sent as the sale's auth_code and stored as the payment record's BuyerCode.
        /// </summary>
        [JsonProperty(PropertyName = "buyerCode")]
        public string BuyerCode
        {
            get { return buyerCode; }
            set { buyerCode = value; }
        }

        /// <summary>
        /// 附加数据
        /// </summary>
        private string attach;
        [JsonProperty(PropertyName = "attach")]
        public string Attach
        {
            get { return attach; }
            set { attach = value; }
        }

        /// <summary>
        /// 门店编号
        /// </summary>
        private string storeId;
        /// <summary>
        /// When non-empty, the interface lookup accepts either this store's row or the row whose
        /// store number is -1.
        /// </summary>
        [JsonProperty(PropertyName = "storeId")]
        public string StoreId
        {
            get { return storeId; }
            set { storeId = value; }
        }

        /// <summary>
        /// 退款编号
        /// </summary>
        private string refundNo;
        /// <summary>
        /// When set, the saved payment record uses TransactionId as refundId.
        /// </summary>
        [JsonProperty(PropertyName = "refundNo")]
        public string RefundNo
        {
            get { return refundNo; }
            set { refundNo = value; }
        }

        /// <summary>
        /// 收款方式
        /// </summary>
        private string skfs;
        [JsonProperty(PropertyName = "skfs")]
        public string Skfs
        {
            get { return skfs; }
            set { skfs = value; }
        }

        /// <summary>
        /// When empty, SavePaymentDetail fills it with the numeric value of SkfsType.ST_ZSZF.
        /// </summary>
        private string skfsType;
        [JsonProperty(PropertyName = "skfsType")]
        public string SkfsType
        {
            get { return skfsType; }
            set { skfsType = value; }
        }

        /// <summary>
        /// 订单编号：32流水线交易流水号
        /// </summary>
        private string orderNo;
        /// <summary>
        /// Stored as the payment record's Orderno, and written to the log when saving fails.
        /// </summary>
        [JsonProperty(PropertyName = "orderNo")]
        public string OrderNo
        {
            get { return orderNo; }
            set { orderNo = value; }
        }
    }
}
