/*
 * Writes one UserExpHis row per score change and returns true when the insert affected a row.
 */
using EvreTix.Model;
using EvreTix.SQLDAL;

namespace EvreTix.BLL
{
    public static class B_History
    {
        /// <summary>
        /// 记录积分变化
        /// </summary>
        public static bool AddExpHis(M_UserExpHis his)
        {
            return SqlHelper.ExecuteSql("INSERT INTO UserExpHis (UserID, Operator, detail, score, OperatorIP) VALUES (?,?,?,?,?)",
                his.UserID, his.Operator, his.detail, his.score, his.OperatorIP) > 0;
        }
    }
}
