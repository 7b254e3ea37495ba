using System;
using System.IO;
using System.Threading;

namespace H
{
    /// <summary>
    /// 文件写操作
    /// </summary>
    public class WriteFile : IDisposable
    {
        ManualResetEvent _writesDone;
        long _pendingCount;

        /// <summary>
        /// 初始值
        /// </summary>
        public WriteFile() 
        {
            // The event starts signalled, so End returns at once when nothing has been written;
            // waiting does not reset it, so End can be called again.
            _writesDone = new ManualResetEvent(true);
            _pendingCount = 0;
        }

        /// <summary>
        /// 开启一个文件写线程,文件名以当前时间命名.
        /// </summary>
        /// <param name="content"></param>
        public void BeginWrite(string content)
        {

            string path = DirectoryUtil.GetCurrentDomainDirectory();
            path = string.Format("{0}\\{1}_{2}.txt", path, DateTime.Now.ToString("yyyy-MM-dd_HH.mm.ss.fff"), Guid.NewGuid().ToString());
            BeginWrite(path, content);
        }

        /// <summary>
        /// 追加写指定文件
        /// </summary>
        /// <param name="content">写入的内容</param>
        /// <param name="path">文件路径</param>
        public void BeginWrite(string path, string content)
        {
            // The count is raised before the thread starts so End cannot see zero while a write is
            // still pending.
            Interlocked.Increment(ref _pendingCount);
            Thread th = new Thread(new ParameterizedThreadStart(delegate(object obj)
            {
                MyAction action = new MyAction(()=> { lock (_writesDone) { CreateDirectory(path); File.AppendAllText(path, content); } });
                action.BeginInvoke(new AsyncCallback(WriteFileDone), Thread.CurrentThread);
            })) { Name = path, IsBackground = true };
            // Cleared for every new write; only the completion that brings the count back to zero
            // sets it again. The lock keeps a completion from setting it between the count and
            // this reset.
            lock (this)
            {
                _writesDone.Reset();
            }
            th.Start();
        }

        /// <summary>
        /// 创建目录
        /// </summary>
        /// <param name="filePath"></param>
        private void CreateDirectory(string filePath) 
        {
            if (string.IsNullOrEmpty(filePath))
            {
                return;
            }
            int i = filePath.LastIndexOfAny(new char[] { '\\', Path.DirectorySeparatorChar });
            if (i == -1)
            {
                return;
            }
            string dirPath = filePath.Substring(0, i);
            if (!Directory.Exists(dirPath))
            {
                Directory.CreateDirectory(dirPath);
            }
        }

        /// <summary>
        /// 文件写完成
        /// </summary>
        /// <param name="r"></param>
        private void WriteFileDone(IAsyncResult r) 
        {
            // The async state is the thread that started the write, passed in from BeginWrite.
            Thread th = r.AsyncState as Thread;
            if (th == null)
            {
                return;
            }
            th.Abort();
            // Only the completion that brings the count to 0 releases End.
            lock (this)
            {
                Interlocked.Decrement(ref _pendingCount);
                if (Interlocked.Read(ref _pendingCount) == 0)
                {
                    _writesDone.Set();
                }
            }
        }

        /// <summary>
        /// 结束
        /// </summary>
        public void End() 
        {
            if (_writesDone == null)
            {
                return;
            }
            _writesDone.WaitOne();
        }

        public void Dispose()
        {
            if (_writesDone != null)
            {
                _writesDone.Close();
            }
        }
    }
}
