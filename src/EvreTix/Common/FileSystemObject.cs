/*
 * Lists the immediate files and subdirectories of a physical path into a table with a name column
 * and an extension column.
 */
using System.Data;
using System.IO;

namespace EvreTix.Common
{
    public enum FsoMethod
    {
        All
    }
    public static class FileSystemObject
    {
        /// <summary>
        /// 目录下的文件和子目录: name, content_type(扩展名)
        /// </summary>
        public static DataTable GetDirectoryInfos(string path, FsoMethod method)
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("name");
            dt.Columns.Add("content_type");
            foreach (FileSystemInfo info in new DirectoryInfo(path).GetFileSystemInfos())
            {
                // The extension loses its dot, so report.pdf gives pdf, and a subdirectory without
                // a dot in its name gives "".
                dt.Rows.Add(info.Name, info.Extension.TrimStart('.'));
            }
            return dt;
        }
    }
}
