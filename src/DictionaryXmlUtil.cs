/*
 * Stores a string-to-string dictionary as an XML configuration file and reads it back, passing
 * through a DataSet whose single table is named dict with key and value columns. Saving builds
 * that table, copies each pair into a row and hands the DataSet to DataSetXmlUtil; reading asks
 * DataSetXmlUtil for the table of the same name and copies its rows back. The three constants are
 * shared by both directions, so changing one changes the file format for reading and writing
 * alike.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace H
{
    /// <summary>
    /// 字典类XML和DataSet的转换处理
    /// </summary>
    public class DictionaryXmlUtil
    {
        /// <summary>
        /// xml配置根节点名
        /// </summary>
        public const string CONFIGURATIONNAME = "dict";
        /// <summary>
        /// 字典的KEY
        /// </summary>
        public const string KEY = "key";
        /// <summary>
        /// 字典的VALUE
        /// </summary>
        public const string VALUE = "value";
        /// <summary>
        /// 是否存在KEY元素
        /// </summary>
        /// <param name="sources">字典集合</param>
        /// <param name="key">待检查的KEY值</param>
        /// <returns></returns>
        public static bool HasKey(Dictionary<string, string> sources, string key)
        {
            // A null or empty dictionary reports no key, so GetValueOfKey never indexes into it.
            if (sources == null)
            {
                return false;
            }
            if (sources.Count <= 0)
            {
                return false;
            }
            // Keys are compared one by one with ordinal string equality; a null key never matches,
            // since the dictionary cannot hold one.
            foreach (KeyValuePair<string, string> pair in sources)
            {
                if (pair.Key == key)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// 通过KEY返回对应的VALUE值，如果不存在KEY值则返回为空
        /// </summary>
        /// <param name="sources">字典集合</param>
        /// <param name="key">待检查的KEY值</param>
        /// <returns></returns>
        public static string GetValueOfKey(Dictionary<string, string> sources, string key)
        {
            if (!HasKey(sources, key))
            {
                // A missing key and a key whose value is empty both give string.Empty, so callers
                // cannot tell them apart from the result alone.
                return string.Empty;
            }
            return sources[key];
        }
        /// <summary>
        /// 读取指定XML将其配置为字典类
        /// </summary>
        /// <param name="path">配置文件路径</param>
        /// <returns></returns>
        public static Dictionary<string, string> ReadDictionaryOf(string path)
        {
            DataTable dt = DataSetXmlUtil.ReadConfigFile(path, CONFIGURATIONNAME);
            Dictionary<string, string> result = new Dictionary<string, string>();
            // When no table comes back the caller still gets an empty, usable dictionary rather
            // than null.
            if (dt == null)
            {
                return result;
            }
            FillConnectionCollection(result, dt);
            return result;
        }
        /// <summary>
        /// 填充字典集合
        /// </summary>
        /// <param name="dictionary">连接字符串集合</param>
        /// <param name="tb">数据表</param>
        private static void FillConnectionCollection(Dictionary<string, string> dictionary, DataTable tb)
        {
            if (tb == null)
            {
                return;
            }
            if (tb.Rows.Count <= 0)
            {
                return;
            }
            // A table lacking either column is ignored as a whole, leaving the dictionary empty.
            if (!tb.Columns.Contains(KEY) || !tb.Columns.Contains(VALUE))
            {
                return;
            }
            foreach (DataRow row in tb.Rows)
            {
                // Dictionary.Add throws when a key appears in two rows, so the file must not
                // repeat a key; a DBNull cell becomes an empty string through ToString.
                dictionary.Add(row[KEY].ToString(), row[VALUE].ToString());
            }
        }
        /// <summary>
        /// 保存字典类为XML配置文件
        /// </summary>
        /// <param name="path">配置文件路径</param>
        /// <param name="dictionnary">字典类</param>
        public static void SaveOf(string path, Dictionary<string, string> dictionnary)
        {
            DataSet ds = CreateDataSet();
            // CreateDataSet adds exactly one table, so index 0 is the dict table whose key and
            // value columns the rows are written into.
            SetDataSetValue(dictionnary, ds.Tables[0]);
            SaveConfig(path, ds);
        }
        /// <summary>
        /// 保存配置文件
        /// </summary>
        /// <param name="path">配置文件路径</param>
        /// <param name="ds">数据集</param>
        private static void SaveConfig(string path, DataSet ds)
        {
            DataSetXmlUtil.WriteConfigFile(path, CONFIGURATIONNAME, ds);
        }
        /// <summary>
        /// 字典类设置至数据集中
        /// </summary>
        /// <param name="dictionnary"></param>
        /// <param name="tb"></param>
        private static void SetDataSetValue(Dictionary<string, string> dictionnary, DataTable tb)
        {
            DataRow row;
            foreach (KeyValuePair<string, string> pair in dictionnary)
            {
                row = tb.NewRow();
                row[KEY] = pair.Key;
                row[VALUE] = pair.Value;
                tb.Rows.Add(row);
            }
        }
        /// <summary>
        /// 创建用于字典作为配置文件的数据集
        /// </summary>
        /// <returns></returns>
        private static DataSet CreateDataSet()
        {
            DataSet ds = new DataSet();
            DataTable tb = new DataTable(CONFIGURATIONNAME);
            tb.Columns.Add(KEY);
            tb.Columns.Add(VALUE);
            ds.Tables.Add(tb);
            return ds;
        }
    }
}
