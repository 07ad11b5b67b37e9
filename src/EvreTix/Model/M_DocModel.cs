/*
 * Carries the values B_DocModel.insert writes for a new DocModel row, which does not include
 * ParentID.
 */
using System;

namespace EvreTix.Model
{
    /// <summary>
    /// 文档模板或模板组
    /// </summary>
    public class M_DocModel
    {
        public string DocName { get; set; }
        public DateTime AddTime { get; set; }
        public string AddUser { get; set; }
        public string AllowGroup { get; set; }
        public int Status { get; set; }
    }
}
