// SQL Server stand-in: one client connection. It reads TDS messages, answers PRELOGIN and LOGIN7,
// and runs SQL batches, RPCs (sp_executesql and stored procedures) and transaction manager
// requests on the PostgreSQL connection that the login opened.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using Npgsql;
using NpgsqlTypes;

namespace SqlServerStandIn
{
    public sealed class TdsSession
    {
        /// <summary>
        /// This value is fixed: the packet size asked for in LOGIN7 is ignored and this is what the
        /// login's ENVCHANGE reports, whereas SQL Server grants the client's request.
        /// </summary>
        private const int PacketSize = 4096;
        private const byte Done = 0xFD, DoneInProcedure = 0xFF, DoneProcedure = 0xFE;

        private readonly TcpClient _client;
        private readonly string _pgHost;
        private readonly int _pgPort;
        private readonly TdsWriter _out = new TdsWriter();
        private NetworkStream _stream;
        private NpgsqlConnection _pg;
        private NpgsqlTransaction _transaction;
        private long _transactionId;

        public TdsSession(TcpClient client, string pgHost, int pgPort)
        {
            _client = client;
            _pgHost = pgHost;
            _pgPort = pgPort;
        }

        public void Run()
        {
            try
            {
                _stream = _client.GetStream();
                while (true)
                {
                    byte type;
                    bool reset;
                    byte[] message = ReadMessage(out type, out reset);
                    if (message == null)
                    {
                        return;
                    }
                    // On either reset bit only an open transaction is rolled back, whereas SQL
                    // Server resets the rest of the session state and keeps the transaction for
                    // the 0x10 form.
                    if (reset)
                    {
                        EndTransaction(false);
                    }
                    bool goOn = true;
                    switch (type)
                    {
                        case 18: PreLogin(); break;
                        case 16: goOn = Login(new TdsReader(message)); break;
                        case 1: Batch(new TdsReader(message)); break;
                        case 3: Rpc(new TdsReader(message)); break;
                        case 14: TransactionRequest(new TdsReader(message)); break;
                        // Requests run one at a time on this thread, so an attention is read only
                        // after the earlier reply was sent and cancels nothing, unlike SQL Server.
                        case 6: _out.Done(Done, TdsWriter.DoneAttention, 0, 0); break;
                        default:
                            _out.Error(50000, 16, "The SQL Server stand-in does not take TDS packets of type " + type + ".");
                            _out.Done(Done, TdsWriter.DoneError, 0, 0);
                            break;
                    }
                    _out.Send(_stream, PacketSize);
                    if (!goOn)
                    {
                        return;
                    }
                }
            }
            catch (Exception e) when (e is IOException || e is SocketException || e is ObjectDisposedException)
            {
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e);
            }
            finally
            {
                if (_pg != null)
                {
                    _pg.Dispose();
                }
                _client.Dispose();
            }
        }

        /// <summary>Reads packets up to the one marked end of message and joins their data.</summary>
        private byte[] ReadMessage(out byte type, out bool reset)
        {
            MemoryStream message = new MemoryStream();
            byte[] header = new byte[8];
            type = 0;
            reset = false;
            while (true)
            {
                int read = _stream.ReadAtLeast(header, 8, false);
                if (read < 8)
                {
                    return null;
                }
                type = header[0];
                reset |= (header[1] & 0x18) != 0;
                byte[] data = new byte[((header[2] << 8) | header[3]) - 8];
                _stream.ReadExactly(data, 0, data.Length);
                message.Write(data, 0, data.Length);
                if ((header[1] & 0x01) != 0)
                {
                    return message.ToArray();
                }
            }
        }

