/*
 * One UserExpHis row as inserted by B_History.AddExpHis, with score as the point change.
 */
namespace EvreTix.Model
{
    /// <summary>
    /// 积分记录
    /// </summary>
    public class M_UserExpHis
    {
        public int UserID { get; set; }
        public int Operator { get; set; }
        public string detail { get; set; }
        public int score { get; set; }
        public string OperatorIP { get; set; }
    }
}
