/*
 * Holds a user's update and delete rights, fixed at construction; the parameterless constructor
 * leaves both false, which B_DocPermission returns when the user has no record.
 */
namespace EvreTix.Model
{
    /// <summary>
    /// 用户的文档权限
    /// </summary>
    public class M_DocPermission
    {
        private readonly bool updateAble;
        private readonly bool deleteAble;
        public M_DocPermission()
        {
        }
        public M_DocPermission(bool updateAble, bool deleteAble)
        {
            this.updateAble = updateAble;
            this.deleteAble = deleteAble;
        }
        public bool isUpdateAble()
        {
            return updateAble;
        }
        public bool isDeleteAble()
        {
            return deleteAble;
        }
    }
}
