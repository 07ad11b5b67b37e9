/*
 * Finds the signed-in user by looking the authenticated name up in Users, sends anonymous visitors
 * to the login page, and adjusts UserExp. A model with IsNull set stands for both "not logged in"
 * and "name not found".
 */
using System.Data;
using System.Web;
using System.Web.Security;
using EvreTix.Common;
using EvreTix.Model;
using EvreTix.SQLDAL;

namespace EvreTix.BLL
{
    public class B_User
    {
        /// <summary>
        /// 当前登录的用户, 未登录为空模型
        /// </summary>
        public M_UserInfo GetLogin()
        {
            HttpContext context = HttpContext.Current;
            if (context.User == null || !context.User.Identity.IsAuthenticated)
            {
                return new M_UserInfo { IsNull = true };
            }
            return GetUserByName(context.User.Identity.Name);
        }
        /// <summary>
        /// 未登录时转到登录页
        /// </summary>
        public void CheckIsLogin()
        {
            if (GetLogin().IsNull)
            {
                // The current raw URL goes into ReturnUrl URL-encoded; passing true ends the
                // request, so page code after the call does not run.
                HttpContext.Current.Response.Redirect(FormsAuthentication.LoginUrl + "?ReturnUrl=" + HttpUtility.UrlEncode(HttpContext.Current.Request.RawUrl), true);
            }
        }
        public M_UserInfo GetUserByName(string userName)
        {
            DataTable dt = SqlHelper.ExecuteTable("SELECT UserID, UserName FROM Users WHERE UserName=?", userName);
            if (dt.Rows.Count == 0)
            {
                return new M_UserInfo { IsNull = true };
            }
            return new M_UserInfo { UserID = DataConverter.CLng(dt.Rows[0]["UserID"]), UserName = dt.Rows[0]["UserName"].ToString() };
        }
        /// <summary>
        /// 增加用户积分
        /// </summary>
        public bool AddExp(int userID, int score)
        {
            // A negative score lowers UserExp; the result is false when no user has that ID.
            return SqlHelper.ExecuteSql("UPDATE Users SET UserExp=UserExp+? WHERE UserID=?", score, userID) > 0;
        }
    }
}
