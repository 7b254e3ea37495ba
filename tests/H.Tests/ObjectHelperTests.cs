/*
 * Tests ObjectHelper's deep clone by serialization and its creation of an object from an assembly
 * file and a type name. LibraryFolder is the folder of the assembly that defines WorkDay, with a
 * trailing separator, so a file name can be appended directly.
 */
using System;
using System.IO;
using Xunit;

namespace H.Tests
{
    public class ObjectHelperTests
    {
        /// <summary>
        /// [Serializable] is what lets DeepseatedClone copy Box; Plain has no such attribute and is
        /// refused with ArgumentException.
        /// </summary>
        [Serializable]
        public class Box
        {
            public int Id { get; set; }
            public string[] Items { get; set; }
        }

        public class Plain
        {
        }

        private static string LibraryFolder
        {
            get { return Path.GetDirectoryName(typeof(WorkDay).Assembly.Location) + Path.DirectorySeparatorChar; }
        }

        [Fact]
        public void DeepseatedCloneCopiesTheWholeGraph()
        {
            Box source = new Box { Id = 3, Items = new[] { "a" } };
            Box copy = ObjectHelper.DeepseatedClone(source);
            Assert.NotSame(source, copy);
            // A different array instance shows nested objects are copied, not shared.
            Assert.NotSame(source.Items, copy.Items);
            Assert.Equal(3, copy.Id);
            Assert.Equal(new[] { "a" }, copy.Items);
            // A null source gives null back.
            Assert.Null(ObjectHelper.DeepseatedClone<Box>(null));
        }

        [Fact]
        public void DeepseatedCloneRefusesATypeThatCannotBeSerialized()
        {
            Assert.Throws<ArgumentException>(() => ObjectHelper.DeepseatedClone(new Plain()));
        }

        [Fact]
        public void CreateNewObjectWithAPathLoadsTheClass()
        {
            WorkDay workDay = ObjectHelper.CreateNewObject<WorkDay>("H.dll", "H.WorkDay", LibraryFolder);
            Assert.Equal(2, workDay.DayOfWeeks.Length);
            Assert.IsType<WorkDay>(ObjectHelper.CreateNewObject("H.dll", "H.WorkDay", LibraryFolder));
        }

        [Fact]
        public void CreateNewObjectRefusesAClassThatDoesNotImplementT()
        {
            // WorkDay does not implement IConfigAccess, so the generic form throws a plain
            // Exception whose message names the class.
            Exception error = Assert.Throws<Exception>(() => ObjectHelper.CreateNewObject<IConfigAccess>("H.dll", "H.WorkDay", LibraryFolder));
            Assert.Contains("H.WorkDay", error.Message);
        }
    }
}
