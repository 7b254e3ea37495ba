/*
 * Exercises SqlDataAccess against a real server. DatabaseTest's constructor, which xUnit runs for
 * each test, recreates [Person] with the rows (1, ann, 90.5) and (2, bob, 70), so every test can
 * assert exact counts. Dispose releases the shared Access. CountRows opens a second connection and
 * so sees only committed data, which the transaction tests rely on. The tests cover non-queries,
 * scalars, readers, DataSet filling and paging, stored procedure return values, existence checks,
 * transactions and error reporting.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Linq;
using H.Database;
using Xunit;

namespace H.Tests
{
    /// <summary>
    /// Runs against the server that H_TEST_CONNECTION names: in test.sh, the SQL Server stand-in in
    /// stubs/SqlServer. Each test starts from a new [Person] table holding two rows.
    /// </summary>
    public abstract class DatabaseTest : IDisposable
    {
        /// <summary>
        /// The environment variable wins; the literal is used only when it is unset.
        /// </summary>
        public static readonly string ConnectionString =
            Environment.GetEnvironmentVariable("H_TEST_CONNECTION") ?? "Server=127.0.0.1,1433;Database=h_test;User Id=h_test;Password=h_test;";

        /// <summary>
        /// Field initializers run before the constructor body, so Access is ready for the setup
        /// statements.
        /// </summary>
        protected readonly SqlDataAccess Access = new SqlDataAccess(ConnectionString);

        protected DatabaseTest()
        {
            // Dropping first means a table left over from an earlier test or run cannot make the
            // create fail.
            Access.ExecuteNonQuery("drop table if exists [Person]");
            Access.ExecuteNonQuery("create table [Person] ([Id] int primary key, [Name] varchar(50), [Score] decimal(10,2))");
            Access.ExecuteNonQuery("insert into [Person] ([Id], [Name], [Score]) values (1, 'ann', 90.5), (2, 'bob', 70)");
        }

        public void Dispose()
        {
            Access.Dispose();
        }

        protected static int CountRows()
        {
            using (SqlDataAccess other = new SqlDataAccess(ConnectionString))
            {
                // ExecuteScaler returns object, and Convert.ToInt32 accepts whatever integer type
                // count(*) comes back as.
                return Convert.ToInt32(other.ExecuteScaler("select count(*) from [Person]"));
            }
        }

    }

    public class SqlDataAccessTests : DatabaseTest
    {
        [Fact]
        public void ExecuteNonQueryReturnsTheAffectedRows()
        {
            // The update has no where clause, so it touches both seeded rows.
            Assert.Equal(2, Access.ExecuteNonQuery("update [Person] set [Score] = 1"));
            Assert.Equal(1, Access.ExecuteNonQuery("insert into [Person] ([Id], [Name]) values (@Id, @Name)", SqlDataAccess.GetDbParameter("Id", 3), SqlDataAccess.GetDbParameter("Name", "cid")));
            Assert.Equal(1, Access.ExecuteNonQuery(new SqlCommand("delete from [Person] where [Id] = 3")));
            // SQL made only of whitespace gives -1.
            Assert.Equal(-1, Access.ExecuteNonQuery("  "));
            Assert.Equal(2, CountRows());
        }

        [Fact]
        public void ANullParameterValueIsSentAsDBNull()
        {
            SqlParameter name = SqlDataAccess.GetDbParameter("Name", null);
            Access.ExecuteNonQuery("insert into [Person] ([Id], [Name]) values (@Id, @Name)", SqlDataAccess.GetDbParameter("Id", 3), name);
            // GetDbParameter stores DBNull in place of null on the parameter itself, and the
            // inserted row then holds a database null.
            Assert.Equal(DBNull.Value, name.Value);
            Assert.Equal(DBNull.Value, Access.ExecuteScaler("select [Name] from [Person] where [Id] = 3"));
        }

        [Fact]
        public void ExecuteScalerReturnsTheFirstColumnOfTheFirstRow()
        {
            Assert.Equal("bob", Access.ExecuteScaler("select [Name] from [Person] where [Id] = @Id", SqlDataAccess.GetDbParameter("Id", 2)));
            Assert.Equal(90.5m, Access.ExecuteScaler(new SqlCommand("select [Score] from [Person] where [Id] = 1")));
            // With no matching row the result is null, not DBNull.
            Assert.Null(Access.ExecuteScaler("select [Name] from [Person] where [Id] = 9"));
        }

        [Fact]
        public void ExecuteReaderReadsTheRowsAndCloseConnectionClosesIt()
        {
            using (DbDataReader reader = Access.ExecuteReader("select [Id], [Name] from [Person] order by [Id]"))
            {
                Assert.True(reader.Read());
                Assert.Equal("ann", reader.GetString(1));
                Assert.True(reader.Read());
                Assert.False(reader.Read());
            }
            // CloseConnection closes Access's connection when the reader is disposed, as the next
            // assert shows, and the scalar call after that still works on the same Access.
            using (DbDataReader reader = Access.ExecuteReader(CommandType.Text, "select [Name] from [Person] where [Id] > @Id", CommandBehavior.CloseConnection, SqlDataAccess.GetDbParameter("Id", 1)))
            {
                Assert.True(reader.Read());
                Assert.Equal("bob", reader[0]);
            }
            Assert.Equal(ConnectionState.Closed, Access.Connection.State);
            Assert.Equal(2, Convert.ToInt32(Access.ExecuteScaler("select count(*) from [Person]")));
        }

        [Fact]
        public void ExecuteDataSetFillsPlainNamedAndPagedTables()
        {
            DataTable plain = Access.ExecuteDataSet("select * from [Person] order by [Id]").Tables[0];
            Assert.Equal(2, plain.Rows.Count);
            // The decimal(10,2) column comes back typed as decimal.
            Assert.Equal(typeof(decimal), plain.Columns["Score"].DataType);
            Assert.Equal("bob", Access.ExecuteDataSet("select [Name] from [Person] where [Id] = @Id", "People", SqlDataAccess.GetDbParameter("Id", 2)).Tables["People"].Rows[0][0]);
            // The two numbers skip one row and take one, so only Id 2 is left in the "Page" table.
            DataTable page = Access.ExecuteDataSet("select [Id] from [Person] order by [Id]", "Page", 1, 1).Tables["Page"];
            Assert.Equal(2, Assert.Single(page.Rows.Cast<DataRow>())[0]);
        }

        [Fact]
        public void ExecuteFillDataSetFillsTheCallersDataSetOrTables()
        {
            DataSet data = new DataSet();
            Assert.Equal(2, Access.ExecuteFillDataSet("select * from [Person]", data, "People"));
            Assert.Equal(2, data.Tables["People"].Rows.Count);
            DataTable names = new DataTable();
            DataTable total = new DataTable();
            // Each result set of the two-statement batch fills the matching table in order: the
            // names first, then the count.
            Access.ExecuteFillDataSet("select [Name] from [Person] order by [Id]; select count(*) as [Total] from [Person]", 0, 0, names, total);
            Assert.Equal("ann", names.Rows[0][0]);
            Assert.Equal(2, Convert.ToInt32(total.Rows[0]["Total"]));
        }

        [Fact]
        public void AStoredProceduresReturnValueComesBack()
        {
            // Creates the procedure on the server; it inserts a row and returns Id times 10.
            Access.ExecuteNonQuery("create or replace function [AddPerson](\"Id\" int, \"Name\" varchar) returns integer language plpgsql as $$ " +
                "begin insert into \"Person\" (\"Id\", \"Name\") values (\"AddPerson\".\"Id\", \"AddPerson\".\"Name\"); return \"AddPerson\".\"Id\" * 10; end $$");
            // For a stored procedure, this form returns the procedure's return value rather than
            // an affected row count, so Id 7 gives 70.
            int result = Access.ExecuteNonQuery(CommandType.StoredProcedure, "AddPerson", SqlDataAccess.GetDbParameter("@Id", 7), SqlDataAccess.GetDbParameter("@Name", "gus"));
            Assert.Equal(70, result);
            Assert.Equal("gus", Access.ExecuteScaler("select [Name] from [Person] where [Id] = 7"));
        }

        [Fact]
        public void IsExistsTellsWhetherTheQueryHasRows()
        {
            Assert.True(Access.IsExists("select * from [Person] where [Id] = @Id", SqlDataAccess.GetDbParameter("Id", 1)));
            Assert.False(Access.IsExists("select * from [Person] where [Id] = 9"));
            // Empty SQL gives false.
            Assert.False(Access.IsExists(""));

            // The same parameter array goes to three calls in a row, and SqlClient lets a
            // parameter belong to only one command's collection at a time. So each call must leave
            // the array free to be reused.
            DbParameter[] id = { SqlDataAccess.GetDbParameter("Id", 3) };
            Assert.False(Access.IsExists("select * from [Person] where [Id] = @Id", id));
            Assert.Equal(1, Access.ExecuteNonQuery("insert into [Person] ([Id]) values (@Id)", id));
            Assert.Equal(3, Access.ExecuteDataSet("select [Id] from [Person] where [Id] = @Id", id).Tables[0].Rows[0][0]);
        }

        [Fact]
        public void BeginTransactionThenCommitKeepsTheWork()
        {
            Access.BeginTransaction();
            Access.ExecuteNonQuery("insert into [Person] ([Id]) values (3)");
            Access.Commit();
            Assert.Equal(3, CountRows());
        }

        [Fact]
        public void BeginTransactionThenRollbackUndoesTheWork()
        {
            Access.BeginTransaction();
            Access.ExecuteNonQuery("delete from [Person]");
            // Inside the transaction, Access itself already sees zero rows.
            Assert.Equal(0, Convert.ToInt32(Access.ExecuteScaler("select count(*) from [Person]")));
            Access.Rollback();
            // After the rollback, the separate connection counts the two seeded rows again.
            Assert.Equal(2, CountRows());
        }

        [Fact]
        public void ASqlErrorThrowsSqlException()
        {
            Assert.Throws<SqlException>(() => Access.ExecuteScaler("select * from [Missing]"));
            // The failed query left the data as it was.
            Assert.Equal(2, CountRows());
        }

        [Fact]
        public void ARefusedLoginThrowsSqlException()
        {
            // The same connection string with only the password changed, so the login is refused.
            SqlConnectionStringBuilder wrong = new SqlConnectionStringBuilder(ConnectionString) { Password = "wrong" };
            SqlException error = Assert.Throws<SqlException>(() => new SqlDataAccess(wrong.ConnectionString).ExecuteScaler("select 1"));
            Assert.Contains("Login failed", error.Message);
        }
    }
}
