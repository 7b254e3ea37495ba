using System;

namespace H
{
    /// <summary>
    /// 声明一个类型是DAB数据库访问基础框架使用的模型类
    /// </summary>
    public class ModelAttribute : Attribute
    {
        /// <summary>
        /// Every constructor with a modelCode argument stores it as ModelCode; the user and
        /// catlog arguments are not kept.
        /// </summary>
        private string modelCode;
        /// <summary>
        /// 模型的业务编号
        /// </summary>
        public string ModelCode
        {
            get { return modelCode; }
            set { modelCode = value; }
        }
        /// <summary>
        /// DAB数据库访问基础框架使用的模型类属性文档
        /// </summary>
        public ModelAttribute()
        { }
        /// <summary>
        /// DAB数据库访问基础框架使用的模型类属性文档
        /// </summary>
        /// <param name="modelCode">模型的业务编号</param>
        public ModelAttribute(string modelCode)
        {
            this.ModelCode = modelCode;
        }
        /// <summary>
        /// DAB数据库访问基础框架使用的模型类属性文档
        /// </summary>
        /// <param name="user">数据所属架构，其中"."是分隔符，用于数据库中的对象归统管理
        /// </param>
        public ModelAttribute(string user, string modelCode)
        {
            this.ModelCode = modelCode;
        }
        /// <summary>
        /// DAB数据库访问基础框架使用的模型类属性文档
        /// </summary>
        /// <param name="catlog">数据库实例名</param>
        /// <param name="user">数据所属架构，其中"."是分隔符，用于数据库中的对象归统管理
        /// </param>
        public ModelAttribute(string catlog, string user, string modelCode)
        {
            this.ModelCode = modelCode;
        }
    }
    /// <summary>
    /// 声明一个属性是DAB数据库访问基础框架使用的模型类属性
    /// </summary>
    public class ModelPropertyAttribute : Attribute
    {
        private DatabaseObjectType databaseObjectType;
        /// <summary>
        /// 数据库物理对象类型
        /// </summary>
        public DatabaseObjectType DatabaseObjectType
        {
            get { return databaseObjectType; }
            set { databaseObjectType = value; }
        }
        /// <summary>
        /// DAB数据库访问基础框架使用的模型属性的文档
        /// </summary>
        public ModelPropertyAttribute()
        {
            // The default constructor sets Table as the object type.
            this.DatabaseObjectType = DatabaseObjectType.Table;
        }
        /// <summary>
        /// DAB数据库访问基础框架使用的模型属性的文档
        /// </summary>
        public ModelPropertyAttribute(string databaseObjectType)
        {
            // The argument names a DatabaseObjectType member, such as "View", in any case.
            this.DatabaseObjectType = (DatabaseObjectType)Enum.Parse(typeof(DatabaseObjectType), databaseObjectType, true);
        }
    }
}
