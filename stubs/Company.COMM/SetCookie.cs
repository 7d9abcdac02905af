// Stand-in for Company.COMM.SetCookie of the company's common library, which can't be had here.
using System.Web;
namespace Company.COMM
{
    public class SetCookie
    {
        /// <summary>
        /// Returns the value of the cookie's sub-key, or an empty string when it has none.
        /// </summary>
        public string selGetCookies(HttpCookie cookie, string key)
        {
            return cookie.Values[key] ?? string.Empty;
        }
    }
}
