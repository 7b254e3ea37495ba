/*
 * Moves data between plain model objects, DataTables and ADO.NET parameter objects, using
 * reflection over public properties throughout. The table-to-model methods build one new instance
 * per row. Each cell goes into the property whose name matches the column case-insensitively;
 * unmatched properties, DBNull cells and read-only properties keep their constructor values. The
 * model-to-table methods take the table name and column schema from the first model. The parameter
 * builders make one parameter per public property, named after it, typed through DbTypeHelper
 * (unwrapping Nullable<T> in GetPropertyInfoValueIsDbType), with DBNull for nulls; the HasAttr
 * variants keep only properties marked with ModelPropertyAttribute. The class holds no fields, so
 * no state carries over between calls.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;
using System.Data.Common;
using System.Data.SqlClient;
using H.Database;
using H;

namespace H
{
    /// <summary>
    /// 实体类和DataTable的转换
    /// </summary>
    public static class ModelConvert
    {
        /// <summary>
        /// 一个实体复制到另外一个实体中
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="myself"></param>
        /// <param name="objects"></param>
        public static void CopyToMyself<T>(T myself, T objects)
        {
            // A fresh T supplies the fallback values: where the source property is null, myself
            // receives whatever the parameterless constructor leaves in that property, not null.
            // For example, if the constructor sets Status = "new" and objects.Status is null,
            // myself.Status becomes "new". T therefore needs a public parameterless constructor.
            T initialObjects = Activator.CreateInstance<T>();
            Type type = typeof(T);
            // Every public instance property is read from objects and written to myself through a
            // fresh lookup by name, so each of these properties needs a public setter for the copy
            // to complete.
            foreach (PropertyInfo item in type.GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.SetProperty))
            {
                string propertyName = item.Name;
                object reValue = type.GetProperty(propertyName).GetValue(objects, null);

                // Non-nullable value-type properties box to a non-null object, so they always take
                // the source value, including zero; only reference-type and Nullable<T> properties
                // can reach the fallback branch.
                if (reValue != null)
                {
                    type.GetProperty(propertyName).SetValue(myself, reValue, null);
                }
                else
                {
                    type.GetProperty(propertyName).SetValue(myself, type.GetProperty(propertyName).GetValue(initialObjects, null), null);
                }
            }
        }

        /// <summary>
        /// 一个实体复制到另外一个实体中
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="myself"></param>
        /// <param name="tb"></param>
        public static void CopyToMyself<T>(T myself, DataTable tb)
        {
            // Only the first row is read, so the table must hold at least one row. Each column
            // name must equal a property name of T exactly, because Type.GetProperty matches
            // case-sensitively here, unlike the lower-cased matching in ToModels.
            T initialObjects = Activator.CreateInstance<T>();
            Type type = typeof(T);

            for (int i = 0; i < tb.Columns.Count; i++)
            {
                string propertyName = tb.Columns[i].ColumnName;

                if (!Convert.IsDBNull(tb.Rows[0][i]))
                {
                    // The cell is assigned without conversion, so the column's data type must be
                    // assignable to the property type; for example, an Int64 column cannot fill an
                    // Int32 property.
                    type.GetProperty(propertyName).SetValue(myself, tb.Rows[0][propertyName], null);
                }
                else
                {
                    // A DBNull cell is replaced by the value the property has on the freshly
                    // constructed T, not by null.
                    type.GetProperty(propertyName).SetValue(myself, type.GetProperty(propertyName).GetValue(initialObjects, null), null);
                }
            }
        }

        /// <summary>
        /// 判断属性值是否为null或对象
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="pInfo"></param>
        /// <returns></returns>
        private static bool HasSet(object obj, PropertyInfo pInfo)
        {
            return true;
        }

        /// <summary>
        /// 将表转换成记录
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="modelTable"></param>
        /// <returns></returns>
        public static T[] ToModels<T>(DataTable modelTable)
        {
            // A null table and a table with no rows both give null rather than an empty array, so
            // callers must check for null before using Length.
            if (modelTable == null)
            {
                return null;
            }
            if (modelTable.Rows.Count <= 0)
            {
                return null;
            }

            // This instance exists only to obtain T's public properties; each row gets its own new
            // instance below, so T needs a public parameterless constructor.
            T initialObjects = Activator.CreateInstance<T>();
            PropertyInfo[] localPropertyInfo = initialObjects.GetType().GetProperties();
            // The array length equals the row count and every slot is filled in the loop, so a
            // non-null result holds no null elements.
            T[] ts = new T[modelTable.Rows.Count];
            for (int i = 0; i < modelTable.Rows.Count; i++)
            {
                T itemModel = Activator.CreateInstance<T>();
                // For each cell the property list is scanned for a name equal to the column name
                // once both are lower-cased, so a column "USERID" fills a property "UserId". The
                // break stops at the first match. Columns with no matching property are ignored,
                // and properties with no matching column keep their constructor values. The work
                // grows as rows × columns × properties.
                for (int j = 0; j < modelTable.Columns.Count; j++)
                {
                    for (int k = 0; k < localPropertyInfo.Length; k++)
                    {
                        if (localPropertyInfo[k].Name.ToLower() == modelTable.Columns[j].ColumnName.ToLower() && ModelConvert.HasSet(initialObjects, localPropertyInfo[k]))
                        {
                            // DBNull cells and read-only properties are skipped, leaving the
                            // constructor's value in place; any other cell value is set as it is,
                            // so its runtime type must be assignable to the property type.
                            if (DBNull.Value == modelTable.Rows[i][j] || itemModel.GetType().GetProperty(localPropertyInfo[k].Name) == null || itemModel.GetType().GetProperty(localPropertyInfo[k].Name).CanWrite == false) break;
                            itemModel.GetType().GetProperty(localPropertyInfo[k].Name).SetValue(itemModel, modelTable.Rows[i][j], null);
                            break;
                        }
                    }
                }
                ts[i] = itemModel;
            }
            return ts;
        }

        /// <summary>
        /// 将表转换成记录
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="modelTable"></param>
        /// <returns></returns>
        public static List<T> ToModelList<T>(DataTable modelTable)
        {
            // Mirrors ToModels<T> row for row but collects into a List<T>. A null or empty table
            // again gives null, so a non-null result always holds one model per row and is never
            // empty.
            if (modelTable == null)
            {
                return null;
            }
            if (modelTable.Rows.Count <= 0)
            {
                return null;
            }
            List<T> ts = new List<T>();

            T initialObjects = Activator.CreateInstance<T>();
            PropertyInfo[] localPropertyInfo = initialObjects.GetType().GetProperties();

            for (int i = 0; i < modelTable.Rows.Count; i++)
            {
                T itemModel = Activator.CreateInstance<T>();
                for (int j = 0; j < modelTable.Columns.Count; j++)
                {
                    // Column-to-property matching is the same lower-cased, first-match scan as in
                    // ToModels<T>, with DBNull cells and read-only properties skipped.
                    for (int k = 0; k < localPropertyInfo.Length; k++)
                    {
                        if (localPropertyInfo[k].Name.ToLower() == modelTable.Columns[j].ColumnName.ToLower() && ModelConvert.HasSet(initialObjects, localPropertyInfo[k]))
                        {
                            if (DBNull.Value == modelTable.Rows[i][j] || itemModel.GetType().GetProperty(localPropertyInfo[k].Name) == null || itemModel.GetType().GetProperty(localPropertyInfo[k].Name).CanWrite == false) break;
                            itemModel.GetType().GetProperty(localPropertyInfo[k].Name).SetValue(itemModel, modelTable.Rows[i][j], null);
                            break;
                        }
                    }
                }
                ts.Add(itemModel);
            }
            return ts;
        }

        /// <summary>
        /// 将表转换成第一个数据
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="modelTable"></param>
        /// <returns></returns>
        public static T ToModel<T>(DataTable modelTable)
        {
            return ToModel<T>(modelTable, 0);
        }

        /// <summary>
        /// 将表转换成第一个数据
        /// </summary>
        /// <param name="modelTable"></param>
        /// <param name="rowIndex"></param>
        /// <returns></returns>
        public static T ToModel<T>(DataTable modelTable, int rowIndex)
        {
            // The table is first narrowed by DataSetManager.GetTableTop with rowIndex and a count
            // of 1. Because the parameter is reassigned, the checks below look at that narrowed
            // result, not at the caller's table.
            modelTable = Database.DataSetManager.GetTableTop(modelTable, rowIndex, 1);
            // A null or empty narrowed table gives default(T) instead of an exception: null for
            // reference types, zero-filled for structs.
            if (modelTable == null)
            {
                return default(T);
            }
            if (modelTable.Rows.Count <= 0)
            {
                return default(T);
            }
            // Mapping goes through ToModels<T>, so column matching and DBNull handling are the
            // same as for a whole-table conversion; only the first mapped model is returned.
            T[] list = ToModels<T>(modelTable);
            if (list != null && list.Length > 0)
            {
                return list[0];
            }
            return default(T);
        }

        /// <summary>
        /// 将表转换成记录
        /// </summary>
        /// <param name="modelTable"></param>
        /// <param name="modelType"></param>
        /// <returns></returns>
        public static object[] ToModels(DataTable modelTable, Type modelType)
        {
            // Non-generic form of ToModels<T> for a type known only at run time. modelType must
            // have a public parameterless constructor for Activator.CreateInstance. The result is
            // an object[] whose elements are modelType instances, or null for a null or empty
            // table.
            if (modelTable == null)
            {
                return null;
            }
            if (modelTable.Rows.Count <= 0)
            {
                return null;
            }

            object initialObjects = Activator.CreateInstance(modelType);
            PropertyInfo[] localPropertyInfo = modelType.GetProperties();
            object[] ts = new object[modelTable.Rows.Count];
            for (int i = 0; i < modelTable.Rows.Count; i++)
            {
                // Each row is mapped into its own new modelType instance, so a value from one row
                // never appears in another row's object.
                object itemModel = Activator.CreateInstance(modelType);
                for (int j = 0; j < modelTable.Columns.Count; j++)
                {
                    for (int k = 0; k < localPropertyInfo.Length; k++)
                    {
                        if (localPropertyInfo[k].Name.ToLower() == modelTable.Columns[j].ColumnName.ToLower() && ModelConvert.HasSet(initialObjects, localPropertyInfo[k]))
                        {
                            if (DBNull.Value == modelTable.Rows[i][j] || itemModel.GetType().GetProperty(localPropertyInfo[k].Name) == null || itemModel.GetType().GetProperty(localPropertyInfo[k].Name).CanWrite == false) break;
                            // The setter is looked up on modelType rather than on the instance's
                            // runtime type; both are the same here because itemModel was created
                            // from modelType.
                            modelType.GetProperty(localPropertyInfo[k].Name).SetValue(itemModel, modelTable.Rows[i][j], null);
                            break;
                        }
                    }
                }
                ts[i] = itemModel;
            }
            return ts;
        }

        /// <summary>
        /// 将表转换成记录
        /// </summary>
        /// <param name="modelTable"></param>
        /// <param name="modelType"></param>
        /// <returns></returns>
        public static List<object> ToModelList(DataTable modelTable, Type modelType)
        {
            // Same mapping as ToModels(DataTable, Type), returning a List<object>; null again
            // stands for both a null table and a table with no rows.
            if (modelTable == null)
            {
                return null;
            }
            if (modelTable.Rows.Count <= 0)
            {
                return null;
            }

            List<object> ts = new List<object>();

            object initialObjects = Activator.CreateInstance(modelType);
            PropertyInfo[] localPropertyInfo = modelType.GetProperties();

            for (int i = 0; i < modelTable.Rows.Count; i++)
            {
                object itemModel = Activator.CreateInstance(modelType);
                for (int j = 0; j < modelTable.Columns.Count; j++)
                {
                    for (int k = 0; k < localPropertyInfo.Length; k++)
                    {
                        if (localPropertyInfo[k].Name.ToLower() == modelTable.Columns[j].ColumnName.ToLower() && ModelConvert.HasSet(initialObjects, localPropertyInfo[k]))
                        {
                            if (DBNull.Value == modelTable.Rows[i][j] || itemModel.GetType().GetProperty(localPropertyInfo[k].Name) == null || itemModel.GetType().GetProperty(localPropertyInfo[k].Name).CanWrite == false) break;
                            modelType.GetProperty(localPropertyInfo[k].Name).SetValue(itemModel, modelTable.Rows[i][j], null);
                            break;
                        }
                    }
                }
                ts.Add(itemModel);
            }
            return ts;
        }


        /// <summary>
        /// 将原型转为表
        /// </summary>
        /// <param name="models"></param>
        /// <returns></returns>
        public static DataTable ToTable<T>(List<T> models) where T : ModelPropertyAttribute
        {
            // The list is turned into an array before the array overload runs its null check, so
            // models itself must not be null here; an empty list still gives null.
            return ToTable<T>(models.ToArray());
        }

        /// <summary>
        /// 将原型转为表
        /// </summary>
        /// <param name="models"></param>
        /// <returns></returns>
        public static DataTable ToTable<T>(T[] models) where T : ModelPropertyAttribute
        {
            // Null or empty input gives null rather than a table with no rows.
            if (models == null)
            {
                return null;
            }
            if (models.Length <= 0)
            {
                return null;
            }

            // The table name and the column schema both come from the first model's runtime type,
            // so every property name of each later model must already be a column for the row
            // assignment below to succeed.
            DataTable dt = new DataTable(models[0].GetType().Name);
            PropertyInfo[] propertyArry = models[0].GetType().GetProperties();
            foreach (PropertyInfo pitem in propertyArry)
            {
                // A column's data type comes from the first model's value, not from the declared
                // property type. A non-null value fixes the column to that value's runtime type,
                // while a null leaves the column at the DataTable default of string. For example,
                // with Age = 30 on the first model the Age column is Int32, but with Age = null it
                // is String.
                if (pitem.GetValue(models[0], null) == null)
                {
                    dt.Columns.Add(pitem.Name);
                }
                else
                {
                    dt.Columns.Add(pitem.Name, pitem.GetValue(models[0], null).GetType());
                }
            }
            for (int i = 0; i < models.Length; i++)
            {
                DataRow dr = dt.NewRow();
                PropertyInfo[] arry = models[i].GetType().GetProperties();
                foreach (PropertyInfo item in arry)
                {
                    // A null property value is stored as DBNull, since a typed DataRow column
                    // refuses a plain null.
                    dr[item.Name] = item.GetValue(models[i], null) ?? DBNull.Value;
                }
                dt.Rows.Add(dr);
            }
            // AcceptChanges marks every added row as Unchanged, so the returned table reports no
            // pending changes, as if it had been loaded rather than built.
            dt.AcceptChanges();
            return dt;
        }

        /// <summary>
        /// 将原型转为表
        /// </summary>
        /// <param name="models"></param>
        /// <returns></returns>
        public static DataTable ToTable(object[] models)
        {
            // Untyped counterpart of ToTable<T>. The models need not share a declared type, but
            // the first one still fixes the table name and the columns.
            if (models == null)
            {
                return null;
            }
            if (models.Length <= 0)
            {
                return null;
            }

            DataTable dt = new DataTable(models[0].GetType().Name);
            PropertyInfo[] propertyArry = models[0].GetType().GetProperties();
            foreach (PropertyInfo pitem in propertyArry)
            {
                // Column typing follows the first model's values as in ToTable<T>: a null first
                // value yields a string column, any other value its runtime type.
                if (pitem.GetValue(models[0], null) == null)
                {
                    dt.Columns.Add(pitem.Name);
                }
                else
                {
                    dt.Columns.Add(pitem.Name, pitem.GetValue(models[0], null).GetType());
                }
            }
            for (int i = 0; i < models.Length; i++)
            {
                DataRow dr = dt.NewRow();
                PropertyInfo[] arry = models[i].GetType().GetProperties();
                foreach (PropertyInfo item in arry)
                {
                    // Each model is read through its own runtime type. The column for each
                    // property name must already exist; a null is stored as DBNull.
                    dr[item.Name] = item.GetValue(models[i], null) ?? DBNull.Value;
                }
                dt.Rows.Add(dr);
            }
            dt.AcceptChanges();
            return dt;
        }

        /// <summary>
        /// 返回属性值的DbType
        /// </summary>
        /// <returns></returns>
        private static DbType GetPropertyInfoValueIsDbType(PropertyInfo info)
        {
            // Nullable<X> properties are recognised by the generic type's simple name, and X is
            // cut out of the full name, which embeds it as an assembly-qualified argument between
            // "[[" and the first comma. For example, in a full name such as
            // "System.Nullable`1[[System.Int32, mscorlib, ...]]" the "[[" is at index 17. The name
            // therefore starts at 19 and the comma is at 31, so Substring(19, 12) yields
            // "System.Int32" for DbTypeHelper.
            string nullableT = "Nullable`1";
            if (info.PropertyType.Name == nullableT)
            {
                string fullName = info.PropertyType.FullName;
                int tValueStart = fullName.IndexOf("[[", nullableT.Length) + 2;
                if (tValueStart >= 0)
                {
                    int tValueEnd = fullName.IndexOf(',', tValueStart);
                    // Without a comma after the argument the underlying type name cannot be cut
                    // out, so the parameter falls back to AnsiString.
                    if (tValueEnd < 0)
                    {
                        return DbType.AnsiString;
                    }
                    string tValue = fullName.Substring(tValueStart, tValueEnd - tValueStart);
                    return DbTypeHelper.TypeConvertToDbType(tValue);
                }
                return DbType.AnsiString;
            }
            // Other property types are mapped from their full name directly, for example
            // "System.String".
            return DbTypeHelper.TypeConvertToDbType(info.PropertyType.FullName);
        }

        /// <summary>
        /// 判断对象是否类似Nullable`1
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        private static bool IsNullType(object obj)
        {
            BindingFlags findAttrFlags = BindingFlags.Public;
            PropertyInfo attrNameInfo = obj.GetType().GetProperty("HasValue", findAttrFlags);
            if (attrNameInfo == null)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 返回类似Nullable`1的值
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        private static object GetIsNullTypeValue(object obj)
        {
            BindingFlags findAttrFlags = BindingFlags.Public;
            PropertyInfo attrNameInfo = obj.GetType().GetProperty("Value", findAttrFlags);
            return attrNameInfo.GetValue(obj, null);
        }

        /// <summary>
        /// 获取横型参数的Value类型
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        private static Type GetIsNullTypeMappingNotNullType(object obj)
        {
            BindingFlags findAttrFlags = BindingFlags.Public;
            PropertyInfo attrNameInfo = obj.GetType().GetProperty("Value", findAttrFlags);
            if (attrNameInfo != null)
            {
                return attrNameInfo.GetValue(obj, null).GetType();
            }
            return typeof(string);
        }

        /// <summary>
        /// 将实体模型转换成Ado.net的参数列表
        /// </summary>
        /// <param name="model">数据模型或实体</param>
        /// <returns></returns>
        public static Tparameter[] GetDbParameters<Tparameter>(object model) where Tparameter : DbParameter, IDataParameter
        {
            // A null model gives null, not an empty array. Otherwise one parameter is built per
            // public property of the model's runtime type. Reflection does not guarantee the order
            // of properties, so these parameters should be bound by name, not by position.
            if (model == null) return null;
            PropertyInfo[] infos = model.GetType().GetProperties();
            Tparameter[] parameters = new Tparameter[infos.Length];
            string nullableT = "Nullable`1";
            for (int i = 0; i < infos.Length; i++)
            {
                // Tparameter is created through Activator, so besides the constraint it needs a
                // public parameterless constructor, as SqlParameter and OleDbParameter have.
                Tparameter parameter = Activator.CreateInstance<Tparameter>();
                object parameterValue = infos[i].GetValue(model, null) ?? DBNull.Value;
                // For Nullable<X> properties the DbType comes from X, and SourceColumnNullMapping
                // is set so the parameter is marked as mapping a nullable source column. Every
                // other property type maps its own full name through DbTypeHelper.
                if (infos[i].PropertyType.Name == nullableT)
                {
                    parameter.DbType = GetPropertyInfoValueIsDbType(infos[i]);
                    parameter.SourceColumnNullMapping = true;
                }
                else
                {
                    parameter.DbType = DbTypeHelper.TypeConvertToDbType(infos[i].PropertyType.FullName);
                }
                // The parameter name is the bare property name, with no prefix added here.
                parameter.ParameterName = infos[i].Name;
                // A null property value is assigned as DBNull.Value.
                parameter.Value = parameterValue;
                parameters[i] = parameter;
            }
            // The array has exactly one element per public property, and none of them is null.
            return parameters;
        }

        /// <summary>
        /// 将实体模型转换成Ado.net的参数列表
        /// </summary>
        /// <param name="model">数据模型或实体</param>
        /// <returns></returns>
        public static List<Tparameter> GetDbParameterList<Tparameter>(object model) where Tparameter : DbParameter, IDataParameter
        {
            // List form of GetDbParameters<Tparameter>, with the same typing and DBNull rules; a
            // null model gives null.
            if (model == null) return null;
            List<Tparameter> parameterList = new List<Tparameter>();
            PropertyInfo[] infos = model.GetType().GetProperties();
            string nullableT = "Nullable`1";
            foreach (PropertyInfo info in infos)
            {
                Tparameter parameter = Activator.CreateInstance<Tparameter>();
                if (info.PropertyType.Name == nullableT)
                {
                    parameter.DbType = GetPropertyInfoValueIsDbType(info);
                    parameter.SourceColumnNullMapping = true;
                }
                else
                {
                    parameter.DbType = DbTypeHelper.TypeConvertToDbType(info.PropertyType.FullName);
                }
                object parameterValue = info.GetValue(model, null) ?? DBNull.Value;
                // The name and value are written through reflection lookups of the ParameterName
                // and Value properties on the parameter's runtime type, which reach the same
                // setters as a direct assignment.
                parameter.GetType().GetProperty("ParameterName").SetValue(parameter, info.Name, null);
                // A null property value has become DBNull.Value above, so every parameter gets a
                // value.
                if (parameterValue != null)
                {
                    parameter.Value = parameterValue;
                    parameter.GetType().GetProperty("Value").SetValue(parameter, parameterValue, null);
                }
                parameterList.Add(parameter);
            }
            return parameterList;
        }

        /// <summary>
        /// 将实体模型转换成Ado.net的参数列表
        /// </summary>
        /// <param name="model">数据模型或实体</param>
        /// <param name="types">参数类型</param>
        /// <returns></returns>
        public static DbParameter[] GetDbParameters(object model, DbParameter types)
        {
            if (model == null) return null;
            // The types argument serves only as a prototype: its runtime type decides which
            // provider's parameter class is created for every property, and it must not be null.
            // For example, passing new SqlParameter() gives an array whose elements are all
            // SqlParameter.
            Type parameterType = types.GetType();
            PropertyInfo[] infos = model.GetType().GetProperties();
            DbParameter[] parameters = new DbParameter[infos.Length];
            string nullableT = "Nullable`1";
            for (int i = 0; i < infos.Length; i++)
            {
                object parameterValue = infos[i].GetValue(model, null) ?? DBNull.Value;
                // The parameter is created through Activator.CreateInstance, so the prototype's
                // type needs a public parameterless constructor.
                DbParameter parameter = (DbParameter)Activator.CreateInstance(parameterType);
                if (infos[i].PropertyType.Name == nullableT)
                {
                    parameter.DbType = GetPropertyInfoValueIsDbType(infos[i]);
                    parameter.SourceColumnNullMapping = true;
                }
                else
                {
                    parameter.DbType = DbTypeHelper.TypeConvertToDbType(infos[i].PropertyType.FullName);
                }
                parameter.ParameterName = infos[i].Name;
                // Null property values are assigned as DBNull.Value.
                if (parameterValue != null)
                {
                    parameter.Value = parameterValue;
                }
                parameters[i] = parameter;
            }
            return parameters;
        }

        /// <summary>
        /// 将实体模型转换成Ado.net的参数列表
        /// </summary>
        /// <param name="model">数据模型或实体</param>
        /// <param name="types">参数类型</param>
        /// <returns></returns>
        public static List<DbParameter> GetDbParameterList(object model, DbParameter types)
        {
            // List form of GetDbParameters(object, DbParameter): types is used the same way as a
            // prototype, with one parameter per property and DBNull for null values.
            if (model == null) return null;
            Type parameterType = types.GetType();
            List<DbParameter> parameterList = new List<DbParameter>();
            PropertyInfo[] infos = model.GetType().GetProperties();
            string nullableT = "Nullable`1";
            foreach (PropertyInfo info in infos)
            {
                DbParameter parameter = (DbParameter)Activator.CreateInstance(parameterType);
                object parameterValue = info.GetValue(model, null) ?? DBNull.Value;
                if (info.PropertyType.Name == nullableT)
                {
                    parameter.DbType = GetPropertyInfoValueIsDbType(info);
                    parameter.SourceColumnNullMapping = true;
                }
                else
                {
                    parameter.DbType = DbTypeHelper.TypeConvertToDbType(info.PropertyType.FullName);
                }
                parameter.ParameterName = info.Name;
                if (parameterValue != null)
                {
                    parameter.Value = parameterValue;
                }
                parameterList.Add(parameter);
            }
            return parameterList;
        }

        /// <summary>
        /// 将实体模型转换成Ado.net的参数列表
        /// </summary>
        /// <param name="model">数据模型或实体</param>
        /// <returns></returns>
        public static IDataParameter[] GetDbParameters(object model, IDataParameter types)
        {
            // Same prototype scheme for parameters seen only through IDataParameter; the
            // prototype's runtime type still decides which class is created.
            if (model == null) return null;
            Type parameterType = types.GetType();
            PropertyInfo[] infos = model.GetType().GetProperties();
            IDataParameter[] parameters = new IDataParameter[infos.Length];
            string nullableT = "Nullable`1";
            for (int i = 0; i < infos.Length; i++)
            {
                IDataParameter parameter = (IDataParameter)Activator.CreateInstance(parameterType);
                // IDataParameter exposes no SourceColumnNullMapping, so Nullable<X> properties get
                // only the DbType of X here, unlike the DbParameter overloads.
                if (infos[i].PropertyType.Name == nullableT)
                {
                    parameter.DbType = GetPropertyInfoValueIsDbType(infos[i]);
                }
                else
                {
                    parameter.DbType = DbTypeHelper.TypeConvertToDbType(infos[i].PropertyType.FullName);
                }
                object parameterValue = infos[i].GetValue(model, null) ?? DBNull.Value;
                parameter.ParameterName = infos[i].Name;
                // A null property value is assigned as DBNull.Value.
                if (parameterValue != null)
                {
                    parameter.Value = parameterValue;
                }
                parameters[i] = parameter;
            }
            return parameters;
        }

        /// <summary>
        /// 将实体模型转换成Ado.net的参数列表
        /// </summary>
        /// <param name="model">数据模型或实体</param>
        /// <returns></returns>
        public static List<IDataParameter> GetDbParameterList(object model, IDataParameter types)
        {
            // List form of the IDataParameter overload; nullable properties likewise get no
            // SourceColumnNullMapping.
            if (model == null) return null;
            Type parameterType = types.GetType();
            List<IDataParameter> parameterList = new List<IDataParameter>();
            PropertyInfo[] infos = model.GetType().GetProperties();
            string nullableT = "Nullable`1";
            foreach (PropertyInfo info in infos)
            {
                IDataParameter parameter = (IDataParameter)Activator.CreateInstance(parameterType);
                if (info.PropertyType.Name == nullableT)
                {
                    parameter.DbType = GetPropertyInfoValueIsDbType(info);
                }
                else
                {
                    parameter.DbType = DbTypeHelper.TypeConvertToDbType(info.PropertyType.FullName);
                }
                object parameterValue = info.GetValue(model, null) ?? DBNull.Value;
                parameter.ParameterName = info.Name;
                if (parameterValue != null)
                {
                    parameter.Value = parameterValue;
                }
                parameterList.Add(parameter);
            }
            return parameterList;
        }

        /// <summary>
        /// 将实体模型转换成Ado.net的参数列表(过滤掉空对象)，配置属性可以参考H.Core.Extension.ModelPropertyAttribute
        /// </summary>
        /// <param name="model">数据模型或实体</param>
        /// <returns></returns>
        public static Tparameter[] GetHasAttrDbParameters<Tparameter>(object model) where Tparameter : DbParameter, IDataParameter
        {
            // Only properties that carry ModelPropertyAttribute become parameters. The array is
            // sized for all properties and unmarked positions stay null, and the array is passed
            // through ArrayHelper.FilterIsNullObject before it is returned. For example, with Id
            // and Age marked and Name not, the array is [Id, null, Age] before that call.
            if (model == null) return null;
            PropertyInfo[] infos = model.GetType().GetProperties();
            Tparameter[] parameters = new Tparameter[infos.Length];
            string nullableT = "Nullable`1";
            for (int i = 0; i < infos.Length; i++)
            {
                // The attribute is read with inherit set to false and none of its data is used;
                // its presence alone selects the property.
                object[] attrs = infos[i].GetCustomAttributes(typeof(ModelPropertyAttribute), false);
                if (attrs.Length > 0)
                {
                    Tparameter parameter = Activator.CreateInstance<Tparameter>();
                    object parameterValue = infos[i].GetValue(model, null) ?? DBNull.Value;
                    if (infos[i].PropertyType.Name == nullableT)
                    {
                        parameter.DbType = GetPropertyInfoValueIsDbType(infos[i]);
                        parameter.SourceColumnNullMapping = true;
                    }
                    else
                    {
                        parameter.DbType = DbTypeHelper.TypeConvertToDbType(infos[i].PropertyType.FullName);
                    }
                    parameter.ParameterName = infos[i].Name;
                    parameter.Value = parameterValue;
                    parameters[i] = parameter;
                }
            }
            // The array handed over still has one slot per property, with null in every slot for
            // an unmarked property.
            return ArrayHelper.FilterIsNullObject<Tparameter>(parameters);
        }

        /// <summary>
        /// 将实体模型转换成Ado.net的参数列表(过滤掉空对象)，配置属性可以参考H.Core.Extension.ModelPropertyAttribute
        /// </summary>
        /// <param name="model">数据模型或实体</param>
        /// <returns></returns>
        public static List<Tparameter> GetHasAttrDbParameterList<Tparameter>(object model) where Tparameter : DbParameter, IDataParameter
        {
            // List form of GetHasAttrDbParameters<Tparameter>. Unmarked properties are simply not
            // added, so no null filtering is needed, and a model with no marked properties gives
            // an empty list.
            if (model == null) return null;
            List<Tparameter> parameterList = new List<Tparameter>();
            PropertyInfo[] infos = model.GetType().GetProperties();
            string nullableT = "Nullable`1";
            foreach (PropertyInfo info in infos)
            {
                object[] attrs = info.GetCustomAttributes(typeof(ModelPropertyAttribute), false);
                if (attrs.Length > 0)
                {
                    Tparameter parameter = Activator.CreateInstance<Tparameter>();
                    if (info.PropertyType.Name == nullableT)
                    {
                        parameter.DbType = GetPropertyInfoValueIsDbType(info);
                        parameter.SourceColumnNullMapping = true;
                    }
                    else
                    {
                        parameter.DbType = DbTypeHelper.TypeConvertToDbType(info.PropertyType.FullName);
                    }
                    object parameterValue = info.GetValue(model, null) ?? DBNull.Value;
                    parameter.GetType().GetProperty("ParameterName").SetValue(parameter, info.Name, null);
                    // Null values are assigned as DBNull.Value.
                    if (parameterValue != null)
                    {
                        parameter.Value = parameterValue;
                        parameter.GetType().GetProperty("Value").SetValue(parameter, parameterValue, null);
                    }
                    parameterList.Add(parameter);
                }
            }
            return parameterList;
        }

        /// <summary>
        /// 将实体模型转换成Ado.net的参数列表(过滤掉空对象)，配置属性可以参考H.Core.Extension.ModelPropertyAttribute
        /// </summary>
        /// <param name="model">数据模型或实体</param>
        /// <param name="types">参数类型</param>
        /// <returns></returns>
        public static DbParameter[] GetHasAttrDbParameters(object model, DbParameter types)
        {
            // Attribute-filtered form of the prototype overload: types fixes the parameter class,
            // and unmarked properties leave null slots that ArrayHelper.FilterIsNullObject
            // receives.
            if (model == null) return null;
            Type parameterType = types.GetType();
            PropertyInfo[] infos = model.GetType().GetProperties();
            DbParameter[] parameters = new DbParameter[infos.Length];
            string nullableT = "Nullable`1";
            for (int i = 0; i < infos.Length; i++)
            {
                object[] attrs = infos[i].GetCustomAttributes(typeof(ModelPropertyAttribute), false);
                if (attrs.Length > 0)
                {
                    object parameterValue = infos[i].GetValue(model, null) ?? DBNull.Value;
                    DbParameter parameter = (DbParameter)Activator.CreateInstance(parameterType);
                    if (infos[i].PropertyType.Name == nullableT)
                    {
                        parameter.DbType = GetPropertyInfoValueIsDbType(infos[i]);
                        parameter.SourceColumnNullMapping = true;
                    }
                    else
                    {
                        parameter.DbType = DbTypeHelper.TypeConvertToDbType(infos[i].PropertyType.FullName);
                    }
                    parameter.ParameterName = infos[i].Name;
                    if (parameterValue != null)
                    {
                        parameter.Value = parameterValue;
                    }
                    parameters[i] = parameter;
                }
            }
            return ArrayHelper.FilterIsNullObject<DbParameter>(parameters);
        }

        /// <summary>
        /// 将实体模型转换成Ado.net的参数列表(过滤掉空对象)，配置属性可以参考H.Core.Extension.ModelPropertyAttribute
        /// </summary>
        /// <param name="model">数据模型或实体</param>
        /// <param name="types">参数类型</param>
        /// <returns></returns>
        public static List<DbParameter> GetHasAttrDbParameterList(object model, DbParameter types)
        {
            // Attribute-filtered list form with a prototype; only marked properties are added,
            // each as an instance of the runtime type of types.
            if (model == null) return null;
            Type parameterType = types.GetType();
            List<DbParameter> parameterList = new List<DbParameter>();
            PropertyInfo[] infos = model.GetType().GetProperties();
            string nullableT = "Nullable`1";
            foreach (PropertyInfo info in infos)
            {
                object[] attrs = info.GetCustomAttributes(typeof(ModelPropertyAttribute), false);
                if (attrs.Length > 0)
                {
                    DbParameter parameter = (DbParameter)Activator.CreateInstance(parameterType);
                    object parameterValue = info.GetValue(model, null) ?? DBNull.Value;
                    if (info.PropertyType.Name == nullableT)
                    {
                        parameter.DbType = GetPropertyInfoValueIsDbType(info);
                        parameter.SourceColumnNullMapping = true;
                    }
                    else
                    {
                        parameter.DbType = DbTypeHelper.TypeConvertToDbType(info.PropertyType.FullName);
                    }
                    parameter.ParameterName = info.Name;
                    if (parameterValue != null)
                    {
                        parameter.Value = parameterValue;
                    }
                    parameterList.Add(parameter);
                }
            }
            return parameterList;
        }

        /// <summary>
        /// 将实体模型转换成Ado.net的参数列表(过滤掉空对象)，配置属性可以参考H.Core.Extension.ModelPropertyAttribute
        /// </summary>
        /// <param name="model">数据模型或实体</param>
        /// <returns></returns>
        public static IDataParameter[] GetHasAttrDbParameters(object model, IDataParameter types)
        {
            // Attribute-filtered IDataParameter form. As in the other IDataParameter overloads,
            // nullable properties get their underlying DbType without SourceColumnNullMapping.
            if (model == null) return null;
            Type parameterType = types.GetType();
            PropertyInfo[] infos = model.GetType().GetProperties();
            IDataParameter[] parameters = new IDataParameter[infos.Length];
            string nullableT = "Nullable`1";
            for (int i = 0; i < infos.Length; i++)
            {
                object[] attrs = infos[i].GetCustomAttributes(typeof(ModelPropertyAttribute), false);
                if (attrs.Length > 0)
                {
                    IDataParameter parameter = (IDataParameter)Activator.CreateInstance(parameterType);
                    if (infos[i].PropertyType.Name == nullableT)
                    {
                        parameter.DbType = GetPropertyInfoValueIsDbType(infos[i]);
                    }
                    else
                    {
                        parameter.DbType = DbTypeHelper.TypeConvertToDbType(infos[i].PropertyType.FullName);
                    }
                    object parameterValue = infos[i].GetValue(model, null) ?? DBNull.Value;
                    parameter.ParameterName = infos[i].Name;
                    if (parameterValue != null)
                    {
                        parameter.Value = parameterValue;
                    }
                    parameters[i] = parameter;
                }
            }
            return ArrayHelper.FilterIsNullObject<IDataParameter>(parameters);
        }

        /// <summary>
        /// 将实体模型转换成Ado.net的参数列表(过滤掉空对象)，配置属性可以参考H.Core.Extension.ModelPropertyAttribute
        /// </summary>
        /// <param name="model">数据模型或实体</param>
        /// <returns></returns>
        public static List<IDataParameter> GetHasAttrDbParameterList(object model, IDataParameter types)
        {
            // List form of the attribute-filtered IDataParameter overload, adding only marked
            // properties.
            if (model == null) return null;
            Type parameterType = types.GetType();
            List<IDataParameter> parameterList = new List<IDataParameter>();
            PropertyInfo[] infos = model.GetType().GetProperties();
            string nullableT = "Nullable`1";
            foreach (PropertyInfo info in infos)
            {
                object[] attrs = info.GetCustomAttributes(typeof(ModelPropertyAttribute), false);
                if (attrs.Length > 0)
                {
                    IDataParameter parameter = (IDataParameter)Activator.CreateInstance(parameterType);
                    if (info.PropertyType.Name == nullableT)
                    {
                        parameter.DbType = GetPropertyInfoValueIsDbType(info);
                    }
                    else
                    {
                        parameter.DbType = DbTypeHelper.TypeConvertToDbType(info.PropertyType.FullName);
                    }
                    object parameterValue = info.GetValue(model, null) ?? DBNull.Value;
                    parameter.ParameterName = info.Name;
                    if (parameterValue != null)
                    {
                        parameter.Value = parameterValue;
                    }
                    parameterList.Add(parameter);
                }
            }
            return parameterList;
        }

        /// <summary>
        /// 获取参数
        /// </summary>
        /// <param name="parametersNameAndValues">参数和值对</param>
        /// <returns></returns>
        public static TDataParameter[] GetDataParameters<TDataParameter>(params object[] parametersNameAndValues) where TDataParameter : DbParameter, IDataParameter
        {
            // Each argument is turned into a name/value dictionary by
            // DictionaryHelper.GetDictionary and merged. When a name appears more than once, the
            // first value wins and later ones are dropped. For example, arguments giving {Id=1}
            // and {Id=2, Name="a"} yield Id=1 and Name="a". The default string comparer is
            // case-sensitive, so "Id" and "id" stay separate.
            if (parametersNameAndValues == null)
            {
                return null;
            }
            IDictionary<string, object> parametersNameAndValueDictionary = new Dictionary<string, object>();
            foreach (object parametersNameAndValue in parametersNameAndValues)
            {
                IDictionary<string, object> parameterNameAndValueDictionary = DictionaryHelper.GetDictionary(parametersNameAndValue);
                foreach (KeyValuePair<string, object> parameterPair in parameterNameAndValueDictionary)
                {
                    if (!parametersNameAndValueDictionary.ContainsKey(parameterPair.Key))
                    {
                        parametersNameAndValueDictionary.Add(parameterPair.Key, parameterPair.Value);
                    }
                }
            }
            // The merged dictionary binds to the IDictionary overload, which builds the
            // parameters.
            return GetDataParameters<TDataParameter>(parametersNameAndValueDictionary);
        }

        /// <summary>
        /// 获取参数
        /// </summary>
        /// <param name="parametersNameAndValueDictionary">参数</param>
        /// <returns></returns>
        public static TDataParameter[] GetDataParameters<TDataParameter>(IDictionary<string, object> parametersNameAndValueDictionary) where TDataParameter : DbParameter, IDataParameter
        {
            // A null dictionary gives null. Otherwise there is one parameter per entry, in the
            // dictionary's enumeration order, and entries whose key is null or empty are skipped.
            if (parametersNameAndValueDictionary == null)
            {
                return null;
            }
            List<TDataParameter> parameterList = new List<TDataParameter>();
            foreach (KeyValuePair<string, object> parameterPair in parametersNameAndValueDictionary)
            {
                string parameterName = parameterPair.Key;
                if (!string.IsNullOrEmpty(parameterName))
                {
                    TDataParameter parameter = Activator.CreateInstance<TDataParameter>();
                    parameter.GetType().GetProperty("ParameterName").SetValue(parameter, parameterName, null);
                    // A null value is assigned as DBNull.Value.
                    parameter.GetType().GetProperty("Value").SetValue(parameter, parameterPair.Value ?? DBNull.Value, null);
                    parameterList.Add(parameter);
                }
            }
            // If every key was null or empty, the result is an empty array, not null.
            return parameterList.ToArray();
        }

        /// <summary>
        /// 获取参数
        /// </summary>
        /// <param name="parametersNameAndValue">参数</param>
        /// <returns></returns>
        public static TDataParameter[] GetDataParameters<TDataParameter>(object parametersNameAndValue) where TDataParameter : DbParameter, IDataParameter
        {
            // A single argument of static type object binds here rather than to the params
            // overload. It is converted by DictionaryHelper.GetDictionary and handed to the
            // dictionary overload, and a null object gives null.
            if (parametersNameAndValue == null)
            {
                return null;
            }
            IDictionary<string, object> parametersNameAndValueDictionary = DictionaryHelper.GetDictionary(parametersNameAndValue);
            return GetDataParameters<TDataParameter>(parametersNameAndValueDictionary);
        }

        /// <summary>
        /// 获取参数
        /// </summary>
        /// <param name="parametersNameAndValues">参数和值对</param>
        /// <returns></returns>
        public static SqlParameter[] GetParameters(params object[] parametersNameAndValues)
        {
            // Builds SqlParameter objects directly, one batch per argument, and joins the batches
            // without merging. Unlike GetDataParameters, a name supplied by two arguments produces
            // two parameters with that name.
            if (parametersNameAndValues == null)
            {
                return null;
            }
            List<SqlParameter> parameterList = new List<SqlParameter>();
            foreach (object parametersNameAndValue in parametersNameAndValues)
            {
                // The loop variable is typed object, so this call binds to the single-object
                // overload rather than recursing into this params method.
                parameterList.AddRange(GetParameters(parametersNameAndValue));
            }
            return parameterList.ToArray();
        }

        /// <summary>
        /// 获取参数
        /// </summary>
        /// <param name="parametersNameAndValueDictionary">参数</param>
        /// <returns></returns>
        public static SqlParameter[] GetParameters(IDictionary<string, object> parametersNameAndValueDictionary)
        {
            // A null dictionary gives null; entries with a null or empty key are skipped.
            if (parametersNameAndValueDictionary == null)
            {
                return null;
            }
            List<SqlParameter> parameterList = new List<SqlParameter>();
            foreach (KeyValuePair<string, object> parameterPair in parametersNameAndValueDictionary)
            {
                string parameterName = parameterPair.Key;
                if (!string.IsNullOrEmpty(parameterName))
                {
                    // No DbType is set, so SqlClient infers the SQL type from the assigned value.
                    SqlParameter parameter = new SqlParameter();
                    parameter.ParameterName = parameterName;
                    // Values are passed through unchanged, except that a null becomes DBNull.Value.
                    parameter.Value = parameterPair.Value ?? DBNull.Value;
                    parameterList.Add(parameter);
                }
            }
            // If every key was null or empty, the result is an empty array, not null.
            return parameterList.ToArray();
        }

        /// <summary>
        /// 获取参数
        /// </summary>
        /// <param name="parametersNameAndValue">参数</param>
        /// <returns></returns>
        public static SqlParameter[] GetParameters(object parametersNameAndValue)
        {
            // A null object gives null; anything else is converted by
            // DictionaryHelper.GetDictionary and handed to the dictionary overload.
            if (parametersNameAndValue == null)
            {
                return null;
            }
            IDictionary<string, object> parametersNameAndValueDictionary = DictionaryHelper.GetDictionary(parametersNameAndValue);
            return GetParameters(parametersNameAndValueDictionary);
        }
    }
}
