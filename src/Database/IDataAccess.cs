using System;
using System.Data;
using System.Data.Common;

namespace H.Database
{
    /// <summary>
    /// Disposable, so an instance should be disposed when done. Per the note on BeginTransaction, a
    /// transaction covers only work done over one established connection.
    /// </summary>
    public interface IDataAccess : IDisposable
    {

        /// <summary>
        /// 连接字符串
        /// </summary>
        String ConnectionString { set; get; }

        /// <summary>
        /// 打开事务，只支持建立一次连接时的事务管理
        /// </summary>
        void BeginTransaction();

        /// <summary>
        /// 提交事务
        /// </summary>
        void Commit();


        /// <summary>
        /// 回滚事务
        /// </summary>
        void Rollback();



        #region ExecuteNonQuery
        /// <summary>
        /// 执行非查询命令并返回一个整数，这个整数代表受影响的记录数。
        /// </summary>
        /// <param name="commandText">T-SQL语句或存储过程名，如果存在参数必须已添加</param>
        int ExecuteNonQuery(String commandText);

        /// <summary>
        /// 执行非查询命令并返回一个整数，这个整数代表受影响的记录数。
        /// </summary>
        /// <param name="commandType">指定命令的类型</param>
        /// <param name="commandText">T-SQL语句或存储过程名，如果存在参数必须已添加</param>
        int ExecuteNonQuery(CommandType commandType, String commandText);

        /// <summary>
        /// 执行非查询命令并返回一个整数，这个整数代表受影响的记录数。
        /// </summary>
        /// <param name="commandType">指定命令的类型</param>
        /// <param name="commandText">T-SQL语句或存储过程名，如果存在参数必须已添加</param>
        /// <param name="parameters">命令要使用的参数</param>
        int ExecuteNonQuery(CommandType commandType, String commandText, params DbParameter[] parameters);

        /// <summary>
        /// 执行非查询命令并返回一个整数，这个整数代表受影响的记录数。
        /// </summary>
        /// <param name="commandText">T-SQL语句或存储过程名，如果存在参数必须已添加</param>
        /// <param name="parameters">命令要使用的参数</param>
        int ExecuteNonQuery(String commandText, params DbParameter[] parameters);

        /// <summary>
        /// 执行非查询命令并返回一个整数，这个整数代表受影响的记录数。
        /// </summary>
        /// <param name="command">一个Data.Common.DbCommand对象</param>
        int ExecuteNonQuery(DbCommand command);

        #endregion

        #region ExecuteScaler
        /// <summary>
        /// 这个方法执行返回值影响的第一行第一列。
        /// </summary>
        /// <param name="commandText">T-SQL语句或存储过程名，如果存在参数必须已添加</param>
        object ExecuteScaler(String commandText);

        /// <summary>
        /// 这个方法执行返回值影响的第一行第一列。
        /// </summary>
        /// <param name="commandType">指定命令的类型</param>
        /// <param name="commandText">T-SQL语句或存储过程名，如果存在参数必须已添加</param>
        object ExecuteScaler(CommandType commandType, String commandText);
 
        /// <summary>
        /// 这个方法执行返回值影响的第一行第一列。
        /// </summary>
        /// <param name="commandText">T-SQL语句或存储过程名，如果存在参数必须已添加</param>
        /// <param name="parameters">命令要使用的参数</param>
        object ExecuteScaler(String commandText, params DbParameter[] parameters);

        /// <summary>
        /// 这个方法执行返回值影响的第一行第一列。
        /// </summary>
        /// <param name="commandType">指定命令的类型</param>
        /// <param name="commandText">T-SQL语句或存储过程名，如果存在参数必须已添加</param>
        /// <param name="parameters">命令要使用的参数</param>
        object ExecuteScaler(CommandType commandType, String commandText, params DbParameter[] parameters);

        /// <summary>
        /// 这个方法返回指定命令返回值影响的第一行第一列。
        /// </summary>
        /// <param name="command">一个Data.Common.DbCommand对象</param>
        object ExecuteScaler(DbCommand command);

        #endregion

        #region ExecuteReader

        /// <summary>
        /// 这个方法执行指定SQL语句返回一个数据阅读器。
        /// </summary>
        /// <param name="commandText">T-SQL语句或存储过程名，如果存在参数必须已添加</param>
        DbDataReader ExecuteReader(String commandText);

        /// <summary>
        /// 这个方法执行指定SQL语句返回一个数据阅读器。
        /// </summary>
        /// <param name="commandType">指定命令的类型</param>
        /// <param name="commandText">T-SQL语句或存储过程名，如果存在参数必须已添加</param>
        DbDataReader ExecuteReader(CommandType commandType, String commandText);

