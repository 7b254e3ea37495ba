namespace H
{
    using System;
    using System.Data;
    using System.Data.SqlClient;
    using System.Globalization;
    using System.Xml;

    /// <summary>
    /// XML文件的取
    /// </summary>
    public class DataSetXmlUtil
    {
        #region DataTable转换配置文件
        /// <summary>
        /// 把数据中的值写入到特定的xml文件中（配置文件）
        /// </summary>
        /// <param name="path">保存的XML文件</param>
        /// <param name="configurationName">写入的配置文件中的对象名称</param>
        /// <param name="tb">需要保存的表格</param>
        /// <param name="XmlWriteMode">写入模式</param>
        public static void WriteConfigFile(string path, string configurationName, DataTable tb, XmlWriteMode XmlWriteMode)
        {

            WriteConfigFile(path, configurationName, tb, null, XmlWriteMode);
        }

        /// <summary>
        /// 把数据中的值写入到特定的xml文件中（配置文件）
        /// </summary>
        /// <param name="path">保存的XML文件</param>
        /// <param name="configurationName">写入的配置文件中的对象名称</param>
        /// <param name="tb">需要保存的表格</param>
        /// <param name="ValueItemName">值特性项的名称(此值,如果为Null或""表示表默认存储模式,节点采用作为。比如: <![CDATA[<UserAccount type="1">张三</UserAccount> ]]>.反之,此项有值时，表示使用特性模式进行存储。比如:<![CDATA[<UserAccount type="1">张三</UserAccount> ]]>   </param>
        /// <param name="XmlWriteMode">写入模式</param>
        public static void WriteConfigFile(string path, string configurationName, DataTable tb, string ValueItemName, XmlWriteMode XmlWriteMode)
        {
            DataSet myDataSet = new DataSet(configurationName);
            myDataSet.Locale = CultureInfo.CurrentCulture;
            // A copy is stored because a table can belong to only one DataSet, and the caller's
            // table is left unchanged.
            myDataSet.Tables.Add(tb.Copy());
            WriteConfigFile(path, configurationName, myDataSet, ValueItemName, XmlWriteMode);
        }

        /// <summary>
        /// 把数据中的值写入到特定的xml文件中（配置文件）
        /// </summary>
        /// <param name="path">保存的XML文件</param>
        /// <param name="configurationName">写入的配置文件中的对象名称</param>
        /// <param name="tb">需要保存的表格</param>
        public static void WriteConfigFile(string path, string configurationName, DataTable tb)
        {
            WriteConfigFile(path, configurationName, tb, XmlWriteMode.IgnoreSchema);
        }

        /// <summary>
        /// 把数据中的值写入到特定的xml文件中（配置文件）
        /// </summary>
        /// <param name="path">保存的XML文件</param>
        /// <param name="configurationName">写入的配置文件中的对象名称</param>
        /// <param name="tb">需要保存的表格</param>
        /// <param name="ValueItemName">值特性项的名称(此值,如果为Null或""表示表默认存储模式,节点采用作为。比如: <![CDATA[<UserAccount type="1">张三</UserAccount> ]]>.反之,此项有值时，表示使用特性模式进行存储。比如:<![CDATA[<UserAccount type="1">张三</UserAccount> ]]>   </param>
        public static void WriteConfigFile(string path, string configurationName, DataTable tb, string ValueItemName)
        {
            WriteConfigFile(path, configurationName, tb, ValueItemName, XmlWriteMode.IgnoreSchema);
        }
        #endregion

        #region DataSet转换配置文件

        /// <summary>
        /// 把数据中的值写入到特定的xml文件中（配置文件）
        /// </summary>
        /// <param name="path">保存的XML文件</param>
        /// <param name="configurationName">写入的配置文件中的对象名称</param>
        /// <param name="ds">需要保存的表格</param>
        /// <param name="valueItemName">值特性项的名称(此值,如果为Null或""表示表默认存储模式,节点采用作为。比如: <![CDATA[<UserAccount type="1">张三</UserAccount> ]]>.反之,此项有值时，表示使用特性模式进行存储。比如:<![CDATA[<UserAccount type="1">张三</UserAccount> ]]>   </param>
        /// <param name="XmlWriteMode">写入模式</param>
        public static void WriteConfigFile(string path, string configurationName, DataSet ds, string valueItemName, XmlWriteMode XmlWriteMode)
        {
            SetDataSetName(configurationName, ds);
            // With a value item name, every other column is written as an XML attribute and the
            // value item as the element's text, so the file form depends on whether the name is
            // given.
            ComputerTableColumn(ds, valueItemName, new SetColumnColumnMappingHandler(setColumnColumnMapping));

            // Relative paths are resolved against the application domain's directory before
            // writing; existing files are overwritten.
            string realPath = DirectoryUtil.GetCurrentDomainDirectory(path);
            ds.WriteXml(realPath, XmlWriteMode);
        }

        private static void SetDataSetName(string configurationName, DataSet ds)
        {
            ds.DataSetName = configurationName;
        }

        private delegate void SetColumnColumnMappingHandler(DataColumn column, string valueItemName);
        
        private static void setColumnColumnMapping(DataColumn column, string valueItemName)
        {
            if (string.IsNullOrEmpty(valueItemName))
                return;

            // The value item becomes the element's text. A table takes a text column only when it
            // has no element columns, so the table's other columns become attributes first.
            if (valueItemName.Trim() == column.ColumnName.Trim())
            {
                foreach (DataColumn other in column.Table.Columns)
                {
                    other.ColumnMapping = MappingType.Attribute;
                }
                column.ColumnMapping = MappingType.SimpleContent;
                return;
            }

            column.ColumnMapping = MappingType.Attribute;
        }
        private static void ComputerTableColumn(DataSet ds, string valueItemName, SetColumnColumnMappingHandler tc)
        {
            foreach (DataTable table in ds.Tables)
            {
                foreach (DataColumn column in table.Columns)
                {
                    tc(column, valueItemName);
                }
            }
        }

        /// <summary>
        /// 把数据中的值写入到特定的xml文件中（配置文件）
        /// </summary>
        /// <param name="path">保存的XML文件</param>
        /// <param name="configurationName">写入的配置文件中的对象名称</param>
        /// <param name="ds">需要保存的表格</param>
        /// <param name="XmlWriteMode">写入模式</param>
        public static void WriteConfigFile(string path, string configurationName, DataSet ds, XmlWriteMode XmlWriteMode)
        {

            WriteConfigFile(path, configurationName, ds, null, XmlWriteMode);
        }

        /// <summary>
        /// 把数据中的值写入到特定的xml文件中（配置文件）
        /// </summary>
        /// <param name="path">保存的XML文件</param>
        /// <param name="configurationName">写入的配置文件中的对象名称</param>
        /// <param name="ds">需要保存的表格</param>
        public static void WriteConfigFile(string path, string configurationName, DataSet ds)
        {
            WriteConfigFile(path, configurationName, ds, XmlWriteMode.IgnoreSchema);
        }
        #endregion

        #region 读取配置文件

        /// <summary>
        /// 从特定的xml文件中读取出文件
        /// </summary>
        /// <param name="path">从xml文件中的读取的表格</param>
        /// <returns></returns>
        public static DataSet ReadConfigFile(string path)
        {
            // This overload reads the path as given, while the one with a node name resolves it
            // against the application domain directory first.
            DataSet myDataSet = new DataSet();
            myDataSet.Locale = CultureInfo.CurrentCulture;
            ReadXmlWithoutDtd(myDataSet, path);
            return myDataSet;
        }

        /// <summary>
        /// 从特定的xml文件中读取出文件中的一个节点
        /// </summary>
        /// <param name="path">XML文件的路径</param>
        /// <param name="nodeName">需要读取的文件的节点（表格名称）</param>
        /// <returns>转换读取转换后的表格</returns>
        public static DataTable ReadConfigFile(string path, string nodeName)
        {
            DataSet ds = new DataSet();
            string realPath = DirectoryUtil.GetCurrentDomainDirectory(path);
            ReadXmlWithoutDtd(ds, realPath);
            // A missing node name gives null rather than throwing.
            return ds.Tables[nodeName];
        }

        private static void ReadXmlWithoutDtd(DataSet ds, string path)
        {
            XmlReaderSettings settings = new XmlReaderSettings();
            // DTDs are refused and no resolver is set, so a file with a DOCTYPE fails to load and
            // no outside entity is fetched.
            settings.DtdProcessing = DtdProcessing.Prohibit;
            settings.XmlResolver = null;
            using (XmlReader reader = XmlReader.Create(path, settings))
            {
                ds.ReadXml(reader);
            }
        }
        #endregion
    }
}
