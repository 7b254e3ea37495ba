/*
 * Reshapes in-memory ADO.NET tables without a database: it cuts row ranges and pages, splits a
 * table into one table per distinct key, renames, reorders and drops columns, swaps rows with
 * columns, adds a rank column after sorting, and pivots rows into a cross table. All methods are
 * static and share no state. Most copy rows through ItemArray into clones of the source schema
 * instead of moving them, while RegulateDataColumns edits its input table in place. The short
 * overloads only fill defaults and forward to a fuller overload. GetCrossTable and
 * ConvertVerticalAndHorizontal first build an empty result with their matching Structure method,
 * then fill its cells.
 */
namespace H.Database
{
    using System;
    using System.Data;
    using System.Collections.Generic;
    using System.Text;

    /// <summary>
    /// DataSetManager 是一个针对DataSet对象的辅助类。
    /// </summary>
    public static class DataSetManager
    {
        /// <summary>
        /// 从源结果集合中取得指定的Top范围的结果集合
        /// </summary>
        /// <param name="src">数据源</param>
        /// <param name="resultSize">取得的结果集的大小</param>
        /// <returns>数据源特定结果集</returns>
        public static DataTable GetTableTop(DataTable src, int resultSize)
        {
            // Starting at index 0 makes this the first resultSize rows, or every row when the
            // table has fewer.
            return GetTableTop(src, 0, resultSize);
        }

        /// <summary>
        /// 从源结果集合中自定义指定开始索引和长度的结果集合
        /// </summary>
        /// <param name="src">数据源</param>
        /// <param name="startIndex">起始索引</param>
        /// <param name="resultSize">取得的结果集的大小</param>
        /// <returns>返回自定义结果集合</returns>
        public static DataTable GetTableTop(DataTable src, int startIndex, int resultSize)
        {
            // Null comes back for a null source, a table with no rows, or a start that is past the
            // last row.
            if (src == null)
                return null;

            int rows = src.Rows.Count;
            if (rows <= 0)
                return null;

            // startIndex must be an existing row index: with 5 rows, start 5 returns null while
            // start 4 yields one row.
            if (rows < (startIndex + 1))
                return null;

            // Clamps the size so the range ends at the last row: with 10 rows, start 7 and size 5,
            // the size becomes 3, giving rows 7 to 9.
            if (startIndex + resultSize > rows - 1)
                resultSize = rows - startIndex;

            // Clone copies only the schema, so the result starts empty. Values go in through
            // ItemArray as new rows, because a row can belong to only one table.
            DataTable result = src.Clone();
            for (int index = startIndex; index < startIndex + resultSize; index++)
            {
                result.Rows.Add(src.Rows[index].ItemArray);
            }
            // AcceptChanges marks the copied rows Unchanged instead of Added, so the slice does
            // not look like pending inserts.
            result.AcceptChanges();

            return result;
        }

        /// <summary>
        /// 从源数据中分割出指定长度的数据列表集, 该方法用于显示分页显示数据
        /// </summary>
        /// <param name="inputDataTable">分割的数据源</param>
        /// <param name="recordsLong">数据源中的记录数</param>
        /// <returns>分割出的数据集合</returns>
        public static DataSet PartitionDataTable(DataTable inputDataTable, int recordsLong)
        {
            // Passing the last row index as the end pages the whole table from its first row.
            return PartitionDataTable(inputDataTable, recordsLong, 0, inputDataTable.Rows.Count - 1);
        }

        /// <summary>
        /// 从源数据中分割出指定长度的数据列表集
        /// </summary>
        /// <param name="inputDataTable">要分割的DataTable</param>
        /// <param name="recordsLong">每页显示记录长度</param>
        /// <param name="startRecords">开始记录位置</param>
        /// <returns>分割后的数据集</returns>
        public static DataSet PartitionDataTable(DataTable inputDataTable, int recordsLong, int startRecords)
        {
            // The last row index is passed as the end, so paging runs from startRecords to the end
            // of the table.
            return PartitionDataTable(inputDataTable, recordsLong, startRecords, inputDataTable.Rows.Count - 1);
        }

