<%@ Page Language="C#" ValidateRequest="false" Inherits="EvreTix.WebSite.Manage.Content.ShowContent" %>
<html>
<head id="Head1" runat="server"><meta charset="utf-8" /><title>查看内容</title></head>
<body>
    <form id="form1" runat="server">
        <h3><asp:Label ID="txtTitle" runat="server" /></h3>
        <p>
            ID: <asp:Label ID="GeneralID" runat="server" /> 节点: <asp:Label ID="Label7" runat="server" />
            <asp:TextBox ID="txtNode" runat="server" ReadOnly="true" />
            录入者: <asp:Label ID="Label8" runat="server" /> 创建时间: <asp:Label ID="Label6" runat="server" />
        </p>
        <asp:DetailsView ID="DetailsView1" runat="server" />
        <p>模板组: <asp:Literal ID="TempHtml" runat="server" /></p>
        <asp:Literal ID="ModelHtml" runat="server" Visible="false" />
        <p>
            <asp:Button ID="EditDoc" runat="server" Text="修改" OnClick="EditDoc_Click" />
            <asp:Button ID="SaveDoc" runat="server" Text="保存" OnClick="SaveDoc_Click" Visible="false" />
            <asp:Button ID="ReBuildDoc" runat="server" Text="生成文档" OnClick="ReBuildDoc_Click" />
            <asp:Button ID="DeleDoc" runat="server" Text="删除" OnClick="Delete_Click" />
            <asp:Button ID="BakList" runat="server" Text="返回列表" OnClick="BakList_Click" />
        </p>
        <div id="Remind" runat="server" visible="false">没有可下载的文档</div>
        <h4>模板</h4>
        <ul>
            <asp:Repeater ID="Repeater1" runat="server">
                <ItemTemplate><li><%# HttpUtility.HtmlEncode(Eval("DocName")) %></li></ItemTemplate>
            </asp:Repeater>
        </ul>
        <asp:HiddenField ID="HdnModelID" runat="server" />
        <asp:HiddenField ID="hfNode" runat="server" />
        <asp:HiddenField ID="HiddenType" runat="server" />
        <asp:HiddenField ID="HiddenGID" runat="server" />
        <asp:HiddenField ID="HdnNode" runat="server" />
        <asp:HiddenField ID="docTitle" runat="server" />
        <asp:HiddenField ID="docParamValue" runat="server" />
    </form>
</body>
</html>
