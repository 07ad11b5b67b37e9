/*
 * Loads and saves content items that are split across two tables. CommonModel holds the shared
 * columns keyed by GeneralID. A per-model table, named in the CommonModel row, holds the rest, and
 * its ID matches the row's ItemID. GetContent reads the common row first to learn that table name,
 * then joins both tables. UpdateContent writes the common columns first and the per-model columns
 * second, while SetDel changes only Status.
 */
using System.Collections.Generic;
using System.Data;
using EvreTix.Common;
using EvreTix.Model;
using EvreTix.SQLDAL;

namespace EvreTix.BLL.Content
{
    public class B_Content
    {
        /// <summary>
        /// 内容的公共信息, 没有时为空模型
        /// </summary>
        public M_CommonData GetCommonData(int GID)
        {
            DataTable dt = SqlHelper.ExecuteTable("SELECT * FROM CommonModel WHERE GeneralID=?", GID);
            M_CommonData data = new M_CommonData();
            if (dt.Rows.Count == 0)
            {
                // An unknown GeneralID gives default values and a null TableName, which
                // GetContentByItems turns into null.
                return data;
            }
            DataRow dr = dt.Rows[0];
            data.GeneralID = DataConverter.CLng(dr["GeneralID"]);
            data.NodeID = DataConverter.CLng(dr["NodeID"]);
            data.ModelID = DataConverter.CLng(dr["ModelID"]);
            data.TableName = dr["TableName"].ToString();
            data.Title = dr["Title"].ToString();
            data.Inputer = dr["Inputer"].ToString();
            data.CreateTime = DataConverter.CDate(dr["CreateTime"]);
            data.Status = DataConverter.CLng(dr["Status"]);
            data.EliteLevel = DataConverter.CLng(dr["EliteLevel"]);
            data.Hits = DataConverter.CLng(dr["Hits"]);
            data.InfoID = dr["InfoID"].ToString();
            data.TagKey = dr["TagKey"].ToString();
            // The TitleStyle column maps to Titlecolor; UpdateContent writes it back the same way.
            data.Titlecolor = dr["TitleStyle"].ToString();
            data.Subtitle = dr["Subtitle"].ToString();
            data.FirstNodeID = DataConverter.CLng(dr["FirstNodeID"]);
            data.ParentTree = dr["ParentTree"].ToString();
            data.TopImg = dr["TopImg"].ToString();
            data.PdfLink = dr["PdfLink"].ToString();
            return data;
        }
        /// <summary>
        /// 公共信息连同模型表中的字段, 表名取自内容的公共信息
        /// </summary>
        public DataTable GetContentByItems(string tableName, int generalID)
        {
            if (string.IsNullOrEmpty(tableName))
            {
                // Returning null here lets GetContent fall back to an empty table for an unknown
                // item.
                return null;
            }
            return SqlHelper.ExecuteTable("SELECT c.*, t.* FROM CommonModel c JOIN [" + tableName + "] t ON t.ID=c.ItemID WHERE c.GeneralID=?", generalID);
        }
        public DataTable GetContent(int GID)
        {
            return GetContentByItems(GetCommonData(GID).TableName, GID) ?? new DataTable();
        }
        /// <summary>
        /// 更新公共信息和模型表中的各字段(FieldName = FieldValue)
        /// </summary>
        public bool UpdateContent(DataTable fields, M_CommonData CData)
        {
            // The common columns are written first; the method's result comes from the per-model
            // update below, or is true when there are no fields.
            SqlHelper.ExecuteSql("UPDATE CommonModel SET NodeID=?, Title=?, Inputer=?, CreateTime=?, Status=?, EliteLevel=?, Hits=?, InfoID=?, TagKey=?, TitleStyle=?, Subtitle=?, FirstNodeID=?, ParentTree=?, TopImg=?, PdfLink=? WHERE GeneralID=?",
                CData.NodeID, CData.Title, CData.Inputer, CData.CreateTime, CData.Status, CData.EliteLevel, CData.Hits, CData.InfoID, CData.TagKey, CData.Titlecolor,
                CData.Subtitle, CData.FirstNodeID, CData.ParentTree, CData.TopImg, CData.PdfLink, CData.GeneralID);
            List<string> sets = new List<string>();
            List<object> values = new List<object>();
            foreach (DataRow dr in fields.Rows)
            {
                // Each row of fields becomes one "[Name]=?" clause with its value at the same
                // position, so fields Author and Source give "[Author]=?, [Source]=?" and two
                // values.
                sets.Add("[" + dr["FieldName"] + "]=?");
                values.Add(dr["FieldValue"]);
            }
            if (sets.Count == 0)
            {
                // With no fields there is nothing to change in the per-model table, so the common
                // update alone counts as success.
                return true;
            }
            // GeneralID is added last to match the final placeholder, the one in the subquery.
            values.Add(CData.GeneralID);
            return SqlHelper.ExecuteSql("UPDATE [" + CData.TableName + "] SET " + string.Join(", ", sets) + " WHERE ID=(SELECT ItemID FROM CommonModel WHERE GeneralID=?)", values.ToArray()) > 0;
        }
        /// <summary>
        /// 放入回收站
        /// </summary>
        public bool SetDel(int GID)
        {
            // Status -2 marks the item as recycled; the result is false when the GeneralID does
            // not exist.
            return SqlHelper.ExecuteSql("UPDATE CommonModel SET Status=-2 WHERE GeneralID=?", GID) > 0;
        }
    }
}
