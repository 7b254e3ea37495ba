/*
 * Builds small in-memory tables and checks DataSetManager's static table transforms against them.
 * Numbers holds 0 to count - 1 in one int column, and Staff holds four people keyed by Dept and
 * Level. The transforms copy a row range, split a table into pages or into one table per key, and
 * reorder and rename columns. They also swap rows with columns, rank rows by a sorted column and
 * build a cross table. The expected values trace each boundary: ranges cut at the table's end,
 * starts at or past it, empty or null input, a zero page length and blank keys.
 */
using System;
using System.Data;
using System.Linq;
using H.Database;
using Xunit;

namespace H.Tests
{
    public class DataSetManagerTests
    {
        private static DataTable Numbers(int count)
        {
            DataTable table = new DataTable("Numbers");
            table.Columns.Add("N", typeof(int));
            for (int i = 0; i < count; i++)
            {
                table.Rows.Add(i);
            }
            return table;
        }

        /// <summary>
        /// Reads column 0 of each row as int, so it suits only tables whose first column holds
        /// ints, as Numbers and its pages do.
        /// </summary>
        private static int[] Values(DataTable table)
        {
            return table.Rows.Cast<DataRow>().Select(r => (int)r[0]).ToArray();
        }

        private static DataTable Staff()
        {
            DataTable table = new DataTable("Staff");
            table.Columns.Add("Dept");
            table.Columns.Add("Level", typeof(int));
            table.Columns.Add("Name");
            table.Rows.Add("A", 1, "ann");
            table.Rows.Add("B", 1, "bob");
            table.Rows.Add("A", 2, "cid");
            table.Rows.Add("A", 1, "dan");
            return table;
        }

        [Fact]
        public void GetTableTopCopiesARangeCutAtTheEnd()
        {
            // One argument is a count from the start. With two, the start is 7 and the count of 5
            // is cut to the three rows left. A start equal to the row count, an empty table or a
            // null table all give null rather than an empty table.
            Assert.Equal(new[] { 0, 1, 2 }, Values(DataSetManager.GetTableTop(Numbers(10), 3)));
            Assert.Equal(new[] { 7, 8, 9 }, Values(DataSetManager.GetTableTop(Numbers(10), 7, 5)));
            Assert.Null(DataSetManager.GetTableTop(Numbers(10), 10, 1));
            Assert.Null(DataSetManager.GetTableTop(Numbers(0), 1));
            Assert.Null(DataSetManager.GetTableTop(null, 1));
        }

        [Fact]
        public void PartitionDataTableByLengthHoldsEveryRowInPages()
        {
            // Ten rows in pages of four give ceil(10 / 4) = 3 tables, named from Table0 on, the
            // last holding the two rows left over.
            DataSet pages = DataSetManager.PartitionDataTable(Numbers(10), 4);
            Assert.Equal(new[] { "Table0", "Table1", "Table2" }, pages.Tables.Cast<DataTable>().Select(t => t.TableName));
            Assert.Equal(new[] { 0, 1, 2, 3 }, Values(pages.Tables[0]));
            Assert.Equal(new[] { 4, 5, 6, 7 }, Values(pages.Tables[1]));
            Assert.Equal(new[] { 8, 9 }, Values(pages.Tables[2]));
        }

        [Fact]
        public void PartitionDataTableByLengthTakesAStartAndAnEnd()
        {
            // A start of 3 pages rows 3 to 9 as 4 + 3. With 1 and 5, rows 1 to 5 come back as 4 +
            // 1. Starting at 9 leaves one row, and starting at 10, the row count, gives a data set
            // with no tables rather than null.
            DataSet fromThree = DataSetManager.PartitionDataTable(Numbers(10), 4, 3);
            Assert.Equal(new[] { 3, 4, 5, 6 }, Values(fromThree.Tables[0]));
            Assert.Equal(new[] { 7, 8, 9 }, Values(fromThree.Tables[1]));
            DataSet toFive = DataSetManager.PartitionDataTable(Numbers(10), 4, 1, 5);
            Assert.Equal(new[] { 1, 2, 3, 4 }, Values(toFive.Tables[0]));
            Assert.Equal(new[] { 5 }, Values(toFive.Tables[1]));
            Assert.Equal(new[] { 9 }, Values(DataSetManager.PartitionDataTable(Numbers(10), 4, 9).Tables[0]));
            Assert.Empty(DataSetManager.PartitionDataTable(Numbers(10), 4, 10).Tables);
        }

