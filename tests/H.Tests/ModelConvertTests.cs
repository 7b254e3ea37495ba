/*
 * Tests ModelConvert, which maps between DataTables, model objects and ADO.NET parameters by
 * reflection. The nested Person, Marked and Flag types give it different shapes to handle: a
 * read-only property, nullable properties, a constructor default, properties marked with
 * ModelPropertyAttribute, and a class that derives from that attribute. People builds a table
 * whose column names differ in case from Person's properties, with an extra column and a DBNull
 * cell. AssertPeople then checks the one mapping that every ToModels-style overload must produce.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Linq;
using Xunit;

namespace H.Tests
{
    public class ModelConvertTests
    {
        public class Person
        {
            /// <summary>
            /// The default "none" lets tests see that a DBNull cell leaves the property as the
            /// constructor set it rather than writing null.
            /// </summary>
            public Person() { Name = "none"; }
            public int Id { get; set; }
            public string Name { get; set; }
            public int? Age { get; set; }
            /// <summary>
            /// Code has no setter, so the "c1" and "c2" column values cannot reach it, and
            /// AssertPeople checks it stays "fixed".
            /// </summary>
            public string Code { get { return "fixed"; } }
        }

        public class Marked
        {
            [ModelProperty]
            public int Id { get; set; }
            [ModelProperty]
            public decimal? Amount { get; set; }
            public string Note { get; set; }
        }

        /// <summary>
        /// Flag derives from the attribute type itself and is used as a plain model in ToTable.
        /// </summary>
        public class Flag : ModelPropertyAttribute
        {
            public int Id { get; set; }
            public int? Size { get; set; }
        }

        private static DataTable People()
        {
            DataTable table = new DataTable();
            // "ID" and "name" differ in case from Id and Name, and "Other" matches no property, so
            // it must be skipped without error.
            table.Columns.Add("ID", typeof(int));
            table.Columns.Add("name", typeof(string));
            table.Columns.Add("Code", typeof(string));
            table.Columns.Add("Other", typeof(string));
            table.Rows.Add(1, "ann", "c1", "o");
            // The DBNull in row 2 is what leaves that Person's Name at "none".
            table.Rows.Add(2, DBNull.Value, "c2", "o");
            return table;
        }

        private static void AssertPeople(IList<Person> people)
        {
            Assert.Equal(2, people.Count);
            Assert.Equal(1, people[0].Id);
            Assert.Equal("ann", people[0].Name);
            Assert.Equal("fixed", people[0].Code);
            Assert.Equal(2, people[1].Id);
            Assert.Equal("none", people[1].Name);
        }

        [Fact]
        public void ToModelsMatchNamesIgnoringCaseAndLeaveDBNullAtTheConstructorsValue()
        {
            AssertPeople(ModelConvert.ToModels<Person>(People()));
            AssertPeople(ModelConvert.ToModelList<Person>(People()));
            // The Type-based overloads return non-generic results, so Cast<Person> turns them into
            // the list AssertPeople takes.
            AssertPeople(ModelConvert.ToModels(People(), typeof(Person)).Cast<Person>().ToList());
            AssertPeople(ModelConvert.ToModelList(People(), typeof(Person)).Cast<Person>().ToList());
        }

        [Fact]
        public void ToModelTakesOneRowOrTheDefault()
        {
            Assert.Equal("ann", ModelConvert.ToModel<Person>(People()).Name);
            // The second argument is a zero-based row index: 1 picks the second row (Id 2), and 2
            // is past the two rows, which gives null.
            Assert.Equal(2, ModelConvert.ToModel<Person>(People(), 1).Id);
            Assert.Null(ModelConvert.ToModel<Person>(People(), 2));
        }

        [Fact]
        public void ToModelsGiveNullForAnEmptyOrMissingTable()
        {
            // Clone copies the columns but no rows, giving an empty table with the same schema.
            DataTable empty = People().Clone();
            Assert.Null(ModelConvert.ToModels<Person>(empty));
            Assert.Null(ModelConvert.ToModelList<Person>(null));
            Assert.Null(ModelConvert.ToModels(empty, typeof(Person)));
            Assert.Null(ModelConvert.ToModelList(null, typeof(Person)));
            Assert.Null(ModelConvert.ToModel<Person>(empty));
        }

        [Fact]
        public void ToTableTypesColumnsFromTheFirstModel()
        {
            // The table takes the class name, and the column types come from the first model.
            DataTable table = ModelConvert.ToTable(new object[] { new Person { Id = 1, Age = 30 }, new Person { Id = 2, Age = 40 } });
            Assert.Equal("Person", table.TableName);
            // Age is int? but the column is int, so ToTable uses the nullable's underlying type.
            Assert.Equal(typeof(int), table.Columns["Age"].DataType);
            Assert.Equal(40, table.Rows[1]["Age"]);
            // A null Age on a later model is stored as DBNull.
            Assert.Equal(DBNull.Value, ModelConvert.ToTable(new object[] { new Person { Age = 30 }, new Person() }).Rows[1]["Age"]);
            // Rows are accepted after being added, so they read as Unchanged rather than Added.
            Assert.Equal(DataRowState.Unchanged, table.Rows[0].RowState);
            // An empty sequence gives null, not an empty table.
            Assert.Null(ModelConvert.ToTable(new object[0]));

            DataTable flags = ModelConvert.ToTable(new List<Flag> { new Flag { Id = 7, Size = 1 }, new Flag { Id = 8 } });
            Assert.Equal(7, flags.Rows[0]["Id"]);
            Assert.Equal(DBNull.Value, flags.Rows[1]["Size"]);
            Assert.Null(ModelConvert.ToTable(new Flag[0]));
        }

        [Fact]
        public void GetDbParametersMakeOneParameterAPropertyWithItsDbType()
        {
            Person person = new Person { Id = 4, Age = null };
            SqlParameter[] parameters = ModelConvert.GetDbParameters<SqlParameter>(person);
            // One parameter per public property in declaration order, named without "@", including
            // the read-only Code.
            Assert.Equal(new[] { "Id", "Name", "Age", "Code" }, parameters.Select(p => p.ParameterName));
            Assert.Equal(DbType.Int32, parameters[0].DbType);
            Assert.Equal(4, parameters[0].Value);
            Assert.Equal(DbType.String, parameters[1].DbType);
            Assert.Equal(DbType.Int32, parameters[2].DbType);
            // A null Age still gets DbType Int32 from the underlying type, has
            // SourceColumnNullMapping set, and is sent as DBNull.
            Assert.True(parameters[2].SourceColumnNullMapping);
            Assert.Equal(DBNull.Value, parameters[2].Value);
            Assert.Null(ModelConvert.GetDbParameters<SqlParameter>(null));

            Assert.Equal(DbType.Int32, ModelConvert.GetDbParameterList<SqlParameter>(person)[2].DbType);
            Assert.Equal(DBNull.Value, ModelConvert.GetDbParameterList<SqlParameter>(person)[2].Value);
            // The overloads that take a parameter instance, typed or as IDataParameter, must build
            // the same parameters as the generic form.
            Assert.Equal(DbType.Int32, ModelConvert.GetDbParameters(person, new SqlParameter())[2].DbType);
            Assert.Equal(DbType.Int32, ModelConvert.GetDbParameterList(person, new SqlParameter())[2].DbType);
            Assert.Equal(DbType.Int32, ModelConvert.GetDbParameters(person, (IDataParameter)new SqlParameter())[2].DbType);
            Assert.Equal(4, ModelConvert.GetDbParameterList(person, (IDataParameter)new SqlParameter())[0].Value);
        }

        [Fact]
        public void GetHasAttrDbParametersTakeOnlyMarkedProperties()
        {
            Marked marked = new Marked { Id = 1, Amount = 2.5m, Note = "n" };
            SqlParameter[] parameters = ModelConvert.GetHasAttrDbParameters<SqlParameter>(marked);
            // Note has no ModelProperty attribute, so only Id and Amount become parameters, in
            // declaration order.
            Assert.Equal(new[] { "Id", "Amount" }, parameters.Select(p => p.ParameterName));
            Assert.Equal(DbType.Decimal, parameters[1].DbType);
            Assert.Equal(2.5m, parameters[1].Value);
            Assert.Equal(2, ModelConvert.GetHasAttrDbParameterList<SqlParameter>(marked).Count);
            Assert.Equal(2, ModelConvert.GetHasAttrDbParameters(marked, new SqlParameter()).Length);
            Assert.Equal(2, ModelConvert.GetHasAttrDbParameterList(marked, new SqlParameter()).Count);
            Assert.Equal(2, ModelConvert.GetHasAttrDbParameters(marked, (IDataParameter)new SqlParameter()).Length);
            Assert.Equal("Amount", ModelConvert.GetHasAttrDbParameterList(marked, (IDataParameter)new SqlParameter())[1].ParameterName);
            // The string constructor maps the name "View" to DatabaseObjectType.View.
            Assert.Equal(DatabaseObjectType.View, new ModelPropertyAttribute("View").DatabaseObjectType);
        }

        [Fact]
        public void GetDataParametersKeepTheFirstValueOfARepeatedName()
        {
            // Parameters are merged by name across the objects: A from the first object (1) wins
            // over A from the second (2), and the null B is sent as DBNull.
            SqlParameter[] parameters = ModelConvert.GetDataParameters<SqlParameter>(new { A = 1 }, new { A = 2, B = (string)null });
            Assert.Equal(new[] { "A", "B" }, parameters.Select(p => p.ParameterName));
            Assert.Equal(1, parameters[0].Value);
            Assert.Equal(DBNull.Value, parameters[1].Value);
            Assert.Single(ModelConvert.GetDataParameters<SqlParameter>((object)new { C = 3 }));
            // A null source gives null rather than an empty array.
            Assert.Null(ModelConvert.GetDataParameters<SqlParameter>((object)null));
        }

        [Fact]
        public void GetParametersConcatenateEveryObjectsProperties()
        {
            // Unlike GetDataParameters, GetParameters keeps a parameter for every object's
            // properties, so both A values, 1 then 2, come back.
            SqlParameter[] parameters = ModelConvert.GetParameters(new object[] { new { A = 1 }, new { A = 2 } });
            Assert.Equal(new[] { 1, 2 }, parameters.Select(p => (int)p.Value));
            IDictionary<string, object> pairs = new Dictionary<string, object> { { "X", "x" }, { "", 1 } };
            // The dictionary is read as name/value pairs, and only X comes back as a parameter.
            Assert.Equal("X", ModelConvert.GetParameters(pairs).Single().ParameterName);
            Assert.Null(ModelConvert.GetParameters((object)null));
        }

        public class Contact
        {
            public Contact() { Name = "none"; }
            public int Id { get; set; }
            public string Name { get; set; }
            public int? Age { get; set; }
        }

        [Fact]
        public void CopyToMyselfCopiesEveryPropertyAndANullTakesTheConstructorsValue()
        {
            Contact target = new Contact { Id = 9, Name = "old", Age = 50 };
            // Every property is copied, but the null Name leaves target with "none", the value a
            // new Contact starts with, rather than null or the old "old".
            ModelConvert.CopyToMyself(target, new Contact { Id = 5, Name = null, Age = 20 });
            Assert.Equal(5, target.Id);
            Assert.Equal("none", target.Name);
            Assert.Equal(20, target.Age);
        }

        [Fact]
        public void CopyToMyselfFromATableTakesTheFirstRow()
        {
            DataTable table = new DataTable();
            table.Columns.Add("Id", typeof(int));
            table.Columns.Add("Name", typeof(string));
            table.Rows.Add(3, DBNull.Value);
            table.Rows.Add(4, "later");
            Person target = new Person { Name = "old" };
            // Only the first row is used: Id becomes 3, the DBNull Name gives "none" in place of
            // "old", and the second row's "later" is ignored.
            ModelConvert.CopyToMyself(target, table);
            Assert.Equal(3, target.Id);
            Assert.Equal("none", target.Name);
        }
    }
}
