using System.Data;
using System.Data.SqlClient;

namespace H.Database
{
    /// <summary>
    /// sqlServer2005 应用ROW_NUMBER()制作的分页数据查询，起始行转换辅助类
    /// </summary>
    public static class ApartPageRowNumberConvertHelper
    {
        /*
    * 该文档主要是分页查询的参数转换，如下：
    * sqlServer2005 应用ROW_NUMBER()制作的分页数据查询，
    * pageSize为页码大小，currentPageIndex为当前页的索引，
    * startRecord为起始记录行
    * maxRecord为默认返回的记录数行
    * 1:GetStartRecord(pageSize,currentPageIndex) 方法如下：
    * 
    * 参数说明：
    * pageSize为页码大小
    * currentPageIndex为当前页的索引
    * 
    * 返回值说明：
    * startRecord为起始记录行
    * 
    * 算法为：pageSize =10,currentPageIndex
    * skipCount = pageSize *（currentPageIndex-1）
    * startRecord=skipCount + 1
    */
        /// <summary>
        /// 转换分页查询关系，计算得到起始行
        /// </summary>
        /// <param name="pageSize">页码大小</param>
        /// <param name="currentPageIndex">当前页的索引</param>
        /// <returns></returns>
        public static int GetStartRecord(int  pageSize, int  currentPageIndex)
        {
            // A negative page size becomes 0, so every page starts at record 1. A page index of 1
            // or less is treated as page 1.
            if (pageSize < 0)
            {
                pageSize = 0;
            }
            if (currentPageIndex <= 1)
            {
                currentPageIndex = 1;
            }
            // For example, pageSize 10 and page 3 give skipCount 20 and a start record of 21. A
            // very large product can overflow int.
            int skipCount = pageSize * (currentPageIndex - 1);
            return (skipCount + 1);
        }
        /*
        * 
        * 2:GetCurrentPageIndex(startRecord,maxRecord) 方法如下：
        * 参数说明：
        * startRecord为起始记录行
        * maxRecord为默认返回的记录数行
        * 
        * 返回值说明：
        * currentPageIndex为当前页的索引
        ======================================================================
        * 
        * 算法如下：startRecord=0，maxRecord=20
        * currentPageIndex = startRecord/maxRecord+1
        */
        /// <summary>
        /// 转换分页查询关系，计算得到当前页码
        /// </summary>
        /// <param name="startRecord">起始行</param>
        /// <param name="maxRecord">默认返回的记录数行</param>
        /// <returns></returns>
        public static int GetCurrentPageIndex(int   startRecord, int  maxRecord)
        {
            // Integer division is used with a zero-based start, so startRecord 0 with maxRecord 20
            // gives page 1, and startRecord 20 gives page 2. A negative start is treated as 0.
            if (startRecord < 0)
            {
                startRecord = 0;
            }
            if (maxRecord <= 0)
            {
                throw new DataException("maxRecord设置错误，maxRecord不能为0。");
            }
            return (startRecord / maxRecord) + 1;
        }
    }
}