        /// <summary>
        /// 从源数据中分割出指定长度的数据列表集
        /// </summary>
        /// <param name="inputDataTable">分割的数据源</param>
        /// <param name="recordsLong">数据源中的记录数</param>
        /// <param name="startRecords">开始位置</param>
        /// <param name="maxRecords">最大记录数</param>
        /// <returns>分割出的数据集合</returns>
        public static DataSet PartitionDataTable(DataTable inputDataTable, int recordsLong, int startRecords, int maxRecords)
        {
            // The length is checked before the null-table check, so a zero or negative length
            // throws even when the table is null.
            if (recordsLong <= 0)
                throw new Exception(string.Format("分割表异常: 分割记录长度不能为:{0};您应该选择一个大于0并小于被分割表的最大记录数的数字", recordsLong));

            if (inputDataTable == null)
                return null;

            DataTable baseTable = inputDataTable.Clone();
            lock (baseTable)
            {
                int allRow = inputDataTable.Rows.Count;
                // An end outside 0 to rows-1, such as -1, is replaced by the last row index, and a
                // negative start becomes 0.
                if (!(maxRecords > -1 && maxRecords < allRow))
                    maxRecords = allRow - 1;
                if (startRecords < 0)
                    startRecords = 0;

                DataSet result = new DataSet();

                int loop;
                int index;
                // maxRecords is the last row index and is included. With 10 rows, length 4, start 0
                // and end 9, the pages hold rows 0-3, 4-7 and 8-9; a start past the end gives no
                // page.
                for (loop = startRecords, index = 0; loop <= maxRecords; loop += recordsLong, index++)
                {
                    // Each page is a fresh empty clone named Table0, Table1 and so on in page
                    // order, so a page can be read back from the DataSet by name.
                    DataTable newTable = baseTable.Clone();
                    newTable.TableName = "Table" + index.ToString();
                    int i;
                    // The second test stops the last page at maxRecords instead of reading past
                    // the end.
                    for (i = 0; i < recordsLong && (loop + i) <= maxRecords; i++)
                    {
                        newTable.Rows.Add(inputDataTable.Rows[loop + i].ItemArray);
                    }

                    newTable.AcceptChanges();
                    result.Tables.Add(newTable);
                }
                result.AcceptChanges();

                return result;
            }//lock
        }

        /// <summary>
        ///  把指定表中的指定几个字段作为分割列并把结果集集合起来使(默认不删除执行操作的源数据表的指定列)
        /// </summary>
        /// <param name="inputDataTable">分割的数据源</param>
        /// <param name="fields">分割的依据字段数组</param>
        /// <returns>合并的数据集合</returns>
        public static DataSet PartitionDataTable(DataTable inputDataTable, string[] fields, bool isRemove)
        {
            // A size of -1 means there is no cap on rows per group table.
            return PartitionDataTable(inputDataTable, fields, -1, isRemove);
        }

