/*
 * Holds the trade-type strings that PosProc dispatches on, and maps the platform's ChannelType
 * values to uniform channel names.
 */
using CommonService.Utils.Common;
using CommonService.Utils.Db;

namespace ValdeLor.InnerData
{
    public class CommonData
    {
        //收款
        public const string TRADETYPE_SALE = "SALE";
        //查询
        public const string TRADETYPE_QUERY = "SALEQUERY";
        //申请退款
        public const string TRADETYPE_REFUND = "REFUND";
        //退款查询
        public const string TRADETYPE_REFUNDQUERY = "REFUNDQUERY";

        /// <summary>
        /// 平台的银行类型转为统一的类型
        /// </summary>
        /// <param name="channelType"></param>
        /// <returns></returns>
        public static string GetChannelType(ChannelType channelType)
        {
            // Any ChannelType value not listed yields an empty string rather than an exception.
            switch (channelType)
            {
                case ChannelType.CT_BANK:
                    return "BANK";
                case ChannelType.CT_WX:
                    return "WECHAT";
                case ChannelType.CT_ZFB:
                    return "ALIPAY";
                case ChannelType.CT_YLEWM:
                    return "YLEWM";
                case ChannelType.CT_OTHERS:
                    return "OTHER";
                default:
                    return "";
            }
        }

    }
}
