/*
 * Translates type names through three private lookup tables that nothing in the class writes after
 * they are set up. The tables map database column type names to C# type names, .NET full type
 * names to System.Data.DbType members, and C# value type names to their nullable spelling. Each
 * public method scans one table row by row with case-sensitive string equality and stops at the
 * first match. When nothing matches, it falls back to a fixed default instead of throwing. The
 * methods share no state and can be called in any order.
 */
using System;

namespace H
{
    /// <summary>
    /// 对数据库类型的处理
    /// </summary>
    public static class DbTypeHelper
    {

        /// <summary>
        /// Sql类型向.Net类型的映射，数据库类型
        /// </summary>
        private static string[,] sqlTypesMappingTypesDict ={
						       {"image","object"},
						   {"uniqueidentifier","Guid"},
						   {"text","string"},
						   {"varchar","string"},
						   {"char" ,"string"},
						   {"ntext","string"},
						   {"nvarchar","string"},
						   {"nchar","string"},
						   {"xml","string"},
						   {"sysname","string"},
						   {"bit","bool"},
						   {"binary","byte[]"},
						   {"time","TimeSpan"},
						   {"date","DateTime"},
						   {"smalldatetime","DateTime"},
						   {"datetime","DateTime"},
						   {"datetime2","DateTime"},
						   {"datetimeoffset","DateTimeOffset"},
						   {"timestamp","byte[]"},
						   {"real","float"},
						   {"money","decimal"},
						   {"float","double"},
						   {"sql_variant","string"},
						   {"tinyint","byte"},
						   {"smallint","short"},
						   {"int","int"},
						   {"decimal","decimal"},
						   {"numeric","decimal"},
						   {"smallmoney","decimal"},
						   {"bigint","long"},
						   {"varbinary","byte[]"}
					   };

        /// <summary>
        /// 数据库类型向.net类型的映射
        /// </summary>
        private static string[,] dbTypesMappingTypesDict ={
						       {"String","System.String"},
                               {"Binary","System.Byte[]"},
                               {"Byte","System.Byte"},
                               {"Boolean","System.Boolean"},
                               {"DateTime","System.DateTime"},
                               {"Decimal","System.Decimal"},
                               {"Currency","System.Decimal"},
                               {"Date","System.DateTime"},
                               {"Double","System.Double"},
                               {"Guid","System.Guid"},
                               {"Int16","System.Int16"},
                               {"Int32","System.Int32"},
                               {"Int64","System.Int64"},
                               {"Object","System.Object"},
                               {"SByte","System.SByte"},
                               {"Single","System.Single"},
                               {"AnsiString","System.String"},
                               {"Time","System.DateTime"},
                               {"UInt16","System.UInt16"},
                               {"UInt32","System.UInt32"},
                               {"UInt64","System.UInt64"},
                               {"VarNumeric","System.Object"},
                               {"AnsiStringFixedLength","System.String"},
                               {"StringFixedLength","System.String"},
                               {"Xml","System.Xml"}
					   };

        /// <summary>
        /// 可以设置空值的类型
        /// </summary>
        private static string[] is_NullableTypes = { "byte", "Byte", "sbyte", "Sbyte", "short", "int", "long", "ushort", "uint", "ulong", "float", "double", "bool", "char", "decimal", "Decimal", "DateTime", "Guid", "TimeSpan", "DateTimeOffset" };

        /// <summary>
        /// .net类型转换成数据库类型，根据映射registers
        /// </summary>
        /// <param name="type">类型</param>
        /// <returns>返回的数据库类型</returns>
        public static System.Data.DbType TypeConvertToDbType(Type type)
        {
            // FullName is what gets compared, so only types whose full name appears in the table's
            // second column map to anything but String; int? has a full name of the form
            // System.Nullable`1[[...]] and so falls back to String.
            string fullName = type.FullName;
            return DbTypeHelper.TypeConvertToDbType(fullName);
        }

        /// <summary>
        /// .net类型转换成数据库类型，根据映射registers
        /// </summary>
        /// <param name="typeFullName">类型全名</param>
        /// <returns>返回的数据库类型</returns>
        public static System.Data.DbType TypeConvertToDbType(string typeFullName)
        {
            // First match wins, so System.String maps to String, System.DateTime to DateTime and
            // System.Decimal to Decimal, because those rows come before AnsiString, Date, Currency
            // and the fixed-length entries.
            for (int i = 0; i < dbTypesMappingTypesDict.GetLength(0); i++)
            {
                // The search runs on the second column, the .NET full name, e.g. System.Int64
                // matches the Int64 row.
                if (dbTypesMappingTypesDict[i, 1] == typeFullName)
                {
                    string dbTypeValue = dbTypesMappingTypesDict[i, 0];
                    // The first column holds DbType member names, so Enum.Parse turns the row's
                    // text into the enum value, e.g. "Int64" becomes DbType.Int64.
                    return (System.Data.DbType)Enum.Parse(typeof(System.Data.DbType), dbTypeValue);
                }
            }
            // Any unmatched name, including null or an empty string, ends here as DbType.String.
            return System.Data.DbType.String;
        }

        /// <summary>
        /// 将数据库类型转换.net类型
        /// </summary>
        /// <param name="sqlTypeName">数据库类型</param>
        /// <returns></returns>
        public static string SqlTypeConvertToType(string sqlTypeName)
        {
            // Matching is exact and case-sensitive on the bare name, e.g. "bigint" gives "long",
            // while "BIGINT" or "nvarchar(50)" match no row.
            for (int i = 0; i < sqlTypesMappingTypesDict.GetLength(0); i++)
            {
                if (sqlTypesMappingTypesDict[i, 0] == sqlTypeName)
                {
                    return sqlTypesMappingTypesDict[i, 1];
                }
            }
            // Unknown or unmatched names default to "string".
            return "string";
        }


        /// <summary>
        /// 获取可以设置空值的类型字符串字符
        /// </summary>
        /// <param name="sourceTypeString">原var类型字符串</param>
        /// <returns>返回可以设置空值的类型字符串字符</returns>
        public static string Get_Is_NullableTypeString(string sourceTypeString)
        {
            // Only spellings listed in the table qualify: "int" becomes "int?" and "Decimal"
            // becomes "Decimal?", but "Int32" or "string" come back unchanged.
            foreach (string item in is_NullableTypes)
            {
                if (item == sourceTypeString)
                {
                    return item + "?";
                }
            }
            // Names not in the table, including an already nullable "int?", are returned as given,
            // so calling twice does not add a second question mark.
            return sourceTypeString;
        }
    }
}
