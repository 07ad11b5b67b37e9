/*
 * IsNull marks a B_User result where no user was found or logged in.
 */
namespace EvreTix.Model
{
    public class M_UserInfo
    {
        public int UserID { get; set; }
        public string UserName { get; set; }
        public bool IsNull { get; set; }
    }
}