        /// <summary>
        /// 把指定数据表中指定列中的指定几个字段作为列，并把行值作为列表集返回
        /// </summary>
        /// <param name="inputDataTable">分割的数据源</param>
        /// <param name="fields">分割的依据字段数组</param>
        /// <param name="recodeMaxSize">每个列表中最大记录数，如果超出。通过结果集无法可取得的溢出被指定的的记录</param>
        /// <param name="isRemove">是否要移除源数据列中的列</param>
        /// <returns>合并的数据集合</returns>
        public static DataSet PartitionDataTable(DataTable inputDataTable, string[] fields, int recodeMaxSize, bool isRemove)
        {
            DataSet result = new DataSet();
            // With no fields, the input table itself, not a copy, is the only table in the result.
            if (fields == null)
            {
                result.Tables.Add(inputDataTable);
                return result;
            }

            // filterTable holds only the key columns, typed as in the source. Blank names and
            // names that are not source columns are dropped; if none remain, every key is empty
            // and the result has no tables.
            DataTable filterTable = new DataTable();
            foreach (string field in fields)
            {
                if (field == null || field.Trim() == string.Empty)
                    continue;
                if (!inputDataTable.Columns.Contains(field))
                    continue;

                filterTable.Columns.Add(field, inputDataTable.Columns[field].DataType);
            }

            // Copying only the key values gives the first pass one row per source row, in the same
            // order.
            foreach (DataRow readRow in inputDataTable.Rows)
            {
                DataRow filterRow = filterTable.NewRow();
                foreach (DataColumn filterColumn in filterTable.Columns)
                {
                    filterRow[filterColumn] = readRow[filterColumn.ColumnName];
                }
                filterTable.Rows.Add(filterRow);
            }

            // A first pass creates one empty clone per distinct non-empty key, so the second pass
            // can index result.Tables[tableName] without checking.
            foreach (DataRow readRow in filterTable.Rows)
            {
                // The key joins the string form of each key column value, each followed by " && ",
                // then passes through StringHelper.RemoveEnd and Trim. For City=Paris and Type=A
                // the text starts as "Paris && A && ". The result is both the group key and the
                // table name.
                StringBuilder sbDistinctFields = new StringBuilder();
                foreach (DataColumn filterColum in filterTable.Columns)
                {
                    sbDistinctFields.Append(readRow[filterColum.ColumnName].ToString()).Append(" && ");
                }
                string tableName = StringHelper.RemoveEnd(sbDistinctFields.ToString(), " && ").Trim();
                if (tableName != string.Empty && !result.Tables.Contains(tableName))
                {
                    // Each group table clones the full source schema, key columns included, so a
                    // source ItemArray fits it directly.
                    DataTable addTable = inputDataTable.Clone();
                    addTable.TableName = tableName;
                    result.Tables.Add(addTable);
                }
            }

            // The second pass reads the source table rather than filterTable so that whole rows
            // are copied. It rebuilds each key exactly as the first pass did, so the table names
            // match.
            foreach (DataRow readRow in inputDataTable.Rows)
            {
                StringBuilder sbDistinctFields = new StringBuilder();
                foreach (DataColumn filterColum in filterTable.Columns)
                {
                    sbDistinctFields.Append(readRow[filterColum.ColumnName].ToString()).Append(" && ");
                }
                string tableName = StringHelper.RemoveEnd(sbDistinctFields.ToString(), " && ").Trim();
                // Rows whose key is empty after trimming are not copied, and no table is made for
                // that key.
                if (tableName != string.Empty)
                {
                    // Under a cap, rows beyond it for a key are dropped in source order: with cap
                    // 2 and keys A, A, A, only the first two A rows are kept. A cap of 0 leaves
                    // every group table empty.
                    if (recodeMaxSize < 0 || result.Tables[tableName].Rows.Count < recodeMaxSize)
                    {
                        result.Tables[tableName].Rows.Add(readRow.ItemArray);
                    }
                }
            }
            // Only the group tables lose the key columns; the input table keeps them.
            if (isRemove)
            {
                foreach (DataTable tableItem in result.Tables)
                {
                    foreach (DataColumn filterColum in filterTable.Columns)
                    {
                        tableItem.Columns.Remove(filterColum.ColumnName);
                    }
                }
            }
            result.AcceptChanges();
            return result;
        }

        /// <summary>
        /// 把指定数据表中指定列中的指定几个字段作为列，并把行值作为列表集返回(默认不删除源数据列中的列)
        /// </summary>
        /// <param name="inputDataTable">分割的数据源</param>
        /// <param name="fields">分割的依据字段数组</param>
        /// <returns>分割的数据集合</returns>
        public static DataSet PartitionDataTable(DataTable inputDataTable, string[] fields)
        {
            return PartitionDataTable(inputDataTable, fields, false);
        }

        /// <summary>
        /// 把指定数据表中指定列中的指定几个字段作为列，并把行值作为列表集返回
        /// </summary>
        /// <param name="inputDataTable">分割的数据源</param>
        /// <param name="fields">分割的依据字段数组</param>
        /// <param name="recodeMaxSize">每个数据集中最大的数据记录数</param>
        /// <returns>分割出的数据集集合</returns>
        public static DataSet PartitionDataTable(DataTable inputDataTable, string[] fields, int recodeMaxSize)
        {
            return PartitionDataTable(inputDataTable, fields, recodeMaxSize, false);
        }

