/*
 * Reports internet access by requesting a well-known site with a five-second timeout: any response
 * gives true, and any exception, timeouts and HTTP error statuses included, gives false.
 */
using System.Net;

namespace RalnoRen
{
    class CheckInternet
    {
        //网络检测----能否打开知名网站
        public static bool hasInternetAccess()
        {
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create("http://www.google.com");
                request.Timeout = 5000;
                using (WebResponse response = request.GetResponse())
                {
                    return true;
                }
            }
            catch
            {
                return false;
            }
        }
    }
}
