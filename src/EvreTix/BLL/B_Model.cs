/*
 * Gives a model's name from the Model table, or an empty name when no row matches, and passes
 * field lookups on to B_ModelField.
 */
using System.Data;
using EvreTix.BLL.Content;
using EvreTix.Model;
using EvreTix.SQLDAL;

namespace EvreTix.BLL
{
    public class B_Model
    {
        public M_ModelInfo GetModelById(int modelID)
        {
            DataTable dt = SqlHelper.ExecuteTable("SELECT ModelName FROM Model WHERE ModelID=?", modelID);
            return new M_ModelInfo { ModelName = dt.Rows.Count > 0 ? dt.Rows[0]["ModelName"].ToString() : "" };
        }
        /// <summary>
        /// 模型的字段
        /// </summary>
        public DataSet ModelFieldSet(int modelID)
        {
            return new B_ModelField().GetModelFieldList(modelID);
        }
    }
}