        [Fact]
        public void PartitionDataTableByLengthOfAnEmptyTableOrZeroLength()
        {
            // An empty table gives an empty data set, while a page length of 0 throws.
            // Assert.Throws demands exactly Exception, not a subclass.
            Assert.Empty(DataSetManager.PartitionDataTable(Numbers(0), 4).Tables);
            Assert.Throws<Exception>(() => DataSetManager.PartitionDataTable(Numbers(3), 0));
        }

        [Fact]
        public void PartitionDataTableByFieldsGroupsRowsUnderTheirKey()
        {
            // Tables are named by key value in order of first appearance. A holds ann, cid and dan
            // and keeps all three columns, key column included.
            DataSet byDept = DataSetManager.PartitionDataTable(Staff(), "Dept");
            Assert.Equal(new[] { "A", "B" }, byDept.Tables.Cast<DataTable>().Select(t => t.TableName));
            Assert.Equal(3, byDept.Tables["A"].Rows.Count);
            Assert.Equal(3, byDept.Tables["A"].Columns.Count);

            DataSet byBoth = DataSetManager.PartitionDataTable(Staff(), new[] { "Dept", "Level", "Missing" });
            // With several fields the table name joins the values with " && ", and the unknown
            // field Missing adds nothing to the key. A && 1 holds ann and dan, while cid goes to A
            // && 2.
            Assert.Equal(new[] { "A && 1", "B && 1", "A && 2" }, byBoth.Tables.Cast<DataTable>().Select(t => t.TableName));
            Assert.Equal(2, byBoth.Tables["A && 1"].Rows.Count);

            DataTable blanks = Staff();
            // Null and whitespace Dept values form no group, so bob and dan appear in no table
            // rather than under an empty key.
            blanks.Rows[1]["Dept"] = DBNull.Value;
            blanks.Rows[3]["Dept"] = " ";
            Assert.Equal(new[] { "A" }, DataSetManager.PartitionDataTable(blanks, "Dept").Tables.Cast<DataTable>().Select(t => t.TableName));
        }

        [Fact]
        public void PartitionDataTableByFieldsKeepsAMaximumAndRemovesKeyColumns()
        {
            // A maximum of 2 keeps the first two A rows in table order, so dan, the third, is left
            // out.
            DataSet limited = DataSetManager.PartitionDataTable(Staff(), "Dept", 2);
            Assert.Equal(new[] { "ann", "cid" }, limited.Tables["A"].Rows.Cast<DataRow>().Select(r => (string)r["Name"]));
            // true removes the key column from each group table but keeps every row. With a
            // maximum of 1 and true together, B keeps only bob and two columns.
            DataSet removed = DataSetManager.PartitionDataTable(Staff(), "Dept", true);
            Assert.False(removed.Tables["A"].Columns.Contains("Dept"));
            Assert.Equal(3, removed.Tables["A"].Rows.Count);
            DataSet both = DataSetManager.PartitionDataTable(Staff(), "Dept", 1, true);
            Assert.Single(both.Tables["B"].Rows);
            Assert.Equal(2, both.Tables["B"].Columns.Count);
        }

