/*
 * Writes messages straight into the current HTTP response, either as a full error page that ends
 * the request or as an alert script.
 */
using System.Web;

namespace EvreTix.Common
{
    public static class function
    {
        /// <summary>
        /// 输出错误页并结束请求
        /// </summary>
        public static void WriteErrMsg(string msg)
        {
            HttpResponse response = HttpContext.Current.Response;
            response.Clear();
            response.Write("<html><head><meta charset=\"utf-8\" /><title>错误信息</title></head><body><h3>错误信息</h3><p>" + msg + "</p><a href=\"javascript:history.back()\">返回</a></body></html>");
            // End stops the request, so later page code does not run.
            response.End();
        }
        /// <summary>
        /// 输出弹出提示的脚本
        /// </summary>
        public static void JsAlert(string msg)
        {
            // JavaScriptStringEncode escapes quotes and line breaks inside the quoted alert text.
            HttpContext.Current.Response.Write("<script>alert('" + HttpUtility.JavaScriptStringEncode(msg) + "');</script>");
        }
    }
}
