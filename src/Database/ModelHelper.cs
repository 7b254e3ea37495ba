using System;
using System.Text;
using System.Reflection;

namespace H.Database
{
    /// <summary>
    /// 对属性查询的类(属性：类元数据)
    /// </summary>
    public static  class ModelHelper
    {
          /// <summary>
        /// 获取 实体模型 的属性描述
        /// </summary>
        /// <typeparam name="TModel">实体模型类型</typeparam>
        /// <param name="model">实体模型</param>
        /// <returns>获得 打印 信息 格式：
        /// {属性名称:属性值+换行符}
        /// </returns>
        public static string GetPropertiesDescription<TModel>( TModel model)
        {
            // Uses the runtime type, so properties of a derived class are included; a null model
            // throws.
            Type type = model.GetType();
            PropertyInfo[] propertys = type.GetProperties(BindingFlags.Public | BindingFlags.Instance);
            if (propertys == null || propertys.Length <= 0)
            {
                return string.Empty;
            }


            StringBuilder sb = new StringBuilder();
            foreach (PropertyInfo pinfo in propertys)
            {
                // Indexed properties are skipped, as they have no value without an index; null
                // values print as empty after the colon.
                if (pinfo.GetIndexParameters().Length > 0) continue;
                sb.AppendLine(string.Format("|{0}:{1}", pinfo.Name, pinfo.GetValue(model, null)));
            }
            return sb.ToString();
        }
    }
}
