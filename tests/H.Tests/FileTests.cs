/*
 * Exercises helpers that write real files: XML dictionary and DataSet config round trips, a
 * WriteFile writer that appends text to a path, and AssertException, which logs to a folder when
 * it is constructed. Each file name gets a GUID prefix, so tests sharing the domain directory
 * never read each other's files. The AssertException tests find the new log by comparing the
 * folder listing before and after constructing the exception. They therefore expect exactly one
 * log to appear in between.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Xunit;

namespace H.Tests
{
    /// <summary>
    /// In the test host the base directory has no trailing separator, so a file named through
    /// DirectoryUtil lands beside the output folder, with that folder's name in front.
    /// </summary>
    public class FileTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so this runs before every test and makes sure
        /// the domain directory exists before any helper writes into it.
        /// </summary>
        public FileTests()
        {
            Directory.CreateDirectory(DirectoryUtil.GetCurrentDomainDirectory());
        }

        private static string Unique(string name)
        {
            // The "N" format gives 32 hex digits with no hyphens, so "d.xml" becomes that id, a
            // dash, then "d.xml".
            return Guid.NewGuid().ToString("N") + "-" + name;
        }

        [Fact]
        public void DictionaryXmlUtilSavesAndReadsBackSeveralPairsOrOne()
        {
            string several = Unique("d.xml");
            DictionaryXmlUtil.SaveOf(several, new Dictionary<string, string> { { "a", "1" }, { "b", "2" } });
            Dictionary<string, string> read = DictionaryXmlUtil.ReadDictionaryOf(several);
            Assert.Equal(2, read.Count);
            Assert.Equal("2", read["b"]);

            // A file holding a single pair is checked on its own, apart from the two-pair case.
            string one = Unique("one.xml");
            DictionaryXmlUtil.SaveOf(one, new Dictionary<string, string> { { "only", "x" } });
            Assert.Equal("x", DictionaryXmlUtil.ReadDictionaryOf(one)["only"]);
        }

        [Fact]
        public void HasKeyAndGetValueOfKeyTreatMissingAsEmpty()
        {
            Dictionary<string, string> pairs = new Dictionary<string, string> { { "a", "1" } };
            Assert.True(DictionaryXmlUtil.HasKey(pairs, "a"));
            Assert.False(DictionaryXmlUtil.HasKey(pairs, "b"));
            // A null dictionary reports no key rather than throwing.
            Assert.False(DictionaryXmlUtil.HasKey(null, "a"));
            Assert.Equal("1", DictionaryXmlUtil.GetValueOfKey(pairs, "a"));
            // A missing key yields the empty string, not null and not an exception.
            Assert.Equal(string.Empty, DictionaryXmlUtil.GetValueOfKey(pairs, "b"));
        }

        [Fact]
        public void DataSetXmlUtilWritesAttributesOrElementsAndReadsANode()
        {
            DataTable table = new DataTable("user");
            table.Columns.Add("type");
            table.Columns.Add("name");
            table.Rows.Add("1", "ann");

            string attributes = Unique("attributes.xml");
            // The last argument names the column written as element text, and the other columns
            // become attributes, as the assert on `<user type="1">ann</user>` shows.
            DataSetXmlUtil.WriteConfigFile(attributes, "config", table, "name");
            // The file is read through GetCurrentDomainDirectory(name), the same path the writer
            // resolved, because the bare name alone would not point there.
            string text = File.ReadAllText(DirectoryUtil.GetCurrentDomainDirectory(attributes));
            Assert.Contains("<config", text);
            Assert.Contains("<user type=\"1\">ann</user>", text);
            DataTable read = DataSetXmlUtil.ReadConfigFile(attributes, "user");
            Assert.Equal("1", read.Rows[0]["type"]);
            // Asking for an element name that is not in the file gives null.
            Assert.Null(DataSetXmlUtil.ReadConfigFile(attributes, "none"));

            string elements = Unique("elements.xml");
            // With no text column named, every column is written as a child element.
            DataSetXmlUtil.WriteConfigFile(elements, "config", table);
            Assert.Contains("<name>ann</name>", File.ReadAllText(DirectoryUtil.GetCurrentDomainDirectory(elements)));
            // This overload takes a full path and returns the whole DataSet, whose table is named
            // after the row element "user".
            Assert.Equal("1", DataSetXmlUtil.ReadConfigFile(DirectoryUtil.GetCurrentDomainDirectory(elements)).Tables["user"].Rows[0]["type"]);
        }

        [Fact]
        public void WriteFileCreatesAMissingFolderAndEndWaitsForTheText()
        {
            // Neither the GUID folder nor "new" exists yet, so the writer has to create the
            // folders itself.
            string path = Path.Combine(Path.GetTempPath(), Unique("h"), "new", "a.txt");
            using (WriteFile writer = new WriteFile())
            {
                writer.BeginWrite(path, "hello");
                writer.BeginWrite(path, " world");
                writer.End();
                // A second End must also return; running it on a task with a 5-second wait turns a
                // hang into a failed assert instead of a stuck test run.
                Assert.True(Task.Run(() => writer.End()).Wait(5000));
            }
            // "hello" is 5 characters and " world" is 6, so a length of 11 shows both writes
            // reached the file.
            Assert.Equal(11, File.ReadAllText(path).Length);
        }

        private static string[] LogFiles()
        {
            // The name is appended by plain concatenation with no separator, matching how the base
            // directory is described above the class.
            string folder = DirectoryUtil.GetCurrentDomainDirectory() + "AssertException";
            return Directory.Exists(folder) ? Directory.GetFiles(folder) : new string[0];
        }

        [Fact]
        public void AssertExceptionLeavesALogFileWithItsMessage()
        {
            string[] before = LogFiles();
            string message = Unique("boom");
            // Only constructing the exception, never throwing it, is enough to produce the log.
            new AssertException(message);
            // Single fails if no new file appeared or if more than one did.
            string log = LogFiles().Except(before).Single();
            Assert.Equal(message, File.ReadAllText(log));
        }

        [Fact]
        public void AssertExceptionWithAnInnerExceptionLogsItsMessageSourceAndStack()
        {
            Exception inner;
            // Throwing and catching fills in Source and StackTrace, which stay null on an
            // exception that was never thrown.
            try
            {
                throw new InvalidOperationException("inner failure");
            }
            catch (InvalidOperationException e)
            {
                inner = e;
            }
            string[] before = LogFiles();
            AssertException error = new AssertException("outer", inner);
            Assert.Same(inner, error.InnerException);
            string text = File.ReadAllText(LogFiles().Except(before).Single());
            // The log begins with the outer message and then carries the inner exception's fields
            // as "Message:", "Source:" and "StackTrace:" entries.
            Assert.StartsWith("outer", text);
            Assert.Contains("Message:inner failure", text);
            Assert.Contains("Source:" + inner.Source, text);
            Assert.Contains("StackTrace:" + inner.StackTrace, text);
        }
    }
}
