using System;
using System.IO;

namespace H
{
    public class DirectoryUtil
    {
        /// <summary>
        /// 获取当前域默认目录
        /// </summary>
        /// <returns></returns>
        public static string GetCurrentDomainDirectory()
        {
            // When the working directory plus a directory separator differs from the base
            // directory and the base directory holds a "Bin" folder, the path is taken to be one
            // level above that folder and "Bin\" is appended.
            string path = AppDomain.CurrentDomain.BaseDirectory;
            if (Environment.CurrentDirectory + Path.DirectorySeparatorChar != path && Directory.Exists(path + "Bin"))
            {
                path += "Bin\\";
            }
            return path;
        }
        /// <summary>
        /// 获取当前域默认目录下的指定文件
        /// </summary>
        /// <param name="fileName">文件或目录名</param>
        /// <returns></returns>
        public static string GetCurrentDomainDirectory(string fileName)
        {
            string path = GetCurrentDomainDirectory() + fileName;
            int isExistsDirectory = fileName.IndexOf('\\');
            if (isExistsDirectory != -1)
            {
                path = Path.GetFullPath(path);
            }
            return path;
        }
    }
}
