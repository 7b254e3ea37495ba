/*
 * Base type holding a value of T whose ToString reports the DescriptionAttribute text of that
 * value's field, or the value's own text when no field or attribute is found.
 */
using System.ComponentModel;
using System.Reflection;

namespace H
{
    /// <summary>
    /// 自定义Enum父类型
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public abstract class EnumBase<T>
    {
        /// <summary>
        /// 枚举
        /// </summary>
        public T EunmObject
        {
            get;
            set;
        }

        /// <summary>
        /// 初始值
        /// </summary>
        public EnumBase()
        {
            EunmObject = default(T);
        }

        /// <summary>
        /// 获取值的描述信息
        /// </summary>
        /// <param name="enumObj"></param>
        /// <returns></returns>
        public static string GetDescriptionInfo(T enumObj)
        {
            // Looks up a field named after the value's text; a value whose text names no field
            // falls back to ToString, and a null enumObj throws.
            FieldInfo fieldInfo = enumObj.GetType().GetField(enumObj.ToString());
            if (fieldInfo != null)
            {
                object[] attributes = fieldInfo.GetCustomAttributes(typeof(DescriptionAttribute), false);
                if (attributes == null || attributes.Length == 0)
                {
                    return enumObj.ToString();
                }
                DescriptionAttribute attribute = (DescriptionAttribute)attributes[0];
                return attribute.Description;
            }
            return enumObj.ToString();
        }

        public override string ToString()
        {
            return GetDescriptionInfo(EunmObject);
        }
    }
}
