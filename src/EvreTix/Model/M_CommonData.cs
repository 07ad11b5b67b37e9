/*
 * Holds one CommonModel row as read by B_Content.GetCommonData and written by UpdateContent;
 * TableName names the table holding the item's other fields.
 */
using System;

namespace EvreTix.Model
{
    /// <summary>
    /// 内容的公共信息
    /// </summary>
    public class M_CommonData
    {
        public int GeneralID { get; set; }
        public int NodeID { get; set; }
        public int ModelID { get; set; }
        public string TableName { get; set; }
        public string Title { get; set; }
        public int EliteLevel { get; set; }
        public string InfoID { get; set; }
        public int Hits { get; set; }
        public DateTime CreateTime { get; set; }
        public string Inputer { get; set; }
        public string TagKey { get; set; }
        public int Status { get; set; }
        /// <summary>
        /// Filled from and saved to the TitleStyle column.
        /// </summary>
        public string Titlecolor { get; set; }
        public string Subtitle { get; set; }
        public int FirstNodeID { get; set; }
        public string ParentTree { get; set; }
        public string TopImg { get; set; }
        public string PdfLink { get; set; }
    }
}
