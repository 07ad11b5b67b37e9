/*
 * Holds the four Node columns that B_Node reads and updates.
 */
namespace EvreTix.Model
{
    public class M_Node
    {
        public int NodeID { get; set; }
        public string NodeName { get; set; }
        public int ParentID { get; set; }
        public string ContentModel { get; set; }
    }
}
