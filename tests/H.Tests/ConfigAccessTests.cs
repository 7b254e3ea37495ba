/*
 * Each test writes its own temporary XML file with two add elements and one item element, then
 * opens it through ConfigAccess; Dispose deletes the file afterwards. The tests pin down the
 * lookup rules. Element names match without case, and a key argument is compared with the Key
 * attribute's value without case. Absent nodes or attributes give null or empty results.
 * WriteConfigFile writes a DataTable into the same file, and the read methods then see those rows.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using Xunit;

namespace H.Tests
{
    public class ConfigAccessTests : IDisposable
    {
        /// <summary>
        /// The GUID in the name gives each test instance its own file, so no test reads another's
        /// config.
        /// </summary>
        private readonly string _path = Path.Combine(Path.GetTempPath(), "h-config-" + Guid.NewGuid() + ".xml");
        private readonly IConfigAccess _config;

        public ConfigAccessTests()
        {
            File.WriteAllText(_path,
                "<configuration>\n" +
                "  <add Key=\"a\" Value=\"1\">textA</add>\n" +
                "  <add Key=\"B\" Value=\"2\">textB</add>\n" +
                "  <item name=\"x\" />\n" +
                "</configuration>\n");
            _config = new ConfigAccess(_path);
        }

        /// <summary>
        /// Runs after each test: the shared ConfigAccess is disposed before its file is deleted.
        /// </summary>
        public void Dispose()
        {
            _config.Dispose();
            File.Delete(_path);
        }

        [Fact]
        public void GetAttrbuteValueFindsByKeyIgnoringCaseOrTakesTheFirst()
        {
            // "b" finds Key="B". With no key, the first add node's attribute is returned, and
            // "ADD" matches the add elements.
            Assert.Equal("2", _config.GetAttrbuteValue("add", "b", "Value"));
            Assert.Null(_config.GetAttrbuteValue("add", "c", "Value"));
            Assert.Equal("1", _config.GetAttrbuteValue("ADD", "Value"));
            Assert.Null(_config.GetAttrbuteValue("add", "Missing"));
            // The item node has name="x" but no Key attribute, so a key lookup there finds
            // nothing: keys are read from Key, not from name.
            Assert.Null(_config.GetAttrbuteValue("item", "x", "name"));
        }

        [Fact]
        public void GetAttrbuteValuesListsEveryMatchingNode()
        {
            Assert.Equal(new[] { "1", "2" }, _config.GetAttrbuteValues("add", "Value"));
            // The result holds one array per add node in document order, with a null entry for
            // each attribute the node lacks.
            List<string[]> pairs = _config.GetAttrbuteValues("add", new[] { "Key", "Missing" });
            Assert.Equal(new[] { "a", null }, pairs[0]);
            Assert.Equal(new[] { "B", null }, pairs[1]);
        }

        [Fact]
        public void GetAttrbuteValueTableTakesColumnsFromTheFirstNode()
        {
            DataTable table = _config.GetAttrbuteValueTable("add");
            Assert.Equal("add", table.TableName);
            // Columns come from the first add node's attributes, in the order they are written
            // there.
            Assert.Equal(new[] { "Key", "Value" }, new[] { table.Columns[0].ColumnName, table.Columns[1].ColumnName });
            Assert.Equal(2, table.Rows.Count);
            Assert.Equal("2", table.Rows[1]["Value"]);
            Assert.Empty(_config.GetAttrbuteValueTable("none", StringComparison.Ordinal).Rows);
        }

        [Fact]
        public void GetAttrbuteValueTableReadsSiblingsWrittenSideBySideOrNestedByAttributeName()
        {
            // Rewrites the file so the first add sits inside a group and the second lists value
            // before Key; a new ConfigAccess reads the rewritten file.
            File.WriteAllText(_path, "<configuration version=\"1\"><group name=\"g\"><add Key=\"db\" value=\"main\"/></group><add value=\"on\" Key=\"Log\"/><add Key=\"x\"/></configuration>");
            DataTable table = new ConfigAccess(_path).GetAttrbuteValueTable("add");
            Assert.Equal(3, table.Rows.Count);
            Assert.Equal(new object[] { "db", "main" }, table.Rows[0].ItemArray);
            Assert.Equal(new object[] { "Log", "on" }, table.Rows[1].ItemArray);
            // The second node's value lands under the right column although its attributes are
            // written in another order. The third node lacks value, so its cell is DBNull.
            Assert.Equal(new object[] { "x", DBNull.Value }, table.Rows[2].ItemArray);
        }

        [Fact]
        public void GetValueAndGetValuesReadTheElementText()
        {
            Assert.Equal("textB", _config.GetValue("add", "Key", "b"));
            Assert.Equal("textA", _config.GetValue("add", "Value"));
            // Opening the file with FileShare.None succeeds only if no handle is still open, so
            // the reads above must have closed the file.
            using (new FileStream(_path, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
            {
            }
            Assert.Null(_config.GetValue("item", "Key", "x"));
            Assert.Empty(_config.GetValues("item", "Key", "x"));
            Assert.Null(_config.GetValue("add", "Missing"));
            // "A" matches Key="a" without case. Without a key, every add node's text is returned
            // in document order.
            Assert.Equal(new[] { "textA" }, _config.GetValues("add", "Key", "A"));
            Assert.Equal(new[] { "textA", "textB" }, _config.GetValues("add", "Value"));
            Assert.Equal(new[] { "textA", "textB" }, _config.GetValues("add"));
        }

        [Fact]
        public void WriteConfigFileThenReadConfigFileGivesTheTableBack()
        {
            DataTable table = new DataTable("setting");
            table.Columns.Add("Key");
            table.Columns.Add("Value");
            table.Rows.Add("k1", "v1");
            table.Rows.Add("k2", "v2");
            // Each row becomes a setting element, named after the table, whose Key and Value the
            // lookups below can find.
            _config.WriteConfigFile(table);

            Assert.Equal("v2", _config.GetAttrbuteValue("setting", "k2", "Value"));
            DataSet all = _config.ReadConfigFile();
            Assert.Equal("configuration", all.DataSetName);
            DataTable read = _config.ReadConfigFile("setting");
            Assert.Equal(2, read.Rows.Count);
            Assert.Equal("k1", read.Rows[0]["Key"]);
            // An unknown table name gives null, not an empty table.
            Assert.Null(_config.ReadConfigFile("none"));

            // Naming "Value" stops that column being written as an attribute. The first setting
            // node then has no Value attribute, yet ReadConfigFile still returns v2 under the
            // Value column.
            _config.WriteConfigFile(table, "Value");
            Assert.Equal("k1", _config.GetAttrbuteValue("setting", "Key"));
            Assert.Null(_config.GetAttrbuteValue("setting", "Value"));
            Assert.Equal("v2", _config.ReadConfigFile("setting").Rows[1]["Value"]);
        }
    }
}
