/*
 * Lists the database object kinds as byte values, numbered Table 0 through Function 3.
 */
namespace H
{
    /// <summary>
    /// DataObject的类型
    /// </summary>
    public enum DatabaseObjectType : byte
    {
        Table = 0,
        View,
        StoredProcedure,
        Function
    }
}
