/*
 * Shows document entries in a repeater and lets the user add a group. On first load with no status
 * value in the query string it binds top-level groups through selGroup(1). With status "1" it
 * reads dirName and parentID from the query string and binds that parent's entries through
 * selDocTemp("2", parentID). Any other status binds nothing.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Security.Permissions;
using EvreTix.Common;
using EvreTix.Model;
using EvreTix.BLL;

public class User_Cloud_wordpage : CustomerPageAction, System.Web.SessionState.IRequiresSessionState
{
    protected HtmlInputFile file_upload_1;
    protected HtmlGenericControl uploadDiv;
    protected TextBox groupName;
    protected Button GroupBtn;
    protected Repeater Repeater1;
    protected HiddenField fileurl;
    protected M_UserInfo uinfo;
    public string parentID;
    DataTable dt = new DataTable();
    protected B_User ull = new B_User();
    B_DocModel bll = new B_DocModel();
    M_DocModel model = new M_DocModel();
    B_DocList bList = new B_DocList();
    M_DocList mList = new M_DocList();
    B_User buser = new B_User();
    public string dirName = "";
    protected System.Web.Profile.DefaultProfile Profile
    {
        get
        {
            return ((System.Web.Profile.DefaultProfile)(this.Context.Profile));
        }
    }

    protected ASP.global_asax ApplicationInstance
    {
        get
        {
            return ((ASP.global_asax)(this.Context.ApplicationInstance));
        }
    }
    protected void Page_Load(object sender, EventArgs e)
    {
        // Binding runs only on the first request, so after a postback such as a GroupBtn click the
        // repeater keeps its contents from view state.
        if (!IsPostBack)
        {
            if (string.IsNullOrEmpty(Request.QueryString["status"]))
            {
                bindDoc(1);
            }
            else if (Request.QueryString["status"].Equals("1"))
            {
                dirName = Request.QueryString["dirName"];
                this.parentID = Request.QueryString["parentID"];
                bindDoc("2", this.parentID);
            }
        }
    }
    protected void bindDoc(int status)
    {
        dt = bll.selGroup(status);
        Repeater1.DataSource = dt;
        Repeater1.DataBind();
    }
    protected void bindDoc(string status, string parentID)
    {
        dt = bll.selDocTemp(status, parentID);
        Repeater1.DataSource = dt;
        Repeater1.DataBind();
    }
    protected void GroupBtn_Click(object sender, EventArgs e)
    {
        // A name made only of spaces trims to empty and is rejected before any insert.
        if (string.IsNullOrEmpty(groupName.Text.Trim()))
        {
            function.WriteErrMsg("请填写模板组名称");
            return;
        }
        model.DocName = groupName.Text.Trim();
        model.AddTime = System.DateTime.Now;
        model.AddUser = buser.GetLogin().UserName;
        model.AllowGroup = "1";
        // Status 1 is the same value Page_Load passes to bindDoc(int), so a new group shows in the
        // top-level list.
        model.Status = 1;
        bll.insert(model);
        // Setting location to itself reloads the page with a GET request that keeps the query
        // string. Page_Load then rebinds the list and shows the new group.
        this.Page.ClientScript.RegisterStartupScript(this.GetType(), "", "alert('添加模板组成功');location=location;", true);
    }
}
