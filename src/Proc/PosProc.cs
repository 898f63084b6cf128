/*
 * Entry point that turns a caller's request into one gateway call and an inner response. General
 * converts the input to P_Innner_Request, checks InterfaceId and TradeType, and routes to
 * Func_SALE, Func_QUERY or Func_REFUND. Each handler has MakeRequest build the shared header and
 * the trade-specific body, then passes both to PosBussiness. When that call succeeds, MakeResponse
 * translates the gateway reply. MakeResponse also saves successful trades through PosDBProc, so a
 * successful sale, query or refund writes a payment record as a side effect.
 */
using System;
using ValdeLor.Data;
using CommonService.PubData;
using CommonService.CommonProc;
using CommonService.Utils.Common;
using ValdeLor.Bussiness;
using ValdeLor.InnerData;
using ValdeLor.DBProc;


namespace ValdeLor.Proc
{
    public class PosProc
    {
        /// <summary>
        /// 通用
        /// </summary>
        /// <param name="reqObj"></param>
        /// <param name="resObj"></param>
        /// <param name="msgInfo"></param>
        /// <returns></returns>
        public static bool General(object reqObj, out object resObj, out MsgInfo msgInfo)
        {
            resObj = null;
            msgInfo = null;

            P_Innner_Request innerReq = null;
            try
            {
                // Round-trips through JSON, so any input object with matching property names
                // converts. Any serialization or parse exception becomes an E2001 error.
                innerReq = JsonHelper.FromJson<P_Innner_Request>(JsonHelper.ToJson(reqObj));
            }
            catch (Exception)
            {
                msgInfo = ErrorMsg.E2001("入参转化失败");
                return false;
            }

            // Only presence is checked here; the id is not parsed.
            if (string.IsNullOrEmpty(innerReq.InterfaceId))
            {
                msgInfo = ErrorMsg.E2001("接口号错误");
                return false;
            }

            string tradeType = innerReq.TradeType;
            if (string.IsNullOrEmpty(tradeType))
            {
                msgInfo = ErrorMsg.E2001("交易类型错误");
                return false;
            }

            // An ordinal, case-sensitive match against the CommonData constants, so "sale" in
            // lower case falls through to the unsupported branch.
            if (tradeType.Equals(CommonData.TRADETYPE_SALE))
            { 
                return Func_SALE(innerReq, out resObj, out msgInfo);
            }
            else if (tradeType.Equals(CommonData.TRADETYPE_QUERY) || tradeType.Equals(CommonData.TRADETYPE_REFUNDQUERY))
            {
                // Both query kinds share one handler, and MakeRequest and MakeResponse tell them
                // apart by TradeType.
                return Func_QUERY(innerReq, out resObj, out msgInfo);
            }
            else if (tradeType.Equals(CommonData.TRADETYPE_REFUND))
            {
                return Func_REFUND(innerReq, out resObj, out msgInfo);
            }
            else
            {
                msgInfo = ErrorMsg.E2001("不支持此交易类型");
                return false;
            }
        
        }

        /// <summary>
        /// Runs a sale. The result is true exactly when PosBussiness.TradePay reports success. A
        /// gateway code other than 100 still returns true, with the failure carried in the
        /// response's Status and ReturnCode.
        /// </summary>
        public static bool Func_SALE(P_Innner_Request innerReqObj, out object resObj, out MsgInfo msgInfo)
        {
            resObj = null;
            msgInfo = null;

            PublicDataReq req;
            TradePayReq tradeReq;

            object tradeReq_t;
            // The return value of MakeRequest is ignored. The cast below relies on it having built
            // the request type that matches TradeType.
            MakeRequest(innerReqObj, out req, out tradeReq_t, out msgInfo);
            tradeReq = (TradePayReq)tradeReq_t;

            //请求
            PublicDataRes res ; TradePayRes tradeRes;
            bool bOk = PosBussiness.TradePay(innerReqObj, req, tradeReq, out res, out tradeRes, out msgInfo);
            if (bOk)
            {
                R_Innner_Resp _Innner_Resp;
                // The msgInfo from MakeResponse replaces the one from TradePay, and MakeResponse's
                // return value is not checked.
                MakeResponse(innerReqObj, res, tradeRes, out _Innner_Resp, out msgInfo);
                resObj = _Innner_Resp;
            }
            return bOk;
        }

