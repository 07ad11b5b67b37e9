<%@ Page Language="C#" Inherits="User_Cloud_wordpage" %>
<html>
<head><meta charset="utf-8" /><title>文档模板</title></head>
<body>
    <form id="form1" runat="server">
        <h3><a href="wordpage.aspx">模板组</a> <%= HttpUtility.HtmlEncode(dirName) %></h3>
        <ul>
            <asp:Repeater ID="Repeater1" runat="server">
                <ItemTemplate>
                    <li><%# Eval("Status").ToString() == "1"
                        ? "<a href=\"?status=1&amp;parentID=" + Eval("ID") + "&amp;dirName=" + HttpUtility.UrlEncode(Eval("DocName").ToString()) + "\">" + HttpUtility.HtmlEncode(Eval("DocName")) + "</a>"
                        : HttpUtility.HtmlEncode(Eval("DocName")) %></li>
                </ItemTemplate>
            </asp:Repeater>
        </ul>
        模板组名称: <asp:TextBox ID="groupName" runat="server" />
        <asp:Button ID="GroupBtn" runat="server" Text="添加模板组" OnClick="GroupBtn_Click" />
    </form>
</body>
</html>
