/*
 * Looks up one user's update and delete rights in DocPermission, converting stored values with
 * CBool so only "1" or "true" grants a right.
 */
using System.Data;
using EvreTix.Common;
using EvreTix.Model;
using EvreTix.SQLDAL;

namespace EvreTix.BLL
{
    public class B_DocPermission
    {
        /// <summary>
        /// 用户的修改、删除权限, 没有记录时都没有
        /// </summary>
        public M_DocPermission SelByUserID(string userID)
        {
            DataTable dt = SqlHelper.ExecuteTable("SELECT UpdateAble, DeleteAble FROM DocPermission WHERE UserID=?", DataConverter.CLng(userID));
            if (dt.Rows.Count == 0)
            {
                return new M_DocPermission();
            }
            // If several rows match, only the first one counts.
            return new M_DocPermission(DataConverter.CBool(dt.Rows[0]["UpdateAble"].ToString()), DataConverter.CBool(dt.Rows[0]["DeleteAble"].ToString()));
        }
    }
}
