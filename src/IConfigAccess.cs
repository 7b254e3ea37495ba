using System;
using System.Collections.Generic;
using System.Data;

namespace H
{
    /// <summary>
    /// 配置文件存取接口
    /// </summary>
    public interface IConfigAccess : IDisposable
    {
        /// <summary>
        /// 配置文件所在路径
        /// </summary>
        string ConfigInputUri { get; set; }

        /// <summary>
        /// 配置文件的节名称（Configuration）
        /// </summary>
        string ConfigurationName { get; set; }

        #region  配置读取方法
        /// <summary>
        /// 读取配置文件的单个属性的值
        /// </summary>
        /// <param name="nodeName">节的名称（如果节重名，请确保只能有一个节名为该名的节）</param>
        /// <param name="keyValue">要读取属性所在的节的Key</param>
        /// <param name="attrbuteName">要读取属性的名称（如果属性重名，请确保只能有一个属性名为该名的节）</param>
        /// <returns>从配置文件中读取到的属性的值</returns>
        string GetAttrbuteValue(string nodeName, string keyValue, string attrbuteName);
        /// <summary>
        /// 读取配置文件的单个属性的值
        /// </summary>
        /// <param name="nodeName">节的名称（如果节重名，请确保只能有一个节名为该名的节）</param>
        /// <param name="attrbuteName">要读取属性的名称（如果属性重名，请确保只能有一个属性名为该名的节）</param>
        /// <returns>从配置文件中读取到的属性的值</returns>
        string GetAttrbuteValue(string nodeName, string attrbuteName);

        /// <summary>
        /// 读取配置文件的单个属性的值
        /// </summary>
        /// <param name="nodeName">节的名称（如果节重名，请确保只能有一个节名为该名的节）</param>
        /// <param name="attrbuteName">要读取属性的名称（如果属性重名，请确保只能有一个属性名为该名的节）</param>
        /// <returns>从配置文件中读取到的属性的值列表</returns>
        List<string> GetAttrbuteValues(string nodeName, string attrbuteName);

        /// <summary>
        /// 读取配置文件的单个属性的值
        /// </summary>
        /// <param name="nodeName">节的名称（如果节重名，请确保只能有一个节名为该名的节）</param>
        /// <param name="attrbuteNames">要读取属性的名称数组（如果属性重名，请确保只能有一个属性名为该名的节）</param>
        /// <returns>从配置文件中读取到的属性的值列表</returns>
        List<string[]> GetAttrbuteValues(string nodeName, string[] attrbuteNames);

        /// <summary>
        /// 读取配置文件的单个属性的值
        /// </summary>
        /// <param name="nodeName">节的名称（如果节重名，请确保只能有一个节名为该名的节）</param>
        /// <param name="StringComparison">文本比较方式</param>
        /// <returns>从配置文件中读取到的属性的值列表</returns>
        DataTable GetAttrbuteValueTable(string nodeName, StringComparison StringComparison);
        /// <summary>
        /// 读取配置文件的单个属性的值
        /// </summary>
        /// <param name="nodeName">节的名称（如果节重名，请确保只能有一个节名为该名的节）</param>
        /// <returns>从配置文件中读取到的属性的值列表</returns>
        DataTable GetAttrbuteValueTable(string nodeName);

        /// <summary>
        /// 读取配置文件的单个属性的值
        /// </summary>
        /// <param name="nodeName">节的名称（如果节重名，请确保只能有一个节名为该名的节）</param>
        /// <param name="attrbuteName">属性名称（如果属性重名，请确保只能有一个属性名为该名的节）</param>
        /// <returns>属性的值</returns>
        string GetValue(string nodeName, string attrbuteName);

