/*
 * Runs ModelSqlDataAccess's insert, update, remove, count and query, keyed by model type, against
 * the [Person] table that DatabaseTest seeds. Calls go three ways: through an instance with its
 * own connection, through static forms that take the base class's Access, and inside transactions.
 * The empty Person class supplies only the table name, while column values and filters come from
 * anonymous objects.
 */
using System;
using System.Data;
using H.Database;
using Xunit;

namespace H.Tests
{
    /// <summary>
    /// Has no members because only its name is used, as the table name [Person].
    /// </summary>
    public class Person
    {
    }

    public class ModelSqlDataAccessTests : DatabaseTest
    {
        [Fact]
        public void InstanceFormsInsertUpdateRemoveCountAndQuery()
        {
            using (ModelSqlDataAccess models = new ModelSqlDataAccess(ConnectionString))
            {
                Assert.True(models.Insert<Person>(new { Id = 3, Name = "cid", Score = 50m }));
                Assert.True(models.Update<Person>(new { Id = 3 }, new { Name = "cy" }));
                DataTable row = models.Query<Person>(new { Id = 3 });
                Assert.Equal("cy", row.Rows[0]["Name"]);
                Assert.Equal(50m, row.Rows[0]["Score"]);
                // Inserting Id 3 next to the two seeded rows makes three, and a null filter counts
                // every row.
                Assert.Equal(3, models.Count<Person>(null));
                Assert.Equal(3, models.Query<Person>(null).Rows.Count);
                Assert.True(models.Remove<Person>(new { Name = "ann" }));
                Assert.Equal(0, models.Count<Person>(new { Name = "ann" }));
            }
        }

        [Fact]
        public void StaticFormsWorkThroughTheCallersSqlDataAccess()
        {
            Assert.True(ModelSqlDataAccess.Insert<Person>(Access, new { Id = 3, Name = "cid" }));
            Assert.True(ModelSqlDataAccess.Update<Person>(Access, new { Id = 3 }, new { Score = 12.25m }));
            Assert.Equal(12.25m, ModelSqlDataAccess.Query<Person>(Access, new { Id = 3 }).Rows[0]["Score"]);
            Assert.Equal(1, ModelSqlDataAccess.Count<Person>(Access, new { Name = "cid" }));
            Assert.True(ModelSqlDataAccess.Remove<Person>(Access, new { Id = 3 }));
            // Inserting and then removing Id 3 leaves only the two seeded rows.
            Assert.Equal(2, ModelSqlDataAccess.Count<Person>(Access, null));
        }

        [Fact]
        public void TransactionCallsCommitOrRollBackTheWrappedWork()
        {
            using (ModelSqlDataAccess models = new ModelSqlDataAccess(new SqlDataAccess(ConnectionString)))
            {
                models.BeginTransaction();
                models.Insert<Person>(new { Id = 3 });
                models.Rollback();
                // CountRows uses a separate connection that sees only committed data, so after the
                // rollback it still finds the two seeded rows.
                Assert.Equal(2, CountRows());
                models.BeginTransaction();
                models.Remove<Person>(new { Id = 1 });
                models.Commit();
                // The committed delete of Id 1 leaves one row.
                Assert.Equal(1, CountRows());
            }
        }
    }
}
