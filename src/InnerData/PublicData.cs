/*
 * Enumerations for payment channels and trade outcomes; each channel's Description attribute holds
 * its text code.
 */
using ValdeLor.Data;

namespace ValdeLor.InnerData
{
    public enum ChannelType
    {
        /// <summary>
        /// Each Description string gives the text form of its channel, read through the Description
        /// attribute.
        /// </summary>
        [System.ComponentModel.Description("WECHAT")]
        CT_WX = 1,
        [System.ComponentModel.Description("ALIPAY")]
        CT_ZFB = 2,
        [System.ComponentModel.Description("YLEWM")]
        CT_YLEWM = 3,
        [System.ComponentModel.Description("BANK")]
        CT_BANK = 4,
        [System.ComponentModel.Description("OTHER")]
        CT_OTHERS = 5,
    }

    /// <summary>
    /// TS_NEEDQUERY sits apart from failure because the outcome has to be confirmed by a later
    /// query.
    /// </summary>
    public enum TradeStatus
    {
        /// <summary>
        /// 失败
        /// </summary>
        TS_FAILED = 0,
        /// <summary>
        /// 成功
        /// </summary>
        TS_SUCCESS = 1,
        /// <summary>
        /// 需要查询
        /// </summary>
        TS_NEEDQUERY = 2,
        /// <summary>
        /// 未知
        /// </summary>
        TS_UNKNOWN = 3,
    }
}
