/*
 * Builds a key=value&key=value string from parameters that the SortedDictionary already keeps in
 * key order.
 */
using System.Collections.Generic;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ValdeLor.Utils
{
    public class WebUtils
    {
        /// <summary>
        /// 把排序后的参数按“参数=参数值”用“&amp;”拼接成字符串
        /// </summary>
        /// <param name="dicArray"></param>
        /// <returns></returns>
        public static string CreateLinkString(SortedDictionary<string, string> dicArray)
        {
            StringBuilder prestr = new StringBuilder();

            foreach (KeyValuePair<string, string> temp in dicArray)
            {

                // Keys and values are appended as they are, without URL encoding, so {a:1, b:2}
                // gives "a=1&b=2".
                prestr.Append(temp.Key + "=" + temp.Value + "&");
            }
            int nLen = prestr.Length;
            if (nLen > 0)
            {
                // Drops the trailing "&"; an empty dictionary yields an empty string.
                prestr.Remove(nLen - 1, 1);
            }
            return prestr.ToString();
        }
    }
}