        /// <summary>
        /// 把指定个数据表中指定列中的单个字段作为分割列，并把行值作为列表集返回(默认不删除源数据列中的列)
        /// </summary>
        /// <param name="inputDataTable">分割的数据源</param>
        /// <param name="field">分割的依据字段名称</param>
        /// <returns>分割出的数据集集合</returns>
        public static DataSet PartitionDataTable(DataTable inputDataTable, string field)
        {
            // The single field is wrapped in a one-element array. A null or blank field is skipped
            // as invalid, so the result is an empty DataSet.
            return PartitionDataTable(inputDataTable, new string[] { field });
        }

        /// <summary>
        /// 把指定数据表中指定列中的单个字段作为分割列，并把行值作为列表集返回
        /// </summary>
        /// <param name="inputDataTable">分割的数据源</param>
        /// <param name="field">分割的依据字段名称</param>
        /// <param name="recodeMaxSize">每个数据集中最大的数据记录</param>
        /// <returns>分割出的数据集集合</returns>
        public static DataSet PartitionDataTable(DataTable inputDataTable, string field, int recodeMaxSize)
        {
            return PartitionDataTable(inputDataTable, new string[] { field }, recodeMaxSize);
        }

        /// <summary>
        /// 把指定数据表中指定列中的单个字段作为分割列，并把行值作为列表集返回
        /// </summary>
        /// <param name="inputDataTable">分割的数据源</param>
        /// <param name="field">分割的依据字段名称</param>
        /// <param name="isRemove">是否要移除源数据列中的列</param>
        /// <returns>分割出的数据集集合</returns>
        public static DataSet PartitionDataTable(DataTable inputDataTable, string field, bool isRemove)
        {
            return PartitionDataTable(inputDataTable, new string[] { field }, isRemove);
        }

        /// <summary>
        /// 把指定个数据表中指定列中的单个字段作为分割列，并把行值作为列表集返回
        /// </summary>
        /// <param name="inputDataTable">分割的数据源</param>
        /// <param name="field">分割的依据字段名称</param>
        /// <param name="recodeMaxSize">每个数据集中最大的数据记录</param>
        /// <param name="isRemove">是否要移除源数据列中的列</param>
        /// <returns>分割出的数据集集合</returns>
        public static DataSet PartitionDataTable(DataTable inputDataTable, string field, int recodeMaxSize, bool isRemove)
        {
            return PartitionDataTable(inputDataTable, new string[] { field }, recodeMaxSize, isRemove);
        }

        /// <summary>
        /// 单个表的列名，按新名称进行排序
        /// </summary>
        /// <param name="inputSrc">要进行排列的DataTable</param>
        /// <param name="filedNames">新的字段排序</param>
        public static void RegulateDataColumns(DataTable inputSrc, params string[] filedNames)
        {
            if (inputSrc == null)
                return;

            if (filedNames == null)
                return;

            // Each listed column keeps its own caption; a name that is not a column gets null,
            // which the overload below fills with the name.
            string[] filedOldCaptions = new string[filedNames.Length];
            for (int loop = 0; loop < filedOldCaptions.Length; loop++)
            {
                int columnIndex = inputSrc.Columns.IndexOf(filedNames[loop]);
                filedOldCaptions[loop] = columnIndex == -1 ? null : inputSrc.Columns[columnIndex].Caption;
            }

            // Passing the list as both old and new names keeps every name, so the call only
            // reorders the listed columns to list order and removes the rest. With columns A, B, C
            // and names C, A, the table becomes C, A.
            RegulateDataColumns(inputSrc, filedNames, filedNames, filedOldCaptions);
        }

        /// <summary>
        /// 规范表的列名，把旧的名称转换为新名称
        /// </summary>
        /// <param name="inputSrc">需要转换的数据表</param>
        /// <param name="oldFiledNames">原有的字段名数组</param>
        /// <param name="newFiledNames">新的字段名称</param>
        public static void RegulateDataColumns(DataTable inputSrc, string[] oldFiledNames, string[] newFiledNames)
        {
            // Captions are set to the new names.
            RegulateDataColumns(inputSrc, oldFiledNames, newFiledNames, newFiledNames);
        }

