/*
 * Reads and rewrites a SQLite database without knowing its schema. It lists user tables from
 * sqlite_master and loads each whole table through a data adapter to learn its column names and
 * .NET types. From that it can fingerprint the schema, dump every row into nested dictionaries, or
 * insert such dictionaries back. Cell values pass through reflective calls into
 * MigrationReflectionTypesExporter on the way out and MigrationReflectionTypesImporter on the way
 * in, chosen by the value's or column's type. Each helper opens the connection itself and closes
 * it when done, so the same connection can be passed to one helper after another.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Text;
using VcrApp.Code.Exceptions;
using VcrUtilsLib.Configs;
using VcrUtilsLib.Helpers.IO;
using VcrUtilsLib.Helpers.Optimization;
using System.Data.SQLite;

using VcrUtilsLib.LogsController;
using VcrUtilsLib.Helpers.Reflection;
using VcrUtilsLib.Helpers.Calculation;

namespace VcrApp.Code.Helpers
{
    public static class ObnelioSqliteHelper
    {
        /// <summary>
        /// Cached types whose public overloads are searched by name and parameter types in getValue
        /// and setValue.
        /// </summary>
        private static Type reflectionExporterType = typeof(MigrationReflectionTypesExporter);
        private static Type reflectionImporterType = typeof(MigrationReflectionTypesImporter);

        /// <summary>
        /// Writes one line per table name, then one line per column with its .NET type name, and
        /// returns the SHA-1 of that text. For example, a table Users with Id and Name mapped to
        /// Int64 and String gives "Users:", "Id [Int64];", "Name [String];" before hashing. The
        /// hash changes when a table, a column, the column order or a mapped type changes, and it
        /// also depends on the order in which sqlite_master lists the tables.
        /// </summary>
        public static string GetDatabaseStructureHash(SQLiteConnection connection)
        {
            var namesStringBuilder = new StringBuilder(512);

            AppendDbInfo(connection, namesStringBuilder);

            var names = namesStringBuilder.ToString();
            var hash = CryptographyHelper.CalculateSha1ToString(names);
            return hash;
        }
        
        private static void AppendDbInfo(SQLiteConnection connection, StringBuilder namesStringBuilder)
        {
            // Each table is fully selected only to read its column schema; getTables and
            // getTableObject each open and close the connection themselves.
            var tables = getTables(connection);
            foreach (var table in tables)
            {
                var tableObject = getTableObject(table, connection);
                var columnList = getColumnsList(tableObject);

                namesStringBuilder.Append(table).Append(':').Append(Environment.NewLine);
                foreach (var column in columnList)
                {
                    namesStringBuilder.
                        Append(column.Key).
                        Append(' ').
                        Append('[').
                        Append(column.Value.Name).
                        Append(']').
                        Append(';').
                        Append(Environment.NewLine);
                }
            }
        }

        /// <summary>
        /// Drops every table that getTables reports, so internal sqlite tables and a table named id
        /// are kept.
        /// </summary>
        public static void DropDatabaseTables(this SQLiteConnection connection)
        {
            var tables = getTables(connection);
            dropTables(tables, connection);
        }

        /// <summary>
        /// Runs structureCode as the text of a single command; the finally closes the connection
        /// even when the script fails.
        /// </summary>
        public static void CreateDatabaseStructure(this SQLiteConnection connection, string structureCode)
        {
            connection.Open();

            var sql = structureCode;
            try
            {
                using (var command = new SQLiteCommand(sql, connection))
                {
                    command.ExecuteNonQuery();
                }
            }
            finally
            {
                connection.Close();
            }
        }

        private static void dropTables(string[] tablesList, SQLiteConnection connection)
        {
            connection.Open();            
            foreach (var table in tablesList)
            {
                // With "if exists", a table that is already gone is a no-op instead of an error
                // that would stop the loop.
                var sql = "drop table if exists " + quoteIdentifier(table);
                using (var command = new SQLiteCommand(sql, connection))
                {
                    command.ExecuteNonQuery();
                }
            }
            connection.Close();
        }

        /// <summary>
        /// Wraps a name in double quotes for SQLite and doubles any inner quotes, so a"b becomes
        /// "a""b" and stays a single identifier.
        /// </summary>
        private static string quoteIdentifier(string name)
        {
            return "\"" + name.Replace("\"", "\"\"") + "\"";
        }

        /// <summary>
        /// Returns each table name mapped to its rows, where each row maps a column name to the
        /// value getValue exported for that cell.
        /// </summary>
        public static Dictionary<string, List<Dictionary<string, object>>> ExtractDatabaseToJson(this SQLiteConnection connection)
        {
            var dictionary = new Dictionary<string, List<Dictionary<string, object>>>();
            var tables = getTables(connection);
            foreach (var table in tables)
            {
                var tableValues = GetValues(table, connection);
                dictionary.Add(table, tableValues);
            }
            
            return dictionary;
        }

        /// <summary>
        /// Only tables that exist in the database and also appear in data are filled; extra keys in
        /// data are ignored, and tables missing from data are left untouched. Rows are appended, so
        /// existing rows remain.
        /// </summary>
        public static void InjectJsonToDatabase(this SQLiteConnection connection, Dictionary<string,List<Dictionary<string, object>>> data)
        {
            var tables = getTables(connection);
            foreach (var table in tables)
            {
                if (data.ContainsKey(table))
                {
                    var values = data[table];
                    SetValues(table, connection, values);
                }
            }
        }

        /// <summary>
        /// Reads the sqlite_master rows of type table and takes column 1, the name column. It skips
        /// a table called id and any name starting with sqlite, such as sqlite_sequence. Any
        /// failure is logged, printed and rethrown.
        /// </summary>
        public static string[] getTables(SQLiteConnection connection)
        {
            try
            {
                var tablesList = new List<string>();
                var sqliteDataAdapter = new SQLiteDataAdapter();
                var dataSet = new DataSet();
                var sql = "select * from sqlite_master where type = 'table'";

                connection.Open();

                var readCommand = new SQLiteCommand(sql, connection);
                try
                {
                    sqliteDataAdapter.SelectCommand = readCommand;

                    sqliteDataAdapter.Fill(dataSet);
                }
                finally
                {
                    sqliteDataAdapter.Dispose();
                    readCommand.Dispose();

                    connection.Close();
                }

                for (int i = 0; i <= dataSet.Tables[0].Rows.Count - 1; i++)
                {
                    var colName = dataSet.Tables[0].Rows[i].ItemArray[1].ToString();
                    if (colName != "id" && !colName.StartsWith("sqlite"))
                        tablesList.Add(colName);
                }

                return tablesList.ToArray();
            }
            catch (Exception e)
            {
                LogsController.Write(typeof(ObnelioSqliteHelper), e);
                ConsoleHelper.WriteLine(e.Message);
                throw;
            }
        }

        /// <summary>
        /// Loads the whole table, then builds one dictionary per row over every column, passing
        /// each cell through getValue. Null cells come out of the DataTable as DBNull and go
        /// through the same conversion.
        /// </summary>
        public static List<Dictionary<string, object>> GetValues(string tableName, SQLiteConnection connection)
        {
            var values = new List<Dictionary<string, object>>();

            var tableObject = getTableObject(tableName, connection);
            var columnList = getColumnsList(tableObject);            
            for (int i = 0; i <= tableObject.Rows.Count - 1; i++)
            {
                var row = new Dictionary<string, object>();

                foreach (var column in columnList)
                {
                    var valueToken = tableObject.Rows[i][column.Key];
                    var value = getValue(valueToken);
                    row.Add(column.Key, value);                    
                }

                values.Add(row);
            }

            return values.ToList();
        }

        /// <summary>
        /// Looks up a GetValue overload on the exporter that accepts the cell's runtime type and
        /// invokes it on the singleton. When no overload fits, GetMethod returns null and Invoke
        /// throws; the catch then returns the cell unchanged, as it also does when the exporter
        /// itself throws.
        /// </summary>
        private static object getValue(object valueToken)
        {
            try
            {
                var type = valueToken.GetType();
                var method = reflectionExporterType.GetMethod("GetValue", new Type[] { type });
                var exportResult = method.Invoke(MigrationReflectionTypesExporter.Instance, new object[] { valueToken });
                return exportResult;
            }
            catch (Exception e)
            {
                ConsoleHelper.WriteLine("Return as is, couldnt convert: " + valueToken.ToString() + " => " + e.Message);
                return valueToken;
            }
        }

        /// <summary>
        /// Selects every row of the table into a fresh DataSet. Its first DataTable carries both
        /// the rows and the column names and types that the other helpers read.
        /// </summary>
        private static DataTable getTableObject(string tableName, SQLiteConnection connection)
        {
            var sqliteDataAdapter = new SQLiteDataAdapter();
            var dataSet = new DataSet();
            var sql = "select * from " + quoteIdentifier(tableName);

            connection.Open();

            var readCommand = new SQLiteCommand(sql, connection);
            try
            {
                sqliteDataAdapter.SelectCommand = readCommand;

                sqliteDataAdapter.Fill(dataSet);
            }
            finally
            {
                sqliteDataAdapter.Dispose();
                readCommand.Dispose();

                connection.Close();
            }

            var tableObject = dataSet.Tables[0];
            return tableObject;
        }

        /// <summary>
        /// Maps each column name to the DataColumn's .NET type, in column order.
        /// </summary>
        private static Dictionary<string, Type> getColumnsList(DataTable tableObject)
        {
            var columns = new Dictionary<string, Type>();
            var columnObjects = tableObject.Columns;

            for (int i = 0; i < columnObjects.Count; i++)
            {
                var columnName = columnObjects[i].ColumnName;
                var type = columnObjects[i].DataType;

                columns.Add(columnName, type);
            }

            return columns;
        }

        /// <summary>
        /// Inserts all rows of values into tableName inside one transaction, so either every row is
        /// stored or, on the first failure, none are. The column set is the first row's keys
        /// intersected with the table's real columns, in table column order. Every later row must
        /// contain each of those keys, or the lookup throws and the whole batch rolls back.
        /// </summary>
        public static void SetValues(string tableName, SQLiteConnection connection, List<Dictionary<string, object>> values)
        {
            ConsoleHelper.WriteLine("[TABLE: " + tableName + ']');
            if (values.Count == 0)
            {
                ConsoleHelper.WriteLine("(EMPTY)");
                ConsoleHelper.WriteLine("======================================");
                return;
            }

            var tableObject = getTableObject(tableName, connection);
            var columnList = getColumnsList(tableObject);
            
            // values is non-empty here, so FirstOrDefault yields the first row.
            var existsColumnNames = values.FirstOrDefault().Keys;

            var existsColumnList = columnList.Where(x => existsColumnNames.Contains(x.Key)).ToDictionary(x => x.Key, pair => pair.Value);

            ConsoleHelper.WriteLine("-------");
            ConsoleHelper.WriteLine("Columns:");
            // Each entry prints as KeyValuePair text, for example "| [Id, System.Int64]| [Name,
            // System.String]| ".
            ConsoleHelper.WriteLine("| " + existsColumnList.Aggregate("", (s, s1) => s = s + s1 + "| "));

            // GetInsertSql needs at least one column, so a table that shares no column names with
            // the data is skipped.
            if (existsColumnList.Count == 0)
            {
                ConsoleHelper.WriteLine("(NO MATCHING COLUMNS)");
                ConsoleHelper.WriteLine("======================================");
                return;
            }

            var existsColumns = existsColumnList.Keys.ToArray();
            var insertSql = GetInsertSql(existsColumns, tableName);

            var log = new StringBuilder();
            connection.Open();

            try
            {
            using (var transaction = connection.BeginTransaction())
            {
                try
                {
                    foreach (var rowColumns in values)
                    {
                        // A new command for each row keeps parameters from piling up; the
                        // parameter names match the @column placeholders that GetInsertSql writes.
                        using (var command = new SQLiteCommand(insertSql, connection))
                        {
                            // log holds only the current row's non-null parameters, so the error
                            // message shows the row that failed.
                            log.Clear();
                            foreach (var columnPair in existsColumnList)
                            {
                                var paramKey = '@' + columnPair.Key;
                                var valueToken = rowColumns[columnPair.Key];
                                // Converts the stored value to the column's .NET type through the
                                // importer.
                                var value = setValue(valueToken, columnPair.Value);
                                command.Parameters.Add(paramKey, DbType.Object).Value = value;

                                if (value != null)
                                {
                                    log.
                                        Append(paramKey).
                                        Append('=').
                                        Append(value.ToString()).
                                        Append(';').
                                        Append(' ');
                                }
                            }

                            command.Transaction = transaction;
                            command.ExecuteNonQuery();
                        }
                    }
                    ConsoleHelper.WriteLine("Commit...");
                    transaction.Commit();
                    ConsoleHelper.WriteLine("Ok!");
                }
                catch (Exception e)
                {
                    // Rollback undoes every row of this table inserted so far. The error is
                    // rethrown as MigrationSqliteCommandErrorException carrying the message, the
                    // SQL and the failing row's parameters.
                    transaction.Rollback();
                    LogsController.Write(typeof(ObnelioSqliteHelper), e);
                    throw new MigrationSqliteCommandErrorException(e.Message + ": " + insertSql + "; " + log.ToString());
                }
                finally
                {
                    ConsoleHelper.WriteLine("================================");
                }
            }
            }
            finally
            {
                // Closes the connection after the commit or rollback, including when the rethrown
                // exception leaves the method.
                connection.Close();
            }
        }

        /// <summary>
        /// Looks up SetValue(object, columnType) on the importer and passes the value together with
        /// the configured default for that type. If the type is missing from
        /// TypesDefaultValuesConfig.Defaults or has no matching overload, the call throws and the
        /// catch returns the value unchanged. Convert.ToString keeps the message working when the
        /// value is null.
        /// </summary>
        private static object setValue(object valueToken, Type type)
        {
            try
            {
                var method = reflectionImporterType.GetMethod("SetValue", new Type[] { typeof(object), type });
                var exportResult = method.Invoke(MigrationReflectionTypesImporter.Instance, new object[] { valueToken, TypesDefaultValuesConfig.Defaults[type] });
                return exportResult;
            }
            catch (Exception e)
            {
                ConsoleHelper.WriteLine("Return as is, couldnt convert: " + Convert.ToString(valueToken) + " => " + e.Message);
                return valueToken;
            }
        }

        private static string GetInsertSql(string[] existsColumns, string tableName)
        {
            var valuesStringBuilder = new StringBuilder();
            var sb = new StringBuilder();
            sb.Append("INSERT INTO ").Append(quoteIdentifier(tableName)).Append(" (");
            int i = 0;
            for (i = 0; i < existsColumns.Length - 1; i++)
            {
                var col = existsColumns[i];
                sb.Append('`').Append(col).Append('`').Append(',').Append(' ');
                valuesStringBuilder.Append('@').Append(col).Append(',').Append(' ');
            }
            var lastCol = existsColumns[i];
            valuesStringBuilder.Append('@').Append(lastCol).Append(')');
            sb.Append('`').Append(lastCol).Append('`').Append(") values (").Append(valuesStringBuilder);
            var insertSql = sb.ToString();
            return insertSql;
        }

        /// <summary>
        /// Appends one SyncRevision row with the given tool version and time; errors are logged and
        /// rethrown.
        /// </summary>
        public static void SetVersion(string version, DateTime now, SQLiteConnection connection)
        {
            var insertSql = GetInsertSql(new string[] { "ToolVersion", "RevisionTime" }, "SyncRevision");
            try
            {
                connection.Open();
                using (var command = new SQLiteCommand(insertSql, connection))
                {
                    command.Parameters.Add("@ToolVersion", DbType.Object).Value = version;
                    command.Parameters.Add("@RevisionTime", DbType.Object).Value = now;
                    command.ExecuteNonQuery();
                }
                connection.Close();
            }
            catch (Exception e)
            {
                LogsController.Write(typeof(ObnelioSqliteHelper), e);
                throw;
            }
        }
    }
}