        /// <summary>
        /// Runs a trade query or a refund-status query. As in Func_SALE, the boolean reflects only
        /// PosBussiness.TradeQuery, and the trade state comes back in Status.
        /// </summary>
        public static bool Func_QUERY(P_Innner_Request innerReqObj, out object resObj, out MsgInfo msgInfo)
        {
            resObj = null;
            msgInfo = null;

            PublicDataReq req;
            TradeQueryReq tradeReq;

            object tradeReq_t;
            MakeRequest(innerReqObj, out req, out tradeReq_t, out msgInfo);
            // The cast holds because MakeRequest creates a TradeQueryReq for both SALEQUERY and
            // REFUNDQUERY.
            tradeReq = (TradeQueryReq)tradeReq_t;

            //请求
            PublicDataRes res; TradeQueryRes tradeRes;
            bool bOk = PosBussiness.TradeQuery(innerReqObj, req, tradeReq, out res, out tradeRes, out msgInfo);
            if (bOk)
            {
                R_Innner_Resp _Innner_Resp;
                MakeResponse(innerReqObj, res, tradeRes, out _Innner_Resp, out msgInfo);
                resObj = _Innner_Resp;
            }
            return bOk;
        }

        /// <summary>
        /// Runs a refund. The request's _Old fields identify the original trade, and OutTradeNo is
        /// used as the new refund serial.
        /// </summary>
        public static bool Func_REFUND(P_Innner_Request innerReqObj, out object resObj, out MsgInfo msgInfo)
        {
            resObj = null;
            msgInfo = null;

            PublicDataReq req;
            TradeRefundReq tradeReq;

            object tradeReq_t;
            MakeRequest(innerReqObj, out req, out tradeReq_t, out msgInfo);
            tradeReq = (TradeRefundReq)tradeReq_t;

            //请求
            PublicDataRes res; TradeRefundRes tradeRes;
            bool bOk = PosBussiness.TradeRefund(innerReqObj, req, tradeReq, out res, out tradeRes, out msgInfo);
            if (bOk)
            {
                R_Innner_Resp _Innner_Resp;
                MakeResponse(innerReqObj, res, tradeRes, out _Innner_Resp, out msgInfo);
                resObj = _Innner_Resp;
            }
            return bOk;
        }