        /// <summary>
        /// 单个表的列名转换，先按位置转换字段名
        /// </summary>
        /// <param name="inputSrc">需要转换的数据表</param>
        /// <param name="oldFiledNames">原有的字段名字</param>
        /// <param name="newFiledNames">新的字段名称</param>
        /// <param name="newFiledCaptions">新的字段标题</param>
        public static void RegulateDataColumns(DataTable inputSrc, string[] oldFiledNames, string[] newFiledNames, string[] newFiledCaptions)
        {
            // With no old names nothing changes. Missing new names fall back to the old names, and
            // missing captions fall back to the new names.
            if (oldFiledNames == null)
                return;
            if (newFiledNames == null)
                newFiledNames = oldFiledNames;
            if (newFiledCaptions == null)
                newFiledCaptions = newFiledNames;

            int loop = 0;
            // Null slots are filled in place, so the caller's new-name and caption arrays are
            // changed. A null new name keeps the old name, and a null caption takes the new name.
            // Arrays shorter than the old names leave the extra columns unrenamed.
            for (loop = 0; loop < oldFiledNames.Length; loop++)
            {
                if (newFiledNames.Length > loop)
                {
                    if (newFiledNames[loop] == null && oldFiledNames[loop] != null)
                        newFiledNames[loop] = oldFiledNames[loop];
                }
                if (newFiledCaptions.Length > loop)
                {

                    if (newFiledCaptions[loop] == null && oldFiledNames[loop] != null)
                        newFiledCaptions[loop] = newFiledNames[loop];
                }
            }

            // Each slot ends up holding the column's final position, or -1, or 0 when the old name
            // is null; any column whose final index is not in this array is removed below.
            int[] columnIndexs = new int[oldFiledNames.Length];
            int placed = 0;
            for (int currentOldColumn = 0; currentOldColumn < oldFiledNames.Length; currentOldColumn++)
            {
                if (oldFiledNames[currentOldColumn] == null)
                    continue;
                columnIndexs[currentOldColumn] = inputSrc.Columns.IndexOf(oldFiledNames[currentOldColumn]);
                if (columnIndexs[currentOldColumn] == -1)
                    continue;
                if (newFiledNames.Length > currentOldColumn)
                {
                    // Renaming to a name another column already has makes DataColumn throw;
                    // columns handled before that point are already renamed and moved.
                    inputSrc.Columns[columnIndexs[currentOldColumn]].ColumnName = newFiledNames[currentOldColumn];
                }
                if (newFiledCaptions.Length > currentOldColumn)
                {
                    inputSrc.Columns[columnIndexs[currentOldColumn]].Caption = newFiledCaptions[currentOldColumn];
                }
                if (newFiledCaptions.Length > currentOldColumn)
                {
                    // SetOrdinal moves the renamed column next to the ones already placed, so later
                    // columns shift; the position is recorded instead of the old index because it
                    // is now the true index. A column that is not moved keeps the index found above,
                    // as no column is moved after it.
                    inputSrc.Columns[columnIndexs[currentOldColumn]].SetOrdinal(placed);
                    columnIndexs[currentOldColumn] = placed++;
                }
            }
            // Removing from the last index down keeps the indexes still to be checked valid,
            // because RemoveAt shifts only the columns after the one removed. A column survives
            // only if its final index is found in columnIndexs.
            for (int currentIndex = inputSrc.Columns.Count - 1; currentIndex >= 0; currentIndex--)
            {
                int specialIndex = Array.IndexOf<int>(columnIndexs, currentIndex);
                if (specialIndex == -1)
                {
                    inputSrc.Columns.RemoveAt(currentIndex);
                }
            }
            inputSrc.AcceptChanges();
        }

