namespace ASP
{
    /// <summary>
    /// 页面引用的应用程序类(ASP.NET 由 Global.asax 生成的类名)
    /// </summary>
    public class global_asax : System.Web.HttpApplication
    {
    }
}