        /// <summary>
        /// 构造请求对象
        /// </summary>
        /// <param name="reqObj"></param>
        /// <param name="req"></param>
        /// <param name="tradeReq"></param>
        /// <param name="msgInfo"></param>
        /// <returns></returns>
        private static bool MakeRequest(P_Innner_Request reqObj, out PublicDataReq req, out object tradeReq, out MsgInfo msgInfo)
        {
            req = null;
            tradeReq = null;
            msgInfo = null;

            // Seconds from the Unix epoch to the local clock value of DateTime.Now, which
            // Convert.ToInt64 later rounds to a whole number.
            TimeSpan ts = DateTime.Now - new DateTime(1970, 1, 1, 0, 0, 0, 0);

            #region req
            req = new PublicDataReq();
            // term_request_id joins till number, receipt number and the seconds count as text, so
            // Sktno "01", Jlbh "7" and 1234 seconds give "0171234". request_id then appends the
            // local time as yyyyMMddHHmmss.
            req.term_request_id = reqObj.Sktno + reqObj.Jlbh + Convert.ToInt64(ts.TotalSeconds).ToString();

            req.request_id = req.term_request_id + DateTime.Now.ToString("yyyyMMddHHmmss");
            req.timestamp = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            // Sales and refunds use this mixed channel, while queries override it below with the
            // common channel.
            req.biz_channel = "umszj.channel.mix";
            req.sign_type = "md5";
            req.sign_format = "pem";
            req.version = "2.0.0";

            #endregion req

            #region tradeReq
            if (reqObj.TradeType.Equals(CommonData.TRADETYPE_SALE))
            {
                req.biz_type = "umszj.trade.pay";
                TradePayReq payReq = new TradePayReq();
                tradeReq = payReq;
                payReq.ext_no = reqObj.OutTradeNo;
                payReq.auth_code = reqObj.BuyerCode;
                payReq.currency = "CNY";
                payReq.subject = "线下交易";
                // Converts cents to yuan by double division: "1234" gives "12.34", "5" gives
                // "0.05", and "100" gives "1" because double.ToString drops trailing zeros. An
                // empty or non-numeric TotalFee throws.
                payReq.total_amount = (int.Parse(reqObj.TotalFee)*1.0 / 100).ToString();
            }

            else if (reqObj.TradeType.Equals(CommonData.TRADETYPE_QUERY) || reqObj.TradeType.Equals(CommonData.TRADETYPE_REFUNDQUERY))
            {
                req.biz_channel = "umszj.channel.common";
                req.biz_type = "umszj.trade.query";
                TradeQueryReq queryReq = new TradeQueryReq();
                tradeReq = queryReq;
                queryReq.ext_no = reqObj.OutTradeNo;
                queryReq.trade_no = reqObj.TransactionId;
                // phone_code carries the channel order number. For a refund query, the refund
                // serial set below is OutTradeNo, the same value sent as ext_no.
                queryReq.phone_code = reqObj.ChannelTradeNo;

                if (reqObj.TradeType.Equals(CommonData.TRADETYPE_QUERY))
                {
                    queryReq.type = "common";
                }
                else
                {
                    queryReq.type = "refund";
                    queryReq.refund_trade_no = reqObj.OutTradeNo;
                }
            }

            else if (reqObj.TradeType.Equals(CommonData.TRADETYPE_REFUND))
            {
                req.biz_type = "umszj.trade.refund";
                // The refund rebuilds request_id with the same formula, reading the clock again.
                req.request_id = req.term_request_id + DateTime.Now.ToString("yyyyMMddHHmmss");
                TradeRefundReq refundReq = new TradeRefundReq();
                tradeReq = refundReq;
                // The original trade goes into ext_no and trade_no from the _Old fields, while the
                // request's own OutTradeNo becomes the refund serial.
                refundReq.ext_no = reqObj.OutTradeNo_Old;
                refundReq.trade_no = reqObj.TransactionId_Old;
                refundReq.phone_code = reqObj.ChannelTradeNo;
                refundReq.refund_trade_no = reqObj.OutTradeNo;
                refundReq.currency = "CNY";
                refundReq.refund_amount = (int.Parse(reqObj.TotalFee) * 1.0 / 100).ToString();
            }

            #endregion tradeReq

            // Always returns true. If TradeType matched none of the branches, tradeReq stays null,
            // though General only routes the three supported types here.
            return true;
        }

