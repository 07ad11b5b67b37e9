namespace EvreTix.Model
{
    /// <summary>
    /// 内容模型
    /// </summary>
    public class M_ModelInfo
    {
        public string ModelName { get; set; }
    }
}