        [Fact]
        public void RegulateDataColumnsOrdersRenamesAndDropsTheRest()
        {
            DataTable ordered = Staff();
            ordered.Columns["Dept"].Caption = "Department";
            // Only the named columns stay, in the given order, so Level is dropped. Captions carry
            // over, so Dept keeps "Department" as its caption.
            DataSetManager.RegulateDataColumns(ordered, "Name", "Dept");
            Assert.Equal(new[] { "Name", "Dept" }, ordered.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
            Assert.Equal(new[] { "Name", "Department" }, ordered.Columns.Cast<DataColumn>().Select(c => c.Caption));
            Assert.Equal("ann", ordered.Rows[0][0]);

            DataTable renamed = Staff();
            // The second array renames in step with the first: Level becomes Grade, caption
            // included, and a null entry keeps the old name. Values move with their column, so
            // ann's level 1 is read under Grade.
            DataSetManager.RegulateDataColumns(renamed, new[] { "Level", "Dept" }, new[] { "Grade", null });
            Assert.Equal(new[] { "Grade", "Dept" }, renamed.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
            Assert.Equal("Grade", renamed.Columns[0].Caption);
            Assert.Equal(1, renamed.Rows[0]["Grade"]);

            DataTable fewerNames = Staff();
            // A names array shorter than the column list renames only the leading columns; Name,
            // with no entry, keeps its name.
            DataSetManager.RegulateDataColumns(fewerNames, new[] { "Dept", "Name" }, new[] { "Unit" });
            Assert.Equal(new[] { "Unit", "Name" }, fewerNames.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
        }

        [Fact]
        public void ConvertVerticalAndHorizontalSwapsRowsAndColumns()
        {
            DataTable marks = new DataTable("Marks");
            marks.Columns.Add("Name");
            marks.Columns.Add("Math", typeof(int));
            marks.Columns.Add("Art", typeof(int));
            marks.Rows.Add("ann", 90, 80);
            marks.Rows.Add("bob", 70, 60);
            marks.Rows.Add("ann", 50, 40);

            // Key values become column names after a first column named like the key, and a
            // repeated key gets a suffix, so the second ann becomes ann_1. Each other source
            // column turns into a row with its name first, and the numbers come back as strings.
            DataTable swapped = DataSetManager.ConvertVerticalAndHorizontal(marks, "Name");
            Assert.Equal(new[] { "Name", "ann", "bob", "ann_1" }, swapped.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
            Assert.Equal(new object[] { "Math", "90", "70", "50" }, swapped.Rows[1].ItemArray);
            Assert.Equal(new object[] { "Art", "80", "60", "40" }, swapped.Rows[2].ItemArray);
            // Row 0 comes before the Math and Art rows, and its cell under ann is DBNull.
            Assert.Equal(DBNull.Value, swapped.Rows[0][1]);
            // An unknown column name, or index 3 when the last index is 2, gives null.
            Assert.Null(DataSetManager.ConvertVerticalAndHorizontal(marks, "Missing"));
            Assert.Null(DataSetManager.ConvertVerticalAndHorizontal(marks, 3));
        }

        [Fact]
        public void CreateSortDataTableRanksEqualValuesAlike()
        {
            DataTable scores = new DataTable();
            scores.Columns.Add("Name");
            scores.Columns.Add("Score", typeof(int));
            scores.Rows.Add("a", 80);
            scores.Rows.Add("b", 90);
            scores.Rows.Add("c", 90);

            // Rows come back sorted by Score descending. Equal scores share a rank and the next
            // rank skips past them, so 90, 90, 80 rank 1, 1, 3.
            DataTable ranked = DataSetManager.CreateSortDataTable(scores, "Score", SortOrder.DESC, "Rank");
            Assert.Equal(new[] { 90, 90, 80 }, ranked.Rows.Cast<DataRow>().Select(r => (int)r["Score"]));
            Assert.Equal(new[] { 1, 1, 3 }, ranked.Rows.Cast<DataRow>().Select(r => (int)r["Rank"]));

            // The last argument sets the first rank, so ascending 80, 90, 90 rank 10, 11, 11.
            DataTable fromTen = DataSetManager.CreateSortDataTable(scores, "Score", SortOrder.ASC, "Rank", 10);
            Assert.Equal(new[] { "a", "b", "c" }, fromTen.Rows.Cast<DataRow>().Select(r => (string)r["Name"]));
            Assert.Equal(new[] { 10, 11, 11 }, fromTen.Rows.Cast<DataRow>().Select(r => (int)r["Rank"]));

            // A sort over two fields, or a null rank column name, adds no rank column.
            Assert.False(DataSetManager.CreateSortDataTable(scores, "Score,Name", SortOrder.ASC, "Rank").Columns.Contains("Rank"));
            Assert.False(DataSetManager.CreateSortDataTable(scores, "Score", SortOrder.ASC, null).Columns.Contains("Rank"));
        }

        [Fact]
        public void GetCrossTableSpreadsValuesIntoAColumnPerCrossValue()
        {
            DataTable results = new DataTable();
            results.Columns.Add("Student");
            results.Columns.Add("Course");
            results.Columns.Add("Score", typeof(int));
            results.Rows.Add("ann", "Math", 90);
            results.Rows.Add("ann", "Art", 80);
            results.Rows.Add("bob", "Math", 70);

            // Each distinct Course becomes a column in order of first appearance, and each Student
            // becomes a row. The Score for a pair is filled in as a string, and a pair with no
            // source row, bob and Art, stays DBNull.
            DataTable cross = DataSetManager.GetCrossTable(results, "Student", "Course", "Score");
            Assert.Equal(new[] { "Student", "Math", "Art" }, cross.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
            Assert.Equal(new object[] { "ann", "90", "80" }, cross.Rows[0].ItemArray);
            Assert.Equal(new object[] { "bob", "70", DBNull.Value }, cross.Rows[1].ItemArray);
            // An unknown cross column gives a null structure rather than a table with no cross
            // columns.
            Assert.Null(DataSetManager.GetCrossTableStructure(results, "Student", "Missing", "Score"));
        }
    }
}