        /// <summary>
        /// 读取配置文件的单个属性的值
        /// </summary>
        /// <param name="nodeName">节的名称（如果节重名，请确保只能有一个节名为该名的节）</param>
        /// <param name="attrbuteName">要读取属性的名称（如果属性重名，请确保只能有一个属性名为该名的节）</param>
        /// <param name="attrbuteValue">要读取属性的值</param>
        /// <returns>从配置文件中读取到的属性的值</returns>
        string GetValue(string nodeName, string attrbuteName, string attrbuteValue);

        /// <summary>
        /// 读取配置文件的多个属性的值
        /// </summary>
        /// <param name="nodeName">节的名称（如果节重名，请确保只能有一个节名为该名的节）</param>
        /// <param name="attrbuteName">要读取属性的名称（如果属性重名，请确保只能有一个属性名为该名的节）</param>
        /// <param name="attrbuteValue">要读取属性的值列表</param>
        /// <returns>从配置文件中读取到的属性的值列表</returns>
        List<string> GetValues(string nodeName, string attrbuteName, string attrbuteValue);

        /// <summary>
        /// 读取配置文件的某节单个属性的值
        /// </summary>
        /// <param name="nodeName">节的名称</param>
        List<string> GetValues(string nodeName);

        /// <summary>
        /// 读取配置文件的多个属性的值
        /// </summary>
        /// <param name="nodeName">节的名称（如果节重名，请确保只能有一个节名为该名的节）</param>
        /// <param name="attrbuteName">要读取属性的名称（如果属性重名，请确保只能有一个属性名为该名的节）</param>
        /// <returns>从配置文件中读取到的属性的值列表</returns>
        List<string> GetValues(string nodeName, string attrbuteName);

        /// <summary>
        /// 读取指定的配置文件
        /// </summary>
        DataSet ReadConfigFile();
        /// <summary>
        /// 读取指定的节点的配置文件
        /// </summary>
        /// <param name="nodeName">节的名称</param>
        DataTable ReadConfigFile(string nodeName);
        #endregion

        #region  配置写入方法
        /// <summary>
        /// 将修改后的配置文件写入磁盘
        /// </summary>
        /// <param name="ds">配置文件转换的Dataset</param>
        void WriteConfigFile(DataSet ds);

        /// <summary>
        /// 将修改后的配置文件写入磁盘
        /// </summary>
        /// <param name="tb">配置文件转换的Datatable</param>
        /// <param name="XmlWriteMode">写入模式</param>
        void WriteConfigFile(DataTable tb,XmlWriteMode XmlWriteMode);

        /// <summary>
        /// 将修改后的配置文件写入磁盘
        /// </summary>
        /// <param name="ds">配置文件转换的Dataset</param>
        /// <param name="XmlWriteMode">写入模式</param>
        void WriteConfigFile(DataSet ds, XmlWriteMode XmlWriteMode);

        /// <summary>
        /// 将修改后的配置文件写入磁盘
        /// </summary>
        /// <param name="tb">配置文件转换的Datatable</param>
        void WriteConfigFile(DataTable tb);

        /// <summary>
        /// 将修改后的配置文件写入磁盘
        /// </summary>
        /// <param name="tb">配置文件转换的Datatable</param>
        /// <param name="ValueItemName">属性集合名称</param>
        /// <param name="XmlWriteMode">写入模式</param>
        void WriteConfigFile(DataTable tb, string ValueItemName, XmlWriteMode XmlWriteMode);

        /// <summary>
        /// 将修改后的配置文件写入磁盘
        /// </summary>
        /// <param name="ds">配置文件转换的Dataset</param>
        /// <param name="ValueItemName">属性集合名称</param>
        /// <param name="XmlWriteMode">写入模式</param>
        void WriteConfigFile(DataSet ds, string ValueItemName, XmlWriteMode XmlWriteMode);

        /// <summary>
        /// 将修改后的配置文件写入磁盘
        /// </summary>
        /// <param name="tb">配置文件转换的Datatable</param>
        /// <param name="ValueItemName">属性集合名称</param>
        void WriteConfigFile(DataTable tb, string ValueItemName);

        #endregion
    }
}
