/*
 * Masks stored keywords in a text one after another, in the order the table returns them.
 */
using System.Data;
using EvreTix.SQLDAL;

namespace EvreTix.BLL
{
    public class B_Sensitivity
    {
        /// <summary>
        /// 敏感词换成同样多的 *
        /// </summary>
        public string ProcessSen(string text)
        {
            foreach (DataRow dr in SqlHelper.ExecuteTable("SELECT Keyword FROM Sensitivity").Rows)
            {
                string word = dr["Keyword"].ToString();
                // Empty keywords are skipped, since Replace throws on an empty old value.
                if (word != "")
                {
                    text = text.Replace(word, new string('*', word.Length));
                }
            }
            return text;
        }
    }
}
