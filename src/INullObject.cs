namespace H
{
    /// <summary>
    /// NullObject模式接口
    /// </summary>
    public interface INullObject
    {
        /// <summary>
        /// 判空
        /// </summary>
        bool IsNull();
    }
}
