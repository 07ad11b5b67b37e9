namespace EvreTix.ZLEnum
{
    /// <summary>
    /// 日志类别
    /// </summary>
    public enum LogCategory
    {
        信息管理
    }
    /// <summary>
    /// 日志级别
    /// </summary>
    public enum LogPriority
    {
        LOW
    }
}
