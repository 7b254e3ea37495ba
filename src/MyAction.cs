namespace H
{
    /// <summary>
    /// 委托声明
    /// </summary>
    internal delegate void MyAction();
}