        /// <summary>
        ///  转换为表的行列结构, 该方法转换后,会前移一行(除了第index列)
        /// </summary>
        /// <param name="src">需要处理的数据源</param>
        /// <param name="fieldIndex">作为表头的行</param>
        /// <returns>转换后的结果集</returns>
        public static DataTable ConvertVerticalAndHorizontalStructure(DataTable src, int fieldIndex)
        {
            // Null comes back for a null source or a column index outside the table.
            if (src == null)
                return null;

            if (fieldIndex < 0 || fieldIndex >= src.Columns.Count)
                return null;

            DataTable result = new DataTable();
            result.TableName = src.TableName;
            // The first column is named after the header column and later holds the source column
            // names. Every column is a string column, because the values are stored as text.
            result.Columns.Add(src.Columns[fieldIndex].ColumnName, typeof(string));
            foreach (DataRow srcRow in src.Rows)
            {
                // In row order, each row's header-column value as text becomes a column name.
                // CheckColumnName adds a suffix to a duplicate, and a value it cannot place is
                // skipped.
                string val = srcRow[fieldIndex].ToString();
                val = CheckColumnName(result, val);
                if (val == null)
                    continue;

                result.Columns.Add(val, typeof(string));
            }
            result.AcceptChanges();

            return result;
        }

        /// <summary>
        ///  转换为表的行列结构, 该方法转换后,会前移一行(除了第index列)
        /// </summary>
        /// <param name="src">需要处理的数据源</param>
        /// <param name="fieldName">需要作为表头的列名称</param>
        /// <returns>转换后的结果集</returns>
        public static DataTable ConvertVerticalAndHorizontalStructure(DataTable src, string fieldName)
        {
            if (src == null)
                return null;

            // The column is looked up by name, with null when it is absent, and the index overload
            // does the work.
            int index = src.Columns.IndexOf(fieldName);
            if (index == -1)
                return null;
            return ConvertVerticalAndHorizontalStructure(src, index);
        }

        /// <summary>
        /// 检查列名称对象
        /// </summary>
        /// <param name="src">数据源</param>
        /// <param name="fieldName">字段名称</param>
        /// <returns>合法的列名称</returns>
        private static string CheckColumnName(DataTable src, string fieldName)
        {
            // A free name is returned unchanged. Otherwise the suffixes _1, _2 and so on are tried
            // while the suffix is below the column count. With columns Key, X, X_1 and the name X,
            // X_1 is taken and X_2 is returned.
            int index = src.Columns.IndexOf(fieldName);
            if (index == -1)
            {
                return fieldName;
            }
            else
            {
                string result = string.Empty;
                for (int loop = 1; loop < src.Columns.Count; loop++)
                {
                    result = fieldName + "_" + loop.ToString();
                    index = src.Columns.IndexOf(result);
                    if (index == -1)
                        return result;
                }
                // Null means every suffix below the column count is taken; the caller then skips
                // that value.
                return null;
            }
        }

        /// <summary>
        /// 把表格列值与行转换
        /// </summary>
        /// <param name="src">数据源</param>
        /// <param name="fieldIndex">要作为转换列表头的字段的索引</param>
        /// <returns>返回转换后的数据结果集</returns>
        public static DataTable ConvertVerticalAndHorizontal(DataTable src, int fieldIndex)
        {
            // The structure has one column per source row plus the leading name column. A null
            // structure is passed straight through.
            DataTable result = ConvertVerticalAndHorizontalStructure(src, fieldIndex);
            if (result == null)
                return null;

            int rows = src.Rows.Count;
            int cols = src.Columns.Count;
            // One output row per source column: cell 0 holds the column name and cell j+1 holds
            // row j's value. Columns Name, Math and rows (Tom, 90), (Ann, 70) with field 0 give
            // columns Name, Tom, Ann and a Math row of 90, 70.
            for (int i = 0; i < cols; i++)
            {
                DataRow dr = result.NewRow();
                dr[0] = src.Columns[i].ColumnName;
                for (int j = 0; j < rows; j++)
                {
                    // The header column's own row carries only its name, because its values
                    // already serve as the column names.
                    if (i != fieldIndex)
                        dr[j + 1] = src.Rows[j][i].ToString();

                }
                result.Rows.Add(dr);
            }
            return result;

        }

        /// <summary>
        /// 把指定表格列值与行转换
        /// </summary>
        /// <param name="src">数据源</param>
        /// <param name="fieldName">要作为转换列表头的字段的名称</param>
        /// <returns>返回转换后的数据结果集</returns>
        public static DataTable ConvertVerticalAndHorizontal(DataTable src, string fieldName)
        {
            if (src == null)
                return null;

            // The column is resolved by name first, and null comes back when it is absent.
            int index = src.Columns.IndexOf(fieldName);
            if (index == -1)
                return null;
            return ConvertVerticalAndHorizontal(src, index);
        }

