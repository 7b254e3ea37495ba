/*
 * Tests the SQL text helpers that need no server: conversion between pages and records, the exact
 * SQL that ModelSqlHelper builds from a class name and anonymous objects, and RemoveDbNullParams
 * filtering. The nested empty Person supplies only the table name [Person]. The SQL strings are
 * compared character for character, doubled spaces included, so any change to spacing in the
 * builder breaks these asserts.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using H.Database;
using Xunit;

namespace H.Tests
{
    public class SqlTextTests
    {
        public class Person
        {
        }

        [Fact]
        public void ApartPageRowNumberConvertsBetweenPagesAndRecords()
        {
            // The first argument is the page size: with 10 per page, records 1-20 fill pages 1 and
            // 2, so page 3 starts at record 21. A page of 0 or a negative size falls back to
            // record 1.
            Assert.Equal(21, ApartPageRowNumberConvertHelper.GetStartRecord(10, 3));
            Assert.Equal(1, ApartPageRowNumberConvertHelper.GetStartRecord(10, 0));
            Assert.Equal(1, ApartPageRowNumberConvertHelper.GetStartRecord(-5, 3));
            Assert.Equal(1, ApartPageRowNumberConvertHelper.GetCurrentPageIndex(0, 20));
            // An offset of 20 with 20 per page lands on page 2, and an offset of 0 or a negative
            // one gives page 1.
            Assert.Equal(2, ApartPageRowNumberConvertHelper.GetCurrentPageIndex(20, 20));
            Assert.Equal(1, ApartPageRowNumberConvertHelper.GetCurrentPageIndex(-3, 20));
            // A page size of 0 throws DataException.
            Assert.Throws<DataException>(() => ApartPageRowNumberConvertHelper.GetCurrentPageIndex(5, 0));
        }

        [Fact]
        public void ModelSqlHelperWritesEachStatementForTheClassName()
        {
            Assert.Equal("insert into [Person] ( [Id] , [Name] ) values ( @Id , @Name );", ModelSqlHelper.GetInsertSql<Person>(new { Id = 1, Name = "a" }));
            // Names from the first object go into the where clause and names from the second into
            // the set clause. "where 1=1" lets each filter be appended as "and ...".
            Assert.Equal("update [Person] set  [Name] = @Name  where 1=1  and [Id] = @Id  ;", ModelSqlHelper.GetUpdateSql<Person>(new { Id = 1 }, new { Name = "a" }));
            Assert.Equal("delete [Person] where 1=1  and [Id] = @Id ;", ModelSqlHelper.GetRemoveSql<Person>(new { Id = 1 }));
            Assert.Equal("select * from [Person] where 1=1  and [Id] = @Id ", ModelSqlHelper.GetQuerySql<Person>(new { Id = 1 }));
            Assert.Equal("select count(0) from [Person] where 1=1  and [Id] = @Id ", ModelSqlHelper.GetCountSql<Person>(new { Id = 1 }));
            // Existence comes back as a bit, 1 or 0.
            Assert.Equal("if exists(select * from [Person] where 1=1  and [Id] = @Id ) select cast(1 as bit) else select cast(0 as bit);", ModelSqlHelper.GetIsExistsSql<Person>(new { Id = 1 }));
        }

        [Fact]
        public void ModelSqlHelperWithoutFilterSelectsEveryRow()
        {
            Assert.Equal("select * from [Person] where 1=1 ", ModelSqlHelper.GetQuerySql<Person>());
            Assert.Equal("select count(0) from [Person] where 1=1 ", ModelSqlHelper.GetCountSql<Person>());
            // A null source gives an empty collection here, unlike ModelConvert.GetParameters,
            // which gives null.
            Assert.Empty(ModelSqlHelper.GetParameters((object)null));
        }

        [Fact]
        public void GetUpdateSqlRefusesANameThatIsBothTargetAndChange()
        {
            // Id is both a filter and a change, so building the statement fails, and the message
            // names it as "Person.Id".
            DataException error = Assert.Throws<DataException>(() => ModelSqlHelper.GetUpdateSql<Person>(new { Id = 1 }, new { Id = 2, Name = "a" }));
            Assert.Contains("Person.Id", error.Message);
        }

        [Fact]
        public void RemoveDbNullParamsDropsParametersWithoutAValue()
        {
            // The instance is built without a connection string, and RemoveDbNullParams works on
            // the arrays alone.
            SqlDataAccess access = new SqlDataAccess();
            SqlParameter[] sql = { SqlDataAccess.GetDbParameter("A", null), SqlDataAccess.GetDbParameter("B", 1), SqlDataAccess.GetDbParameter("C", null) };
            access.RemoveDbNullParams(ref sql);
            Assert.Equal("B", Assert.Single(sql).ParameterName);
            // Only the parameter created from a C# null is dropped; A, created from DBNull.Value,
            // stays.
            DbParameter[] common = { SqlDataAccess.GetDbParameter("A", DBNull.Value), SqlDataAccess.GetDbParameter("B", null) };
            access.RemoveDbNullParams(ref common);
            Assert.Equal("A", Assert.Single(common).ParameterName);
            IDataParameter[] data = { SqlDataAccess.GetDbParameter("A", null) };
            // The ref lets the method replace the array with a shorter one; here nothing remains.
            access.RemoveDbNullParams(ref data);
            Assert.Empty(data);
        }
    }
}
