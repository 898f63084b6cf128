/*
 * Sends pay, single-trade query and refund requests to a payment gateway as form posts and turns
 * the JSON replies into typed results. Each public method loads gateway settings through
 * PosDBProc.GetInterfaceParam, stamps the merchant and terminal numbers onto the caller's request
 * envelope and serializes the business payload into biz_content. It then signs the envelope, posts
 * it, checks the reply's signature and parses the reply's biz_content into the typed result.
 * Signing relies on GetKeyAndValue and GetMD5Sign being called before the posted field map is
 * built, so the posted form carries the finished sign. Every failure returns false with msg built
 * by ErrorMsg.E2002.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ValdeLor.DBProc;
using ValdeLor.InnerData;
using CommonService.Utils.Common;
using CommonService.PubData;
using CommonService.Utils.Crypto;

namespace ValdeLor.Bussiness
{
    public class PosBussiness
    {
        #region 扫码支付
        /// <summary>
        /// 扫码支付
        /// </summary>
        /// <param name="reqObj"></param>
        /// <param name="req"></param>
        /// <param name="payReq"></param>
        /// <param name="res"></param>
        /// <param name="payRes"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        public static bool TradePay(P_Innner_Request reqObj, Data.PublicDataReq req, Data.TradePayReq payReq, out Data.PublicDataRes res, out Data.TradePayRes payRes, out MsgInfo msg)
        {
            // All out values start as null so every early return leaves them defined; callers must
            // check the returned bool before reading res or payRes.
            msg = null;
            string strRetMsg = string.Empty;
            res = null;
            payRes = null;

            Data.InterfaceParam interfaceParam = null;
            // Settings are looked up for this reqObj; if the lookup fails, the method stops before
            // req is modified and passes the lookup's message on.
            bool rtn = PosDBProc.GetInterfaceParam(reqObj, out interfaceParam, out strRetMsg);
            if (!rtn)
            {
                msg = ErrorMsg.E2002(strRetMsg);
                return false;
            }
            //商户号
            req.merchant_id = interfaceParam.Val2;
            //终端号
            req.terminal_id = interfaceParam.Val3;
            // biz_content must be filled before signing because it is one of the signed fields;
            // the payload travels as a JSON string nested inside the envelope.
            req.biz_content = JsonHelper.ToJson(payReq, true);

            // Passing true leaves sign, sign_type and sign_format out of the hashed map, because
            // the signature cannot cover itself.
            SortedDictionary<string, string> paramsMap = GetKeyAndValue(req, true);
            string strkey = interfaceParam.Appsecret;
            string strSign = GetMD5Sign(paramsMap, strkey) ;
            // req is changed in place, so after this call the caller's object holds the merchant,
            // terminal, payload and signature.
            req.sign = strSign;
            //序列化
            string[] ignoreProArray = { "interfaceId", "sktno", "tradeType" };
            // This JSON of req, with three properties excluded, is used here only as text in the
            // log entries.
            string strOldReq = JsonHelper.ToJson(req, true, ignoreProArray);
            string strResp = string.Empty;
            string url = interfaceParam.Url;
            // One key per call links the log row written before sending (status -1) to the row
            // written after a reply (status 1).
            string intlogkey = Guid.NewGuid().ToString("N");
            //记录接口日志
            if(interfaceParam.Val4 == "1")
            {
                CommonUtils.SaveIntetfaceInfo(reqObj.StoreId, reqObj.OrderNo, reqObj.InterfaceId
                , "UPAY支付", url + " 加密前数据：" + JsonHelper.ToJson(req) + " 加密后数据：" + strOldReq, "", "", "", -1, intlogkey);
            }
            // The map is rebuilt with false after sign is set, so the posted form carries every
            // signed field plus sign, sign_type and sign_format.
            SortedDictionary<string, string> paramsStrDictionary = GetKeyAndValue(req, false);
            //发送请求
            if (NetUtils.PostTransKeyAndValu(url, paramsStrDictionary, ref strResp))
            {
                //记录接口日志
                if (interfaceParam.Val4 == "1")
                {
                    CommonUtils.SaveIntetfaceInfo(reqObj.StoreId, reqObj.OrderNo, reqObj.InterfaceId
                    , "UPAY支付", url + " 加密前数据：" + JsonHelper.ToJson(req) + " 加密后数据" + strOldReq, strResp, "", "", 1, intlogkey);
                }
                rtn = true;
                // When parsing yields null, the raw reply body becomes the error text in the
                // branch below.
                res = JsonHelper.FromJson<Data.PublicDataRes>(strResp, true);
                // Only a reply whose code equals "100" is handled as success; any other code is
                // reported as "code:message".
                if (res != null && res.code == "100")
                {
                    // The signature is checked before biz_content is parsed. res stays set when
                    // the check fails, so a caller can get a filled envelope together with false.
                    if (!VerifyResponseSign(res, strkey))
                    {
                        msg = ErrorMsg.E2002("签名验证失败");
                        return false;
                    }
                    // biz_content is a JSON string inside the envelope, so it is parsed a second
                    // time into the typed pay result.
                    payRes = JsonHelper.FromJson<Data.TradePayRes>(res.biz_content);
                }
                else
                {
                    //失败
                    if (res == null)
                    {
                        msg = ErrorMsg.E2002(strResp);
                    }
                    else
                    {
                        msg = ErrorMsg.E2002(res.code + ":" + res.message);
                    }
                    return false;
                }
            }
            else
            {
                // A transport failure reports whatever text strResp holds after the post, with a
                // prefix added.
                msg = ErrorMsg.E2002("调用失败:"+ strResp);
                return false;
            }
            // Reaching here means the post, the code check and the signature check all succeeded.
            return rtn;
        }
        #endregion

        #region 单笔交易查询
        /// <summary>
        /// 单笔交易查询
        /// </summary>
        /// <param name="reqObj"></param>
        /// <param name="req"></param>
        /// <param name="queryReq"></param>
        /// <param name="res"></param>
        /// <param name="queryRes"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        public static bool TradeQuery(P_Innner_Request reqObj, Data.PublicDataReq req, Data.TradeQueryReq queryReq, out Data.PublicDataRes res, out Data.TradeQueryRes queryRes, out MsgInfo msg)
        {
            // Runs the same load, sign, post and verify sequence as TradePay. Only the payload,
            // the log label and the result type differ.
            msg = null;
            string strRetMsg = string.Empty;
            res = null;
            queryRes = null;

            Data.InterfaceParam interfaceParam = null;
            bool rtn = PosDBProc.GetInterfaceParam(reqObj, out interfaceParam, out strRetMsg);
            if (!rtn)
            {
                msg = ErrorMsg.E2002(strRetMsg);
                return false;
            }
            //商户号
            req.merchant_id = interfaceParam.Val2;
            //终端号
            req.terminal_id = interfaceParam.Val3;
            // The query payload goes into biz_content before signing so the signature covers it.
            req.biz_content = JsonHelper.ToJson(queryReq, true);

            SortedDictionary<string, string> paramsMap = GetKeyAndValue(req, true);
            string strkey = interfaceParam.Appsecret;
            string strSign = GetMD5Sign(paramsMap, strkey);
            req.sign = strSign;
            //序列化
            string[] ignoreProArray = { "interfaceId", "sktno", "tradeType" };
            string strOldReq = JsonHelper.ToJson(req, true, ignoreProArray);
            string strResp = string.Empty;
            string url = interfaceParam.Url;
            string intlogkey = Guid.NewGuid().ToString("N");
            //记录接口日志
            if (interfaceParam.Val4 == "1")
            {
                CommonUtils.SaveIntetfaceInfo(reqObj.StoreId, reqObj.OrderNo, reqObj.InterfaceId
                , "UPAY查询", url + " 加密前数据：" + JsonHelper.ToJson(req) + " 加密后数据：" + strOldReq, "", "", "", -1, intlogkey);
            }
            SortedDictionary<string, string> paramsStrDictionary = GetKeyAndValue(req, false);
            //发送请求
            if (NetUtils.PostTransKeyAndValu(url, paramsStrDictionary, ref strResp))
            {
                //记录接口日志
                if (interfaceParam.Val4 == "1")
                {
                    CommonUtils.SaveIntetfaceInfo(reqObj.StoreId, reqObj.OrderNo, reqObj.InterfaceId
                    , "UPAY查询", url + " 加密前数据：" + JsonHelper.ToJson(req) + " 加密后数据" + strOldReq, strResp, "", "", 1, intlogkey);
                }
                rtn = true;
                // As in TradePay, the reply is trusted only after code "100" and a matching
                // signature.
                res = JsonHelper.FromJson<Data.PublicDataRes>(strResp, true);
                if (res != null && res.code == "100")
                {
                    if (!VerifyResponseSign(res, strkey))
                    {
                        msg = ErrorMsg.E2002("签名验证失败");
                        return false;
                    }
                    // queryRes is filled only on the success path and stays null on every false
                    // return.
                    queryRes = JsonHelper.FromJson<Data.TradeQueryRes>(res.biz_content);
                }
                else
                {
                    //失败
                    if (res == null)
                    {
                        msg = ErrorMsg.E2002(strResp);
                    }
                    else
                    {
                        msg = ErrorMsg.E2002(res.code + ":" + res.message);
                    }
                    return false;
                }
            }
            else
            {
                msg = ErrorMsg.E2002("调用失败:" + strResp);
                return false;
            }
            return rtn;
        }
        #endregion

        #region 退货
        /// <summary>
        /// 退货
        /// </summary>
        /// <param name="reqObj"></param>
        /// <param name="req"></param>
        /// <param name="refundReq"></param>
        /// <param name="res"></param>
        /// <param name="refundRes"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        public static bool TradeRefund(P_Innner_Request reqObj, Data.PublicDataReq req, Data.TradeRefundReq refundReq
            , out Data.PublicDataRes res, out Data.TradeRefundRes refundRes, out MsgInfo msg)
        {
            // Same sequence as TradePay, carrying a refund payload and producing TradeRefundRes.
            msg = null;
            string strRetMsg = string.Empty;
            res = null;
            refundRes = null;

            Data.InterfaceParam interfaceParam = null;
            bool rtn = PosDBProc.GetInterfaceParam(reqObj, out interfaceParam, out strRetMsg);
            if (!rtn)
            {
                msg = ErrorMsg.E2002(strRetMsg);
                return false;
            }
            //商户号
            req.merchant_id = interfaceParam.Val2;
            //终端号
            req.terminal_id = interfaceParam.Val3;
            // Set before GetKeyAndValue so the refund details are part of the signed string.
            req.biz_content = JsonHelper.ToJson(refundReq, true);

            SortedDictionary<string, string> paramsMap = GetKeyAndValue(req, true);
            string strkey = interfaceParam.Appsecret;
            string strSign = GetMD5Sign(paramsMap, strkey);
            req.sign = strSign;
            //序列化
            string[] ignoreProArray = { "interfaceId", "sktno", "tradeType" };
            string strOldReq = JsonHelper.ToJson(req, true, ignoreProArray);
            string strResp = string.Empty;
            string url = interfaceParam.Url;
            string intlogkey = Guid.NewGuid().ToString("N");
            //记录接口日志
            if (interfaceParam.Val4 == "1")
            {
                CommonUtils.SaveIntetfaceInfo(reqObj.StoreId, reqObj.OrderNo, reqObj.InterfaceId
                , "UPAY退货", url + " 加密前数据：" + JsonHelper.ToJson(req) + " 加密后数据：" + strOldReq, "", "", "", -1, intlogkey);
            }
            SortedDictionary<string, string> paramsStrDictionary = GetKeyAndValue(req, false);
            //发送请求
            if (NetUtils.PostTransKeyAndValu(url, paramsStrDictionary, ref strResp))
            {
                //记录接口日志
                if (interfaceParam.Val4 == "1")
                {
                    CommonUtils.SaveIntetfaceInfo(reqObj.StoreId, reqObj.OrderNo, reqObj.InterfaceId
                    , "UPAY退货", url + " 加密前数据：" + JsonHelper.ToJson(req) + " 加密后数据" + strOldReq, strResp, "", "", 1, intlogkey);
                }
                rtn = true;
                res = JsonHelper.FromJson<Data.PublicDataRes>(strResp, true);
                if (res != null && res.code == "100")
                {
                    // A refund reply is accepted only when its signature matches the one
                    // recomputed from the reply fields with the same secret.
                    if (!VerifyResponseSign(res, strkey))
                    {
                        msg = ErrorMsg.E2002("签名验证失败");
                        return false;
                    }
                    refundRes = JsonHelper.FromJson<Data.TradeRefundRes>(res.biz_content);
                }
                else
                {
                    //失败
                    if (res == null)
                    {
                        msg = ErrorMsg.E2002(strResp);
                    }
                    else
                    {
                        msg = ErrorMsg.E2002(res.code + ":" + res.message);
                    }
                    return false;
                }
            }
            else
            {
                msg = ErrorMsg.E2002("调用失败:" + strResp);
                return false;
            }
            return rtn;
        }
        #endregion

        #region 签名
        /// <summary>
        /// 签名参数对象
        /// </summary>
        /// <param name="req"></param>
        private static SortedDictionary<string, string> GetKeyAndValue(Data.PublicDataReq req, bool sign)
        {
            // Keys are kept in the dictionary's default string order, which fixes the order
            // GetMD5Sign joins them in; for example biz_channel comes before biz_content, which
            // comes before biz_type.
            SortedDictionary<string, string> paramsMap = new SortedDictionary<string, string>();
            paramsMap.Add("merchant_id", req.merchant_id);
            paramsMap.Add("terminal_id", req.terminal_id);
            paramsMap.Add("biz_channel", req.biz_channel);
            paramsMap.Add("biz_type", req.biz_type);
            paramsMap.Add("term_request_id", req.term_request_id);
            paramsMap.Add("request_id", req.request_id);
            paramsMap.Add("timestamp", req.timestamp);
            paramsMap.Add("biz_content", req.biz_content);
            paramsMap.Add("version", req.version);            
            // sign is true when building the map to hash and false when building the map to post;
            // only the post map gets the three signature fields.
            if (!sign)
            {
                paramsMap.Add("sign", req.sign);
                paramsMap.Add("sign_type", req.sign_type);
                paramsMap.Add("sign_format", req.sign_format);
            }
            return paramsMap;
        }

        /// <summary>
        /// 签名参数对象
        /// </summary>
        /// <param name="res"></param>
        /// <returns></returns>
        private static SortedDictionary<string, string> GetKeyAndValueForVerification(Data.PublicDataRes res)
        {
            // The reply is verified over a different field set from the request: the code, message
            // and sub-code fields and the ex-prefixed ids are included, while sign, sign_type,
            // sign_format, operator_id, device_id and biz_agency are not covered.
            SortedDictionary<string, string> paramsMap = new SortedDictionary<string, string>();
            paramsMap.Add("merchant_id", res.merchant_id);
            paramsMap.Add("terminal_id", res.terminal_id);
            paramsMap.Add("biz_channel", res.biz_channel);
            paramsMap.Add("biz_type", res.biz_type);
            paramsMap.Add("term_request_id", res.term_request_id);
            paramsMap.Add("request_id", res.request_id);
            paramsMap.Add("timestamp", res.timestamp);
            paramsMap.Add("biz_content", res.biz_content);
            paramsMap.Add("exmerchant_id", res.exmerchant_id);
            paramsMap.Add("exterminal_id", res.exterminal_id);
            paramsMap.Add("version", res.version);
            paramsMap.Add("code", res.code);
            paramsMap.Add("message", res.message);
            paramsMap.Add("sub_code", res.sub_code);
            paramsMap.Add("sub_message", res.sub_message);
            return paramsMap;
        }

        // 生成MD5签名
        private static string GetMD5Sign(SortedDictionary<string, string> paramsMap, string secret)
        {
            // Builds "k1=v1&k2=v2&...&key=secret" in key order. For example, merchant_id=M1 and
            // version=1.0 with all other values empty gives "merchant_id=M1&version=1.0&key=S".
            StringBuilder temp = new StringBuilder();
            foreach (KeyValuePair<string, string> pair in paramsMap)
            {
                // Null or empty values are left out, key included, so an unset field and an empty
                // field give the same signature.
                if (!string.IsNullOrEmpty(pair.Value))
                {
                    temp.Append(pair.Key + "=" + pair.Value + "&");
                }
            }
            // The secret is always appended last under the name key, even when every other value
            // is empty.
            temp.Append("key=" + secret);
            // The digest is upper-cased before it is returned, so a request carries an upper-case
            // sign.
            return EncryptUtils.GetMD5(temp.ToString(), "UTF-8").ToUpper();
        }

        // 验证返回签名
        private static bool VerifyResponseSign(Data.PublicDataRes res, string secret)
        {
            // A reply without a sign fails at once, without any hashing.
            if (res == null || string.IsNullOrEmpty(res.sign))
            {
                return false;
            }
            string expected = GetMD5Sign(GetKeyAndValueForVerification(res), secret);
            // The comparison ignores case, so a lower-case hex sign from the gateway still matches
            // the upper-cased digest.
            return string.Equals(expected, res.sign, StringComparison.OrdinalIgnoreCase);
        }
        #endregion
    }
}