        /// <summary>
        /// 这个方法执行指定SQL语句返回一个数据阅读器。
        /// </summary>
        /// <param name="commandText">T-SQL语句或存储过程名，如果存在参数必须已添加</param>
        /// <param name="parameters">命令要使用的参数</param>
        DbDataReader ExecuteReader(String commandText, params DbParameter[] parameters);

        /// <summary>
        /// 这个方法执行指定SQL语句返回一个数据阅读器。
        /// </summary>
        /// <param name="commandType">指定命令的类型</param>
        /// <param name="commandText">T-SQL语句或存储过程名，如果存在参数必须已添加</param>
        /// <param name="parameters">命令要使用的参数</param>
        DbDataReader ExecuteReader(CommandType commandType, String commandText, params DbParameter[] parameters);

        /// <summary>
        /// 这个方法执行指定SQL语句返回一个数据阅读器。
        /// </summary>
        /// <param name="command">一个Data.Common.DbCommand对象</param>
        DbDataReader ExecuteReader(DbCommand command);

        /// <summary>
        /// 这个方法执行指定SQL语句返回一个数据阅读器。
        /// </summary>
        /// <param name="commandType">指定命令的类型</param>
        /// <param name="commandText">T-SQL语句或存储过程名，如果存在参数必须已添加</param>
        /// <param name="cb">读取结果集时，指定命令的行为。</param>
        DbDataReader ExecuteReader(CommandType commandType, String commandText, CommandBehavior cb);

        /// <summary>
        /// 这个方法执行指定SQL语句返回一个数据阅读器。
        /// </summary>
        /// <param name="commandText">T-SQL语句或存储过程名，如果存在参数必须已添加</param>
        /// <param name="cb">读取结果集时，指定命令的行为。</param>
        /// <param name="parameters">命令要使用的参数</param>
        DbDataReader ExecuteReader(String commandText, CommandBehavior cb, params DbParameter[] parameters);

        /// <summary>
        /// 这个方法执行指定SQL语句返回一个数据阅读器。
        /// </summary>
        /// <param name="commandType">指定命令的类型</param>
        /// <param name="commandText">T-SQL语句或存储过程名，如果存在参数必须已添加</param>
        /// <param name="cb">读取结果集时，指定命令的行为。</param>
        /// <param name="parameters">命令要使用的参数</param>
        DbDataReader ExecuteReader(CommandType commandType, String commandText, CommandBehavior cb, params DbParameter[] parameters);

        /// <summary>
        /// 这个方法执行指定SQL语句返回一个数据阅读器。
        /// </summary>
        /// <param name="command">一个Data.Common.DbCommand对象</param>
        /// <param name="cb">读取结果集时，指定命令的行为。</param>
        DbDataReader ExecuteReader(DbCommand command, CommandBehavior cb);

        #endregion

        #region ExecuteDataSet

        /// <summary>
        /// Each call returns a new DataSet holding the whole result; for large results the paging
        /// overloads or a reader keep memory lower.
        /// </summary>
        DataSet ExecuteDataSet(String commandText);
        DataSet ExecuteDataSet(CommandType commandType, String commandText);
        DataSet ExecuteDataSet(String commandText, params DbParameter[] parameters);
        DataSet ExecuteDataSet(CommandType commandType, String commandText, params DbParameter[] parameters);
        /// <summary>
        /// The command is run as given, so its text, type and parameters must already be set on it.
        /// </summary>
        DataSet ExecuteDataSet(DbCommand command);
        /// <summary>
        /// tableName names the filled table, so callers can find it in the DataSet by name rather
        /// than by index.
        /// </summary>
        DataSet ExecuteDataSet(String commandText, String tableName, params DbParameter[] parameters);
        DataSet ExecuteDataSet(CommandType commandType, String commandText, String tableName, params DbParameter[] parameters);
        DataSet ExecuteDataSet(String commandText, String tableName);
        DataSet ExecuteDataSet(CommandType commandType, String commandText, String tableName);
        DataSet ExecuteDataSet(DbCommand command, String tableName);