        /// <summary>
        /// 得到特定列排序后的数据集
        /// </summary>
        /// <param name="tb">指定的数据集</param>
        /// <param name="columnsName">要排序列,如“序号,姓名"</param>
        /// <param name="so">排序方式</param>
        /// <param name="sortDataColumnName">表示排序的列，默认为“orderColumn”,有此参数可以直接创建一个排好序的数据表集</param>
        /// <returns>返回排序后的数据表</returns>
        public static DataTable CreateSortDataTable(DataTable tb, string columnsName, SortOrder so, string sortDataColumnName)
        {
            // A start of 1 makes the top rank 1.
            return CreateSortDataTable(tb, columnsName, so, sortDataColumnName, 1);
        }

        /// <summary>
        /// Sorts tb by columnsName and, when a rank column is named and columnsName is one existing
        /// column, writes ranks that begin at start into that column.
        /// </summary>
        public static DataTable CreateSortDataTable(DataTable tb, string columnsName, SortOrder so, string sortDataColumnName, int start)
        {
            // Direction text is appended to the caller's column list: " asc" for SortOrder.ASC,
            // and " desc" when so is the enum's default value.
            DataView dv = new DataView(tb);
            dv.Sort = columnsName;
            if (so == SortOrder.ASC)
                dv.Sort = dv.Sort + "  asc";
            if (so == default(SortOrder))
                dv.Sort = dv.Sort + "  desc";
            // ToTable copies the view's rows in sorted order into a new table. From here tb is
            // that copy, and the caller's table is not changed.
            tb = dv.ToTable();
            if (sortDataColumnName == null)
                return tb;

            // Ranking needs columnsName to be a single existing column. A list such as "A,B" is
            // not a column name, so the sorted table comes back without ranks.
            if (!tb.Columns.Contains(columnsName))
                return tb;

            // An existing column with this name is reused and its values are overwritten.
            if (!tb.Columns.Contains(sortDataColumnName))
                tb.Columns.Add(sortDataColumnName, typeof(int));

            // The first row gets start. A row whose trimmed text equals the previous row's shares
            // that row's rank; any other row gets its index plus start. With start 1 and values
            // 90, 90, 80, the ranks are 1, 1, 3.
            for (int i = 0; i < tb.Rows.Count; i++)
            {
                if (i == 0)
                {
                    tb.Rows[i][sortDataColumnName] = start;
                    continue;
                }
                string s1 = tb.Rows[i - 1][columnsName].ToString().Trim();
                string s2 = tb.Rows[i][columnsName].ToString().Trim();
                if (s1 == s2)
                    tb.Rows[i][sortDataColumnName] = tb.Rows[i - 1][sortDataColumnName];
                else
                    tb.Rows[i][sortDataColumnName] = i + start;
            }
            return tb;
        }

