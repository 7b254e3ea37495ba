using System;

namespace H
{
    /// <summary>
    /// 可判断异常的 异常
    /// </summary>
    public class AssertMessageException : Exception
    {
        /// <summary>
        /// 可判断异常的 异常
        /// </summary>
        /// <param name="message">继承自Exception</param>
        public AssertMessageException(string message)
            : base(message)
        { 
        
        }
    }
}
