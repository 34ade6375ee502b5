using System;
using System.Linq;
using System.Text;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace Common
{
    internal class Common
    {
        /// <summary>
        /// unicode 转为 汉字
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static string DeUnicode(string s)
        {
            Regex reUnicode = new Regex(@"\\u([0-9a-fA-F]{4})", RegexOptions.Compiled);
            return reUnicode.Replace(s, m =>
            {
                short c;
                // The digits are parsed as invariant hex; if parsing fails, the match's own text
                // is returned, so the input is never shortened on error.
                if (short.TryParse(m.Groups[1].Value, System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture, out c))
                {
                    return "" + (char)c;
                }
                return m.Value;
            });
        }

        /// <summary>
        /// 获取时间戳
        /// </summary>
        /// <returns></returns>
        public static long GetTimeStamp()
        {
            // Seconds since the Unix epoch, measured against UtcNow; Convert.ToInt64 rounds the
            // fractional seconds to the nearest whole number rather than truncating them.
            return Convert.ToInt64((DateTime.UtcNow - new System.DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalSeconds);
        }

        /// <summary>
        /// 将时间戳转换为时间
        /// </summary>
        /// <returns></returns>
        public static DateTime GetDateTimeByTimeStamp(long timeStamp)
        {
            // The base is the epoch plus eight hours, with an unspecified DateTimeKind, so a
            // timestamp of 0 gives 08:00:00 on the epoch day and 3600 gives 09:00:00.
            DateTime dateTime = new System.DateTime(1970, 1, 1, 8, 0, 0);
            return dateTime.AddSeconds(timeStamp);
        }

        /// <summary>
        /// 将时间转换为年月日
        /// </summary>
        /// <returns></returns>
        public static string GetTimeYYMMDDHHMMSSByDateTime(DateTime dt)
        {
            // Only the culture's long date pattern is returned; no time of day is included.
            return dt.ToLongDateString();
        }
        /// <summary>
        /// 将时间戳转换为年月日
        /// </summary>
        /// <returns></returns>
        public static string GetTimeYYMMDDHHMMSSByTimeStamp(long timeStamp)
        {
            DateTime dt = GetDateTimeByTimeStamp(timeStamp);
            // The timestamp is converted twice, once for the date part and once for the time part,
            // and the two are joined by a space; both conversions give the same value.
            return dt.ToLongDateString() + " " + GetDateTimeByTimeStamp(timeStamp).ToLongTimeString();
        }

        /// <summary>
        /// 使用get方式连接服务器，连接失败返回empty
        /// </summary>
        /// <param name="serverUrl"></param>
        /// <returns></returns>
        public static string HttpGetConnectToServer(string serverUrl)
        {
            // Any failure in the request, the response or the decoding is caught and reported as
            // an empty string, so callers cannot tell a network error from an empty body.
            try
            {
                HttpWebRequest connectToServerReq = (HttpWebRequest)WebRequest.Create(serverUrl);
                connectToServerReq.ContentType = "application/json";
                connectToServerReq.Method = "GET";
                // Timeout is in milliseconds, so the request waits 15 seconds for a response.
                connectToServerReq.Timeout = 15000;

                connectToServerReq.ServicePoint.Expect100Continue = false;
                HttpWebResponse connectToServerRes = (HttpWebResponse)connectToServerReq.GetResponse();

                Stream resStream = connectToServerRes.GetResponseStream();
                // A response whose Content-Encoding contains gzip is wrapped for decompression
                // before it is read; any other encoding is read as-is, and the body is always
                // decoded as UTF-8.
                if (connectToServerRes.ContentEncoding.ToLower().Contains("gzip"))
                {
                    resStream = new System.IO.Compression.GZipStream(resStream, System.IO.Compression.CompressionMode.Decompress);
                }

                StreamReader respStreamReader = new StreamReader(resStream, Encoding.UTF8);
                string result = respStreamReader.ReadToEnd();

                connectToServerRes.Close();
                respStreamReader.Close();

                return result;
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// 字符串是否为空
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static bool isEmptyString(String s)
        {
            // Only null and the zero-length string count as empty; a string of spaces returns
            // false.
            if (s == null)
                return true;

            return s.Length == 0;
        }

        #region 获取以及设置路径

        /// <summary>
        /// 获取我的文档路径
        /// </summary>
        /// <returns></returns>
        static internal string GetMyDocumentDir()
        {
            string path = System.Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            return path;
        }
        #endregion
    }
}