        /// <summary>
        ///  取得数据交叉表，并把数据集交叉。
        /// </summary>
        /// <param name="src">需要交叉的源表</param>
        /// <param name="crossTableFirstColumnName">交叉表的首列列名</param>
        /// <param name="crossElseColumnName">作为交叉的列名</param>
        /// <param name="crossValueMapingColumnName">交叉表值映射的列名</param>
        /// <returns>把源表通过交叉的一个交叉表</returns>
        public static DataTable GetCrossTable(DataTable src, string crossTableFirstColumnName, string crossElseColumnName, string crossValueMapingColumnName)
        {
            // The structure holds the key column, one column per distinct crossed value and one
            // empty row per distinct key. This method only fills in the cells.
            DataTable result = GetCrossTableStructure(src, crossTableFirstColumnName, crossElseColumnName, crossValueMapingColumnName);
            DataTable readTable = src.Copy();
            int columnFirstIndex = result.Columns.IndexOf(crossTableFirstColumnName);
            int columnReadSrcIndex = readTable.Columns.IndexOf(crossTableFirstColumnName);
            int columnReadCrossedIndex = readTable.Columns.IndexOf(crossElseColumnName);
            int columnReadCrossedValueIndex = readTable.Columns.IndexOf(crossValueMapingColumnName);

            // Source rows (S1, Math, 90), (S1, Art, 80), (S2, Math, 70) give S1 with Math 90 and
            // Art 80, and S2 with Math 70 and Art empty. Keys match as text, and every source row
            // is scanned for each result row. A later row with the same key and crossed value
            // overwrites an earlier one.
            foreach (DataRow mapingSrc in result.Rows)
            {
                foreach (DataRow readRow in readTable.Rows)
                {
                    if (mapingSrc[columnFirstIndex].ToString() == readRow[columnReadSrcIndex].ToString())
                    {
                        for (int loop = 0; loop < result.Columns.Count; loop++)
                        {
                            // The column-index test stops a crossed value equal to the key
                            // column's name from overwriting the key.
                            if (loop != columnFirstIndex && result.Columns[loop].ColumnName == readRow[columnReadCrossedIndex].ToString())
                            {
                                mapingSrc[loop] = readRow[columnReadCrossedValueIndex];
                            }
                        }
                    }
                }
            }

            result.AcceptChanges();
            return result;
        }

        /// <summary>
        /// 表示被交叉的表格的列
        /// </summary>
        /// <param name="src">数据源</param>
        /// <param name="crossTableFirstColumnName">交叉的第一列名(一般为每行的唯一标记所在的列,比如学号)</param>
        /// <param name="crossElseColumnName">被交叉的列(数据值被交换最行的列)</param>
        /// <param name="crossValueMapingColumnName">交叉后对应的值所在的列</param>
        /// <returns>处理后的数据结果集</returns>
        public static DataTable GetCrossTableStructure(DataTable src, string crossTableFirstColumnName, string crossElseColumnName, string crossValueMapingColumnName)
        {
            // Null comes back when the source is null or has no columns, when a name is null, when
            // the key or crossed name is blank, or when a name is not a source column.
            if (src == null || src.Columns.Count <= 0)
                return null;

            if (crossTableFirstColumnName == null || crossTableFirstColumnName.Trim() == string.Empty)
                return null;

            if (crossElseColumnName == null || crossElseColumnName.Trim() == string.Empty)
                return null;

            if (crossValueMapingColumnName == null || crossTableFirstColumnName.Trim() == string.Empty)
                return null;

            if (src.Columns.IndexOf(crossTableFirstColumnName) == -1)
                return null;
            if (src.Columns.IndexOf(crossElseColumnName) == -1)
                return null;
            if (src.Columns.IndexOf(crossValueMapingColumnName) == -1)
                return null;

            DataTable result = new DataTable();
            // Columns added by name alone are string columns, so the key and every crossed column
            // hold text whatever the source types.
            result.Columns.Add(crossTableFirstColumnName);

            for (int loop = 0; loop < src.Rows.Count; loop++)
            {
                // In row order, the text of each crossed value becomes a column the first time it
                // is seen.
                string columnName = src.Rows[loop][crossElseColumnName].ToString();
                int index = result.Columns.IndexOf(columnName);
                if (index == -1)
                {
                    result.Columns.Add(columnName);
                }
            }
            for (int loop = 0; loop < src.Rows.Count; loop++)
            {
                DataRow newRow = result.NewRow();
                // Each distinct key gets exactly one row, in first-seen order.
                bool isNewKey = true;
                // Existing rows are scanned one by one, so the work grows with source rows times
                // distinct keys.
                foreach (DataRow existingRow in result.Rows)
                {
                    if (existingRow[crossTableFirstColumnName].ToString() == src.Rows[loop][crossTableFirstColumnName].ToString())
                    {
                        isNewKey = false;
                    }
                }
                if (isNewKey)
                {
                    newRow[crossTableFirstColumnName] = src.Rows[loop][crossTableFirstColumnName];
                    // Adding newRow.ItemArray adds a new row with only the key set. Its crossed
                    // cells stay DBNull until GetCrossTable fills them.
                    result.Rows.Add(newRow.ItemArray);
                }
            }
            return result;
        }
    }
}