        /// <summary>Answers VERSION, ENCRYPTION = 2 (not supported: the login comes in the clear), INSTOPT and MARS.</summary>
        private void PreLogin()
        {
            byte[][] options = { new byte[] { 11, 0, 0, 0, 0, 0 }, new byte[] { 2 }, new byte[] { 0 }, null, new byte[] { 0 } };
            int offset = 4 * 5 + 1;
            for (byte token = 0; token < options.Length; token++)
            {
                if (options[token] == null) continue;
                _out.Byte(token);
                _out.Byte((byte)(offset >> 8));
                _out.Byte((byte)offset);
                _out.Byte(0);
                _out.Byte((byte)options[token].Length);
                offset += options[token].Length;
            }
            _out.Byte(0xFF);
            foreach (byte[] option in options)
            {
                if (option != null) _out.Bytes(option);
            }
        }

        /// <summary>Opens PostgreSQL with the login's user, password and database.</summary>
        private bool Login(TdsReader login)
        {
            // Offsets 40, 44 and 68 are the LOGIN7 offset/length pairs for user name, password and
            // database, and the credentials go to PostgreSQL as they stand rather than to any SQL
            // Server login check.
            string user = login.LoginField(40);
            NpgsqlConnectionStringBuilder builder = new NpgsqlConnectionStringBuilder();
            builder.Host = _pgHost;
            builder.Port = _pgPort;
            builder.Username = user;
            builder.Password = login.LoginPassword(44);
            string database = login.LoginField(68);
            if (database.Length > 0)
            {
                builder.Database = database;
            }
            builder.Pooling = false;
            try
            {
                _pg = new NpgsqlConnection(builder.ConnectionString);
                _pg.Open();
            }
            catch (Exception e) when (e is NpgsqlException || e is ArgumentException)
            {
                _out.Error(18456, 14, string.Format("Login failed for user '{0}'.", user));
                _out.Done(Done, TdsWriter.DoneError, 0, 0);
                return false;
            }
            // The old database is always reported as master, and the collation sent is a fixed
            // value rather than one read from PostgreSQL.
            _out.EnvChange(1, _pg.Database, "master");
            _out.EnvChangeBinary(7, TdsWriter.Collation, new byte[0]);
            _out.EnvChange(4, PacketSize.ToString(), PacketSize.ToString());
            _out.LoginAck("SQL Server stand-in");
            _out.Done(Done, TdsWriter.DoneFinal, 0, 0);
            return true;
        }

        private void Batch(TdsReader request)
        {
            request.SkipAllHeaders();
            string sql = request.Unicode((request.Length - request.Position) / 2);
            bool ok = Execute(Dialect.Translate(sql), null, Done);
            _out.Done(Done, ok ? TdsWriter.DoneFinal : TdsWriter.DoneError, 0, 0);
        }

        private void Rpc(TdsReader request)
        {
            request.SkipAllHeaders();
            while (!request.AtEnd)
            {
                int nameLength = request.UInt16();
                int procedureId = nameLength == 0xFFFF ? request.UInt16() : 0;
                string name = nameLength == 0xFFFF ? null : request.Unicode(nameLength);
                request.UInt16();
                List<RpcParameter> parameters;
                try
                {
                    parameters = request.Parameters();
                }
                catch (NotSupportedException e)
                {
                    _out.Error(50000, 16, Describe(e));
                    _out.Done(DoneProcedure, TdsWriter.DoneError, 0, 0);
                    return;
                }
                if (!request.AtEnd)
                {
                    request.Byte();
                }
                bool ok;
                if (procedureId == 10)
                {
                    // The first parameter is the statement and the second the parameter
                    // declarations, which are skipped, so PostgreSQL types come from the values
                    // sent rather than the declared types.
                    ok = Execute(Dialect.Translate((string)parameters[0].Value), parameters.GetRange(2, parameters.Count - 2), DoneInProcedure);
                    if (ok) _out.ReturnStatus(0);
                }
                else if (name != null)
                {
                    ok = StoredProcedure(name, parameters);
                }
                else
                {
                    _out.Error(50000, 16, "The SQL Server stand-in runs only sp_executesql among the system procedures.");
                    ok = false;
                }
                ushort status = ok ? TdsWriter.DoneFinal : TdsWriter.DoneError;
                _out.Done(DoneProcedure, request.AtEnd ? status : (ushort)(status | TdsWriter.DoneMore), 0, 0);
            }
        }

