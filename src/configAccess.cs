/*
 * Reads and writes one XML configuration file whose path is held in ConfigInputUri. Each method
 * that uses an XmlTextReader opens its own reader on that path and walks every node forward. It
 * treats an element as a match when it has attributes and its trimmed, lower-cased name equals the
 * lower-cased nodeName, and it closes the reader before returning. Nothing is cached, so every
 * call rereads the file. Writes go through a DataSet named after ConfigurationName, whose columns
 * become attributes except the one named by ValueItemName. ReadConfigFile loads the file back into
 * a DataSet. The path must be set before any read or write.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Data;

namespace H
{
    /// <summary>
    /// 配置文件访问类
    /// </summary>
    public class ConfigAccess : IConfigAccess, IDisposable
    {
        /// <summary>
        /// 配置文件的uri
        /// </summary>
        private string _ConfigInputUri;
        /// <summary>
        /// 配置文件的uri
        /// </summary>
        public string ConfigInputUri
        {
            get { return _ConfigInputUri; }
            // A new path takes effect on the next call, since no reader stays open between calls.
            set { _ConfigInputUri = value; }
        }
        /// <summary>
        /// 根节点的名称
        /// </summary>
        private string _ConfigurationName;
        /// <summary>
        /// 根节点的名称
        /// </summary>
        public string ConfigurationName
        {
            get { return _ConfigurationName; }
            // Used only when writing, as the DataSet name and therefore the root element; reads do
            // not check the root name.
            set { _ConfigurationName = value; }
        }
        /// <summary>
        /// The empty default path means ConfigInputUri has to be set before the instance can read
        /// or write.
        /// </summary>
        public ConfigAccess()
            : this("")
        { }

        public ConfigAccess(string configInputUri)
        {
            // The root element name defaults to "configuration" until the property is changed.
            _ConfigurationName = "configuration";
            _ConfigInputUri = configInputUri;
        }

        /// <summary>
        /// 获取配置文件里的 指定条件的单值的属性
        /// </summary>
        /// <param name="nodeName">节点名称</param>
        /// <param name="keyValue">键</param>
        /// <param name="attrbuteName">值属性名称</param>
        /// <returns></returns>
        public virtual string GetAttrbuteValue(string nodeName, string keyValue, string attrbuteName)
        {
            // Each matching node is read as a pair: slot 0 holds its ConfigConst.Key attribute and
            // slot 1 the requested attribute.
            string[] getValueKeys = new string[] { ConfigConst.Key, attrbuteName };
            // The whole file is scanned first, and the loop then returns the first pair in
            // document order whose key matches.
            List<string[]> kvlists = GetAttrbuteValues(nodeName, getValueKeys);
            foreach (string[] item in kvlists)
            {
                // Nodes lacking a Key attribute yield a null item[0] and are skipped; the key
                // compare ignores case.
                if (item[0] != null && item[0].ToLower() == keyValue.ToLower())
                {
                    // Null comes back both when no key matches and when the matching node lacks
                    // attrbuteName.
                    return item[1];
                }
            }
            return null;
        }
        /// <summary>
        /// 获取配置文件里的 指定的单值属性
        /// </summary>
        /// <param name="nodeName">节点名称</param>
        /// <param name="attrbuteName">值属性名称</param>
        /// <returns></returns>
        public virtual string GetAttrbuteValue(string nodeName, string attrbuteName)
        {
            XmlTextReader reader = new XmlTextReader(this._ConfigInputUri);
            reader.XmlResolver = null;
            // Returns the first node in document order that carries the attribute; name matches
            // without it are passed over.
            while (reader.Read())
            {
                if (reader.HasAttributes)
                {
                    // Both names are trimmed and lower-cased, so nodeName " Add " matches an
                    // element named "add".
                    if (reader.Name.Trim().ToLower() == nodeName.Trim().ToLower())
                    {
                        // The indexer looks the attribute up by its exact, case-sensitive name and
                        // gives null when it is absent.
                        string keyValue = reader[attrbuteName];
                        if (keyValue != null)
                        {
                            // The reader is closed before the early return, since the check after
                            // the loop is not reached on this path.
                            reader.Close();
                            return keyValue;
                        }
                    }
                }
            }
            // A reader that ran to the end is in EndOfFile state, not Closed, so it still needs
            // closing here.
            if (reader.ReadState != System.Xml.ReadState.Closed)
            {
                reader.Close();
            }
            return null;
        }
        /// <summary>
        /// 获取配置文件的 指定id的属性列表,取出包含此属性的配置信息
        /// </summary>
        /// <param name="nodeName">节点名称</param>
        /// <param name="attrbuteName">值属性名称</param>
        /// <returns></returns>
        public virtual List<string> GetAttrbuteValues(string nodeName, string attrbuteName)
        {
            // Collects the attribute from every matching node in document order; duplicates are
            // kept and nodes lacking it add nothing.
            System.Xml.XmlTextReader reader = new System.Xml.XmlTextReader(this._ConfigInputUri);
            reader.XmlResolver = null;
            List<string> res = new List<string>();
            while (reader.Read())
            {
                if (reader.HasAttributes)
                {
                    if (reader.Name.Trim().ToLower() == nodeName.Trim().ToLower())
                    {
                        string keyValue = reader[attrbuteName];
                        if (keyValue != null)
                        {
                            res.Add(keyValue);
                        }
                    }
                }
            }
            if (reader.ReadState != System.Xml.ReadState.Closed)
            {
                reader.Close();
            }
            return res;
        }
        /// <summary>
        /// 指定的单值属性的属性和值
        /// </summary>
        /// <param name="nodeName">节点名称</param>
        /// <param name="attrbuteNames">多个值属性名称列表</param>
        /// <returns></returns>
        public virtual List<string[]> GetAttrbuteValues(string nodeName, string[] attrbuteNames)
        {
            System.Xml.XmlTextReader reader = new System.Xml.XmlTextReader(this._ConfigInputUri);
            reader.XmlResolver = null;
            // One array per matching node, in the order of attrbuteNames; absent attributes stay
            // null, and a matching node with none of them still adds an all-null array.
            List<string[]> res = new List<string[]>();
            while (reader.Read())
            {
                if (reader.HasAttributes)
                {
                    if (reader.Name.Trim().ToLower() == nodeName.Trim().ToLower())
                    {
                        string[] attrbuteValues = new string[attrbuteNames.Length];
                        for (int i = 0; i < attrbuteNames.Length; i++)
                        {
                            attrbuteValues[i] = reader[attrbuteNames[i]];
                        }
                        res.Add(attrbuteValues);

                    }
                }
            }
            if (reader.ReadState != System.Xml.ReadState.Closed)
            {
                reader.Close();
            }
            return res;
        }


        public DataTable GetAttrbuteValueTable(string nodeName,StringComparison StringComparison)
        {
            // Builds a table named nodeName with one row per matching element; unlike the other
            // readers, nodeName is lower-cased but not trimmed, and names are compared with the
            // given StringComparison.
            System.Xml.XmlTextReader reader = new System.Xml.XmlTextReader(this._ConfigInputUri);
            reader.XmlResolver = null;
            System.Xml.XmlDocument xmlDocument = new XmlDocument();
            DataTable tbResult = new DataTable(nodeName);
            // isCreated records that the columns have been set up from the first match.
            bool isCreated = false;
            // ReadNode leaves the reader on the node after the element, so only the other branch
            // reads on.
            while (!reader.EOF)
            {
                // An end tag has no attributes, so it always falls to the Read branch and moves
                // the loop on.
                if (reader.HasAttributes && reader.Name.Trim().ToLower().Equals(nodeName.ToLower(), StringComparison))
                {

                    // ReadNode consumes the whole element including children, so only matching
                    // elements are read this way; the loop reads into any other element.
                    XmlNode node = xmlDocument.ReadNode(reader);

                    if (node.Name.Trim().ToLower().Equals(nodeName.ToLower(), StringComparison))
                    {
                        // Columns come only from the first matching node; later nodes fill them by
                        // attribute name, in any order, and a missing attribute is DBNull.
                        if (!isCreated)
                        {
                            // 属性  
                            int attributeCount = node.Attributes.Count;
                            for (int i = 0; i < attributeCount; i++)
                            {
                                // Each column takes an attribute's name, in that node's attribute
                                // order; attributes that appear only on later nodes get no column.
                                tbResult.Columns.Add(node.Attributes[i].Name);
                            }
                            isCreated = true;
                        }
                        // A first match with no attributes leaves zero columns, and the method
                        // closes the reader and returns null.
                        if (tbResult.Columns.Count <= 0)
                        {
                            reader.Close();
                            return null;
                        }

                        // Example: an add element with key a and value 1 followed by one with only
                        // value 2 gives columns key and value and rows (a, 1) and (DBNull, 2).
                        DataRow row = tbResult.NewRow();
                        for (int i = 0; i < tbResult.Columns.Count; i++)
                        {
                            XmlAttribute attribute = node.Attributes[tbResult.Columns[i].ColumnName];
                            row[i] = attribute == null ? (object)DBNull.Value : attribute.Value;
                        }
                        tbResult.Rows.Add(row);
                    }
                }
                else
                {
                    reader.Read();
                }
            }
            if (reader.ReadState != System.Xml.ReadState.Closed)
            {
                reader.Close();
            }
            return tbResult;
        }

        public DataTable GetAttrbuteValueTable(string nodeName)
        {
            return GetAttrbuteValueTable(nodeName, StringComparison.CurrentCulture);
        }

        /// <summary>
        /// 获取配置文件里的 指定条件的单值的值列表
        /// </summary>
        /// <param name="nodeName">节点名称</param>
        /// <param name="attrbuteName">要筛选的属性名称</param>
        /// <param name="attrbuteValue">属性的匹配值</param>
        /// <returns></returns>
        public virtual List<string> GetValues(string nodeName, string attrbuteName, string attrbuteValue)
        {
            System.Xml.XmlTextReader reader = new System.Xml.XmlTextReader(this._ConfigInputUri);
            reader.XmlResolver = null;
            List<string> res = new List<string>();
            // Matches nodes whose attrbuteName value equals attrbuteValue ignoring case, and
            // collects each node's text.
            while (reader.Read())
            {

                if (reader.HasAttributes)
                {
                    // A matching node without attrbuteName is skipped.
                    if ((reader.Name.Trim().ToLower() == nodeName.Trim().ToLower())
                        && reader[attrbuteName] != null && (reader[attrbuteName].ToLower() == attrbuteValue.ToLower()))
                    {
                        // ReadString returns the element's text up to its first child markup, or
                        // an empty string for an empty element, and moves the reader past that
                        // text.
                        res.Add(reader.ReadString());
                    }
                }
            }
            if (reader.ReadState != System.Xml.ReadState.Closed)
            {
                reader.Close();
            }
            return res;
        }
        /// <summary>
        /// 获取配置文件里的 指定条件的单值
        /// </summary>
        /// <param name="nodeName">节点名称</param>
        /// <param name="attrbuteName">要筛选的属性名称</param>
        /// <param name="attrbuteValue">属性的匹配值</param>
        /// <returns></returns>
        public virtual string GetValue(string nodeName, string attrbuteName, string attrbuteValue)
        {
            System.Xml.XmlTextReader reader = new System.Xml.XmlTextReader(this._ConfigInputUri);
            reader.XmlResolver = null;
            while (reader.Read())
            {

                // Same filter as the list version, but stops at the first match in document order
                // and returns null when none matches.
                if (reader.HasAttributes)
                {
                    if ((reader.Name.Trim().ToLower() == nodeName.Trim().ToLower())
                        && reader[attrbuteName] != null && (reader[attrbuteName].ToLower() == attrbuteValue.ToLower()))
                    {
                        // The reader is closed before returning, so the file is let go at once.
                        string value = reader.ReadString();
                        reader.Close();
                        return value;
                    }
                }
            }
            if (reader.ReadState != System.Xml.ReadState.Closed)
            {
                reader.Close();
            }
            return null;
        }
        /// <summary>
        /// 获取配置文件里的 特定属性单值列表
        /// </summary>
        /// <param name="nodeName">节点名称</param>
        /// <param name="attrbuteName">要获取的属性的名称</param>
        /// <returns></returns>
        public virtual List<string> GetValues(string nodeName, string attrbuteName)
        {
            XmlTextReader reader = new XmlTextReader(this._ConfigInputUri);
            reader.XmlResolver = null;
            List<string> res = new List<string>();
            // Only the presence of attrbuteName is tested, not its value.
            while (reader.Read())
            {

                if (reader.HasAttributes)
                {
                    if ((reader.Name.Trim().ToLower() == nodeName.Trim().ToLower())
                        && (reader[attrbuteName] != null))
                    {
                        res.Add(reader.ReadString());
                    }
                }
            }
            if (reader.ReadState != System.Xml.ReadState.Closed)
            {
                reader.Close();
            }
            return res;
        }

        /// <summary>
        /// 获取配置文件里的 特定属性单值
        /// </summary>
        /// <param name="nodeName">节点名称</param>
        /// <param name="attrbuteName">要获取的属性的名称</param>
        /// <returns></returns>
        public virtual string GetValue(string nodeName, string attrbuteName)
        {
            XmlTextReader reader = new XmlTextReader(this._ConfigInputUri);
            reader.XmlResolver = null;
            while (reader.Read())
            {

                if (reader.HasAttributes)
                {
                    // The first element carrying attrbuteName wins, and its text is returned even
                    // when empty.
                    if ((reader.Name.Trim().ToLower() == nodeName.Trim().ToLower())
                        && (reader[attrbuteName] != null))
                    {
                        // Closes the reader before returning, so the file is let go at once.
                        string value = reader.ReadString();
                        reader.Close();
                        return value;
                    }
                }
            }
            if (reader.ReadState != System.Xml.ReadState.Closed)
            {
                reader.Close();
            }
            return null;
        }
        /// <summary>
        /// 获取配置文件里的 特定属性单值列表
        /// </summary>
        /// <param name="nodeName">节点名称</param>
        /// <returns></returns>
        public virtual List<string> GetValues(string nodeName)
        {
            System.Xml.XmlTextReader reader = new System.Xml.XmlTextReader(this._ConfigInputUri);
            reader.XmlResolver = null;
            List<string> res = new List<string>();
            // Every matching element that has at least one attribute adds its text; a matching
            // element with no attributes is never picked up.
            while (reader.Read())
            {

                if (reader.HasAttributes)
                {
                    if (reader.Name.Trim().ToLower() == nodeName.Trim().ToLower())
                    {
                        res.Add(reader.ReadString());
                    }
                }
            }
            if (reader.ReadState != System.Xml.ReadState.Closed)
            {
                reader.Close();
            }
            return res;
        }



        //将配置文件写到 指定的地址里
        public void WriteConfigFile(DataTable tb, System.Data.XmlWriteMode XmlWriteMode)
        {
            // A null ValueItemName makes every column an attribute.
            WriteConfigFile(tb, null, XmlWriteMode);
        }

        public void WriteConfigFile(DataTable tb, string ValueItemName, System.Data.XmlWriteMode XmlWriteMode)
        {
            DataSet ds = new DataSet(this._ConfigurationName);
            // A copy is added because a DataTable can belong to only one DataSet; the caller's
            // table and its column mappings stay untouched.
            ds.Tables.Add(tb.Copy());
            this.WriteConfigFile(ds, ValueItemName, XmlWriteMode);
        }

        public void WriteConfigFile(DataTable tb)
        {
            // IgnoreSchema writes the data without an inline XSD.
            this.WriteConfigFile(tb, XmlWriteMode.IgnoreSchema);
        }


        public void WriteConfigFile(DataTable tb, string ValueItemName)
        {
            this.WriteConfigFile(tb, ValueItemName, XmlWriteMode.IgnoreSchema);
        }

        //将数据集 以 属性-节点 的 形式写入到 配置文件里 第二个参数为空 都为节点
        public void WriteConfigFile(System.Data.DataSet ds, string ValueItemName, System.Data.XmlWriteMode XmlWriteMode)
        {
            // The caller's DataSet is renamed and its columns remapped in place, so its root
            // element becomes ConfigurationName.
            ds.DataSetName = this._ConfigurationName;
            #region
            int tbcount = ds.Tables.Count;
            for (int j = 0; j < tbcount; j++)
            {
                int clcount = ds.Tables[j].Columns.Count;
                for (int i = 0; i < clcount; i++)//每格列 序号是每一列
                {

                    //判断该是什么类型 节点或者属性
                    if (ValueItemName == null || ValueItemName.Trim() == "")
                    {
                        // With no ValueItemName, every column of every table is written as an
                        // attribute.
                        ds.Tables[j].Columns[i].ColumnMapping = MappingType.Attribute;//是属性
                    }
                    else if (ValueItemName.Trim() != ds.Tables[j].Columns[i].ColumnName.Trim())
                    {
                        // Only columns whose trimmed name differs from ValueItemName are switched.
                        // The named column keeps its current mapping, Element by default. So a
                        // table add with columns key and value and ValueItemName value writes key
                        // as an attribute and value as a child element.
                        ds.Tables[j].Columns[i].ColumnMapping = MappingType.Attribute;//是属性
                    }

                    //如果是节点 就不用设置了 默认就是节点
                }
            }
            // WriteXml replaces any existing file at the path.
            ds.WriteXml(this._ConfigInputUri, XmlWriteMode);//指定文件里的格式
            #endregion
        }


        public void WriteConfigFile(DataSet ds, System.Data.XmlWriteMode XmlWriteMode)
        {
            this.WriteConfigFile(ds, null, XmlWriteMode);
        }


        public void WriteConfigFile(DataSet ds)
        {
            this.WriteConfigFile(ds, XmlWriteMode.IgnoreSchema);
        }

        public DataSet ReadConfigFile()
        {
            DataSet ds = new DataSet();
            // ReadXml infers the schema, so repeated elements become tables named after them, with
            // their attributes and simple children as columns.
            ds.ReadXml(this._ConfigInputUri);
            return ds;
        }

        public DataTable ReadConfigFile(string nodeName)
        {
            DataSet ds = new DataSet();
            ds.ReadXml(this._ConfigInputUri);
            // The indexer gives null when no inferred table has that element name.
            return ds.Tables[nodeName];
        }

        /// <summary>
        /// After this the path is null, so reads and writes fail until ConfigInputUri is set again.
        /// </summary>
        public void Dispose()
        {
            // Only clears the path.
            this._ConfigInputUri = null;
        }
    }
}
