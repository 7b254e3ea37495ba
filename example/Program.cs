/*
 * Runs a fixed sequence of calls into the H library and prints what each returns: a string call, a
 * working-day count from a Friday with one holiday, paging and ranking of a seven-row score table,
 * and an XML round trip of a dictionary. It also creates an object by type name from an assembly
 * file. The dictionary read depends on the file written just before it. The SQL Server step runs
 * only when a first command-line argument is given, and that argument is used as the connection
 * string.
 */
using System;
using System.Collections.Generic;
using System.Data;
using H;
using H.Database;

namespace Example
{
    /// <summary>The table that the SQL Server part writes to is named after this class.</summary>
    public class Visitor
    {
    }

    public static class Program
    {
        /// <summary>
        /// Prints what a handful of the library's jobs return. Given a SQL Server connection string,
        /// it also inserts two rows and queries them back.
        /// </summary>
        public static void Main(string[] args)
        {
            Console.WriteLine("GetFirstString: " + StringHelper.GetFirstString("The quick brown fox", 12, "..."));

            WorkDay workDay = new WorkDay { Holidays = new[] { "2024-3-5" } };
            DateTime friday = new DateTime(2024, 3, 1);
            Console.WriteLine("Three working days after {0:yyyy-MM-dd}, 2024-3-5 a holiday: {1:yyyy-MM-dd}", friday, workDay.GetMonthWorkDay(friday, 3));

            DataTable scores = new DataTable("Scores");
            scores.Columns.Add("Name");
            scores.Columns.Add("Score", typeof(int));
            string[] names = { "ann", "bob", "cid", "dan", "eve", "fay", "gus" };
            // Scores tie at 90 and at 80, so the ranked output shows how the library numbers equal
            // scores.
            int[] points = { 70, 90, 80, 90, 60, 80, 75 };
            for (int i = 0; i < names.Length; i++)
            {
                scores.Rows.Add(names[i], points[i]);
            }
            // Seven rows split with a size of 3 do not divide evenly, so the last page printed
            // shows how the short remainder is handled.
            foreach (DataTable page in DataSetManager.PartitionDataTable(scores, 3).Tables)
            {
                Console.WriteLine("{0}: {1}", page.TableName, Join(page, "Name"));
            }
            DataTable ranked = DataSetManager.CreateSortDataTable(scores, "Score", SortOrder.DESC, "Rank");
            // The loop reads the Rank, Name and Score columns by name, and a DataRow indexer
            // throws ArgumentException if the sorted table lacks any of them.
            foreach (DataRow row in ranked.Rows)
            {
                Console.WriteLine("Rank {0}: {1} ({2})", row["Rank"], row["Name"], row["Score"]);
            }

            // The path is relative, so the file is written to the process's current directory and
            // read back from there on the next line.
            DictionaryXmlUtil.SaveOf("dictionary.xml", new Dictionary<string, string> { { "colour", "blue" }, { "size", "large" } });
            foreach (KeyValuePair<string, string> pair in DictionaryXmlUtil.ReadDictionaryOf("dictionary.xml"))
            {
                Console.WriteLine("Read back from dictionary.xml: {0} = {1}", pair.Key, pair.Value);
            }

            WorkDay created = ObjectHelper.CreateNewObject<WorkDay>("H.dll", "H.WorkDay");
            Console.WriteLine("CreateNewObject from H.dll: {0} with {1} rest days", created.GetType().FullName, created.DayOfWeeks.Length);

            if (args.Length > 0)
            {
                WriteAndReadRows(args[0]);
            }
        }

        private static void WriteAndReadRows(string connectionString)
        {
            using (SqlDataAccess access = new SqlDataAccess(connectionString))
            {
                // Dropping the table first lets the example run again: without it the create fails
                // on the existing table, and inserting Ids 1 and 2 again would break the primary
                // key.
                access.ExecuteNonQuery("drop table if exists [Visitor]");
                access.ExecuteNonQuery("create table [Visitor] ([Id] int primary key, [Name] varchar(50), [Spent] decimal(10,2))");
                ModelSqlDataAccess.Insert<Visitor>(access, new { Id = 1, Name = "ann", Spent = 12.5m });
                ModelSqlDataAccess.Insert<Visitor>(access, new { Id = 2, Name = "bob", Spent = 7.25m });
                foreach (DataRow row in ModelSqlDataAccess.Query<Visitor>(access, null).Rows)
                {
                    Console.WriteLine("Visitor {0}: {1} spent {2}", row["Id"], row["Name"], row["Spent"]);
                }
                Console.WriteLine("Visitors counted: " + ModelSqlDataAccess.Count<Visitor>(access, null));
            }
        }

        private static string Join(DataTable table, string column)
        {
            List<string> values = new List<string>();
            foreach (DataRow row in table.Rows)
            {
                values.Add(row[column].ToString());
            }
            return string.Join(", ", values);
        }
    }
}