        /// <summary>
        /// Runs the PostgreSQL function of the procedure's name with the parameters by name. An integer
        /// it returns is the return status; rows it returns are sent as a result set.
        /// </summary>
        private bool StoredProcedure(string name, List<RpcParameter> parameters)
        {
            string bare = Dialect.QuoteBracketedNames(name);
            // Only the last part of a multi-part name is kept, so any schema is ignored and the
            // first PostgreSQL function matching that name case-insensitively is used.
            bare = bare.Substring(bare.LastIndexOf('.') + 1).Trim('"');
            string function = null, returnType = null;
            bool returnsSet = false;
            string[] argumentNames = null;
            try
            {
                using (NpgsqlCommand lookup = new NpgsqlCommand("select p.proname, p.proretset, format_type(p.prorettype, null), p.proargnames from pg_proc p where lower(p.proname) = lower(@name) order by p.oid limit 1", _pg, _transaction))
                {
                    lookup.Parameters.AddWithValue("name", bare);
                    using (NpgsqlDataReader reader = lookup.ExecuteReader())
                    {
                        if (reader.Read())
                        {
                            function = reader.GetString(0);
                            returnsSet = reader.GetBoolean(1);
                            returnType = reader.GetString(2);
                            argumentNames = reader.IsDBNull(3) ? new string[0] : reader.GetFieldValue<string[]>(3);
                        }
                    }
                }
            }
            catch (NpgsqlException e)
            {
                _out.Error(50000, 16, Describe(e));
                return false;
            }
            if (function == null)
            {
                _out.Error(2812, 16, string.Format("Could not find stored procedure '{0}'.", name));
                return false;
            }
            List<string> arguments = new List<string>();
            foreach (RpcParameter parameter in parameters)
            {
                string parameterName = parameter.Name.TrimStart('@');
                string argument = Array.Find(argumentNames, a => string.Equals(a, parameterName, StringComparison.OrdinalIgnoreCase)) ?? parameterName;
                arguments.Add(string.Format("\"{0}\" => @{1}", argument.Replace("\"", "\"\""), parameterName));
            }
            string sql = string.Format("select * from \"{0}\"({1})", function.Replace("\"", "\"\""), string.Join(", ", arguments));
            if (returnsSet || (returnType != "smallint" && returnType != "integer" && returnType != "bigint" && returnType != "void"))
            {
                if (!Execute(sql, parameters, DoneInProcedure)) return false;
                _out.ReturnStatus(0);
                return true;
            }
            try
            {
                using (NpgsqlCommand command = new NpgsqlCommand(sql, _pg, _transaction))
                {
                    AddParameters(command, parameters);
                    object status = command.ExecuteScalar();
                    _out.ReturnStatus(returnType == "void" || status is DBNull || status == null ? 0 : Convert.ToInt32(status));
                    return true;
                }
            }
            catch (NpgsqlException e)
            {
                _out.Error(50000, 16, Describe(e));
                return false;
            }
        }

        /// <summary>
        /// Runs PostgreSQL SQL and writes each result set, then a count for each statement that changed
        /// rows. A failure writes an ERROR token and returns false.
        /// </summary>
        private bool Execute(string sql, List<RpcParameter> parameters, byte doneToken)
        {
            try
            {
                using (NpgsqlCommand command = new NpgsqlCommand(sql, _pg, _transaction))
                {
                    AddParameters(command, parameters);
                    using (NpgsqlDataReader reader = command.ExecuteReader())
                    {
                        do
                        {
                            if (reader.FieldCount > 0)
                            {
                                ResultSet(reader, doneToken);
                            }
                        }
                        while (reader.NextResult());
#pragma warning disable CS0618
                        foreach (NpgsqlBatchCommand statement in reader.Statements)
#pragma warning restore CS0618
                        {
                            StatementType kind = statement.StatementType;
                            if (kind == StatementType.Insert || kind == StatementType.Update || kind == StatementType.Delete || kind == StatementType.Merge || kind == StatementType.Copy)
                            {
                                _out.Done(doneToken, TdsWriter.DoneMore | TdsWriter.DoneCount, TdsWriter.CommandOther, statement.RecordsAffected);
                            }
                        }
                    }
                }
                return true;
            }
            catch (Exception e) when (!(e is IOException))
            {
                _out.Error(50000, 16, Describe(e));
                return false;
            }
        }