        /// <summary>
        /// startRecord and maxRecords page the result. With startRecord 20 and maxRecords 10 the
        /// table gets at most the rows at zero-based positions 20 to 29. Under DbDataAdapter.Fill a
        /// maxRecords of 0 means no upper limit, and the skipped rows are still read from the
        /// server, so deep pages cost more than shallow ones.
        /// </summary>
        DataSet ExecuteDataSet(DbCommand command, String table, int startRecord, int maxRecords);
        DataSet ExecuteDataSet(String commandText, String table, int startRecord, int maxRecords);
        /// <summary>
        /// With CommandType.StoredProcedure, commandText is a procedure name rather than SQL text.
        /// </summary>
        DataSet ExecuteDataSet(CommandType commandType, String commandText, String table, int startRecord, int maxRecords);
        DataSet ExecuteDataSet(String commandText, String table, int startRecord, int maxRecords, params DbParameter[] parameters);
        DataSet ExecuteDataSet(CommandType commandType, String commandText, String table, int startRecord, int maxRecords, params DbParameter[] parameters);
 
        /// <summary>
        /// Fills a DataSet the caller already holds instead of creating one, so the caller keeps
        /// ownership of it; the int reports the rows filled.
        /// </summary>
        int ExecuteFillDataSet(DbCommand command, DataSet dataSet, String tableName);
        int ExecuteFillDataSet(String commandText, DataSet dataSet, String tableName);
        int ExecuteFillDataSet(CommandType commandType, String commandText, DataSet dataSet, String tableName);

        /// <summary>
        /// Each result set of the command fills the next table in dataTables, so the order of the
        /// tables must match the order of the result sets. The paging arguments work as in the
        /// ExecuteDataSet paging overloads.
        /// </summary>
        int ExecuteFillDataSet(String commandText, int startRecord, int maxRecords, params DataTable[] dataTables);
        int ExecuteFillDataSet(CommandType commandType, String commandText, int startRecord, int maxRecords, params DataTable[] dataTables);
        int ExecuteFillDataSet(DbCommand command, int startRecord, int maxRecords, params DataTable[] dataTables);

        #endregion

        #region CreateParameter

        /// <summary>
        /// Returns a bare parameter, so the caller must set its name, value, type and direction
        /// before use.
        /// </summary>
        DbParameter CreateDbParameter();

        /// <summary>
        /// 当执行返回值存储过程时设置返回值参数
        /// </summary>
        /// <param name="command">DbCommand对象</param>
        /// <param name="prName">返回值参数的名称</param>
        DbParameter CreateReturnDbParameter(DbCommand command, String prName);

        /// <summary>
        /// 这是最简单的一个方法来创建和初始化参数对象类型，你不需要明确的指出参数的类型.
        /// AddParameter不需要处理指出参数的输入输出类型， 默认全当做输入参数。
        /// 此方法处理例如：int,long,double,decimal,DateTime,bool,string,char类型
        /// </summary>
        /// <param name="parameterName">参数的名称</param>
        /// <param name="value">参数的值</param>
        DbParameter CreateDbParameter(String parameterName, Object value);

        /// <summary>
        /// 创建并初始化一个存储过程参数
        /// </summary>
        /// <param name="parameterName">参数的名称</param> 
        /// <param name="value">参数的值</param>
        /// <param name="dbType">参数的类型</param>
        DbParameter CreateDbParameter(String parameterName, Object value, DbType dbType);

        /// <summary>
        /// 创建并初始化一个存储过程参数
        /// </summary>
        /// <param name="parameterName">参数的名称</param>
        /// <param name="value">参数的值</param>
        /// <param name="dbType">参数的类型</param>
        /// <param name="parameterDirection">参数的方向是，输入，还是输出，请用ParameterDirection的枚举</param>
        DbParameter CreateDbParameter(String parameterName, Object value, DbType dbType, ParameterDirection parameterDirection);

        /// <summary>
        /// 创建并初始化一个存储过程参数
        /// </summary>
        /// <param name="parameterName">参数的名称</param>
        /// <param name="value">参数的值</param>
        /// <param name="dbType">参数的类型</param>
        /// <param name="parameterDirection">参数的方向是，输入，还是输出，请用ParameterDirection的枚举</param>
        /// <param name="size">参数的长度</param>
        /// <param name="sourceColumn">参数对应的表中的字段名或参数的别名</param>
        /// <param name="sourceColumnNullMapping">是否允许null</param>
        /// <param name="dataRowVersion">解决DataTable中字段原值和新值的问题</param>
        DbParameter CreateDbParameter(String parameterName, Object value, DbType dbType, ParameterDirection parameterDirection, int size, String sourceColumn, bool sourceColumnNullMapping, DataRowVersion dataRowVersion);
        #endregion
    }

    /// <summary>
    /// Backed by a byte with explicit values; DESC is 0 and thus the default, so an unset SortOrder
    /// means descending.
    /// </summary>
    public enum SortOrder : byte { DESC = 0, ASC = 1 };

}
