namespace EvreTix.BLL
{
    // Classes that the pages construct but call no member of.
    public class B_DocList
    {
    }
    public class B_Role
    {
    }
    public class B_Comment
    {
    }
    public class B_NodeRole
    {
    }
    public class B_MultiNode
    {
    }
}
