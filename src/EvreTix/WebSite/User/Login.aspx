<%-- Stand-in for the larger program's sign-in page: signs in the named user when the users table holds that name. --%>
<%@ Page Language="C#" %>
<script runat="server">
    protected void LoginBtn_Click(object sender, EventArgs e)
    {
        if (new EvreTix.BLL.B_User().GetUserByName(UserName.Text.Trim()).IsNull)
        {
            Msg.Text = "没有这个用户";
            return;
        }
        FormsAuthentication.SetAuthCookie(UserName.Text.Trim(), false);
        Response.Redirect(Request.QueryString["ReturnUrl"] ?? FormsAuthentication.DefaultUrl);
    }
</script>
<html>
<head><meta charset="utf-8" /><title>登录</title></head>
<body>
    <form id="form1" runat="server">
        用户名: <asp:TextBox ID="UserName" runat="server" />
        <asp:Button ID="LoginBtn" runat="server" Text="登录" OnClick="LoginBtn_Click" />
        <asp:Label ID="Msg" runat="server" ForeColor="Red" />
    </form>
</body>
</html>
