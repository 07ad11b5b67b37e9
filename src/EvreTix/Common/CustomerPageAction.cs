/*
 * Page base class that gives the Manage folder's address under the application root, such as
 * /app/Manage/ for an app at /app.
 */
using System.Web;

namespace EvreTix.Common
{
    /// <summary>
    /// 页面基类
    /// </summary>
    public class CustomerPageAction : System.Web.UI.Page
    {
        /// <summary>
        /// 管理目录的地址
        /// </summary>
        public string customPath2
        {
            get { return VirtualPathUtility.AppendTrailingSlash(HttpRuntime.AppDomainAppVirtualPath) + "Manage/"; }
        }
    }
}
