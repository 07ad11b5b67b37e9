/*
 * Reads and updates Node rows, mapping only the ID, name, parent and content model columns onto
 * M_Node.
 */
using System.Data;
using EvreTix.Common;
using EvreTix.Model;
using EvreTix.SQLDAL;

namespace EvreTix.BLL
{
    public class B_Node
    {
        /// <summary>
        /// 节点信息, 没有时为空模型
        /// </summary>
        public M_Node GetNodeXML(int nodeID)
        {
            DataTable dt = SqlHelper.ExecuteTable("SELECT * FROM Node WHERE NodeID=?", nodeID);
            if (dt.Rows.Count == 0)
            {
                // ContentModel is set to "" so callers can read it without a null check; NodeID
                // stays 0.
                return new M_Node { ContentModel = "" };
            }
            DataRow dr = dt.Rows[0];
            return new M_Node { NodeID = DataConverter.CLng(dr["NodeID"]), NodeName = dr["NodeName"].ToString(), ParentID = DataConverter.CLng(dr["ParentID"]), ContentModel = dr["ContentModel"].ToString() };
        }
        public bool UpdateNode(M_Node node)
        {
            // Returns false when no row has the given NodeID.
            return SqlHelper.ExecuteSql("UPDATE Node SET NodeName=?, ParentID=?, ContentModel=? WHERE NodeID=?", node.NodeName, node.ParentID, node.ContentModel, node.NodeID) > 0;
        }
    }
}
