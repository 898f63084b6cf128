/*
 * Reads a payment interface's settings from the POS_INTERFACE table and stores finished payment
 * results through CommonProc.SavePayment_o2o. GetInterfaceParam builds its SQL filter from
 * whichever of till number and store number the request carries, then copies the first matching
 * row into an InterfaceParam. The two SavePaymentDetail overloads map either an inner request or
 * loose values, together with an R_Innner_Resp, into the P_PosO2OPay and R_PosO2OPay pair that
 * SavePayment_o2o stores. PosProc.MakeResponse calls the first overload after a successful gateway
 * reply.
 */
using System;
using System.Text;
using System.Data;
using System.Security.Cryptography;
using CommonService.Utils;
using CommonService.Utils.Common;
using CommonService.Utils.Db;
using CommonService;
using CommonService.PubData;
using CommonService.CommonProc;
using ValdeLor.Data;

namespace ValdeLor.DBProc
{
    public class PosDBProc
    {
        /// <summary>
        /// 获取接口参数
        /// </summary>
        /// <param name="reqObj"></param>
        /// <param name="res"></param>
        /// <param name="msg"></param>
        public static bool GetInterfaceParam(ValdeLor.InnerData.P_Innner_Request reqObj, out InterfaceParam res, out string msg)
        {
            msg = string.Empty;
            res = null;

            // InterfaceId is parsed before the try block, so an empty or non-numeric id throws to
            // the caller instead of returning false with a message.
            int nInterfaceId = int.Parse(reqObj.InterfaceId);

            StringBuilder sbSql = new StringBuilder();
            try
            {
                object oKey;
                sbSql.Append("select ID,NAME,APPKEY,APPSECRET,URL,VAL1,VAL2,VAL3,VAL4,VAL5 from POS_INTERFACE WHERE ID=:ID ");
                if (!string.IsNullOrEmpty(reqObj.Sktno))
                {
                    // A VAL1 of -1 marks a row that is valid for every till, so both a
                    // till-specific row and a catch-all row can match.
                    sbSql.Append(" AND (VAL1=:SKTNO OR VAL1=-1)");
                }
                if (!string.IsNullOrEmpty(reqObj.StoreId))
                {
                    // FDBH1 is bound to -1 below, so this matches either the store's own row or
                    // the row shared by all stores.
                    sbSql.Append(" AND (FDBH=:FDBH OR FDBH=:FDBH1) ");
                }

                //没有门店号时取集团接口和默认接口，有门店号时取门店接口和集团接口
                if (!string.IsNullOrEmpty(reqObj.StoreId))
                {
                    oKey = new { ID = reqObj.InterfaceId, SKTNO = reqObj.Sktno, FDBH = reqObj.StoreId, FDBH1 = -1 };
                }
                else
                {
                    oKey = new { ID = reqObj.InterfaceId, SKTNO = reqObj.Sktno };
                }

                DataTable dtData = DbHelper.SelectAll(sbSql.ToString(), oKey);
                // Only the first row is read, and the query has no ORDER BY. When several rows
                // match, such as a store row and its -1 row, the database's return order decides
                // which one is used.
                if (dtData != null && dtData.Rows.Count > 0)
                {
                    res = new InterfaceParam();
                    res.Id = nInterfaceId;
                    res.Name = DbUtils.GetString(dtData.Rows[0]["NAME"]);
                    res.Url = DbUtils.GetString(dtData.Rows[0]["URL"]);
                    res.Appkey = DbUtils.GetString(dtData.Rows[0]["APPKEY"]);
                    res.Appsecret = DbUtils.GetString(dtData.Rows[0]["APPSECRET"]);
                    res.Val1 = DbUtils.GetString(dtData.Rows[0]["VAL1"]);
                    res.Val2 = DbUtils.GetString(dtData.Rows[0]["VAL2"]);
                    res.Val3 = DbUtils.GetString(dtData.Rows[0]["VAL3"]);
                    res.Val4 = DbUtils.GetString(dtData.Rows[0]["VAL4"]);
                    res.Val5 = DbUtils.GetString(dtData.Rows[0]["VAL5"]);
                }
                else
                {
                    msg = "此接口参数未定义";
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                // Exceptions from the query or from the column reads end here: msg carries the
                // text and the method returns false with res still null.
                msg = "查询接口参数异常:" + ex.Message;
                LogHelper.Info(msg + ":" + ex.Message, "");
                return false;
            }
        }
       
        /// <summary>
        /// Stores a payment result for a request handled by PosProc. The amounts in res are read
        /// with int.Parse, so a value that is not an integer throws instead of returning false.
        /// </summary>
        public static bool SavePaymentDetail(ValdeLor.InnerData.P_Innner_Request req, ValdeLor.InnerData.R_Innner_Resp res, out MsgInfo msgInfo)
        {
            msgInfo = null;

            if (string.IsNullOrEmpty(req.SkfsType))
            {
                // An empty SkfsType is replaced on the caller's own request object, so the default
                // is still visible after this call returns.
                req.SkfsType = ((int)SkfsType.ST_ZSZF).ToString();
            }

            P_PosO2OPay pay = new P_PosO2OPay();
            pay.Orderno = req.OrderNo;
            pay.PayCode = req.Skfs;
            pay.PayType = req.SkfsType;
            pay.PosId = req.Sktno;
            pay.ReceiptNo = req.Jlbh;
            pay.AppType = req.TradeType;
            pay.BuyerCode = req.BuyerCode;
            // Format "N" gives 32 hex digits without hyphens, and a new Guid is created on every
            // call, so saving the same result twice produces two different Guid values.
            pay.Guid = Guid.NewGuid().ToString("N");

            R_PosO2OPay payres = new R_PosO2OPay
            {
                actTotalFee = int.Parse(res.ActTotalFee),
                transactionId = res.TransactionId,
                couponFee = 0,
                couponFee_Shop = 0,
                outTradeNo = res.OutTradeNo, 
                outRefundNo = req.RefundNo
            };

            // Coupon amounts are optional here. An empty or null string keeps the 0 set above, so
            // CouponFee "" stays 0 while "150" becomes 150.
            if (!string.IsNullOrEmpty(res.CouponFee))
            {
                payres.couponFee = int.Parse(res.CouponFee);
            }

            if (!string.IsNullOrEmpty(res.CouponFee_Shop))
            {
                payres.couponFee_Shop = int.Parse(res.CouponFee_Shop);
            }

            if (!string.IsNullOrEmpty(req.RefundNo))
            {
                payres.refundId = res.TransactionId;
            }
           
            bool bOk = CommonProc.SavePayment_o2o(pay, payres, ref msgInfo);
            if (!bOk)
            {
                LogHelper.Info("SavePayment_o2o失败：" + req.OrderNo + ":" + msgInfo, "");
                // After a failed save the message is logged and then cleared, so callers get false
                // with a null msgInfo.
                msgInfo = null;
            }
            return bOk;
        }
        /// <summary>
        /// Variant for callers holding the values loosely: PayType is left empty and the channel
        /// type is stored in BuyerCode. Unlike the other overload, every fee field, including both
        /// coupon amounts, must parse as an integer or int.Parse throws.
        /// </summary>
        public static bool SavePaymentDetail(string tradeType, string channelType, string payCode, string sktno, string jlbh, string orderNo, ValdeLor.InnerData.R_Innner_Resp res, out MsgInfo msgInfo)
        {
            msgInfo = null;

            P_PosO2OPay pay = new P_PosO2OPay();
            pay.Orderno = orderNo;
            pay.PayCode = payCode;
            pay.PayType = "";
            pay.PosId = sktno;
            pay.ReceiptNo = jlbh.ToString();
            pay.AppType = tradeType;
            pay.BuyerCode = channelType;
            pay.Guid = Guid.NewGuid().ToString("N");

            R_PosO2OPay payres = new R_PosO2OPay
            {
                actTotalFee = int.Parse(res.ActTotalFee),
                couponFee = int.Parse(res.CouponFee),
                couponFee_Shop = int.Parse(res.CouponFee_Shop),
                transactionId = res.TransactionId,
                outTradeNo = res.OutTradeNo
            };

            bool bOk = CommonProc.SavePayment_o2o(pay, payres, ref msgInfo);
            if (!bOk)
            {
                LogHelper.Info("SavePayment_o2o失败：" + orderNo + ":" + msgInfo, "");
                msgInfo = null;
            }
            return bOk;
        }
    }
}
