using System;
using System.Text;


namespace H
{
    /// <summary>
    /// 编辑错误的异常时间
    /// </summary>
    public class AssertException : Exception
    {
        /// <summary>
        /// 编辑错误的异常时间
        /// </summary>
        /// <param name="msg">异常消息</param>
        public AssertException(string msg)
            : base(msg)
        {
            // Writing the log runs in the constructor, so a file is written every time this
            // exception is created, even if it is never thrown.
            AsycnWiteFile(msg);
        }
        /// <summary>
        /// 编辑错误的异常时间
        /// </summary>
        /// <param name="msg">异常消息</param>
        /// <param name="innerException">源异常描述</param>
        public AssertException(string msg, Exception innerException)
            : base(msg, innerException)
        {

            AsycnWiteFile(msg, innerException);
        }
        /// <summary>
        /// 异步写文件
        /// </summary>
        /// <param name="msg">异常消息</param>
        /// <param name="innerException">源异常描述</param>
        public static void AsycnWiteFile(string msg, Exception innerException)
        {
            WriteFile handler=new WriteFile();
            try
            {
                // Any error during the write is swallowed, so a logging failure never replaces the
                // exception being built. End and Dispose always run.
                handler.BeginWrite(GetPath(), GetExceptionFileContents(msg, innerException));
            }
            catch { }
            finally
            {
                handler.End();
                handler.Dispose();
            }
        }
        /// <summary>
        /// 异步写文件
        /// </summary>
        /// <param name="msg">异常消息</param>
        public static void AsycnWiteFile(string msg)
        {
            WriteFile writeFile = new WriteFile();
            try
            {
                writeFile.BeginWrite(GetPath(), msg);
            }
            catch
            {
            }
            finally
            {
                writeFile.End();
                writeFile.Dispose();
            }
        }
        /// <summary >
        /// 得到默认的错误日志目录
        /// </summary>
        /// <returns></returns>
        private static string GetPath()
        {

            // The format uses HH, a 24-hour clock, so names sort by time. The Guid keeps names
            // unique when two are written in the same millisecond.
            string fileName = string.Format(@"AssertException\{0}_[{1}].txt", DateTime.Now.ToString("yyyy-MM-dd_HH.mm.ss.fff"), Guid.NewGuid());
            // The name contains a backslash, so the path is resolved with GetFullPath under the
            // AssertException subfolder.
            return DirectoryUtil.GetCurrentDomainDirectory(fileName);
        }
        /// <summary>
        /// 返回异常报告的内容
        /// </summary>
        /// <param name="msg">异常消息</param>
        /// <param name="innerException">源异常</param>
        /// <returns></returns>
        private static string GetExceptionFileContents(string msg, Exception innerException)
        {
            StringBuilder str = new StringBuilder();
            str.AppendLine(msg);
            str.AppendLine("");
            str.Append("Message:");
            // innerException must not be null. If it is, this line throws, and AsycnWiteFile
            // swallows the error.
            str.AppendLine(innerException.Message);
            str.Append("Source:");
            str.AppendLine(innerException.Source);
            str.Append("StackTrace:");
            str.AppendLine(innerException.StackTrace);
            return str.ToString();
        }
    }
}
