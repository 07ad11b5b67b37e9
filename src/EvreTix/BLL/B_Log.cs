/*
 * Appends one Log row per call; Category and Priority are stored as their enum names, such as LOW,
 * not as numbers.
 */
using EvreTix.Model;
using EvreTix.SQLDAL;

namespace EvreTix.BLL
{
    public static class B_Log
    {
        public static bool Add(M_LogInfo log)
        {
            return SqlHelper.ExecuteSql("INSERT INTO Log (Title, ScriptName, Message, Category, Priority, PostString, UserName, UserIP, Timestamp) VALUES (?,?,?,?,?,?,?,?,?)",
                log.Title, log.ScriptName, log.Message, log.Category.ToString(), log.Priority.ToString(), log.PostString, log.UserName, log.UserIP, log.Timestamp) > 0;
        }
    }
}
