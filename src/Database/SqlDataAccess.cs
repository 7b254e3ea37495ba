/*
 * Runs SQL Server commands for callers through one SqlConnection per instance, which is created on
 * first use, opened when found closed, and then kept open across calls until Dispose closes it.
 * The many overloads pass their arguments down to a few full ones. Those either build a new
 * SqlCommand from text, with null parameter values turned into DBNull.Value, or take the caller's
 * DbCommand as it is. Each run binds the command to the shared connection and, once
 * BeginTransaction has run, to the stored transaction, so Commit or Rollback must follow a
 * BeginTransaction on the same instance. Other members build SqlParameter objects and wrap a query
 * in an EXISTS test.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;

namespace H.Database
{
    /// <summary>
    /// One instance owns one connection and at most one current transaction, so every call made
    /// through the same instance runs on that connection and, once a transaction exists, inside it.
    /// </summary>
    public class SqlDataAccess : IDataAccess,IDisposable
    {
        /// <summary>
        /// Copied into the connection by InitConnection each time the connection is not open; empty
        /// when the parameterless constructor was used.
        /// </summary>
        private string _ConnectionString;
        /// <summary>
        /// Set only by BeginTransaction; while it is not null, every command run through this
        /// instance is enlisted in it.
        /// </summary>
        private SqlTransaction _DbTransaction;
        /// <summary>
        /// The single connection shared by all calls; it is created lazily and set back to null by
        /// Dispose when Dispose closes it.
        /// </summary>
        private SqlConnection _Connection;

        #region Constracture Fiels

        /// <summary>
        /// A new value reaches the connection only at the next call that finds the connection not
        /// open, because InitConnection copies it in only then.
        /// </summary>
        public string ConnectionString
        {
            set { _ConnectionString = value; }
            get { return _ConnectionString; }
        }

        /// <summary>
        /// Null until BeginTransaction runs, which is why every execute method checks it before
        /// setting command.Transaction.
        /// </summary>
        public SqlTransaction SqlTransaction
        {
            get { return _DbTransaction; }
        }

        /// <summary>
        /// A connection set from outside is used by every later call; if it is not open,
        /// InitConnection replaces its connection string with this instance's ConnectionString
        /// before opening it, while an already open connection is used as it is.
        /// </summary>
        public SqlConnection Connection
        {
            get
            {
                
                return _Connection;
            }
            set
            {
                _Connection = value;
            }
        }
        #endregion

        /// <summary>
        /// Leaves ConnectionString empty, so it must be set before the first call; opening a
        /// SqlConnection with an empty connection string throws InvalidOperationException.
        /// </summary>
        public SqlDataAccess():this(string.Empty)
        {}

        /// <summary>
        /// Only stores the string; no connection is made until the first method that calls
        /// InitConnection.
        /// </summary>
        public SqlDataAccess(string connectionString)
        {
            this._ConnectionString = connectionString;
        }

        /// <summary>
        /// Shared first step of every execute method: it makes sure a SqlConnection object exists
        /// and has the current connection string, but does not open it; each caller opens it
        /// afterwards if it is closed.
        /// </summary>
        protected void InitConnection()
        {
            // Created on first use, so constructing this class does no database work.
            if (Connection == null) Connection = new SqlConnection();
            // SqlConnection throws if ConnectionString is changed while the connection is open, so
            // the string is copied only when the state is not Open; an open connection keeps the
            // string it was opened with.
            if (Connection.State != ConnectionState.Open) Connection.ConnectionString = ConnectionString;
        }

        #region Transaction Method   创建事务方法

        /// <summary>
        /// 开启事务.
        /// </summary>
        public void BeginTransaction()
        {
            // Starts a transaction that later commands on this instance join, since each execute
            // method copies the stored transaction onto its command.
            InitConnection();

            // A transaction can only be started on an open connection; an already open connection
            // is reused, so commands run earlier on it stay on the same session.
            if (Connection.State == ConnectionState.Closed) Connection.Open();

            // SqlClient does not allow a second transaction on a connection that already has one
            // pending, so calling this twice without Commit or Rollback throws here.
            this._DbTransaction= Connection.BeginTransaction();

        }
        /// <summary>
        /// 提交事务
        /// </summary>

        public void Commit()
        {
            // Throws NullReferenceException if BeginTransaction has not run on this instance,
            // since the property is then null.
            SqlTransaction.Commit();
        }

        /// <summary>
        /// 回滚事务
        /// </summary>
        public void Rollback()
        {
            // Same precondition as Commit: BeginTransaction must have run first, or the stored
            // transaction is null.
            SqlTransaction.Rollback();
        }

        #endregion
        #region ExecuteNonQuery

        /// <summary>
        /// 执行增,删,改.
        /// </summary>
        /// <param name="commandText">SQL语句.</param>
        /// <returns>返回受影响的行数.</returns>
        public int ExecuteNonQuery(string commandText)
        {
            // The null binds to the params array as a null array, so the full overload skips
            // adding parameters.
            return ExecuteNonQuery(commandText, null);
        }

        /// <summary>
        /// 执行SQL命令.
        /// </summary>
        /// <param name="commandType">命令类型.</param>
        /// <param name="commandText">SQL语句.</param>
        /// <returns>返回受影响的行数.</returns>
        public int ExecuteNonQuery(CommandType commandType,string commandText)
        {
            // Passes a null array, which the full overload treats as no parameters.
            return ExecuteNonQuery(commandType, commandText, null);
            
        }
         /// <summary>
        /// 执行增,删,改.
        /// </summary>
        /// <param name="commandType">命令类型.</param>
        /// <param name="commandText">SQL语句.</param>
        /// <param name="parameters">参数.</param>
        /// <returns>返回受影响的行数.</returns>
        public int ExecuteNonQuery(CommandType commandType, string commandText, params DbParameter[] parameters)
        {
            // A command text of only whitespace trims to empty and returns -1 without touching the
            // connection; a null command text throws NullReferenceException at Trim.
            if (commandText.Trim() == string.Empty) return -1;

            InitConnection();

            // The connection is opened once and left open after the call, so later calls on this
            // instance reuse the same session.
            if (Connection.State == ConnectionState.Closed) Connection.Open();

            // A new command per call, so parameters and settings from earlier calls never carry
            // over.
            SqlCommand command = new SqlCommand();

            command.CommandText = commandText;
            command.CommandType = commandType;
            if (parameters != null)
            {
                // Null parameter values are replaced with DBNull.Value in place, so the caller's
                // parameter objects are changed by this call. The command lets go of them once it
                // has run, so the same objects can be passed to the next call.
                ThenNullSetDbNull(ref parameters);
                command.Parameters.AddRange(parameters);
            }

            // Bound to the shared connection, the same one BeginTransaction used, so the command
            // can join that transaction.
            command.Connection = this._Connection;

            // SqlClient rejects a command that has no Transaction set while its connection has a
            // pending transaction, so this must be set whenever a transaction exists.
            if (SqlTransaction != null) command.Transaction = SqlTransaction;

            int result;
            // For stored procedures the value returned is the procedure's RETURN code, not the
            // number of rows affected.
            if (command.CommandType == CommandType.StoredProcedure)
            {
                // Added after the caller's parameters, so it is read back by name rather than by
                // position.
                command.Parameters.Add(CreateReturnDbParameter(command, "RETURN_VALUE"));

                command.ExecuteNonQuery();
                // The row count from ExecuteNonQuery is dropped here: a procedure that updates 100
                // rows and ends with RETURN 5 gives 5, and one with no RETURN statement gives SQL
                // Server's default of 0.
                result = (int)(command.Parameters["RETURN_VALUE"].Value);
                // Frees the caller's parameter objects from this command so they can be added to
                // another command later.
                command.Parameters.Clear();
                return result;
            }
            // Only the text and table path runs inside this block; a DataException is thrown on to
            // the caller, and if execution throws on either path the Clear below is skipped, so
            // the parameters stay attached to this command.
            try
            {
                // For text commands this is the affected row count as reported by SQL Server,
                // which is -1 for statements such as SELECT.
                result = command.ExecuteNonQuery();
            }
            catch (DataException expetion)
            {
                throw expetion;
            }
            // Detaches the parameters so the same objects can be passed into a later call without
            // SqlClient rejecting them as already owned by another collection.
            command.Parameters.Clear();

            return result;
        }
        #endregion ExecuteNonQuery

        #region ExecuteNonQuery

        /// <summary>
        /// 执行增,删,改.
        /// </summary>
        /// <param name="commandText">SQL语句.</param>
        /// <param name="parameters">参数.</param>
        /// <returns>返回受影响的行数.</returns> 
        public int ExecuteNonQuery(string commandText, params DbParameter[] parameters)
        {
            // Text-command shortcut; a null or empty params array reaches the full overload as no
            // parameters.
            return ExecuteNonQuery(CommandType.Text, commandText, parameters);
        }

        /// <summary>
        /// 执行增,删,改.
        /// </summary>
        /// <param name="command">命令文本或存储过程.</param>
        /// <returns>返回受影响的行数.</returns>
        public int ExecuteNonQuery(DbCommand command)
        {
            // -1 for a null command or blank text, the same value the text overloads use for blank
            // input.
            if (command == null) return -1;

            if (command.CommandText.Trim() == string.Empty) return -1;

            InitConnection();

            if (Connection.State == ConnectionState.Closed) Connection.Open();

            // The caller's command is rebound to this instance's connection, replacing any
            // connection it had.
            command.Connection = this._Connection;

            if (SqlTransaction != null) command.Transaction = SqlTransaction;

            // Unlike the text overload, the added RETURN_VALUE parameter is left on the caller's
            // command afterwards, since nothing clears it here.
            if (command.CommandType == CommandType.StoredProcedure)
            {
                command.Parameters.Add(CreateReturnDbParameter(command, "RETURN_VALUE"));

                command.ExecuteNonQuery();
                // The procedure's RETURN code, as in the text overload; the row count from
                // ExecuteNonQuery is discarded.
                return (int)(command.Parameters["RETURN_VALUE"].Value);
            }

            // For a non-procedure command the driver's affected row count is returned directly.
            return command.ExecuteNonQuery();
        }
        #endregion ExecuteNonQuery

        #region ExecuteScaler
        /// <summary>
        /// 执行查询,返回结果集中第一行第一列.
        /// </summary>
        /// <param name="commandText">SQL语句.</param>
        /// <returns>返回结果集中第一行第一列.</returns> 
        public object ExecuteScaler(string commandText)
        {
            // The null becomes a null parameter array, so no parameters are added to the command.
            return ExecuteScaler(commandText, null);
        }

        /// <summary>
        /// 执行查询,返回结果集中第一行第一列.
        /// </summary>
        /// <param name="commandType">命令类型.</param>
        /// <param name="commandText">SQL语句.</param>
        /// <returns>返回结果集中第一行第一列.</returns> 
        public object ExecuteScaler(CommandType commandType, string commandText)
        {
            // The cast picks the params overload and passes a null array rather than an array
            // holding one null element.
            return ExecuteScaler(commandType, commandText, (DbParameter[])null);
        }

        /// <summary>
        /// 执行查询,返回结果集中第一行第一列.
        /// </summary>
        /// <param name="commandText">SQL语句.</param>
        /// <param name="parameters">参数.</param>
        /// <returns>返回结果集中第一行第一列.</returns>
        public object ExecuteScaler(string commandText, params DbParameter[] parameters)
        {
            return ExecuteScaler(CommandType.Text, commandText, parameters);
        }



        /// <summary>
        /// 执行查询,返回结果集中第一行第一列.
        /// </summary>
        /// <param name="commandType">命令类型:存储过程或SQL语句.</param>
        /// <param name="commandText">SQL语句或存储过程.</param>
        /// <param name="parameters">参数.</param>
        /// <returns>返回结果集中第一行第一列.</returns>
        public object ExecuteScaler(CommandType commandType, string commandText, params DbParameter[] parameters)
        {
            // Blank text gives null, the same value a query with no rows gives, so a null result
            // alone does not tell the two cases apart.
            if (commandText.Trim() == string.Empty) return null;

            InitConnection();

            if (Connection.State == ConnectionState.Closed) Connection.Open();

            // New command each call, so nothing from a previous query's parameters remains.
            SqlCommand command = new SqlCommand();

            command.CommandText = commandText;
            command.CommandType = commandType;
            if (parameters != null)
            {
                ThenNullSetDbNull(ref parameters);
                command.Parameters.AddRange(parameters);
            }

            command.Connection = this._Connection;

            if (SqlTransaction != null) command.Transaction = SqlTransaction;

            // Returns the first column of the first row, DBNull.Value for a SQL NULL, or null when
            // there are no rows. The parameters are taken off the command for the next call.
            object result = command.ExecuteScalar();
            command.Parameters.Clear();
            return result;
        }

        /// <summary>
        /// 执行查询,返回结果集中第一行第一列.
        /// </summary>
        /// <param name="command">命令文本或存储过程.</param>
        /// <returns>返回结果集中第一行第一列.</returns> 
        public object ExecuteScaler(DbCommand command)
        {
            // Null command or blank text returns null without opening the connection.
            if (command == null) return null;

            if (command.CommandText.Trim() == string.Empty) return null;

            InitConnection();

            if (Connection.State == ConnectionState.Closed) Connection.Open();

            command.Connection = this._Connection;

            if (SqlTransaction != null) command.Transaction = SqlTransaction;

            // The caller's command keeps its parameters after this returns, since they belong to a
            // command the caller already owns.
            return command.ExecuteScalar();
        }
        #endregion ExecuteScaler

        #region ExecuteReader
        /// <summary>
        /// 执行查询,返回DataReader.
        /// </summary>
        /// <param name="commandText">SQL语句.</param>
        /// <returns>返回DataReader.</returns> 
        public DbDataReader ExecuteReader(string commandText)
        {
            // Passes a null array as the parameters.
            return ExecuteReader(commandText, null);
        }
        /// <summary>
        /// 执行查询,返回DataReader.
        /// </summary>
        /// <param name="commandText">SQL语句.</param>
        /// <param name="commandType">命令类型.</param>
        /// <returns>返回DataReader.</returns>
        public DbDataReader ExecuteReader(CommandType commandType, string commandText)
        {
            // The cast makes the call pick the params overload with a null array.
            return ExecuteReader(commandType, commandText, (DbParameter[])null);
        }
        /// <summary>
        /// 执行查询,返回DataReader.
        /// </summary>
        /// <param name="commandText">SQL语句.</param>
        /// <param name="parameters">参数.</param>
        /// <returns>返回DataReader.</returns>
        public DbDataReader ExecuteReader(string commandText, params DbParameter[] parameters)
        {
            return ExecuteReader(CommandType.Text, commandText, parameters);
        }
        /// <summary>
        /// 执行查询,返回DataReader.
        /// </summary>
        /// <param name="commandText">SQL语句.</param>
        /// <param name="commandType">命令类型.</param>
        /// <param name="parameters">参数.</param>
        /// <returns>返回DataReader.</returns>
        public DbDataReader ExecuteReader(CommandType commandType, string commandText, params DbParameter[] parameters)
        {
            // Blank text returns null instead of a reader, so callers must check the result before
            // reading from it.
            if (commandText.Trim() == string.Empty) return null;

            InitConnection();

            if (Connection.State == ConnectionState.Closed) Connection.Open();

            SqlCommand command = new SqlCommand();

            command.CommandText = commandText;
            command.CommandType = commandType;
            if (parameters != null)
            {
                ThenNullSetDbNull(ref parameters);
                command.Parameters.AddRange(parameters);
            }

            command.Connection = this._Connection;

            if (SqlTransaction != null) command.Transaction = SqlTransaction;

            // The reader stays open on the shared connection, and SqlClient allows one open reader
            // per connection unless multiple active result sets are enabled in the connection
            // string, so the caller must close it before the next call. Parameters are not cleared
            // here, so their objects stay owned by this command.
            return command.ExecuteReader();
        }


        /// <summary>
        /// 返回执行命令后的DataReader.
        /// </summary>
        /// <param name="command">命令文本或者存储过程.</param>
        /// <returns>返回DataReader.</returns>
        public DbDataReader ExecuteReader(DbCommand command)
        {
            // Null command or blank text returns null without touching the connection.
            if (command == null) return null;

            if (command.CommandText.Trim() == string.Empty) return null;

            InitConnection();

            if (Connection.State == ConnectionState.Closed) Connection.Open();

            command.Connection = this._Connection;

            if (SqlTransaction != null) command.Transaction = SqlTransaction;

            // Runs on the shared connection and transaction; the same one-open-reader rule
            // applies, and the caller owns both the command and the reader.
            return command.ExecuteReader();
        }
        /// <summary>
        /// 执行查询,返回DataReader.
        /// </summary>
        /// <param name="commandText">SQL语句.</param>
        /// <param name="cb">命令行为:close connection when DataReader closed.</param>
        /// <returns>DataReader.</returns>
        public DbDataReader ExecuteReader(string commandText, CommandBehavior cb)
        {
            // The null becomes a null parameter array.
            return ExecuteReader(commandText, cb, null);
        }


        /// <summary>
        /// 执行查询,返回DataReader.
        /// </summary>
        /// <param name="commandText">SQL语句.</param>
        /// <param name="commandType">命令类型.</param>
        /// <param name="cb">命令行为:close connection when DataReader closed.</param>
        /// <returns>DataReader.</returns>
        public DbDataReader ExecuteReader(CommandType commandType, string commandText, CommandBehavior cb)
        {
            // Passes a null array with the chosen behavior.
            return ExecuteReader(commandType, commandText, cb, null);
        }

        /// <summary>
        /// 执行查询,返回DataReader.
        /// </summary>
        /// <param name="commandText">SQL语句.</param>
        /// <param name="parameters">参数.</param>
        /// <param name="cb">命令行为:close connection when DataReader closed.</param>
        /// <returns>返回DataReader.</returns>
        public DbDataReader ExecuteReader(string commandText, CommandBehavior cb, params DbParameter[] parameters)
        {
            // Text shortcut to the full overload with the given behavior.
            return ExecuteReader(CommandType.Text, commandText, cb, parameters);
        }

        /// <summary>
        /// 执行查询,返回DataReader.
        /// </summary>
        /// <param name="commandText">SQL语句.</param>
        /// <param name="parameters">参数.</param>
        /// <param name="cb">命令行为:close connection when DataReader closed.</param>
        /// <returns>返回DataReader.</returns>
        public DbDataReader ExecuteReader(CommandType commandType, string commandText, CommandBehavior cb, params DbParameter[] parameters)
        {
            // Blank text returns null before any connection work.
            if (commandText.Trim() == string.Empty) return null;

            InitConnection();

            if (Connection.State == ConnectionState.Closed) Connection.Open();

            // Typed as DbCommand, but the object is a SqlCommand, so the SqlParameter objects
            // added below are accepted.
            DbCommand command = new SqlCommand();

            command.CommandText = commandText;
            command.CommandType = commandType;
            if (parameters != null)
            {
                ThenNullSetDbNull(ref parameters);
                command.Parameters.AddRange(parameters);
            }
            command.Connection = this._Connection;

            if (SqlTransaction != null) command.Transaction = SqlTransaction;

            // With CommandBehavior.CloseConnection, closing the reader closes this instance's
            // shared connection; the next call opens it again, because each method opens a closed
            // connection.
            return command.ExecuteReader(cb);
        }
        /// <summary>
        /// 返回执行命令后的DataReader.
        /// </summary>
        /// <param name="command">命令文本或者存储过程.</param>
        /// <param name="cb">命令行为:close connection when DataReader closed.</param>
        /// <returns>返回DataReader.</returns>
        public DbDataReader ExecuteReader(DbCommand command, CommandBehavior cb)
        {
            // Null command returns null; here InitConnection runs before the blank-text check,
            // which only prepares the connection object and does not open it.
            if (command == null) return null;

            InitConnection();

            if (command.CommandText.Trim() == string.Empty) return null;

            if (Connection.State == ConnectionState.Closed) Connection.Open();

            command.Connection = this._Connection;

            if (SqlTransaction != null) command.Transaction = SqlTransaction;


            // Same behavior rules as the text overload: CloseConnection closes the shared
            // connection when the reader closes.
            return command.ExecuteReader(cb);
        }

        #endregion ExecuteReader

        #region ExecuteDataSet

        /// <summary>
        /// 返回DataSet.
        /// </summary>
        /// <param name="commandText">SQL语句.</param>
        /// <returns>返回DataSet.</returns>
        public DataSet ExecuteDataSet(string commandText)
        {
            // Text shortcut; with no parameters nothing needs clearing afterwards.
            return ExecuteDataSet(CommandType.Text, commandText);
        }
        /// <summary>
        /// 返回DataSet.
        /// </summary>
        /// <param name="commandType">命令类型.</param>
        /// <param name="commandText">SQL语句.</param>
        /// <returns>返回DataSet.</returns>
         public DataSet ExecuteDataSet(CommandType commandType, string commandText)
         {

            // Blank text returns null rather than an empty DataSet.
            if (commandText.Trim() == string.Empty) return null;

            InitConnection();

            // A new DataSet per call; callers who need to add to an existing one use
            // ExecuteFillDataSet.
            DataSet dataSet = new DataSet();

            if (Connection.State == ConnectionState.Closed) Connection.Open();

            SqlCommand command = new SqlCommand();

            command.CommandText = commandText;
            command.CommandType = commandType;

            command.Connection = this._Connection;

            if (SqlTransaction != null) command.Transaction = SqlTransaction;

            SqlDataAdapter adapter = new SqlDataAdapter();

            adapter.SelectCommand = command;

            // The connection is already open here, and a data adapter leaves an open connection
            // open, so it stays open for the next call.
            adapter.Fill(dataSet);

            // All result sets of the command are included, each as its own table with the
            // adapter's default names.
            return dataSet;
         }


        /// <summary>
        /// 返回DataSet.
        /// </summary>
        /// <param name="commandText">SQL语句.</param>
        /// <param name="parameters">参数.</param>
        /// <returns>返回DataSet.</returns>
        public DataSet ExecuteDataSet(string commandText, params DbParameter[] parameters)
        {
            // Text shortcut passing the parameters through.
            return ExecuteDataSet(CommandType.Text, commandText, parameters);
        }

        /// <summary>
        /// 返回DataSet.
        /// </summary>
        /// <param name="commandType">命令类型.</param>
        /// <param name="commandText">SQL语句.</param>
        /// <param name="parameters">参数.</param>
        /// <returns>返回DataSet.</returns>
        public DataSet ExecuteDataSet(CommandType commandType,string commandText, params DbParameter[] parameters)
        {
            // Blank text returns null; null text throws at Trim.
            if (commandText.Trim() == string.Empty) return null;

            InitConnection();

            DataSet dataSet = new DataSet();

            if (Connection.State == ConnectionState.Closed) Connection.Open();

            SqlCommand command = new SqlCommand();

            command.CommandText = commandText;
            command.CommandType = commandType;
            if (parameters != null)
            {
                ThenNullSetDbNull(ref parameters);
                command.Parameters.AddRange(parameters);
            }

            command.Connection = this._Connection;

            if (SqlTransaction != null) command.Transaction = SqlTransaction;

            SqlDataAdapter adapter = new SqlDataAdapter();

            adapter.SelectCommand = command;

            // Fill's row count is dropped; only the filled DataSet is returned.
            adapter.Fill(dataSet);
            // Detaches the parameters so the caller can reuse the same objects in a later call.
            command.Parameters.Clear();

            return dataSet;
        }

        /// <summary>
        /// 返回DataSet.
        /// </summary>
        /// <param name="command">命令文本或存储过程.</param>
        /// <returns>返回DataSet.</returns>
        public DataSet ExecuteDataSet(DbCommand command)
        {
            // Null command or blank text returns null without opening anything.
            if (command == null) return null;

            if (command.CommandText.Trim() == string.Empty) return null;

            DataSet result = new DataSet();

            InitConnection();

            if (Connection.State == ConnectionState.Closed) Connection.Open();

            command.Connection = this._Connection;

            if (SqlTransaction != null) command.Transaction = SqlTransaction;

            SqlDataAdapter adapter = new SqlDataAdapter();

            // Throws InvalidCastException when the command is not a SqlCommand, since a
            // SqlDataAdapter needs one.
            adapter.SelectCommand = (SqlCommand)command;

            // The caller's command keeps its parameters, as this overload never clears them.
            adapter.Fill(result);

            return result;
        }

        /// <summary>
        /// 返回DataSet.
        /// </summary>
        /// <param name="commandText">SQL语句.</param>
        /// <param name="tableName">表名.</param>
        /// <param name="parameters">参数.</param>
        /// <returns>返回DataSet.</returns>
        public DataSet ExecuteDataSet(string commandText, string tableName, params DbParameter[] parameters)
        {
            // Text shortcut to the overload that names the first result table.
            return ExecuteDataSet(CommandType.Text, commandText, tableName, parameters);
        }

        /// <summary>
        /// 返回DataSet.
        /// </summary>
        /// <param name="commandType">命令类型.</param>
        /// <param name="commandText">命令文本或存储过程.</param>
        /// <param name="tableName">表名.</param>
        /// <param name="parameters">参数.</param>
        /// <returns>返回DataSet.</returns>
        public DataSet ExecuteDataSet(CommandType commandType,string commandText, string tableName, params DbParameter[] parameters)
        {
            // Blank text returns null before any connection work.
            if (commandText.Trim() == string.Empty)
                return null;

            DataSet result = new DataSet();

            InitConnection();

            if (Connection.State == ConnectionState.Closed) Connection.Open();

            SqlCommand command = new SqlCommand();

            command.CommandText = commandText;
            command.CommandType = commandType;
            if (parameters != null)
            {
                ThenNullSetDbNull(ref parameters);
                command.Parameters.AddRange(parameters);
            }

            command.Connection = this._Connection;

            if (SqlTransaction != null) command.Transaction = SqlTransaction;

            SqlDataAdapter adapter = new SqlDataAdapter();

            adapter.SelectCommand = command;

            // With tableName "Orders", the first result set fills table Orders and any further
            // result sets fill Orders1, Orders2 and so on, following the adapter's naming.
            adapter.Fill(result, tableName);
            // Parameters are detached for reuse, as in the other text overloads.
            command.Parameters.Clear();

            return result;
        }

        /// <summary>
        /// 返回DataSet.
        /// </summary>
        /// <param name="commandText">SQL语句.</param>
        /// <param name="tableName">表名.</param>
        /// <returns>返回DataSet.</returns>
        public DataSet ExecuteDataSet(string commandText,string tableName)
        {
            // The cast selects the params overload and passes a null array.
            return ExecuteDataSet(commandText, tableName, (DbParameter[])null);
        }

        /// <summary>
        /// 返回DataSet.
        /// </summary>
        /// <param name="commandType">命令类型.</param>
        /// <param name="commandText">SQL语句.</param>
        /// <param name="tableName">表名.</param>
        /// <returns>返回DataSet.</returns>
        public DataSet ExecuteDataSet(CommandType commandType,string commandText, string tableName)
        {
            // Passes a null array so no parameters are added.
            return ExecuteDataSet(commandType, commandText, tableName, (DbParameter[])null);
        }
        /// <summary>
        /// 返回DataSet.
        /// </summary>
        /// <param name="command">命令文本或存储过程.</param>
        /// <param name="tableName">表名.</param>
        /// <returns>返回DataSet.</returns>
        public DataSet ExecuteDataSet(DbCommand command,string tableName)
        {
            // Null command or blank text returns null.
            if (command == null) return null;

            if (command.CommandText.Trim() == string.Empty) return null;

            InitConnection();

            DataSet result = new DataSet();

            if (Connection.State == ConnectionState.Closed) Connection.Open();

            command.Connection = this._Connection;

            if (SqlTransaction != null) command.Transaction = SqlTransaction;

            SqlDataAdapter adapter = new SqlDataAdapter();

            // A non-SqlCommand argument throws InvalidCastException here.
            adapter.SelectCommand = (SqlCommand)command;

            // Fills tables named from tableName as in the text overload; the command's parameters
            // are left on it.
            adapter.Fill(result, tableName);

            return result;
        }

        /// <summary>
        /// 返回DataSet.
        /// </summary>
        /// <param name="command">命令文本或存储过程.</param>
        /// <param name="table">表名.</param>
        /// <param name="startRecord">从多少行开始.</param>
        /// <param name="maxRecords">最大行数.</param>
        /// <returns>返回DataSet.</returns>
        public DataSet ExecuteDataSet(DbCommand command,string table, int startRecord,int maxRecords)
        {
            // Null command or blank text returns null before any work.
            if (command == null) return null;

            if (command.CommandText.Trim() == string.Empty) return null;

            DataSet result = new DataSet();

            InitConnection();

            if (Connection.State == ConnectionState.Closed) Connection.Open();

            command.Connection = this._Connection;

            if (SqlTransaction != null) command.Transaction = SqlTransaction;

            SqlDataAdapter adapter = new SqlDataAdapter();

            adapter.SelectCommand = (SqlCommand)command;

            // startRecord is zero-based and a maxRecords of 0 means no limit: with 20 and 10 the
            // table gets result rows 21 to 30, and the adapter still reads and discards the first
            // 20 rows, so the server sends all rows up to the last one kept.
            adapter.Fill(result, startRecord, maxRecords, table);

            return result;
        }

        /// <summary>
        /// 返回DataSet.
        /// </summary>
        /// <param name="commandText">SQL语句.</param>
        /// <param name="table">表名.</param>
        /// <param name="startRecord">从多少行开始.</param>
        /// <param name="maxRecords">最大行数.</param>
        /// <returns>返回DataSet.</returns>
        public DataSet ExecuteDataSet(string commandText, string table, int startRecord, int maxRecords)
        {

            // The cast selects the params overload with a null array.
            return ExecuteDataSet(commandText, table, startRecord, maxRecords,(DbParameter[]) null);
        }


        /// <summary>
        /// 返回DataSet.
        /// </summary>
        /// <param name="commandType">命令类型.</param>
        /// <param name="commandText">SQL语句.</param>
        /// <param name="table">表名.</param>
        /// <param name="startRecord">从多少行开始.</param>
        /// <param name="maxRecords">最大行数.</param>
        /// <returns>返回DataSet.</returns>
        public DataSet ExecuteDataSet(CommandType commandType, string commandText, string table, int startRecord, int maxRecords)
        {
            // The null is passed as the parameter array, so no parameters are added.
            return ExecuteDataSet(commandType, commandText, table, startRecord, maxRecords, null);
        }

        /// <summary>
        /// 返回DataSet.
        /// </summary>
        /// <param name="commandText">SQL语句.</param>
        /// <param name="table">表名.</param>
        /// <param name="startRecord">从多少行开始.</param>
        /// <param name="maxRecords">最大行数.</param>
        /// <param name="parameters">参数.</param>
        /// <returns>返回DataSet.</returns>
        public DataSet ExecuteDataSet(string commandText, string table, int startRecord, int maxRecords, params DbParameter[] parameters)
        {
            // Text shortcut to the paging overload.
            return ExecuteDataSet(CommandType.Text, commandText, table, startRecord, maxRecords, parameters);
        }

        /// <summary>
        /// 返回DataSet.
        /// </summary>
        /// <param name="commandType">命令类型.</param>
        /// <param name="commandText">SQL语句.</param>
        /// <param name="table">表名.</param>
        /// <param name="startRecord">从多少行开始.</param>
        /// <param name="maxRecords">最大行数.</param>
        /// <param name="parameters">参数.</param>
        /// <returns>返回DataSet.</returns>
        public DataSet ExecuteDataSet(CommandType commandType,string commandText, string table, int startRecord, int maxRecords, params DbParameter[] parameters)
        {
            // Blank text returns null.
            if (commandText.Trim() == string.Empty)
                return null;

            InitConnection();

            DataSet result = new DataSet();

            if (Connection.State == ConnectionState.Closed) Connection.Open();

            SqlCommand command = new SqlCommand();

            command.CommandText = commandText;
            command.CommandType = commandType;
            if (parameters != null)
            {
                ThenNullSetDbNull(ref parameters);
                command.Parameters.AddRange(parameters);
            }
            command.Connection = this._Connection;

            if (SqlTransaction != null) command.Transaction = SqlTransaction;

            SqlDataAdapter adapter = new SqlDataAdapter();

            adapter.SelectCommand = command;

            // Paging is done by the adapter, not the query, with the same zero-based start and
            // 0-means-all limit as the DbCommand overload.
            adapter.Fill(result, startRecord, maxRecords, table);
            // Detaches parameters so the caller can pass them into the next call.
            command.Parameters.Clear();

            return result;
        }

        #endregion

        #region ExecuteFilDataSet
        /// <summary>
        /// 填充DataSet.
        /// </summary>
        /// <param name="command">执行命令SQL命令或存储过程.</param>
        /// <param name="dataSet">填充DataSet.</param>
        /// <param name="tableName">表名.</param>
        /// <returns>返回受影响的行数.</returns>
        public int ExecuteFillDataSet(DbCommand command, DataSet dataSet, string tableName)
        {
            // Returns -1 for a null command or blank text, which is distinct from the 0 that a
            // fill adding no rows returns.
            if (command == null) return -1;

            if (command.CommandText.Trim() == string.Empty) return -1;

            InitConnection();

            if (Connection.State == ConnectionState.Closed) Connection.Open();

            command.Connection = this._Connection;

            if (SqlTransaction != null) command.Transaction = SqlTransaction;

            SqlDataAdapter adapter = new SqlDataAdapter();

            // The cast throws InvalidCastException for a command that is not a SqlCommand.
            adapter.SelectCommand = (SqlCommand)command;

            // The count is the number of rows added to or refreshed in the DataSet, not rows
            // changed in the database; rows land in an existing tableName table or in a new one.
            return adapter.Fill(dataSet, tableName);
        }

        /// <summary>
        /// 填充DataSet.
        /// </summary>
        /// <param name="commandText">SQL语句.</param>
        /// <param name="dataSet">填充DataSet.</param>
        /// <param name="tableName">表名.</param>
        /// <returns>受影响的行数.</returns>
        public int ExecuteFillDataSet(string commandText, DataSet dataSet, string tableName )
        {
            // Text shortcut; this path takes no parameters.
            return ExecuteFillDataSet(CommandType.Text, commandText, dataSet, tableName);
        }

        /// <summary>
        /// 填充DataSet.
        /// </summary>
        /// <param name="commandType">命令类型.</param>
        /// <param name="commandText">SQL语句.</param>
        /// <param name="dataSet">填充DataSet.</param>
        /// <param name="tableName">表名.</param>
        /// <returns>受影响的行数.</returns>
        public int ExecuteFillDataSet(CommandType commandType, string commandText, DataSet dataSet, string tableName )
        {
            // Blank text returns -1.
            if (commandText.Trim() == string.Empty) return -1;

            InitConnection();

            if (Connection.State == ConnectionState.Closed) Connection.Open();

            SqlCommand command = new SqlCommand();

            command.CommandText = commandText;
            command.CommandType = commandType;

            command.Connection = this._Connection;

            if (SqlTransaction != null) command.Transaction = SqlTransaction;

            SqlDataAdapter adapter = new SqlDataAdapter();

            adapter.SelectCommand = command;

            // Fills the caller's DataSet in place; existing tables with the same name receive the
            // new rows.
            return adapter.Fill(dataSet, tableName);
        }

        /// <summary>
        /// 填充DataTable.
        /// </summary>
        /// <param name="commandText">SQL语句.</param>
        /// <param name="startRecord">从多少行开始.</param>
        /// <param name="maxRecords">最大行数.</param>
        /// <returns>受影响的行数.</returns>
        public int ExecuteFillDataSet(string commandText, int startRecord, int maxRecords, params DataTable[] dataTables)
        {
            // Text shortcut to the overload filling several tables.
            return ExecuteFillDataSet(CommandType.Text, commandText, startRecord, maxRecords, dataTables);
        }


        /// <summary>
        /// 填充DataTable.
        /// </summary>
        /// <param name="commandText">SQL语句.</param>
        /// <param name="startRecord">从多少行开始.</param>
        /// <param name="maxRecords">最大行数.</param>
        /// <returns>受影响的行数.</returns>
        public int ExecuteFillDataSet(CommandType commandType, string commandText, int startRecord, int maxRecords, params DataTable[] dataTables)
        {
            // Blank text returns -1.
            if (commandText.Trim() == string.Empty) return -1;

            InitConnection();

            if (Connection.State == ConnectionState.Closed) Connection.Open();

            SqlCommand command = new SqlCommand();

            command.CommandText = commandText;
            command.CommandType = commandType;

            command.Connection = this._Connection;

            if (SqlTransaction != null) command.Transaction = SqlTransaction;

            SqlDataAdapter adapter = new SqlDataAdapter();

            adapter.SelectCommand = command;

            // Result sets go to the tables in order, the first to dataTables[0] and so on, with
            // startRecord and maxRecords applied as in the paging DataSet overloads; the count
            // returned is rows added.
            return adapter.Fill(startRecord, maxRecords, dataTables);
        }

        /// <summary>
        /// 填充DataTable.
        /// </summary>
        /// <param name="command">执行命令SQL命令或存储过程.</param>
        /// <param name="startRecord">从多少行开始.</param>
        /// <param name="maxRecords">最大行数.</param>
        /// <returns>返回受影响的行数.</returns>
        public int ExecuteFillDataSet(DbCommand command, int startRecord, int maxRecords, params DataTable[] dataTables)
        {
            // Null command or blank text returns -1.
            if (command == null) return -1;

            if (command.CommandText.Trim() == string.Empty) return -1;

            InitConnection();

            if (Connection.State == ConnectionState.Closed) Connection.Open();

            command.Connection = this._Connection;

            if (SqlTransaction != null) command.Transaction = SqlTransaction;

            SqlDataAdapter adapter = new SqlDataAdapter();

            adapter.SelectCommand = (SqlCommand)command;

            // Same in-order table filling as the text overload; the cast above throws for a
            // non-SqlCommand.
            return adapter.Fill(startRecord, maxRecords, dataTables);
        }

        #endregion

        #region CreateParameter

        /// <summary>
        /// 创建参数对象.
        /// </summary>
        /// <returns>返回  DbParameter对象.</returns>
        public  DbParameter CreateDbParameter()
        {
            // Returns a blank SqlParameter typed as DbParameter, so calling code can stay on the
            // provider-neutral type.
            return new SqlParameter();
        }

        /// <summary>
        /// 创建参数对象.
        /// </summary>
        /// <param name="prName">参数名.</param>
        /// <returns>返回  DbParameter对象.</returns>
        public DbParameter CreateReturnDbParameter(DbCommand command, string prName)
        {
            // Builds the Int32 return-value parameter that the stored procedure branches of
            // ExecuteNonQuery add and then read back by this name; those branches pass
            // "RETURN_VALUE".
            return new SqlParameter() { ParameterName = prName, DbType = System.Data.DbType.Int32, Direction = ParameterDirection.ReturnValue };
        }

        /// <summary>
        /// 创建参数对象.
        /// </summary>
        /// <param name="parameterName">参数名.</param>
        /// <param name="value">参数值.</param>
        /// <returns>返回  DbParameter对象.</returns>
        public virtual DbParameter CreateDbParameter(string parameterName, object value)
        {
            // No type is given, so SqlParameter infers one from the value; a null value is later
            // turned into DBNull.Value when passed through the text execute overloads.
            return new SqlParameter() { ParameterName = parameterName, Value = value };
        }

        /// <summary>
        /// 创建参数对象.
        /// </summary>
        /// <param name="parameterName">参数名.</param>
        /// <param name="value">参数值.</param>
        /// <param name="dbType">参数类型.</param>
        /// <returns>返回  DbParameter对象.</returns>
        public virtual DbParameter CreateDbParameter(string parameterName, object value, DbType dbType)
        {
            // Sets the DbType explicitly, which stops SqlParameter from inferring it from the
            // value, and marks the parameter as input.
            return new SqlParameter() { ParameterName = parameterName, Value = value, DbType = dbType, Direction = ParameterDirection.Input };
        }

        /// <summary>
        /// 创建参数对象.
        /// </summary>
        /// <param name="parameterName">参数名.</param>
        /// <param name="value">参数值.</param>
        /// <param name="dbType">参数类型.</param>
        /// <returns>返回  DbParameter对象.</returns>
        public virtual DbParameter CreateDbParameter(string parameterName, object value, DbType dbType, ParameterDirection parameterDirection)
        {
            // Output or return parameters built here get their values written back after the
            // command runs, while the command still holds them.
            return new SqlParameter() { ParameterName = parameterName, Value = value, DbType = dbType, Direction = parameterDirection };
        }

        /// <summary>
        /// 创建参数对象.
        /// </summary>
        /// <param name="parameterName">参数名.</param>
        /// <param name="value">参数值.</param>
        /// <param name="dbType">参数类型.</param>
        /// <param name="parameterDirection">参数类型.</param>
        /// <param name="size">参数大小.</param>
        /// <param name="sourceColumn">源列,用以映射数据.</param>
        /// <param name="sourceColumnNullMapping">是否是源列空值映射.</param>
        /// <param name="dataRowVersion">设置或是获取 DataRowVersion 设置Update时的值.</param>
        /// <returns>返回  DbParameter对象.</returns>
        public virtual DbParameter CreateDbParameter(string parameterName, object value, DbType dbType, ParameterDirection parameterDirection, int size, string sourceColumn, bool sourceColumnNullMapping, DataRowVersion dataRowVersion)
        {
            // Also sets the source column and row version, which a data adapter uses when it maps
            // a DataRow onto the parameter during updates.
            return new SqlParameter() { ParameterName = parameterName, Value = value, DbType = dbType, Direction = parameterDirection, Size = size, SourceColumn = sourceColumn, SourceColumnNullMapping = sourceColumnNullMapping, SourceVersion = dataRowVersion };
        }

        /// <summary>
        /// 创建参数对象.
        /// </summary>
        /// <returns>返回  DbParameter对象.</returns>
        public static  SqlParameter GetDbParameter()
        {
            // Static counterpart of CreateDbParameter, returning the concrete SqlParameter type.
            return new SqlParameter();
        }

        /// <summary>
        /// 创建参数对象.
        /// </summary>
        /// <param name="prName">参数名.</param>
        /// <returns>返回  DbParameter对象.</returns>
        public static SqlParameter GetReturnDbParameter(SqlCommand command, string prName)
        {
            // Same Int32 return-value parameter as CreateReturnDbParameter, for callers that build
            // their own SqlCommand.
            return new SqlParameter() { ParameterName = prName,DbType=System.Data.DbType.Int32, Direction = ParameterDirection.ReturnValue };
        }
        /// <summary>
        /// 创建参数对象.
        /// </summary>
        /// <param name="parameterName">参数名.</param>
        /// <param name="value">参数值.</param>
        /// <returns>返回  DbParameter对象.</returns>
        public static SqlParameter GetDbParameter(string parameterName, object value)
        {
            // Type inferred from the value, as in the instance version.
            return new SqlParameter() { ParameterName = parameterName, Value = value };
        }

        /// <summary>
        /// 创建参数对象.
        /// </summary>
        /// <param name="parameterName">参数名.</param>
        /// <param name="value">参数值.</param>
        /// <param name="dbType">参数类型.</param>
        /// <returns>返回  DbParameter对象.</returns>
        public static SqlParameter GetDbParameter(string parameterName, object value, DbType dbType)
        {
            // Uses the provider-neutral DbType, which SqlParameter maps to its own SqlDbType.
            return new SqlParameter() { ParameterName = parameterName, Value = value, DbType = dbType, Direction = ParameterDirection.Input };
        }

        /// <summary>
        /// 创建参数对象.
        /// </summary>
        /// <param name="parameterName">参数名.</param>
        /// <param name="value">参数值.</param>
        /// <param name="dbType">参数类型.</param>
        /// <returns>返回  DbParameter对象.</returns>
        public static SqlParameter GetDbParameter(string parameterName, object value, SqlDbType dbType)
        {
            // Takes SqlDbType directly, for SQL Server types with no exact DbType equivalent.
            return new SqlParameter() { ParameterName = parameterName, Value = value, SqlDbType = dbType, Direction = ParameterDirection.Input };
        }

        /// <summary>
        /// 创建参数对象.
        /// </summary>
        /// <param name="parameterName">参数名.</param>
        /// <param name="value">参数值.</param>
        /// <param name="dbType">参数类型.</param>
        /// <returns>返回  DbParameter对象.</returns>
        public static SqlParameter GetDbParameter(string parameterName, object value, DbType dbType, ParameterDirection parameterDirection)
        {
            // Static counterpart of the instance method with an explicit direction.
            return new SqlParameter() { ParameterName = parameterName, Value = value, DbType = dbType, Direction = parameterDirection };
        }

        /// <summary>
        /// 创建参数对象.
        /// </summary>
        /// <param name="parameterName">参数名.</param>
        /// <param name="value">参数值.</param>
        /// <param name="dbType">参数类型.</param>
        /// <returns>返回  DbParameter对象.</returns>
        public static SqlParameter GetDbParameter(string parameterName, object value, SqlDbType dbType, ParameterDirection parameterDirection)
        {
            // SqlDbType form with an explicit direction.
            return new SqlParameter() { ParameterName = parameterName, Value = value, SqlDbType = dbType, Direction = parameterDirection };
        }

        /// <summary>
        /// 创建参数对象.
        /// </summary>
        /// <param name="parameterName">参数名.</param>
        /// <param name="value">参数值.</param>
        /// <param name="dbType">参数类型.</param>
        /// <param name="parameterDirection">参数类型.</param>
        /// <param name="size">参数大小.</param>
        /// <param name="sourceColumn">源列,用以映射数据.</param>
        /// <param name="sourceColumnNullMapping">是否是源列空值映射.</param>
        /// <param name="dataRowVersion">设置或是获取 DataRowVersion 设置Update时的值.</param>
        /// <returns>返回  DbParameter对象.</returns>
        public static SqlParameter GetDbParameter(string parameterName, object value, DbType dbType, ParameterDirection parameterDirection, int size, string sourceColumn, bool sourceColumnNullMapping, DataRowVersion dataRowVersion)
        {
            // Static counterpart of the full instance builder with size and source column mapping.
            return new SqlParameter() { ParameterName = parameterName, Value = value, DbType = dbType, Direction = parameterDirection, Size = size, SourceColumn = sourceColumn, SourceColumnNullMapping = sourceColumnNullMapping, SourceVersion = dataRowVersion };
        }

        /// <summary>
        /// 创建参数对象.
        /// </summary>
        /// <param name="parameterName">参数名.</param>
        /// <param name="value">参数值.</param>
        /// <param name="dbType">参数类型.</param>
        /// <param name="parameterDirection">参数类型.</param>
        /// <param name="size">参数大小.</param>
        /// <param name="sourceColumn">源列,用以映射数据.</param>
        /// <param name="sourceColumnNullMapping">是否是源列空值映射.</param>
        /// <param name="dataRowVersion">设置或是获取 DataRowVersion 设置Update时的值.</param>
        /// <returns>返回  DbParameter对象.</returns>
        public static SqlParameter GetDbParameter(string parameterName, object value, SqlDbType dbType, ParameterDirection parameterDirection, int size, string sourceColumn, bool sourceColumnNullMapping, DataRowVersion dataRowVersion)
        {
            // SqlDbType form of the full builder.
            return new SqlParameter() { ParameterName = parameterName, Value = value, SqlDbType = dbType, Direction = parameterDirection, Size = size, SourceColumn = sourceColumn, SourceColumnNullMapping = sourceColumnNullMapping, SourceVersion = dataRowVersion };
        }

        /// <summary>
        /// Removes every parameter whose Value is a null reference, passing the array by ref so
        /// ArrayHelper.ForIndexRemove can change it; a parameter already set to DBNull.Value is
        /// kept, and a null array throws at Length.
        /// </summary>
        public void RemoveDbNullParams(ref SqlParameter[] ps)
        {
            if (ps.Length <= 0) return;

            // After each removal the scan starts again from index 0, and the loop ends only when a
            // full pass finds no null Value, so with three nulls the array is scanned at least
            // four times.
            bool removed = true;
            while (removed)
            {
                removed = false;
                for (int i = 0; i < ps.Length; i++)
                {
                    if (ps[i].Value == null)
                    {
                        ArrayHelper.ForIndexRemove(ref ps, i);
                        removed = true;
                        break;
                    }
                }
            }
        }
        /// <summary>
        /// Same removal loop for the IDataParameter array form.
        /// </summary>
        public void RemoveDbNullParams(ref IDataParameter[] ps)
        {
            if (ps.Length <= 0) return;

            bool removed = true;
            while (removed)
            {
                removed = false;
                for (int i = 0; i < ps.Length; i++)
                {
                    if (ps[i].Value == null)
                    {
                        ArrayHelper.ForIndexRemove(ref ps, i);
                        removed = true;
                        break;
                    }
                }
            }
        }
        /// <summary>
        /// Same removal loop for DbParameter arrays.
        /// </summary>
        public void RemoveDbNullParams(ref DbParameter[] ps)
        {
            if (ps.Length <= 0) return;

            bool removed = true;
            while (removed)
            {
                removed = false;
                for (int i = 0; i < ps.Length; i++)
                {
                    if (ps[i].Value == null)
                    {
                        ArrayHelper.ForIndexRemove(ref ps, i);
                        removed = true;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Called by every text execute overload before parameters are added; SqlClient treats a
        /// parameter whose Value is null as not supplied, while DBNull.Value sends SQL NULL.
        /// </summary>
        private void ThenNullSetDbNull(ref DbParameter[] ps)
        {
            if (ps.Length <= 0) return;

            for (int i = 0; i < ps.Length; i++)
            {
                // Each element is read directly, so an array holding a null element throws
                // NullReferenceException here.
                if (ps[i].Value == null)
                {
                    ps[i].Value = DBNull.Value;
                }
            }
        }

        /// <summary>
        /// Same null to DBNull.Value conversion for SqlParameter arrays.
        /// </summary>
        private void ThenNullSetDbNull(ref SqlParameter[] ps)
        {
            if (ps.Length <= 0) return;
            for (int i = 0; i < ps.Length; i++)
            {
                if (ps[i].Value == null)
                {
                    ps[i].Value = DBNull.Value;
                }
            }
        }

        /// <summary>
        /// Same conversion for IDataParameter arrays.
        /// </summary>
        private void ThenNullSetDbNull(ref IDataParameter[] ps)
        {
            if (ps.Length <= 0) return;
            for (int i = 0; i < ps.Length; i++)
            {
                if (ps[i].Value == null)
                {
                    ps[i].Value = DBNull.Value;
                }
            }
        }
        #endregion

        #region IsExists
        /// <summary>
        /// 创建 IsExists 语句.
        /// </summary>
        /// <param name="sql"></param>
        /// <returns></returns>
        protected  virtual string CreateIsExistsSQL(string sql)
        {
            // Virtual so a subclass can change the wrapping; "select Id from T where Id=@id"
            // becomes "if (Exists(select Id from T where Id=@id)) select cast(1 as bit) else
            // select cast(0 as bit);", a single bit the scalar call returns.
            return string.Format("if (Exists({0})) select cast(1 as bit) else select cast(0 as bit);", sql);
        }

        /// <summary>
        /// 判断sql语句结果集是否存在.
        /// </summary>
        /// <param name="sql"></param>
        /// <returns></returns>
        public bool IsExists(string sql, params DbParameter[] sqlParameters)
        {
            // An empty string returns false without a query; a null string throws at Length.
            if (sql.Length <= 0) return false;
            // Convert.ToBoolean turns the returned bit into true or false; the parameters go to
            // the wrapped query unchanged, so names used inside sql must match them.
            return  Convert.ToBoolean(ExecuteScaler(CreateIsExistsSQL(sql), sqlParameters));
        }

        /// <summary>
        /// 判断sql语句结果集是否存在.
        /// </summary>
        /// <param name="sql"></param>
        /// <returns></returns>
        public bool IsExists(string sql)
        {
            // No-parameter form of the same EXISTS test.
            if (sql.Length <= 0) return false;
            return Convert.ToBoolean(ExecuteScaler(CreateIsExistsSQL(sql)));
        }
        #endregion



        /// <summary>
        /// After this returns with the connection cleared, the instance can still be used: the next
        /// call makes a new SqlConnection through InitConnection.
        /// </summary>
        public void Dispose()
        {
            // Nothing to release when no call has created a connection yet.
            if (this.Connection == null) return;

            // A connection that is already closed is returned from here as it is, neither disposed
            // nor set to null.
            if (Connection.State == ConnectionState.Closed) return;

            // Closing ends the session, which also ends any transaction still pending on it
            // without committing it.
            this.Connection.Close();

            this.Connection.Dispose();

            // Cleared so the next InitConnection creates a new connection instead of reusing the
            // disposed one.
            this.Connection = null;
        }

       
    }
}
