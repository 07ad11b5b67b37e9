/*
 * Builds model-driven edit forms from ModelField rows and handles images found in content HTML.
 * GetImgUrl pulls src values out of img tags, and SaveGz computes a year-based upload URL.
 * downRemoteImg downloads a remote image, stamps a watermark when a logo file exists, and returns
 * the image's URL under that path. GetModelFieldAllList returns the same list as
 * GetModelFieldList.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using EvreTix.SQLDAL;

namespace EvreTix.BLL.Content
{
    public class B_ModelField
    {
        /// <summary>
        /// 模型的字段, 按顺序
        /// </summary>
        public DataSet GetModelFieldList(int modelID)
        {
            DataSet ds = new DataSet();
            // Fields are ordered by OrderID, with FieldID breaking ties, which fixes the row order
            // of the form.
            ds.Tables.Add(SqlHelper.ExecuteTable("SELECT FieldName, FieldAlias, FieldType, Content, IsNotNull FROM ModelField WHERE ModelID=? ORDER BY OrderID, FieldID", modelID));
            return ds;
        }
        public DataSet GetModelFieldAllList(int modelID)
        {
            return GetModelFieldList(modelID);
        }
        /// <summary>
        /// 修改表单: 每个字段一个 txt_字段名 输入框, 填入 dc 中的值
        /// </summary>
        public string GetUpdateAllHtml(int modelID, int nodeID, DataTable dc)
        {
            StringBuilder html = new StringBuilder("<table>");
            foreach (DataRow dr in GetModelFieldList(modelID).Tables[0].Rows)
            {
                string name = dr["FieldName"].ToString();
                string type = dr["FieldType"].ToString();
                // A value is filled in only when dc has a row and a column named after the field;
                // otherwise the box starts empty.
                string value = dc.Rows.Count > 0 && dc.Columns.Contains(name) ? dc.Rows[0][name].ToString() : "";
                html.Append("<tr><td>").Append(HttpUtility.HtmlEncode(dr["FieldAlias"])).Append("</td><td>");
                if (type == "DoubleDateType")
                {
                    // The stored value holds two dates joined by "|". Appending "|" guarantees a
                    // second element, so "A" splits into "A" and "", and "A|B" into "A" and "B".
                    string[] dates = (value + "|").Split('|');
                    // The start date posts as txt plus the field name and the end date as txt_
                    // plus the field name.
                    html.AppendFormat("<input type=\"text\" name=\"txt{0}\" value=\"{1}\" /> - <input type=\"text\" name=\"txt_{0}\" value=\"{2}\" />", name, HttpUtility.HtmlAttributeEncode(dates[0]), HttpUtility.HtmlAttributeEncode(dates[1]));
                }
                else if (type == "MultipleTextType" || type == "MultipleHtmlType")
                {
                    // Multi-line text and HTML fields use a textarea, with the value HTML-encoded
                    // inside it.
                    html.AppendFormat("<textarea name=\"txt_{0}\" rows=\"10\" cols=\"80\">{1}</textarea>", name, HttpUtility.HtmlEncode(value));
                }
                else
                {
                    html.AppendFormat("<input type=\"text\" name=\"txt_{0}\" value=\"{1}\" />", name, HttpUtility.HtmlAttributeEncode(value));
                }
                html.Append("</td></tr>");
            }
            return html.Append("</table>").ToString();
        }
        /// <summary>
        /// 内容中各图片的地址
        /// </summary>
        public List<string> GetImgUrl(string html)
        {
            List<string> urls = new List<string>();
            // The pattern captures the src value, quoted or not, up to the first quote, whitespace
            // or >, ignoring case; a null html gives an empty list.
            foreach (Match match in Regex.Matches(html ?? "", "<img[^>]*?\\ssrc\\s*=\\s*[\"']?([^\"'\\s>]+)", RegexOptions.IgnoreCase))
            {
                urls.Add(match.Groups[1].Value);
            }
            return urls;
        }
        /// <summary>
        /// 远程图片的保存目录: ~/UploadFiles/节点目录/年份/
        /// </summary>
        public void SaveGz(string img, out string year, out string savepath, string nodeDir)
        {
            // The year is the server's current year, so images are grouped under a per-year folder
            // beneath the node directory.
            year = DateTime.Now.Year.ToString();
            // ToAbsolute turns the app-relative path into a site-rooted URL that includes the
            // application's virtual directory.
            savepath = VirtualPathUtility.ToAbsolute("~/UploadFiles/" + nodeDir + "/" + year + "/");
        }
        /// <summary>
        /// 下载远程图片到 folder, 有水印图片时加上水印, 返回图片在 savepath 下的地址
        /// </summary>
        public string downRemoteImg(string folder, string url, string year, string savepath, string logo)
        {
            byte[] data = new WebClient().DownloadData(url);
            // The name is a 32-hex-digit GUID plus the extension of the URL's path, so a URL
            // ending in .png saves as that GUID plus .png, whatever the remote file was called.
            string name = Guid.NewGuid().ToString("N") + Path.GetExtension(new Uri(url).AbsolutePath);
            // The folder is created before either of the writes below.
            Directory.CreateDirectory(folder);
            // Without a watermark file at logo, the downloaded bytes are written unchanged.
            if (File.Exists(logo))
            {
                using (Image source = Image.FromStream(new MemoryStream(data)))
                using (Bitmap image = new Bitmap(source))
                using (Image mark = Image.FromFile(logo))
                using (Graphics g = Graphics.FromImage(image))
                {
                    // The mark is drawn at its own size in the bottom-right corner: on an 800x600
                    // image with a 100x40 mark it starts at 700,560.
                    g.DrawImage(mark, image.Width - mark.Width, image.Height - mark.Height, mark.Width, mark.Height);
                    // Saving with the source's RawFormat keeps the original image encoding for the
                    // watermarked copy.
                    image.Save(Path.Combine(folder, name), source.RawFormat);
                }
            }
            else
            {
                File.WriteAllBytes(Path.Combine(folder, name), data);
            }
            // The returned URL joins savepath with the generated name, separately from the
            // physical folder.
            return savepath + name;
        }
    }
}
