/*
 * Holds the data shapes for the gateway exchange. PublicDataRes is the reply envelope, whose
 * public fields use the same snake_case names as the JSON keys. InterfaceParam carries the stored
 * settings that PosBussiness reads before each call.
 */
namespace ValdeLor.Data
{
    /// <summary>
    /// Every field is a string, including code and timestamp, so comparisons such as the success
    /// check on code are plain text matches.
    /// </summary>
    public class PublicDataRes
    {
        public string merchant_id;
        public string terminal_id;
        public string exmerchant_id;
        public string exterminal_id;
        public string operator_id;
        public string device_id;
        public string request_id;
        public string term_request_id;
        public string timestamp;
        public string biz_channel;//android,ios,web
        public string biz_type;
        /// <summary>
        /// Holds a nested JSON string that PosBussiness parses again into the typed result after
        /// the signature check.
        /// </summary>
        public string biz_content;
        public string biz_agency;
        public string version;
        /// <summary>
        /// Compared as text against "100" to decide success; any other value, including null,
        /// counts as failure.
        /// </summary>
        public string code;
        public string message;
        /// <summary>
        /// Checked against an MD5 digest recomputed from the other reply fields; a null or empty
        /// value fails verification.
        /// </summary>
        public string sign;
        public string sign_type;
        public string sign_format;
        public string sub_code;
        public string sub_message;
    }


    /// <summary>
    /// Holds the stored settings for one gateway entry. Url is the post target, Appsecret is the
    /// signing key, Val2 is the merchant number, Val3 is the terminal number and
    /// Val4 set to "1" turns on interface logging.
    /// </summary>
    public class InterfaceParam
    {
        private int id;
        public int Id
        {
            get { return id; }
            set { id = value; }
        }
        private string name;
        public string Name
        {
            get { return name; }
            set { name = value; }
        }
        private string url;
        public string Url
        {
            get { return url; }
            set { url = value; }
        }
        private string appkey;
        public string Appkey
        {
            get { return appkey; }
            set { appkey = value; }
        }
        private string appsecret;
        public string Appsecret
        {
            get { return appsecret; }
            set { appsecret = value; }
        }
        private string val1;
        public string Val1
        {
            get { return val1; }
            set { val1 = value; }
        }
        private string val2;
        public string Val2
        {
            get { return val2; }
            set { val2 = value; }
        }
        private string val3;
        public string Val3
        {
            get { return val3; }
            set { val3 = value; }
        }
        private string val4;
        public string Val4
        {
            get { return val4; }
            set { val4 = value; }
        }
        private string val5;
        public string Val5
        {
            get { return val5; }
            set { val5 = value; }
        }
    }
}
