// Stand-in for the payment gateway (not to be had here): a small HTTP server on 127.0.0.1 that
// takes the signed form that the trades post, keeps its sales and refunds in memory while it runs,
// and answers signed JSON computed from the request and from what it has recorded.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using System.Web;

namespace PayGateway
{
    public class Gateway
    {
        private class Trade
        {
            public string ext_no, trade_no, back_trade_no, agency, time;
            public decimal amount, left;
            public Trade sale;
        }

        private readonly HttpListener listener = new HttpListener();
        private readonly string secret;
        private readonly Dictionary<string, Trade> sales = new Dictionary<string, Trade>();
        private readonly Dictionary<string, Trade> refunds = new Dictionary<string, Trade>();
        private int tradeCount;

        public Gateway(int port, string secret)
        {
            this.secret = secret;
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        }

        public static void Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.Error.WriteLine("usage: PayGateway <port> <merchant secret>");
                return;
            }
            new Gateway(int.Parse(args[0]), args[1]).Start();
            Console.WriteLine("Payment gateway stand-in on http://127.0.0.1:" + args[0] + "/");
            Thread.Sleep(Timeout.Infinite);
        }

        public void Start()
        {
            listener.Start();
            Task.Run(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context;
                    try
                    {
                        context = listener.GetContext();
                    }
                    catch (Exception)
                    {
                        return;
                    }
                    string body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
                    byte[] reply;
                    try
                    {
                        reply = Encoding.UTF8.GetBytes(Answer(HttpUtility.ParseQueryString(body)));
                    }
                    catch (Exception ex)
                    {
                        context.Response.StatusCode = 500;
                        reply = Encoding.UTF8.GetBytes(ex.Message);
                    }
                    context.Response.ContentType = "application/json; charset=utf-8";
                    context.Response.OutputStream.Write(reply, 0, reply.Length);
                    context.Response.Close();
                }
            });
        }

        public void Stop()
        {
            listener.Close();
        }

        private string Answer(NameValueCollection form)
        {
            SortedDictionary<string, string> request = new SortedDictionary<string, string>();
            foreach (string key in form.AllKeys.Where(k => k != "sign" && k != "sign_type" && k != "sign_format"))
            {
                request[key] = form[key];
            }
            SortedDictionary<string, string> res = new SortedDictionary<string, string>();
            if (!string.Equals(Sign(request), form["sign"], StringComparison.OrdinalIgnoreCase))
            {
                res["code"] = "401";
                res["message"] = "签名错误";
                return JsonSerializer.Serialize(res);
            }
            foreach (string key in new[] { "merchant_id", "terminal_id", "request_id", "term_request_id", "biz_channel", "biz_type", "version" })
            {
                res[key] = form[key];
            }
            res["timestamp"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            res["code"] = "100";
            res["message"] = "success";
            Dictionary<string, string> biz = JsonSerializer.Deserialize<Dictionary<string, string>>(form["biz_content"] ?? "{}");
            string error;
            Trade trade;
            Dictionary<string, string> body;
            lock (sales)
            {
                body = Business(form["biz_type"], biz, out trade, out error);
            }
            if (error != null)
            {
                res["sub_code"] = "400";
                res["sub_message"] = error;
            }
            else
            {
                res["sub_code"] = "100";
                res["biz_content"] = JsonSerializer.Serialize(body);
            }
            res["sign"] = Sign(res);
            if (trade != null)
            {
                res["biz_agency"] = (trade.sale ?? trade).agency;
            }
            return JsonSerializer.Serialize(res);
        }

        private Dictionary<string, string> Business(string bizType, Dictionary<string, string> biz, out Trade trade, out string error)
        {
            error = null;
            trade = null;
            string now = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            if (bizType == "umszj.trade.pay")
            {
                if (sales.ContainsKey(Field(biz, "ext_no")))
                {
                    error = "商户订单号重复";
                    return null;
                }
                decimal amount = decimal.Parse(Field(biz, "total_amount"), CultureInfo.InvariantCulture);
                tradeCount++;
                trade = new Trade
                {
                    ext_no = Field(biz, "ext_no"), amount = amount, left = amount, time = now, agency = Agency(Field(biz, "auth_code")),
                    trade_no = "T" + DateTime.Now.ToString("yyyyMMddHHmmss") + tradeCount.ToString("D4"),
                    back_trade_no = "B" + DateTime.Now.ToString("yyyyMMddHHmmss") + tradeCount.ToString("D4")
                };
                sales[trade.ext_no] = trade;
                return new Dictionary<string, string> { { "trade_no", trade.trade_no }, { "ext_no", trade.ext_no }, { "back_trade_no", trade.back_trade_no },
                    { "total_amount", Yuan(amount) }, { "buyer_pay_amount", Yuan(amount) }, { "currency", "CNY" }, { "pay_time", now } };
            }
            if (bizType == "umszj.trade.query" && Field(biz, "type") == "refund")
            {
                refunds.TryGetValue(Field(biz, "refund_trade_no"), out trade);
            }
            else if (bizType == "umszj.trade.query" || bizType == "umszj.trade.refund")
            {
                if (!sales.TryGetValue(Field(biz, "ext_no"), out trade))
                {
                    trade = sales.Values.FirstOrDefault(s => s.trade_no == Field(biz, "trade_no"));
                }
            }
            else
            {
                error = "不支持的业务类型";
                return null;
            }
            if (trade == null)
            {
                error = "交易不存在";
                return null;
            }
            Trade sale = trade.sale ?? trade;
            if (bizType == "umszj.trade.query")
            {
                return new Dictionary<string, string> { { "ext_no", sale.ext_no }, { "trade_no", sale.trade_no }, { "back_trade_no", sale.back_trade_no },
                    { "trade_status", "TRADE_SUCCESS" }, { "total_amount", Yuan(trade.amount) }, { "currency", "CNY" }, { "pay_time", trade.time } };
            }
            decimal refundAmount = decimal.Parse(Field(biz, "refund_amount"), CultureInfo.InvariantCulture);
            if (refundAmount > sale.left)
            {
                error = "退款金额超过可退金额";
                return null;
            }
            sale.left -= refundAmount;
            trade = new Trade { sale = sale, ext_no = Field(biz, "refund_trade_no"), amount = refundAmount, time = now };
            refunds[trade.ext_no] = trade;
            return new Dictionary<string, string> { { "ext_no", sale.ext_no }, { "trade_no", sale.trade_no }, { "back_trade_no", sale.back_trade_no },
                { "refund_amount", Yuan(refundAmount) }, { "receipt_amount", Yuan(refundAmount) }, { "currency", "CNY" }, { "refund_pay_time", now } };
        }

        private static string Field(Dictionary<string, string> biz, string name)
        {
            string value;
            return biz.TryGetValue(name, out value) && value != null ? value : "";
        }

        private static string Yuan(decimal amount)
        {
            return amount.ToString("0.00", CultureInfo.InvariantCulture);
        }

        // The wallet that issued a payment code, by its leading digits.
        private static string Agency(string authCode)
        {
            int prefix;
            int.TryParse(authCode.Length >= 2 ? authCode.Substring(0, 2) : "", out prefix);
            if (prefix >= 10 && prefix <= 15)
            {
                return "WECHAT";
            }
            if (prefix >= 25 && prefix <= 30)
            {
                return "ALIPAY";
            }
            return prefix == 62 ? "BANK" : "OTHER";
        }

        // MD5 over the sorted non-empty fields, then key= and the secret, in upper case.
        private string Sign(SortedDictionary<string, string> fields)
        {
            StringBuilder text = new StringBuilder();
            foreach (KeyValuePair<string, string> pair in fields.Where(p => !string.IsNullOrEmpty(p.Value)))
            {
                text.Append(pair.Key + "=" + pair.Value + "&");
            }
            text.Append("key=" + secret);
            return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(text.ToString())));
        }
    }
}
