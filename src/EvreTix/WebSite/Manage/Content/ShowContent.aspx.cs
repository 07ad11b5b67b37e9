/*
 * Shows one content item of a document model for viewing and inline editing, together with the
 * document templates tied to its title. Page_Load reads modeid and GID from the query string and
 * builds the DetailsView columns from the model's fields. It then binds the item's row, renders
 * read-only and editable template markup, and fills hidden fields with a parameter string made
 * from the selected templates and the field values. EditDoc_Click switches to the edit markup.
 * SaveDoc_Click rebuilds a field table from the posted form, updates the item and its node, stores
 * the template selection, writes a log and switches back to view mode. Page_Load has no postback
 * check, so it runs in full before every click handler, and the handlers rely on the permission
 * record and hidden values it sets.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data;
using System.Data.SqlClient;
using EvreTix.Common;
using EvreTix.BLL;
using EvreTix.BLL.Content;
using EvreTix.SQLDAL;
using EvreTix.Model;
using EvreTix.ZLEnum;
using EvreTix.Components;
using System.Collections.Generic;


namespace EvreTix.WebSite.Manage.Content
{   
    /// <summary>
    /// Implements IRequiresSessionState so that Session is available; Page_Load reads docTitle,
    /// docParamValue and generateID from it.
    /// </summary>
    public class ShowContent : CustomerPageAction, System.Web.SessionState.IRequiresSessionState
    {
        /// <summary>
        /// Control fields bound by name to the markup's server controls; the click handlers below
        /// toggle their Visible flags to switch between view and edit mode.
        /// </summary>
        protected HtmlHead Head1;
        protected Label Label7;
        protected HiddenField HdnModelID;
        protected TextBox txtNode;
        protected HiddenField hfNode;
        protected Label GeneralID;
        protected Label txtTitle;
        protected Literal TempHtml;
        protected Literal ModelHtml;
        protected DetailsView DetailsView1;
        protected Label Label8;
        protected Label Label6;
        protected Button EditDoc;
        protected Button SaveDoc;
        protected Button ReBuildDoc;
        protected Button DeleDoc;
        protected Button BakList;
        protected HtmlGenericControl Remind;
        protected Repeater Repeater1;
        protected HiddenField HiddenType;
        protected HiddenField HiddenModeid;
        protected HiddenField HiddenGID;
        protected HiddenField HdnNode;
        protected HiddenField docParamValue;
        protected HiddenField docTitle;
        protected HtmlForm form1;
        /// <summary>
        /// ModelID and GID are set in Page_Load from the query string and overwritten in
        /// SaveDoc_Click from the stored item, NodeID only in SaveDoc_Click; reBindDetailView reads
        /// GID.
        /// </summary>
        protected int NodeID;
        protected string ModelID;
        protected string GID;
        
        private B_ModelField bfield = new B_ModelField();
        private B_Content bll = new B_Content();
        private EvreTix.BLL.B_Node bnode = new B_Node();
        private B_Role RLL = new B_Role();
        private B_Comment bco = new B_Comment();
        private EvreTix.BLL.B_Model bmodel = new B_Model();
        private B_NodeRole bNr = new B_NodeRole();
        private B_User buser = new B_User();
        protected B_MultiNode bmn = new B_MultiNode();
        protected B_Sensitivity sll = new B_Sensitivity();
        private B_DocModel docBll = new B_DocModel();
        /// <summary>
        /// Permission record for the logged-in user, replaced in Page_Load and checked by
        /// EditDoc_Click, SaveDoc_Click and Delete_Click.
        /// </summary>
        private M_DocPermission mdocPer = new M_DocPermission();
        private B_DocPermission bdocPer = new B_DocPermission();
        /// <summary>
        /// Accumulator for GetParentTree; it starts empty with each page instance, and each call
        /// prepends to it, so a result includes whatever the field held before the call.
        /// </summary>
        public string returnnodelist = "";
        /// <summary>
        /// Site-relative base folder for BindData; the document title is appended directly, and the
        /// trailing slash here is the only separator.
        /// </summary>
        public string m_ConfigUploadDir = "/UploadFiles/DocTemp/";
        /// <summary>
        /// Typed wrappers over Context.Profile and Context.ApplicationInstance that hide the base
        /// members of the same name.
        /// </summary>
        protected new System.Web.Profile.DefaultProfile Profile { get { return ((System.Web.Profile.DefaultProfile)(base.Context.Profile)); } }
        protected new ASP.global_asax ApplicationInstance { get { return ((ASP.global_asax)(base.Context.ApplicationInstance)); } }
        protected void Page_Load(object sender, EventArgs e)
        {
            // CheckIsLogin runs before GetLogin().UserID is read for the permission lookup.
            buser.CheckIsLogin();
            mdocPer = bdocPer.SelByUserID(buser.GetLogin().UserID.ToString());
            // Missing or empty query values become the string "0", which the next check treats as
            // absent; a non-numeric value passes the check and is converted later by
            // DataConverter.CLng.
            ModelID = string.IsNullOrEmpty(Request.QueryString["modeid"]) ? "0" : Request.QueryString["modeid"];
            GID = string.IsNullOrEmpty(Request.QueryString["GID"]) ? "0" : Request.QueryString["GID"];
            if (ModelID == "0" || GID == "0")
            {
                function.WriteErrMsg("参数出错,GID或ModelID为空");
            }
            // HdnModelID must be set before ShowGrid, which reads the model id back from this
            // hidden field rather than from ModelID.
            HdnModelID.Value = ModelID;
            bmodel.GetModelById(DataConverter.CLng(ModelID));
            ShowGrid();//显示字段列表
            EvreTix.Model.M_CommonData CData = bll.GetCommonData(DataConverter.CLng(GID));
            // The node id kept in ViewState is the key SaveDoc_Click later passes to SaveGz when
            // saving remote images.
            ViewState["NodeID"] = CData.NodeID;
            DataTable table = bll.GetContentByItems(CData.TableName, CData.GeneralID);
            // Only the first row is used; with no row the labels, title and node box are left
            // untouched.
            if (table != null && table.Rows.Count > 0)
            {
                DetailsView1.DataSource = table.DefaultView;
                DetailsView1.DataBind();
                Label8.Text = table.Rows[0]["Inputer"].ToString();
                txtTitle.Text = table.Rows[0]["title"].ToString();
                GeneralID.Text = table.Rows[0]["GeneralID"].ToString();
                txtTitle.Style.Value = table.Rows[0]["TitleStyle"].ToString();
                M_Node node = bnode.GetNodeXML(DataConverter.CLng(table.Rows[0]["NodeID"]));
                txtNode.Text = node.NodeName;
                Label7.Text = "<a href='ContentManage.aspx?Nodeid=" + node.NodeID + "'>" + node.NodeName + "</a>";
                Label6.Text = DataConverter.CDate(table.Rows[0]["CreateTime"]).ToString();
            }
            DataTable dc = bll.GetContent(DataConverter.CLng(GID));
            // Both template views come from the XML stored under the item's title: TempHtml gets a
            // read-only rendering, and ModelHtml an editable one followed by the model's field
            // editors filled from dc.
            TempHtml.Text = B_DocModel.getTemplateOnlyRead(B_DocModel.getTempXML(CData.Title));
            ModelHtml.Text = B_DocModel.getTemplateArrayList(B_DocModel.getTempXML(CData.Title));
            ModelHtml.Text+=bfield.GetUpdateAllHtml(DataConverter.CLng(ModelID), CData.NodeID, dc);
            int type = string.IsNullOrEmpty(Request.QueryString["type"]) ? 0 : DataConverter.CLng(Request.QueryString["type"]);
            HdnModelID.Value = ModelID;
            HiddenType.Value = type.ToString();
            HdnNode.Value = CData.NodeID.ToString();
            HiddenGID.Value = GID;
            // Adds a FieldValue column so that each model field row carries the item's current
            // value; factoryAction2 reads FieldAlias and FieldValue from these rows.
            DataTable ModelTable = bfield.GetModelFieldAllList(DataConverter.CLng(ModelID)).Tables[0];
            ModelTable.Columns.Add(new DataColumn("FieldValue", typeof(string)));
            // The dc.Rows.Count check keeps the loop from indexing row 0 of an empty result; every
            // FieldName must be a column of dc, or the DataRow indexer throws ArgumentException.
            for (int i = 0; i < ModelTable.Rows.Count && dc.Rows.Count > 0; i++)
            {
                ModelTable.Rows[i]["FieldValue"] = dc.Rows[0][ModelTable.Rows[i]["FieldName"].ToString()];
            }
            // The three-argument overload returns the comma-separated template ids stored for the
            // title, or an empty string on failure, and fills docTitle and docParamValue; TempBind
            // turns the ids into the template list.
            string html=factoryAction2(ModelTable, CData, CData.Title);
            TempBind(html);
            // When the query has generate and the session holds values saved for this same GID,
            // those values replace the ones factoryAction2 just wrote; a different generateID
            // leaves the fresh values.
            if (!string.IsNullOrEmpty(Request.QueryString["generate"]) && Session["docTitle"] != null && Session["docParamValue"] != null && Session["generateID"] != null && Session["generateID"].ToString().Equals(GID))
            {
                docTitle.Value = Session["docTitle"].ToString();
                docParamValue.Value = Session["docParamValue"].ToString();
            }
        }
        /// <summary>
        /// 显示详细页字段
        /// </summary>
        /// <returns></returns>
        private DataTable ShowGrid()
        {
            // Reads the model id from HdnModelID, so Page_Load must assign it first;
            // AutoGenerateRows is turned off and Fields cleared so that only the model's fields
            // appear, each as its own BoundField.
            DataTable DT = bfield.GetModelFieldList(DataConverter.CLng(HdnModelID.Value)).Tables[0];
            DetailsView1.AutoGenerateRows = false;      //设置动态生成字段为假
            DataControlFieldCollection col = DetailsView1.Fields;
            col.Clear();
            foreach (DataRow DR in DT.Rows)
            {
                BoundField TemplateF = new BoundField();//创建自己的模版
                TemplateF.DataField = DR["FieldName"].ToString();
                TemplateF.HeaderText = DR["FieldAlias"].ToString();
                TemplateF.HeaderStyle.Width = Unit.Percentage(15);
                TemplateF.HeaderStyle.CssClass = "tdbgleft";
                TemplateF.HeaderStyle.Width = 125;
                TemplateF.HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
                TemplateF.ItemStyle.HorizontalAlign = HorizontalAlign.Left;
                TemplateF.NullDisplayText = "";
                // With HtmlEncode off, header links and stored HTML render as markup instead of
                // escaped text.
                TemplateF.HtmlEncode = false;
                // The item row and the model field set are fetched inside the loop, once per
                // field, using the query string values rather than the page fields.
                string modeid = string.IsNullOrEmpty(Request.QueryString["modeid"]) ? "0" : Request.QueryString["modeid"];
                string GID = string.IsNullOrEmpty(Request.QueryString["GID"]) ? "0" : Request.QueryString["GID"];
                EvreTix.Model.M_CommonData CData = bll.GetCommonData(DataConverter.CLng(GID));
                DataTable table = bll.GetContentByItems(CData.TableName, CData.GeneralID);
                DataSet ds = bmodel.ModelFieldSet(DataConverter.CLng(modeid));
                // For SqlType and SqlFile fields the loop scans every model field of the matching
                // type and adds a link to the header when any of them holds a non-empty byte
                // array; the link itself names the current field.
                if (DR["FieldType"].ToString() == "SqlType" || DR["FieldType"].ToString() == "SqlFile")
                {
                    if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                    {
                        for (int a = 0; (a <= ds.Tables[0].Rows.Count - 1); a = a + 1)
                        {
                            if (ds.Tables[0].Rows[a]["FieldType"].ToString() == "SqlType")
                            {
                                // The cast fails on DBNull or non-binary values, and indexing
                                // fails on a null or empty row set; the empty catch leaves the
                                // header plain in those cases.
                                try
                                {
                                    byte[] tb = (byte[])table.Rows[0][ds.Tables[0].Rows[a]["FieldName"].ToString()];
                                    if (tb.Length > 0)
                                    {
                                        // SqlType headers link to ShowPic.aspx in a new window as
                                        // an image preview.
                                        TemplateF.HeaderText = DR["FieldAlias"].ToString() + "<a href='" + customPath2 + "Content/ShowPic.aspx?Gid=" + CData.GeneralID + "&ModeID=" + CData.ModelID + "&FileName=" + DR["FieldName"].ToString() + "' class='pics' target='_blank'>预览图片</a>";
                                        TemplateF.DataField = DR["FieldName"].ToString();
                                    }
                                }
                                catch { }
                            }
                        }
                    }
                }
                // A SqlFile field passes both this check and the one above, so any header set by
                // the SqlType scan is replaced here when a SqlFile column holds bytes.
                if (DR["FieldType"].ToString() == "SqlFile")
                {
                    if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                    {
                        for (int a = 0; (a <= ds.Tables[0].Rows.Count - 1); a = a + 1)
                        {
                            if (ds.Tables[0].Rows[a]["FieldType"].ToString() == "SqlFile")
                            {
                                try
                                {
                                    byte[] tb = (byte[])table.Rows[0][ds.Tables[0].Rows[a]["FieldName"].ToString()];
                                    if (tb.Length > 0)
                                    {
                                        // Download links add type=1 to the same ShowPic.aspx
                                        // address and open it through window.open.
                                        TemplateF.HeaderText = DR["FieldAlias"].ToString() + "<a  href='' onclick=\"window.open('" + customPath2 + "Content/ShowPic.aspx?type=1&Gid=" + CData.GeneralID + "&ModeID=" + CData.ModelID + "&FileName=" + DR["FieldName"].ToString() + "')\" class='pics' >下载文件</a>";
                                        TemplateF.DataField = DR["FieldName"].ToString();
                                    }
                                }
                                catch { }
                            }
                        }

                    }
                }
                col.Add(TemplateF);
            }
            return DT;
        }
        public string states(int states) //审核状态
        {
            // Maps a review status code to its label: -2 recycle bin, 99 reviewed, 0 not reviewed,
            // -1 returned; any other code falls back to the not-reviewed label, the same as 0.
            // SaveDoc_Click stores 99.
            switch (states)
            {
                case -2:
                    return "进入回收站";
                case 99:
                    return "已审核";
                case 0:
                    return "未审核";
                case -1:
                    return "退稿";
                default:
                    return "未审核";
            }
        }
        /// <summary>
        /// 结果是否在数组中
        /// </summary>
        /// <param name="OldArr"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        private bool FindInArr(string[] OldArr, string key)
        {
            // Linear scan using ordinal string equality; an empty array gives false and a null
            // array throws.
            for (int i = 0; i < OldArr.Length; i++)
            {
                if (key == OldArr[i])
                {
                    return true;
                }
            }
            return false;
        }
        public void GetNo(int NodeID)
        {
            // Walks up the parent links recursively until it reaches a node whose ParentID is 0 or
            // less, then stores that node's id in FNodeID. For 12 with parent 5 with parent 0,
            // GetNo(12) recurses to 5 and sets FNodeID to 5.
            EvreTix.Model.M_Node node = bnode.GetNodeXML(NodeID);
            if (node.ParentID > 0)
            {
                GetNo(node.ParentID);
            }
            else
            {
                FNodeID = node.NodeID;
            }
        }
        /// <summary>
        /// Set only by GetNo and read by GetFriestNode right after the walk.
        /// </summary>
        protected int FNodeID;
        //这个页面没有添加生成一级节点，使用GetNo生成
        public int GetFriestNode(int NodeID)
        {
            // GetNo returns nothing, so the root id comes back through the FNodeID field.
            GetNo(NodeID);
            return FNodeID;
        }
        public string GetParentTree(int NodeID)
        {
            // Prepends this id to returnnodelist, recurses to the parent while both ids are
            // positive, then pads the result with a leading and a trailing comma. With 12 to 5 to
            // 0 and an empty field: "12," then "5,12,", padded to ",5,12,", which is returned.
            EvreTix.Model.M_Node node = bnode.GetNodeXML(NodeID);
            returnnodelist = NodeID + "," + returnnodelist;
            if (node.NodeID > 0 && node.ParentID > 0)
            {
                GetParentTree(node.ParentID);
            }
            // Every recursion level runs this padding, but once the innermost level has added the
            // commas, the outer levels find both already present and change nothing.
            if (returnnodelist != "")
            {
                if (BaseClass.Left(returnnodelist, 1) != ",")
                {
                    returnnodelist = "," + returnnodelist;
                }
                if (BaseClass.Right(returnnodelist, 1) != ",")
                {
                    returnnodelist = returnnodelist + ",";
                }
            }
            return returnnodelist;
        }
        /// <summary>
        /// 打包下载功能
        /// </summary>
        /// <param name="title"></param>
        protected void BindData(string title)
        {
            // Lists the files in the title's upload folder, hides xml entries through the view
            // filter, and shows Remind when nothing remains; a failure reading the folder, such as
            // a missing directory, shows a script alert naming the path.
            string ConfigUploadDir = m_ConfigUploadDir + title;
            try
            {
                DataTable DT = FileSystemObject.GetDirectoryInfos(Request.PhysicalApplicationPath + ConfigUploadDir, FsoMethod.All);
                DT.DefaultView.RowFilter = "content_type not in ('xml')";
                if (DT.DefaultView.ToTable().Rows.Count < 1)
                {
                    Remind.Visible = true;
                }
            }
            catch
            {
                function.JsAlert("打开" + ConfigUploadDir + "失败,请确定目录是否存在。");
            }
        }
        protected void TempBind(string tempList)
        {
            // An empty id list, when factoryAction2 returned "" or no templates are stored, leaves
            // the repeater unbound.
            if (string.IsNullOrEmpty(tempList))
            {
                return;
            }
            DataTable dt = new DataTable();
            // Each comma-separated template id adds its rows from selDocTemp through Merge;
            // merging into a table without columns adopts the incoming schema.
            foreach (string item in tempList.Split(','))
            {
                dt.Merge(docBll.selDocTemp("2", item));
            }
            //过滤同名
            dt = SelectDistinctByField(dt, "DocName");
            // Templates sharing a DocName keep one row, the first in DocName sort order; the
            // removed rows are only marked deleted, and binding goes through the table's
            // DefaultView, which skips them.
            Repeater1.DataSource = dt;
            Repeater1.DataBind();
        }
        protected void EditDoc_Click(object sender, EventArgs e)
        {
            // Switches to edit mode by hiding the read-only template and the detail grid and
            // showing the editable ModelHtml and the Save button; without update permission
            // nothing changes.
            if (!mdocPer.isUpdateAble())
            {
                function.JsAlert("你没有修改权限,请联系管理员!");
                return;
            }
            TempHtml.Visible = false;
            DetailsView1.Visible = false;
            EditDoc.Visible = false;
            SaveDoc.Visible = true;
            ModelHtml.Visible = true;
        }
        protected void SaveDoc_Click(object sender, EventArgs e)
        {
            // Update permission is checked here as well as in EditDoc_Click, so saving does not
            // depend on the edit step having run.
            if (!mdocPer.isUpdateAble())
            {
                function.JsAlert("你没有修改权限,请联系管理员!");
                return;
            }
            IList<string> sensitList = new List<string>();
            // Page.IsValid reflects the page validators; when it is false nothing is saved and the
            // page stays in its current mode.
            if (Page.IsValid)
            {
                string username = buser.GetLogin().UserName;
                // The login name is stored Base64-encoded and is decoded here before it is used
                // for the user lookup and the log.
                username = StringHelper.Base64StringDecode(username);
                // GID is reloaded from HiddenGID, and NodeID and ModelID from the stored item, not
                // from other posted values.
                GID = HiddenGID.Value;
                EvreTix.Model.M_CommonData CData = bll.GetCommonData(DataConverter.CLng(GID));
                NodeID = CData.NodeID;
                ModelID = CData.ModelID.ToString();
                CData.Title = txtTitle.Text;
                int PID = NodeID;
                string NodeStr = hfNode.Value;
                // hfNode holds a comma-separated node list; only a value containing a comma
                // changes the target, and then its first non-empty entry wins. For example,
                // ",7,9," splits to 7 and 9, so PID becomes 7; a bare "7" has no comma, so PID
                // stays the item's current node.
                if (NodeStr != "" && NodeStr.IndexOf(",") > -1)
                {
                    string[] IDarr = NodeStr.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                    if (IDarr.Length > 0)
                    {
                        PID = DataConverter.CLng(IDarr[0]);
                    }
                }
                CData.NodeID = PID;   //选择操作节点的第一个
                int EliteLevel = 0;
                if (CData.EliteLevel == 0 && EliteLevel == 1)//设置文档增加的积分
                {
                    if (EvreTix.Components.SiteConfig.UserConfig.InfoRule > 0)//加分
                    {
                        EvreTix.Model.M_UserInfo mu = buser.GetUserByName(username);
                        if (!mu.IsNull)
                        {
                            if (buser.AddExp(mu.UserID, EvreTix.Components.SiteConfig.UserConfig.InfoRule))
                            {
                                EvreTix.Model.M_UserExpHis ueh = new M_UserExpHis();
                                ueh.UserID = mu.UserID;
                                ueh.Operator = mu.UserID;
                                ueh.detail = "修改内容:" + txtTitle.Text + "增加积分";
                                ueh.score = EvreTix.Components.SiteConfig.UserConfig.InfoRule;
                                ueh.OperatorIP = Request.UserHostAddress;
                                EvreTix.BLL.B_History.AddExpHis(ueh);
                            }
                        }
                    }
                }
                //修改节点的类型
                EvreTix.Model.M_Node node = bnode.GetNodeXML(NodeID);
                // ContentModel is a comma list of model ids; wrapping both sides in commas makes
                // the test exact, so 1 is not found inside 11. For example, "1,3" with ModelID 5
                // becomes "1,3,5" and the node is saved, and an empty list becomes "5". This uses
                // NodeID, the item's node before the move to PID.
                if (node.ContentModel != "")
                {
                    string strC = "," + node.ContentModel + ",";
                    if (strC.IndexOf("," + ModelID + ",") == -1)
                    {
                        node.ContentModel = node.ContentModel + "," + ModelID;
                        bnode.UpdateNode(node);
                    }
                }
                else
                {
                    node.ContentModel = ModelID;
                    bnode.UpdateNode(node);
                }
                node.NodeName = txtNode.Text;
                CData.EliteLevel = EliteLevel;
                CData.CreateTime = DataConverter.CDate(Label6.Text);
                CData.Inputer = Label8.Text;
                // Saving always sets status 99, which states() labels as reviewed.
                CData.Status = 99;
                // FirstNodeID and ParentTree are computed for PID, the newly chosen node, so the
                // stored tree path follows the move.
                CData.FirstNodeID = GetFriestNode(PID);
                CData.ParentTree = GetParentTree(PID);
                // TopImg takes the raw posted selectpic value, which is null when the field is
                // absent.
                CData.TopImg = Request.Form["selectpic"];
                // metable collects one row per posted value with the columns FieldName, FieldType,
                // FieldValue and FieldAlias; the positional assignments DR[0] to DR[3] below
                // depend on that order.
                DataTable ModelTable = bfield.GetModelFieldAllList(DataConverter.CLng(ModelID)).Tables[0];
                DataTable metable = new DataTable();
                metable.Columns.Add(new DataColumn("FieldName", typeof(string)));
                metable.Columns.Add(new DataColumn("FieldType", typeof(string)));
                metable.Columns.Add(new DataColumn("FieldValue", typeof(string)));
                metable.Columns.Add(new DataColumn("FieldAlias", typeof(string)));
                foreach (DataRow MDR in ModelTable.Rows)
                {
                    // DoubleDateType reads two inputs, txt plus the name and txt_ plus the name,
                    // and stores them as short dates joined by a bar, in the form start|end.
                    if (MDR["FieldType"].ToString() == "DoubleDateType")
                    {
                        DataRow DR1 = metable.NewRow();
                        DR1[0] = MDR["FieldName"].ToString();
                        DR1[1] = "DoubleDateType";
                        DateTime dt1 = DataConverter.CDate(Page.Request.Form["txt" + MDR["FieldName"].ToString()]);
                        DateTime dt2 = DataConverter.CDate(Page.Request.Form["txt_" + MDR["FieldName"].ToString()]);
                        DR1[2] = dt1.ToShortDateString() + "|" + dt2.ToShortDateString();
                        DR1[3] = MDR["FieldAlias"];
                        metable.Rows.Add(DR1);
                    }
                    else
                    {
                        // Required fields are checked against the txt_ input of the same name; an
                        // empty value passes the field alias to WriteErrMsg.
                        if (DataConverter.CBool(MDR["IsNotNull"].ToString()) && string.IsNullOrEmpty(Page.Request.Form["txt_" + MDR["FieldName"].ToString()]))
                        {
                            function.WriteErrMsg(MDR["FieldAlias"].ToString() + "不能为空!");
                        }
                        if (MDR["FieldType"].ToString() == "FileType")
                        {
                            // Content must hold at least two comma-separated key=value pairs: the
                            // first value is read as a bool and the second names an extra form
                            // field. Fewer pairs or a missing = throws IndexOutOfRangeException,
                            // which nothing here catches. When the flag is true and the name is
                            // non-empty, an extra FileSize row is added.
                            string[] FileV = MDR["Content"].ToString().Split(',');
                            bool Result = DataConverter.CBool(FileV[0].Split('=')[1]);
                            string FileField = FileV[1].Split('=')[1];
                            if (Result && FileField != "")
                            {
                                DataRow DRE = metable.NewRow();
                                DRE[0] = FileField;
                                DRE[1] = "FileSize";
                                DRE[2] = Page.Request.Form["txt_" + FileField];
                                DRE[3] = MDR["FieldAlias"];
                                metable.Rows.Add(DRE);
                            }
                        }
                        // Uses the same Content format as FileType; the extra row is typed
                        // ThumbField, and for required fields its own txt_ input must be non-empty
                        // too.
                        if (MDR["FieldType"].ToString() == "MultiPicType")
                        {
                            string[] FileV = MDR["Content"].ToString().Split(',');
                            bool Result = DataConverter.CBool(FileV[0].Split('=')[1]);
                            string FileField = FileV[1].Split('=')[1];
                            if (Result && FileField != "")
                            {
                                if (DataConverter.CBool(MDR["IsNotNull"].ToString()) && string.IsNullOrEmpty(Page.Request.Form["txt_" + FileField]))
                                {
                                    function.WriteErrMsg(MDR["FieldAlias"].ToString() + "的缩略图不能为空!");
                                }

                                DataRow DRE = metable.NewRow();
                                DRE[0] = FileField;
                                DRE[1] = "ThumbField";
                                DRE[2] = Page.Request.Form["txt_" + FileField];
                                DRE[3] = MDR["FieldAlias"];
                                metable.Rows.Add(DRE);
                            }
                        }
                        // Binary fields add a companion row named FIT_ plus the field name, typed
                        // FIT_SqlType, whose value comes from the form input of that same FIT_
                        // name.
                        if (MDR["FieldType"].ToString() == "SqlType" || MDR["FieldType"].ToString() == "SqlFile")
                        {
                            DataRow DRE = metable.NewRow();
                            DRE[0] = "FIT_" + MDR["FieldName"].ToString();
                            DRE[1] = "FIT_SqlType";
                            DRE[2] = Page.Request.Form["FIT_" + MDR["FieldName"].ToString()];
                            DRE[3] = MDR["FieldAlias"];
                            metable.Rows.Add(DRE);
                        }
                        // Every field outside DoubleDateType ends with a row for its own value,
                        // taken by default from the txt_ input and then adjusted per type below.
                        DataRow DR = metable.NewRow();
                        DR[0] = MDR["FieldName"].ToString();
                        string type= MDR["FieldType"].ToString();
                        DR[1] = type;
                        string ctrl = Page.Request.Form["txt_" + MDR["FieldName"].ToString()];
                        // Text and HTML types pass through ProcessSen for sensitive words when
                        // non-empty; MultipleHtmlType results are also collected in sensitList.
                        if (type == "TextType" || type == "MultipleTextType" || type == "MultipleHtmlType"|| type == "PullFileType")
                        {
                            if (!string.IsNullOrEmpty(ctrl))
                            {
                                if(type== "MultipleHtmlType")
                                {
                                    sensitList.Add(sll.ProcessSen(ctrl));
                                }
                                ctrl = sll.ProcessSen(ctrl);//敏感词处理
                            }
                        }
                        // Map data comes from the Map subkey of the Manage cookie, not from the
                        // form; a missing cookie makes the indexer throw NullReferenceException,
                        // and that case, like an empty subkey, stores "0".
                        if (type == "GoogleMapType")//处理地图数据
                        {
                            try
                            {
                                if (string.IsNullOrEmpty(Request.Cookies["Manage"]["Map"]))
                                {
                                    ctrl = "0";
                                }
                                else
                                {
                                    ctrl = Request.Cookies["Manage"]["Map"];
                                }
                            }
                            catch
                            {
                                ctrl = "0";
                            }
                        }
                        // Charts read the input named exactly like the field, without the txt_
                        // prefix; an absent value or "0" both store "0".
                        if (type == "Charts")//图表类型,用户无需选择赋默认值
                        {
                            if (Page.Request.Form[MDR["FieldName"].ToString()] == null || Page.Request.Form[MDR["FieldName"].ToString()] == "0")
                            {
                                ctrl = "0";
                            }
                            else
                            {
                                ctrl = Page.Request.Form[MDR["FieldName"].ToString()];
                            }
                        }
                        // For SqlType and SqlFile, a null input becomes an empty string, so these
                        // rows carry "" rather than null.
                        if (type == "SqlType")
                        {
                            if (Page.Request.Form["txt_" + MDR["FieldName"].ToString()] == null || Page.Request.Form["txt_" + MDR["FieldName"].ToString()] == "")
                            {
                                ctrl = "";
                            }
                            else
                            {
                                ctrl = Page.Request.Form["txt_" + MDR["FieldName"].ToString()];
                            }
                        }
                        if (type == "SqlFile")
                        {
                            if (Page.Request.Form["txt_" + MDR["FieldName"].ToString()] == null || Page.Request.Form["txt_" + MDR["FieldName"].ToString()] == "")
                            {
                                ctrl = "";
                            }
                            else
                            {
                                ctrl = Page.Request.Form["txt_" + MDR["FieldName"].ToString()];
                            }
                        }
                        // Authority includes the port when it is not the default, as host:port,
                        // and is used below to skip images already served by this host.
                        string SiteUrl = HttpContext.Current.Request.Url.Authority;
                        if (SiteConfig.SiteOption.IsSaveRemoteImage && MDR["FieldName"].ToString() == "content")//远程图片保存
                        {
                            List<string> ImgList = bfield.GetImgUrl(ctrl);//抓取图片
                            foreach (string img in ImgList)
                            {
                                // addwater is the physical path of the configured watermark logo,
                                // handed to downRemoteImg.
                                string addwater = Request.PhysicalApplicationPath + WaterModuleConfig.WaterConfig.imgLogo;
                                string year; string savepath;
                                bfield.SaveGz(img, out year, out savepath, ViewState["NodeID"].ToString());
                                string downpath = "";
                                if (img.StartsWith("http://") && !img.Contains(SiteUrl) && !img.Contains(SiteConfig.SiteInfo.SiteUrl))
                                {
                                    try
                                    {
                                        downpath = bfield.downRemoteImg(Server.MapPath(savepath), img, year, savepath, addwater);
                                        ctrl = ctrl.Replace(img, downpath);
                                    }
                                    catch (Exception)
                                    {
                                        downpath = img;
                                        ctrl = ctrl.Replace(img, downpath);
                                    }
                                }
                            }
                        }
                        DR[2] = ctrl;
                        DR[3] = MDR["FieldAlias"];
                        metable.Rows.Add(DR);
                    }
                }
                //更新时也更新数据与表
                factoryAction2(metable, CData);
                // factoryAction2 has just built docParamValue from metable's alias and value rows
                // and the posted txt_mb templates. UpdateContent then writes metable and CData,
                // and updateTempArr stores the posted template selection under the title so that
                // the next getTempXML(title) returns it.
                bll.UpdateContent(metable, CData);
                B_DocModel.updateTempArr(CData.Title, Request.Form["txt_mb"]);
                CData.PdfLink = "";
                //添加LOG
                M_LogInfo log = new EvreTix.Model.M_LogInfo(); 
                log.Title = username + " 修改" + bmodel.GetModelById(DataConverter.CLng(ModelID)).ModelName; 
                log.ScriptName = Request.Url.ToString();
                log.Message = "修改" + bmodel.GetModelById(DataConverter.CLng(ModelID)).ModelName + "<br />内容标题：" + CData.Title; 
                log.Category = LogCategory.信息管理;
                log.UserName = username;
                log.UserIP = Request.UserHostAddress;
                log.Timestamp = System.DateTime.Now; 
                B_Log.Add(log);
                // reBindDetailView reloads the saved row by GID; then the view-mode controls are
                // shown again, with TempHtml rebuilt from the template XML just stored.
                reBindDetailView();
                ModelHtml.Visible = false;
                SaveDoc.Visible = false;
                TempHtml.Text = B_DocModel.getTemplateOnlyRead(B_DocModel.getTempXML(CData.Title));
                TempHtml.Visible = true;
                DetailsView1.Visible = true;
                EditDoc.Visible = true;
            }

        }
        protected void Delete_Click(object sender, EventArgs e)
        {
            // Delete permission gates the call; SetDel receives the id from HiddenGID, which
            // Page_Load fills from the query string on every request.
            if (mdocPer.isDeleteAble())
            {
                int GID = DataConverter.CLng(HiddenGID.Value);
                bll.SetDel(GID);

                //添加LOG
                M_LogInfo log = new EvreTix.Model.M_LogInfo(); //添加LOG
                log.Title = buser.GetLogin().UserName + " 删除信息";
                log.ScriptName = Request.Url.ToString();
                log.Message = buser.GetLogin().UserName + "删除以下内容到回收站<br />内容标题：<br />" + txtTitle.Text;
                log.Category = LogCategory.信息管理;
                log.Priority = LogPriority.LOW;
                log.PostString = "ID:" + GID;
                log.UserName = buser.GetLogin().UserName;
                log.UserIP = Request.UserHostAddress;
                log.Timestamp = System.DateTime.Now;
                B_Log.Add(log);
                // The inline script shows the alert, then location=location reloads the current
                // URL with a GET, so the page loads the item again.
                Response.Write("<script>alert('删除成功!');location=location;</script>");
            }
            else
            {
                function.JsAlert("你没有删除权限!");
            }
        }
        protected void BakList_Click(object sender, EventArgs e)
        {

            // HdnNode holds the item's node id from Page_Load, so the list opens at that node.
            Response.Redirect("ContentManage.aspx?nodeID=" + HdnNode.Value);
        }
        protected void ReBuildDoc_Click(object sender, EventArgs e)
        {
            // Does no server-side work beyond registering the startup script, which reloads the
            // page and shows the completion alert.
            Page.ClientScript.RegisterStartupScript(GetType(), "wt", "location=location;alert('文档生成完成');", true);
        }
        public void reBindDetailView()
        {
            // Reloads the item by the GID field, refreshes ViewState NodeID, and rebinds the
            // DetailsView and the labels; unlike Page_Load, it leaves txtNode, Label7 and Label6
            // as they are.
            EvreTix.Model.M_CommonData CData = bll.GetCommonData(DataConverter.CLng(GID));
            ViewState["NodeID"] = CData.NodeID;
            DataTable table = bll.GetContentByItems(CData.TableName, CData.GeneralID);
            if (table != null && table.Rows.Count > 0)
            {
                DetailsView1.DataSource = table.DefaultView;
                DetailsView1.DataBind();
                Label8.Text = table.Rows[0]["Inputer"].ToString();
                txtTitle.Text = table.Rows[0]["title"].ToString();
                GeneralID.Text = table.Rows[0]["GeneralID"].ToString();
                txtTitle.Style.Value = table.Rows[0]["TitleStyle"].ToString();
            }
        }
        /// <summary>
        /// 页面流程化处理,将所选doctemp的流程做为参数传给流程自动化方法
        /// </summary>
        /// <param name="table"></param>
        public void factoryAction2(DataTable table, EvreTix.Model.M_CommonData CData)
        {
            // Builds the parameter string from the posted templates: txt_mb holds one id or a
            // comma list. The selDocTemp text for each id is concatenated; for a list, every ;
            // becomes a comma and the last comma turns back into ;. Example: "p1;" and "p2;" give
            // "p1;p2;", then "p1,p2,", then "p1,p2;".
            if (string.IsNullOrEmpty(Request.Form["txt_mb"]))
            {
                function.WriteErrMsg("没有选择模板");
            }
            string selectedTemps = Request.Form["txt_mb"];
            string paramText = "";
            try
            {
                if (selectedTemps.IndexOf(",") < 0)
                {
                    //单个模板
                    paramText += docBll.selDocTemp("2", selectedTemps, 1);
                    // An empty result is turned into an exception so that the catch shows the
                    // no-templates message; the catch also takes list text without any comma after
                    // the replace, because LastIndexOf then returns -1 and Remove throws.
                    if (string.IsNullOrEmpty(paramText))
                    {
                        throw new ArgumentNullException("message");
                    }
                }
                else
                {
                    foreach (string tempID in selectedTemps.Split(','))
                    {
                        paramText += docBll.selDocTemp("2", tempID, 1);
                    }
                    if (string.IsNullOrEmpty(paramText))
                    {
                        throw new ArgumentNullException("message");
                    }
                    paramText = paramText.Replace(";", ",");
                    paramText = paramText.Remove(paramText.LastIndexOf(","), 1) + ";";
                }
            }
            catch
            {
                function.WriteErrMsg("你所选定的模板组中并没有模板,点击<a href='Doc.aspx' style='color:blue;'>[添加模板]</a>");
            }
            // Each table row then appends alias:value; so for the example with a Title row of
            // Report, the string ends in "p1,p2;Title:Report;". DBNull values concatenate as empty
            // text.
            foreach (DataRow row in table.Rows)
            {
                paramText = paramText + row["FieldAlias"] + ":" + row["FieldValue"] + ";";
            }
            // Results go only to the hidden fields; this overload returns nothing.
            docTitle.Value = CData.Title;
            docParamValue.Value = paramText.Trim();
        }
        /// <summary>
        /// 页面流程化处理,将所选doctemp的流程做为参数传给流程自动化方法
        /// </summary>
        /// <param name="table"></param>
        /// <returns></returns>
        public string factoryAction2(DataTable table, EvreTix.Model.M_CommonData CData,string title)
        {
            // Builds the string the same way as the void overload, but the ids come from the
            // template XML stored for title rather than from the form, and any failure returns ""
            // instead of an error message, leaving docTitle and docParamValue untouched.
            string tempiditems = B_DocModel.getTemplateIDArrary(B_DocModel.getTempXML(title));
            string ret = "";
            try
            {
                if (tempiditems.IndexOf(",") < 0)
                {
                    //单个模板
                    ret += docBll.selDocTemp("2", tempiditems, 1);
                    if (string.IsNullOrEmpty(ret))
                    {
                        throw new ArgumentNullException("message");
                    }
                }
                else
                {
                    string[] arr_temp = tempiditems.Split(',');
                    for (int i = 0; i < arr_temp.Length; i++)
                    {
                        ret += docBll.selDocTemp("2", arr_temp[i], 1);
                    }
                    if (string.IsNullOrEmpty(ret))
                    {
                        throw new ArgumentNullException("message");
                    }
                    ret = ret.Replace(";", ",");
                    ret = ret.Remove(ret.LastIndexOf(","), 1) + ";";
                }
            }
            catch
            {
                return "";
            }
            foreach (DataRow dr in table.Rows)
            {
                ret = ret + dr["FieldAlias"] + ":" + dr["FieldValue"] + ";";
            }
            docTitle.Value = CData.Title;
            docParamValue.Value = ret.Trim();
            // Returns the id list itself, not the parameter string; TempBind splits it on commas.
            return tempiditems;
        }
        /// <summary>
        /// 去除重复行
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="FieldName"></param>
        /// <returns></returns>
        public DataTable SelectDistinctByField(System.Data.DataTable dt, string FieldName)
        {
            // Works on a copy, so the input table is unchanged. Select with an empty filter
            // returns all rows sorted by FieldName, so equal values sit next to each other and
            // each row only needs comparing with the last kept value. Example: B, A, B sorts to A,
            // B, B, and the second B is deleted.
            System.Data.DataTable dt1 = dt.Copy();
            System.Data.DataRow[] drbox = dt1.Select("", FieldName);
            object LastValue = null;
            for (int i = 0; i < drbox.Length; i++)
            {
                // LastValue starts as null, so the first row is always kept; DBNull.Value is not
                // null, so a run of DBNull values is still deduplicated through ColumnEqual.
                if (LastValue == null || !(ColumnEqual(LastValue, drbox[i][FieldName])))
                {
                    LastValue = drbox[i][FieldName];
                }
                else
                {
                    // Delete marks an unchanged row as deleted, and a newly added row is removed
                    // outright; marked rows stay in dt1.Rows but are left out of its DefaultView.
                    drbox[i].Delete();
                }
            }
            return dt1;
        }
        private bool ColumnEqual(object A, object B)
        {
            // Treats two DBNulls as equal and DBNull against a value as different; otherwise
            // object.Equals on the boxed values compares by value, so two separate strings with
            // the same text match.
            if (A == DBNull.Value && B == DBNull.Value)
            {
                return true;
            }
            if (A == DBNull.Value || B == DBNull.Value)
            {
                return false;
            }
            return A.Equals(B);
        }
    }
}
