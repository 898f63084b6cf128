// Stand-in for the maker's shared library CommonService (not to be had): JSON, money, the
// interface log and the HTTP form post.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using CommonService.Utils.Db;

namespace CommonService.Utils.Common
{
    public class JsonHelper
    {
        public static string ToJson(object obj)
        {
            return ToJson(obj, false);
        }

        /// <summary>
        /// With ignoreNull, members that are null are left out.
        /// </summary>
        public static string ToJson(object obj, bool ignoreNull)
        {
            return ToJson(obj, ignoreNull, new string[0]);
        }

        /// <summary>
        /// Members named in ignoreNames are left out as well.
        /// </summary>
        public static string ToJson(object obj, bool ignoreNull, string[] ignoreNames)
        {
            JsonSerializerSettings settings = new JsonSerializerSettings { ContractResolver = new IgnoreResolver(ignoreNames) };
            if (ignoreNull)
            {
                settings.NullValueHandling = NullValueHandling.Ignore;
            }
            return JsonConvert.SerializeObject(obj, settings);
        }

        /// <summary>
        /// Null or empty text gives null.
        /// </summary>
        public static T FromJson<T>(string json)
        {
            if (string.IsNullOrEmpty(json))
            {
                return default(T);
            }
            return JsonConvert.DeserializeObject<T>(json);
        }

        /// <summary>
        /// With nullOnError, text that is not JSON of that shape gives null instead of a throw.
        /// </summary>
        public static T FromJson<T>(string json, bool nullOnError)
        {
            try
            {
                return FromJson<T>(json);
            }
            catch (JsonException)
            {
                if (!nullOnError)
                {
                    throw;
                }
                return default(T);
            }
        }

        private class IgnoreResolver : DefaultContractResolver
        {
            private readonly string[] ignoreNames;

            public IgnoreResolver(string[] ignoreNames)
            {
                this.ignoreNames = ignoreNames;
            }

            protected override IList<JsonProperty> CreateProperties(Type type, MemberSerialization memberSerialization)
            {
                return base.CreateProperties(type, memberSerialization).Where(p => !ignoreNames.Contains(p.PropertyName)).ToList();
            }
        }
    }

    public class CommonUtils
    {
        /// <summary>
        /// Yuan as text to whole fen: "12.34" gives 1234, empty gives 0.
        /// </summary>
        public static int StringToMoney(string yuan)
        {
            if (string.IsNullOrEmpty(yuan))
            {
                return 0;
            }
            return (int)Math.Round(decimal.Parse(yuan, CultureInfo.InvariantCulture) * 100);
        }

        /// <summary>
        /// Writes one POS_INTERFACE_LOG row. flag is -1 before sending and 1 after the reply; key
        /// joins the two rows of one call.
        /// </summary>
        public static void SaveIntetfaceInfo(string storeId, string orderNo, string interfaceId, string name, string reqData
            , string respData, string val1, string val2, int flag, string key)
        {
            DbHelper.Execute("insert into POS_INTERFACE_LOG (STOREID,ORDERNO,INTERFACEID,NAME,REQDATA,RESPDATA,VAL1,VAL2,FLAG,LOGKEY,LOGTIME) "
                + "values (:storeId,:orderNo,:interfaceId,:name,:reqData,:respData,:val1,:val2,:flag,:key,:time)"
                , new { storeId, orderNo, interfaceId, name, reqData, respData, val1, val2, flag, key, time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") });
        }
    }

    public class NetUtils
    {
        private static readonly HttpClient client = new HttpClient();

        /// <summary>
        /// Posts the fields as a url-encoded UTF-8 form. True with the reply body in resp, or
        /// false with the error text in resp.
        /// </summary>
        public static bool PostTransKeyAndValu(string url, IDictionary<string, string> fields, ref string resp)
        {
            try
            {
                HttpResponseMessage reply = client.PostAsync(url, new FormUrlEncodedContent(fields)).GetAwaiter().GetResult();
                resp = reply.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                if (!reply.IsSuccessStatusCode)
                {
                    resp = (int)reply.StatusCode + " " + resp;
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                resp = ex.Message;
                return false;
            }
        }
    }
}
