/*
 * Runs SQL against the SQLite database named by the EvreTix connection string, opening a new
 * connection for each call. Open binds each value as an unnamed parameter in order, so values line
 * up with the ? marks from left to right. Both public methods dispose the command and its
 * connection before returning.
 */
using System;
using System.Configuration;
using System.Data;
using Mono.Data.Sqlite;

namespace EvreTix.SQLDAL
{
    /// <summary>
    /// 数据访问: 连接 web.config 中的 SQLite 数据库, SQL 中的 ? 依次取参数值
    /// </summary>
    public static class SqlHelper
    {
        private static SqliteCommand Open(string sql, object[] values)
        {
            SqliteConnection conn = new SqliteConnection(ConfigurationManager.ConnectionStrings["EvreTix"].ConnectionString);
            conn.Open();
            SqliteCommand cmd = new SqliteCommand(sql, conn);
            foreach (object value in values)
            {
                // A C# null is bound as DBNull, so it is stored as SQL NULL.
                cmd.Parameters.Add(new SqliteParameter { Value = value ?? DBNull.Value });
            }
            return cmd;
        }
        public static DataTable ExecuteTable(string sql, params object[] values)
        {
            using (SqliteCommand cmd = Open(sql, values))
            using (cmd.Connection)
            {
                DataTable dt = new DataTable();
                new SqliteDataAdapter(cmd).Fill(dt);
                return dt;
            }
        }
        public static int ExecuteSql(string sql, params object[] values)
        {
            using (SqliteCommand cmd = Open(sql, values))
            using (cmd.Connection)
            {
                return cmd.ExecuteNonQuery();
            }
        }
    }
}
