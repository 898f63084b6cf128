using Newtonsoft.Json;

namespace ValdeLor.Data
{
    /// <summary>
    /// Common gateway header sent with every trade. request_id and term_request_id are built from
    /// the till number, the receipt number and the time. PosProc.MakeRequest sets no merchant_id,
    /// terminal_id or sign; PosBussiness adds them from the settings and the signature.
    /// </summary>
    public class PublicDataReq
    {
        /// <summary>
        /// 联拓富分配的商户编号
        /// </summary>
        public string merchant_id;

        /// <summary>
        /// 联拓富分配的终端号
        /// </summary>
        public string terminal_id;

        /// <summary>
        /// 操作员号
        /// </summary>
        public string operator_id;

        /// <summary>
        /// 备注设备
        /// </summary>
        public string device_id;

        /// <summary>
        /// 请求流水号，一次交易两次请求时，两次请求流水号保持一致
        /// </summary>
        public string request_id;

        /// <summary>
        /// 终端请求序列号
        /// </summary>
        public string term_request_id;

        /// <summary>
        /// 提交时间 格式为yyyy-MM-dd HH:mm:ss
        /// </summary>
        public string timestamp;

        /// <summary>
        /// 业务通道 umszj.channel.mix
        /// </summary>
        public string biz_channel;

        /// <summary>
        /// 业务类型(退款:umszj.trade.refund 退款查询:umszj.trade.query 交易查询:umszj.trade.query 交易冲正:umszj.trade.reverse 交易撤销:umszj.trade.cancel)
        /// </summary>
        public string biz_type;

        /// <summary>
        /// 交易内容固定格式
        /// </summary>
        public string biz_content;

        /// <summary>
        /// 签名
        /// </summary>
        public string sign;

        /// <summary>
        /// 签名算法 MD5
        /// </summary>
        public string sign_type;

        /// <summary>
        /// 密钥格式pem
        /// </summary>
        public string sign_format;

        /// <summary>
        /// 接口版本号 2.0.0
        /// </summary>
        public string version;


    }
}