        /// <summary>
        /// Translates the gateway reply on two levels: code for the call itself and sub_code for
        /// the business result. Every path returns true, and the outcome is carried in Status.
        /// </summary>
        private static bool MakeResponse(P_Innner_Request _Innner_Request, PublicDataRes res, object tradeResObj, out R_Innner_Resp _Innner_Resp, out MsgInfo msgInfo)
        {
            msgInfo = null;
            _Innner_Resp = new R_Innner_Resp();

            // Spaces are stripped before comparing, so " 100" counts as success. A null code
            // throws here, outside any try block.
            if (res.code.Replace(" ", "") != "100")
            {
                _Innner_Resp.Status = ((int)TradeStatus.TS_FAILED).ToString();
                _Innner_Resp.ReturnCode = res.code;
                _Innner_Resp.ReturnMsg = res.message;
            }
            else
            {
                // From here on the reply reached the business layer, so merchant, time, channel
                // and the original ids are filled even if sub_code then reports a failure.
                _Innner_Resp.MerchantId = res.merchant_id;

                _Innner_Resp.OrderTime = res.timestamp;
                _Innner_Resp.ChannelType = res.biz_agency;

                _Innner_Resp.OutTradeNo_Old = _Innner_Request.OutTradeNo_Old;
                _Innner_Resp.TransactionId_Old = _Innner_Request.TransactionId_Old;

                if (res.sub_code.Replace(" ", "") != "100")
                {
                    _Innner_Resp.Status = ((int)TradeStatus.TS_FAILED).ToString();
                    _Innner_Resp.ReturnCode = res.sub_code;
                    _Innner_Resp.ReturnMsg = res.sub_message;

                    // Returning here skips the payment save below.
                    return true;
                }
                else
                {
                    // A success response starts as TS_SUCCESS, and the query branch may overwrite
                    // Status from trade_status.
                    _Innner_Resp.ReturnCode = "0";
                    _Innner_Resp.ReturnMsg = res.message;
                    _Innner_Resp.Status = ((int)TradeStatus.TS_SUCCESS).ToString();

                    string tradeType = _Innner_Request.TradeType;
                    if (tradeType.Equals(CommonData.TRADETYPE_SALE))
                    {
                        TradePayRes tradeRes = (TradePayRes)tradeResObj;

                        _Innner_Resp.PayTime = tradeRes.pay_time;
                        _Innner_Resp.ActTotalFee = CommonUtils.StringToMoney(tradeRes.total_amount).ToString();
                        _Innner_Resp.TransactionId = tradeRes.trade_no;
                        _Innner_Resp.OutTradeNo = tradeRes.ext_no;
                        _Innner_Resp.CouponFee_Shop = CommonUtils.StringToMoney(tradeRes.mdiscount_amt).ToString();
                        _Innner_Resp.ChannelTradeNo = tradeRes.back_trade_no;
                    }

                    else if (tradeType.Equals(CommonData.TRADETYPE_QUERY) || tradeType.Equals(CommonData.TRADETYPE_REFUNDQUERY))
                    {
                        TradeQueryRes tradeRes = (TradeQueryRes)tradeResObj;

                        _Innner_Resp.PayTime = tradeRes.pay_time;
                        _Innner_Resp.ActTotalFee = CommonUtils.StringToMoney(tradeRes.total_amount).ToString();
                        _Innner_Resp.TransactionId = tradeRes.trade_no;
                        _Innner_Resp.OutTradeNo = tradeRes.ext_no;
                        _Innner_Resp.ChannelTradeNo = tradeRes.back_trade_no;
                        // Any trade_status other than the three known values, including null, is
                        // treated as failed.
                        if (tradeRes.trade_status == "TRADE_SUCCESS")
                        {
                            _Innner_Resp.Status = ((int)TradeStatus.TS_SUCCESS).ToString();
                        }
                        else if (tradeRes.trade_status == "TS_NEEDQUERY")
                        {
                            _Innner_Resp.Status = ((int)TradeStatus.TS_NEEDQUERY).ToString();
                        }
                        else if (tradeRes.trade_status == "TRADE_FAILED")
                        {
                            _Innner_Resp.Status = ((int)TradeStatus.TS_FAILED).ToString();
                        }
                        else
                        {
                            _Innner_Resp.Status = ((int)TradeStatus.TS_FAILED).ToString();
                        }
                        
                    }
                    else if (tradeType.Equals(CommonData.TRADETYPE_REFUND))
                    {
                        TradeRefundRes tradeRes = (TradeRefundRes)tradeResObj;

                        _Innner_Resp.PayTime = tradeRes.refund_pay_time;
                        _Innner_Resp.ActTotalFee = CommonUtils.StringToMoney(tradeRes.refund_amount).ToString();

                        // The coupon share of a refund is the requested amount minus the amount
                        // actually refunded, both converted by StringToMoney before subtracting.
                        _Innner_Resp.CouponFee = (CommonUtils.StringToMoney(tradeRes.refund_amount)-CommonUtils.StringToMoney(tradeRes.receipt_amount)).ToString();

                        // For a refund, the new ids come from the request and the _Old ids come
                        // from the gateway's record of the original trade, replacing the request
                        // values set above.
                        _Innner_Resp.TransactionId = _Innner_Request.TransactionId;
                        _Innner_Resp.TransactionId_Old = tradeRes.trade_no;
                        _Innner_Resp.OutTradeNo = _Innner_Request.OutTradeNo;
                        _Innner_Resp.OutTradeNo_Old = tradeRes.ext_no;
                        _Innner_Resp.ChannelTradeNo = tradeRes.back_trade_no;
                        _Innner_Resp.CouponFee_Shop = CommonUtils.StringToMoney(tradeRes.mdiscount_amt).ToString();
                    }

                    //保存pay表
                    try
                    {
                        // Runs for every successful trade type, queries included. Its false result
                        // is not checked, and any exception, such as int.Parse failing on a fee
                        // field, is only logged, so the caller still receives the response.
                        PosDBProc.SavePaymentDetail(_Innner_Request, _Innner_Resp, out msgInfo);
                    }
                    catch (Exception ex)
                    {
                        CommonService.LogHelper.Info("写表失败：" + ex.Message, "");
                    }
                    
                }

            }
            //返回商户
            return true;
        }

    }
}
