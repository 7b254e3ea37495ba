/*
 * Builds SQL Server statement text for a model class, using the class name as the table name and
 * turning an anonymous object's properties into bracketed column names and @ placeholders. Each
 * public builder converts its object to SqlParameter objects through GetParameters, then joins one
 * fragment per parameter into a where, set, column or values list. Values are never put into the
 * text, so the caller must run the string with the parameters from GetParameters for the same
 * object, and for updates with both sets combined. Where clauses begin with 1=1 so that each
 * condition can start with and.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Text;

namespace H.Database
{
    /// <summary>
    /// 模型sql帮助器
    /// </summary>
    public static class ModelSqlHelper
    {
        /// <summary>
        /// 获取sql参数集合利用 new{name=value} 动态类型
        /// </summary>
        /// <param name="parametersNameAndValues">数组格式为{属性，值，属性，值，...}</param>
        /// <returns></returns>
        public static SqlParameter[] GetParameters(params object[] parametersNameAndValues)
        {
            return ModelConvert.GetParameters(parametersNameAndValues);
        }
        /// <summary>
        /// 获取sql参数集合
        /// </summary>
        /// <param name="parametersNameAndValueDictionary">属性名和值字典集合</param>
        /// <returns></returns>
        public static SqlParameter[] GetParameters(IDictionary<string, object> parametersNameAndValueDictionary)
        {
            return ModelConvert.GetParameters(parametersNameAndValueDictionary);
        }
        /// <summary>
        /// 获取sql参数集合
        /// </summary>
        /// <param name="parametersNameAndValue">匿名类型 new{name=value}</param>
        /// <returns></returns>
        public static SqlParameter[] GetParameters(object parametersNameAndValue)
        {
            // A null result from the conversion becomes an empty array, so the builders below can
            // loop without a check and, given no properties, produce a where clause of only 1=1.
            return ModelConvert.GetParameters(parametersNameAndValue) ?? new SqlParameter[0];
        }
        #region 获取IsExistsSql
        /// <summary>
        /// 返回是否存在记录
        /// </summary>
        /// <typeparam name="TModel">表名为类名</typeparam>   
        /// <param name="queryPropertiesNameAndValue">匿名类型 new{name=value}</param>
        /// <returns></returns>
        public static string GetIsExistsSql<TModel>(object queryPropertiesNameAndValue)
        {
            string tableName = typeof(TModel).Name;
            StringBuilder whereSql = new StringBuilder();
            SqlParameter[] parameters = GetParameters(queryPropertiesNameAndValue);
            foreach (SqlParameter para in parameters)
            {
                // The parameter name serves both as the bracketed column and as the placeholder,
                // so property names must match column names; for new{Id=5} on a class User this
                // adds " and [Id] = @Id ".
                whereSql.AppendFormat(" and [{0}] = @{0} ", para.ParameterName);
            }
            // The statement returns a single bit, 1 when any row meets every condition and 0
            // otherwise; with no properties it tests whether the table holds any row at all.
            return string.Format("if exists(select * from [{0}] where 1=1 {1}) select cast(1 as bit) else select cast(0 as bit);", tableName, whereSql.ToString());
        }
        #endregion
        #region GetQuerySql

        /// <summary>
        /// 返回通过属性值指定最适合的查询sql
        /// </summary>
        /// <typeparam name="TModel">表名为类名</typeparam>
        /// <param name="queryPropertiesNameAndValue">属性名和值匿名对象</param>
        /// <returns></returns>
        public static string GetQuerySql<TModel>(object queryPropertiesNameAndValue)
        {
            string tableName = typeof(TModel).Name;
            StringBuilder whereSql = new StringBuilder();
            SqlParameter[] parameters = GetParameters(queryPropertiesNameAndValue);
            foreach (SqlParameter para in parameters)
            {
                whereSql.AppendFormat(" and [{0}] = @{0} ", para.ParameterName);
            }
            return string.Format("select * from [{0}] where 1=1 {1}", tableName, whereSql.ToString());
        }
        /// <summary>
        /// 返回通过属性值指定的记录数查询sql
        /// </summary>
        /// <typeparam name="TModel">表名为类名</typeparam>
        /// <param name="queryPropertiesNameAndValue">匿名对象</param>
        /// <returns></returns>
        public static string GetCountSql<TModel>(object queryPropertiesNameAndValue)
        {
            string tableName = typeof(TModel).Name;
            StringBuilder whereSql = new StringBuilder();
            SqlParameter[] parameters = GetParameters(queryPropertiesNameAndValue);
            foreach (SqlParameter para in parameters)
            {
                whereSql.AppendFormat(" and [{0}] = @{0} ", para.ParameterName);
            }
            // count(0) counts every row like count(*), because the constant is never null.
            return string.Format("select count(0) from [{0}] where 1=1 {1}", tableName, whereSql.ToString());
        }
        /// <summary >
        /// 返回通过属性值指定最适合的查询sql
        /// </summary>
        /// <typeparam name="TModel">表名</typeparam>
        /// <returns></returns>
        public static string GetQuerySql<TModel>()
        {
            // Passing null leaves the where clause as 1=1, so every row of the table is selected;
            // the count overload below does the same for the row count.
            return GetQuerySql<TModel>(null);
        }
        /// <summary >
        /// 返回全部记录数的查询sql
        /// </summary>
        /// <typeparam name="TModel">表名</typeparam>
        /// <returns></returns>
        public static string GetCountSql<TModel>()
        {
            return GetCountSql<TModel>(null);
        }
        #endregion

        #region GetDeleteSql
        /// <summary>
        /// 返回删除sql
        /// </summary>
        /// <typeparam name="TModel">表名为类名</typeparam>
        /// <param name="targetPropertiesNameAndValue">对象名和值 匿名类型new{name=value}</param>
        /// <returns></returns>
        public static string GetRemoveSql<TModel>(object targetPropertiesNameAndValue)
        {
            string tableName = typeof(TModel).Name;
            StringBuilder whereSql = new StringBuilder();
            SqlParameter[] parameters = GetParameters(targetPropertiesNameAndValue);
            foreach (SqlParameter para in parameters)
            {
                whereSql.AppendFormat(" and [{0}] = @{0} ", para.ParameterName);
            }
            // With no properties the where clause is only 1=1, so the statement deletes every row
            // of the table.
            return string.Format("delete [{0}] where 1=1 {1};", tableName, whereSql.ToString());
        }
        #endregion

        #region GetUpdateSql

        /// <summary>
        /// 返回更新sql
        /// </summary>
        /// <typeparam name="TModel">表名为类名</typeparam>
        /// <param name="targetPropertiesNameAndValue">作为where语句的对象属性和值 匿名类型new{name=value}</param>
        /// <param name="changePropertiesNameAndValue">改变值后的对象属性和值 匿名类型new{name=value}</param>
        /// <returns></returns>
        public static string GetUpdateSql<TModel>(object targetPropertiesNameAndValue, object changePropertiesNameAndValue)
        {
            string tableName = typeof(TModel).Name;
            StringBuilder whereSql = new StringBuilder();
            StringBuilder updateSql = new StringBuilder();


            // Dictionaries are built from both objects only to compare property names; the SQL
            // itself is made from the parameter arrays further down.
            IDictionary<string, object> propTargetValueDictinary = DictionaryHelper.GetDictionary(targetPropertiesNameAndValue);
            IDictionary<string, object> propChangeValueDictinary = DictionaryHelper.GetDictionary(changePropertiesNameAndValue);

            //属性名如果已经存在where条件里面，则抛出异常
            foreach (KeyValuePair<string, object> keyValue in propTargetValueDictinary)
            {
                // A name present in both objects would give the same @Name placeholder in the set
                // list and the where list, so one value would have to serve both; the method
                // refuses this before building any text.
                if (propChangeValueDictinary.ContainsKey(keyValue.Key))
                {
                    throw new DataException(string.Format("错误：指定的模型属性{0}.{1}在targetPropertiesNameAndValue和changePropertiesNameAndValue中同时存在。", tableName, keyValue.Key));
                }
            }
            SqlParameter[] targetPropertiesNameAndValueParameters = GetParameters(targetPropertiesNameAndValue);
            SqlParameter[] changePropertiesNameAndValueParameters = GetParameters(changePropertiesNameAndValue);
            for (int i = 0; i < targetPropertiesNameAndValueParameters.Length; i++)
            {
                whereSql.AppendFormat(" and [{0}] = @{0} ", targetPropertiesNameAndValueParameters[i].ParameterName);
            }
            for (int i = 0; i < changePropertiesNameAndValueParameters.Length; i++)
            {
                // A comma goes before every assignment except the first, so for target new{Id=1}
                // and change new{Name, Age} on User the result is "update [User] set  [Name] =
                // @Name , [Age] = @Age  where 1=1  and [Id] = @Id  ;".
                if (i != 0)
                {
                    updateSql.Append(",");
                }
                updateSql.AppendFormat(" [{0}] = @{0} ", changePropertiesNameAndValueParameters[i].ParameterName);
            }
            return string.Format("update [{0}] set {1} where 1=1 {2} ;", tableName, updateSql.ToString(), whereSql.ToString());
        }
        #endregion

        #region GetInsertSql

        /// <summary>
        /// 返回Insert sql脚本
        /// </summary>
        /// <typeparam name="TModel">表名为类名</typeparam>
        /// <param name="propertiesNameAndValue">属性名和值 匿名类型 new{name=value}</param>
        /// <returns></returns>
        public static string GetInsertSql<TModel>(object propertiesNameAndValue)
        {
            string tableName = typeof(TModel).Name;
            StringBuilder columnSql = new StringBuilder();
            StringBuilder columnValueSql = new StringBuilder();
            SqlParameter[] parameters = GetParameters(propertiesNameAndValue);
            // Columns and placeholders are appended in the same pass and order, so the ith column
            // always lines up with the ith value; new{Name, Age} gives " [Name] , [Age] " and "
            // @Name , @Age ".
            for (int i = 0; i < parameters.Length; i++)
            {
                if (i != 0)
                {
                    columnSql.Append(",");
                    columnValueSql.Append(",");
                }
                columnSql.AppendFormat(" [{0}] ", parameters[i].ParameterName);
                columnValueSql.AppendFormat(" @{0} ", parameters[i].ParameterName);
            }
            return string.Format("insert into [{0}] ({1}) values ({2});", tableName, columnSql.ToString(), columnValueSql.ToString());
        }
        #endregion
    }
}
