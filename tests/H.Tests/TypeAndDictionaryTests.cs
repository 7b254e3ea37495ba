/*
 * Checks the type mappings in DbTypeHelper and the property dictionaries built by
 * DictionaryHelper. The DbType mapping should accept either a Type or a full type name and fall
 * back to String for anything it does not map. SQL type names map to C# type names by exact,
 * case-sensitive match. The nullable helper adds a question mark only to value type names. The
 * dictionary facts fix property names as keys, declaration order for the ordered variant, and null
 * results for null input.
 */
using System;
using System.Collections;
using System.Data;
using System.Linq;
using Xunit;

namespace H.Tests
{
    public class TypeAndDictionaryTests
    {
        [Fact]
        public void TypeConvertToDbTypeTakesTheFirstMappingAndDefaultsToString()
        {
            Assert.Equal(DbType.Int32, DbTypeHelper.TypeConvertToDbType(typeof(int)));
            Assert.Equal(DbType.String, DbTypeHelper.TypeConvertToDbType(typeof(string)));
            Assert.Equal(DbType.DateTime, DbTypeHelper.TypeConvertToDbType("System.DateTime"));
            Assert.Equal(DbType.Decimal, DbTypeHelper.TypeConvertToDbType(typeof(decimal)));
            Assert.Equal(DbType.Binary, DbTypeHelper.TypeConvertToDbType(typeof(byte[])));
            // A nullable int is not mapped to Int32; it falls back to String like any unmapped
            // type.
            Assert.Equal(DbType.String, DbTypeHelper.TypeConvertToDbType(typeof(int?)));
            // A type name that cannot be resolved also falls back to String instead of throwing.
            Assert.Equal(DbType.String, DbTypeHelper.TypeConvertToDbType("No.Such.Type"));
        }

        [Fact]
        public void SqlTypeConvertToTypeIsExactAndDefaultsToString()
        {
            Assert.Equal("long", DbTypeHelper.SqlTypeConvertToType("bigint"));
            Assert.Equal("Guid", DbTypeHelper.SqlTypeConvertToType("uniqueidentifier"));
            // Uppercase "INT" finds no match, so the result falls back to "string".
            Assert.Equal("string", DbTypeHelper.SqlTypeConvertToType("INT"));
            Assert.Equal("byte[]", DbTypeHelper.SqlTypeConvertToType("varbinary"));
            Assert.Equal("TimeSpan", DbTypeHelper.SqlTypeConvertToType("time"));
            Assert.Equal("DateTimeOffset", DbTypeHelper.SqlTypeConvertToType("datetimeoffset"));
        }

        [Fact]
        public void GetIsNullableTypeStringMarksOnlyValueTypeKeywords()
        {
            Assert.Equal("int?", DbTypeHelper.Get_Is_NullableTypeString("int"));
            Assert.Equal("DateTime?", DbTypeHelper.Get_Is_NullableTypeString("DateTime"));
            Assert.Equal("TimeSpan?", DbTypeHelper.Get_Is_NullableTypeString("TimeSpan"));
            // Reference type names stay unchanged.
            Assert.Equal("string", DbTypeHelper.Get_Is_NullableTypeString("string"));
        }

        [Fact]
        public void GetDictionaryReadsAnObjectsPublicProperties()
        {
            // Each property of the anonymous object becomes an entry keyed by its name, with the
            // value stored as an object.
            var dictionary = DictionaryHelper.GetDictionary(new { Id = 1, Name = "a" });
            Assert.Equal(2, dictionary.Count);
            Assert.Equal(1, dictionary["Id"]);
            Assert.Equal("a", dictionary["Name"]);
            Assert.Null(DictionaryHelper.GetDictionary(null));

            IDictionary ordered = DictionaryHelper.GetOrderedDictionary(new { B = 2, A = "x" });
            // Keys keep declaration order, B before A, not alphabetical order.
            Assert.Equal(new object[] { "B", "A" }, ordered.Keys.Cast<object>().ToArray());
            Assert.Equal("x", ordered["A"]);
            Assert.Null(DictionaryHelper.GetOrderedDictionary(null));

            // The public properties of any object are read, so a list gives its Count property,
            // here 1, not its items.
            Assert.Equal(1, DictionaryHelper.GetDictionary(new System.Collections.Generic.List<int> { 7 })["Count"]);
        }
    }
}
