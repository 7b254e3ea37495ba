/*
 * Makes objects in two ways. DeepseatedClone copies a value by writing it through BinaryFormatter
 * into a memory stream and reading it back. The CreateNewObject overloads load an assembly file
 * and create an instance of a named class in the current AppDomain. The assembly path comes either
 * from DirectoryUtil.GetCurrentDomainDirectory applied to the assembly name, or from a
 * caller-supplied path joined to it as plain text. The methods share no state.
 */
namespace H
{
    using System;
    using System.Security.Cryptography;

    public static class ObjectHelper
    {
        /// <summary>
        /// 深克隆 ( 拷贝数据)
        /// </summary>
        /// <typeparam name="T">需要被克隆体的类型</typeparam>
        /// <param name="source">被克隆的对象</param>
        /// <returns>克隆后的新数据对象</returns>
        public static T DeepseatedClone<T>(T source)
        {
            // The type check runs before the null check, so a null of a non-serializable type
            // throws the ArgumentException too.
            if (!typeof(T).IsSerializable)
            {
                // IsSerializable reflects only T itself; a non-serializable object deeper in the
                // graph still makes Serialize throw.
                throw new ArgumentException(string.Format("{0}这个类型必须可被串行（序列化）",typeof(T).ToString()), "source");
            }

            if (Object.ReferenceEquals(source, null))
            {
                return default(T);
            }

            System.Runtime.Serialization.IFormatter formater = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            System.IO.Stream stream = new System.IO.MemoryStream();
            using (stream)
            {
                // The whole object graph is written, so the copy shares no references with source.
                // The stream is rewound to position 0 so that Deserialize reads from the start.
                formater.Serialize(stream, source);
                stream.Seek(0, System.IO.SeekOrigin.Begin);
                return (T)formater.Deserialize(stream);
            }
        }

        /// <summary>
        ///  创建新的对象
        /// </summary>
        /// <typeparam name="T">创建的对象类型</typeparam>
        /// <param name="assName">创建对象所在的程序集名称</param>
        /// <param name="className">创建的对象类名称</param>
        /// <returns>返回创建的指定类名的对象类型值</returns>
        public static T CreateNewObject<T>(string assName, string className)
        {
            string DllPath = DirectoryUtil.GetCurrentDomainDirectory(assName);
            // CreateInstanceFromAndUnwrap loads the assembly file at that path and runs the public
            // parameterless constructor of className, which must be the full type name including
            // its namespace.
            object Obj = AppDomain.CurrentDomain.CreateInstanceFromAndUnwrap(DllPath, className);
            if (Obj == null)
                throw new Exception(string.Format("创建对象：{0}失败，该对象所处的程序集名称为：{1}。", className, assName));
            try
            {
                // When the object is not a T the cast throws, and the catch replaces that error
                // with a plain Exception naming the class.
                return (T)Obj;
            }
            catch
            {
                throw new Exception(string.Format("{0}没有实现指定的接口或对象类型", className));
            }
        }

        /// <summary>
        /// 创建新的对象
        /// </summary>
        /// <typeparam name="T">创建的对象类型</typeparam>
        /// <param name="assName"> 创建对象所在的程序集名称</param>
        /// <param name="className">创建的对象类名称</param>
        /// <param name="path">创建对象所在的路径</param>
        /// <returns>返回创建的指定类名的对象类型值</returns>
        public static T CreateNewObject<T>(string assName, string className, string path)
        {
            // path and assName are joined with no separator, so path must already end with one.
            object Obj = AppDomain.CurrentDomain.CreateInstanceFromAndUnwrap(path + assName, className);
            if (Obj == null)
                throw new Exception(string.Format("创建对象：{0}失败，该对象所处的程序集名称为：{1}。", className, assName));
            try
            {
                return (T)Obj;
            }
            catch
            {
                throw new Exception(string.Format("{0}没有实现指定的接口或对象类型", className));
            }
        }

        /// <summary>
        /// 创建指定类别的新的对象
        /// </summary>
        /// <param name="assName">创建对象所在的程序集名称</param>
        /// <param name="className">创建的对象类名称</param>
        /// <returns>返回创建的指定类名的对象</returns>
        public static object CreateNewObject(string assName, string className)
        {
            string DllPath = DirectoryUtil.GetCurrentDomainDirectory(assName);
            // Only this overload rejects an empty resolved path before loading.
            if (string.IsNullOrEmpty(DllPath))
                throw new Exception("创建对象失败，没有指定路径。");

            object Obj = AppDomain.CurrentDomain.CreateInstanceFromAndUnwrap(DllPath, className);
            if (Obj == null)
                throw new Exception(string.Format("创建对象：{0}失败，该对象所处的程序集名称为：{1}。", className, assName));

            try
            {
                return Obj;
            }
            catch
            {
                throw new Exception(string.Format("{0}没有实现指定的接口或对象类型", className));
            }
        }

        /// <summary>
        /// 创建指定类别的新的对象
        /// </summary>
        /// <param name="assName"> 创建对象所在的程序集名称</param>
        /// <param name="className">创建的对象类名称</param>
        /// <param name="path">创建对象所在的路径</param>
        /// <returns>返回创建的指定类名的对象</returns>
        public static object CreateNewObject(string assName, string className, string path)
        {
            object Obj = AppDomain.CurrentDomain.CreateInstanceFromAndUnwrap(path + assName, className);
            if (Obj == null)
                throw new Exception(string.Format("创建对象：{0}失败，该对象所处的程序集名称为：{1}。", className, assName));
            try
            {
                return Obj;
            }
            catch
            {
                throw new Exception(string.Format("{0}没有实现指定的接口或对象类型", className));
            }
        }
    }
}
