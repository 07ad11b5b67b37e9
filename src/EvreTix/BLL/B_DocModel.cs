/*
 * Manages template groups and templates in the DocModel table and stores, per content title, which
 * groups were chosen. The choice lives in a small XML file under the upload folder. updateTempArr
 * writes that file from a comma-separated ID list, and getTempXML returns its text.
 * getTemplateIDArrary turns that text back into the ID list. GroupBoxes matches those IDs against
 * the Status 1 rows to render checkboxes, which are editable for every group or disabled and
 * limited to the chosen ones.
 */
using System.Data;
using System.IO;
using System.Text;
using System.Web;
using System.Xml;
using EvreTix.Common;
using EvreTix.Model;
using EvreTix.SQLDAL;

namespace EvreTix.BLL
{
    /// <summary>
    /// 文档模板组(Status 1)与模板(Status 2, ParentID 为模板组)
    /// </summary>
    public class B_DocModel
    {
        /// <summary>
        /// Rows come back ordered by ID, so GroupBoxes renders groups in a stable order.
        /// </summary>
        public DataTable selGroup(int status)
        {
            return SqlHelper.ExecuteTable("SELECT * FROM DocModel WHERE Status=? ORDER BY ID", status);
        }
        public DataTable selDocTemp(string status, string parentID)
        {
            // Both strings go through CLng, so a missing or non-numeric status or parent becomes 0
            // rather than throwing.
            return SqlHelper.ExecuteTable("SELECT * FROM DocModel WHERE Status=? AND ParentID=? ORDER BY ID", DataConverter.CLng(status), DataConverter.CLng(parentID));
        }
        /// <summary>
        /// 模板名以 "," 连接, ";" 结尾, 没有模板时为 ""
        /// </summary>
        public string selDocTemp(string status, string parentID, int type)
        {
            StringBuilder names = new StringBuilder();
            foreach (DataRow dr in selDocTemp(status, parentID).Rows)
            {
                // A comma is added only once the builder holds a name, so templates A and B give
                // "A,B", and the ";" is appended afterwards.
                names.Append(names.Length > 0 ? "," : "").Append(dr["DocName"]);
            }
            return names.Length > 0 ? names.Append(";").ToString() : "";
        }
        public bool insert(M_DocModel model)
        {
            // ParentID is fixed at 0, so this insert always creates a top-level row; the five
            // placeholders take the model values in order.
            return SqlHelper.ExecuteSql("INSERT INTO DocModel (ParentID, DocName, AddTime, AddUser, AllowGroup, Status) VALUES (0,?,?,?,?,?)",
                model.DocName, model.AddTime, model.AddUser, model.AllowGroup, model.Status) > 0;
        }
        /// <summary>
        /// 内容所选模板组的 XML 文件, 在标题的目录下
        /// </summary>
        private static string TempXMLPath(string title)
        {
            // MapPath goes through the current request, so this needs a live HttpContext.
            return HttpContext.Current.Server.MapPath("~/UploadFiles/DocTemp/" + title + "/DocTemp.xml");
        }
        public static string getTempXML(string title)
        {
            string path = TempXMLPath(title);
            // A title with no saved file yields "", which getTemplateIDArrary treats as no
            // selection.
            return File.Exists(path) ? File.ReadAllText(path) : "";
        }
        /// <summary>
        /// 保存所选模板组, ids 以 "," 分隔
        /// </summary>
        public static void updateTempArr(string title, string ids)
        {
            StringBuilder xml = new StringBuilder("<DocTemp>");
            // Each piece goes through CLng, so "3,x,5" is stored as IDs 3, 0 and 5, and an empty
            // ids string stores a single ID of 0.
            foreach (string id in ids.Split(','))
            {
                xml.Append("<ID>").Append(DataConverter.CLng(id)).Append("</ID>");
            }
            string path = TempXMLPath(title);
            // The folder is created before writing so the write does not fail for a new title; an
            // existing file is overwritten.
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, xml.Append("</DocTemp>").ToString());
        }
        public static string getTemplateIDArrary(string xml)
        {
            // Empty text returns before parsing, since LoadXml would throw on it.
            if (string.IsNullOrEmpty(xml))
            {
                return "";
            }
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xml);
            StringBuilder ids = new StringBuilder();
            foreach (XmlNode node in doc.SelectNodes("/DocTemp/ID"))
            {
                // IDs are read in document order, so a file written from "3,5" gives back "3,5".
                ids.Append(ids.Length > 0 ? "," : "").Append(node.InnerText);
            }
            return ids.ToString();
        }
        public static string getTemplateOnlyRead(string xml)
        {
            return GroupBoxes(xml, true);
        }
        public static string getTemplateArrayList(string xml)
        {
            return GroupBoxes(xml, false);
        }
        /// <summary>
        /// 模板组的复选框: 只读时只列所选的组
        /// </summary>
        private static string GroupBoxes(string xml, bool onlyRead)
        {
            // Wrapping the list in commas makes Contains match whole IDs only: in ",12," group 2
            // is not found because ",2," is not a substring.
            string ids = "," + getTemplateIDArrary(xml) + ",";
            StringBuilder html = new StringBuilder();
            foreach (DataRow dr in new B_DocModel().selGroup(1).Rows)
            {
                bool chosen = ids.Contains("," + dr["ID"] + ",");
                // The editable mode lists every group; the read-only mode keeps only the chosen
                // ones.
                if (!onlyRead || chosen)
                {
                    // Read-only boxes are disabled and unnamed, so a form post carries only the
                    // editable txt_mb values.
                    html.AppendFormat("<label><input type=\"checkbox\" {0} value=\"{1}\"{2} />{3}</label> ", onlyRead ? "disabled=\"disabled\"" : "name=\"txt_mb\"",
                        dr["ID"], chosen ? " checked=\"checked\"" : "", HttpUtility.HtmlEncode(dr["DocName"]));
                }
            }
            return html.ToString();
        }
    }
}