        private void ResultSet(NpgsqlDataReader reader, byte doneToken)
        {
            int count = reader.FieldCount;
            string[] names = new string[count];
            Type[] types = new Type[count];
            for (int i = 0; i < count; i++)
            {
                names[i] = reader.GetName(i);
                types[i] = reader.GetFieldType(i);
            }
            List<object[]> rows = new List<object[]>();
            while (reader.Read())
            {
                object[] values = new object[count];
                for (int i = 0; i < count; i++)
                {
                    values[i] = reader.IsDBNull(i) ? DBNull.Value : reader.GetValue(i);
                }
                rows.Add(values);
            }
            ColumnKind[] kinds = new ColumnKind[count];
            for (int i = 0; i < count; i++)
            {
                kinds[i] = ColumnKind.For(types[i], rows, i);
            }
            // All rows are buffered before the metadata is sent, because ColumnKind.For is given
            // the rows, whereas SQL Server streams rows as it reads them.
            _out.ColumnMetadata(names, kinds);
            foreach (object[] row in rows)
            {
                _out.Row(row, kinds);
            }
            _out.Done(doneToken, TdsWriter.DoneMore | TdsWriter.DoneCount, TdsWriter.CommandSelect, rows.Count);
        }

        /// <summary>Parameters go to Npgsql by name without '@'; a NULL goes untyped, so PostgreSQL takes the column's type.</summary>
        private static void AddParameters(NpgsqlCommand command, List<RpcParameter> parameters)
        {
            if (parameters == null) return;
            foreach (RpcParameter parameter in parameters)
            {
                string name = parameter.Name.TrimStart('@');
                if (parameter.Value is DBNull)
                {
                    command.Parameters.Add(new NpgsqlParameter(name, NpgsqlDbType.Unknown) { Value = DBNull.Value });
                }
                else
                {
                    command.Parameters.Add(new NpgsqlParameter(name, parameter.Value));
                }
            }
        }

        /// <summary>Transaction manager request: begin (5), commit (7) and rollback (8).</summary>
        private void TransactionRequest(TdsReader request)
        {
            request.SkipAllHeaders();
            int kind = request.UInt16();
            try
            {
                if (kind == 5)
                {
                    // The isolation level and transaction name in the request are not read, so
                    // PostgreSQL's default level applies.
                    _transaction = _pg.BeginTransaction();
                    _transactionId++;
                    _out.EnvChangeBinary(8, BitConverter.GetBytes(_transactionId), new byte[0]);
                }
                else if (kind == 7 || kind == 8)
                {
                    EndTransaction(kind == 7);
                    _out.EnvChangeBinary(kind == 7 ? (byte)9 : (byte)10, new byte[0], BitConverter.GetBytes(_transactionId));
                }
                else
                {
                    // SQL Server also takes other transaction manager requests, such as save
                    // points, but here they end with this error.
                    throw new NotSupportedException("The SQL Server stand-in takes only begin, commit and rollback transaction requests.");
                }
                _out.Done(Done, TdsWriter.DoneFinal, 0, 0);
            }
            catch (Exception e) when (e is NpgsqlException || e is InvalidOperationException || e is NotSupportedException)
            {
                _out.Error(50000, 16, Describe(e));
                _out.Done(Done, TdsWriter.DoneError, 0, 0);
            }
        }

        private static string Describe(Exception e)
        {
            PostgresException postgres = e as PostgresException;
            return postgres != null ? postgres.MessageText : e.Message;
        }

        private void EndTransaction(bool commit)
        {
            if (_transaction == null) return;
            NpgsqlTransaction transaction = _transaction;
            _transaction = null;
            if (commit) transaction.Commit(); else transaction.Rollback();
            transaction.Dispose();
        }
    }
}
