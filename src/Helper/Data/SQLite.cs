/*
 * Static helpers around a SQLite file shipped in the app's assets. The asset is copied to a
 * temporary file in the personal folder and compared byte for byte with any existing working copy.
 * It is then copied over the working copy when the two differ or no working copy exists.
 * DatabasePath performs that sync and returns the working path, and both query methods call it
 * before opening a connection, so every query first re-extracts and compares the asset. Queries
 * are built by string concatenation and filled into a DataSet through a SqliteDataAdapter.
 */
using Android.App;
using Mono.Data.Sqlite;
using System;
using System.Data;
using System.IO;
using System.Threading.Tasks;

namespace IxviVel.Helper.Data
{
    /// <summary>
    /// SQLite Helper class
    /// </summary>
    public static class SQLite
    {
        /// <summary>
        /// Chooses the ORDER BY direction in SelectAll and only has an effect when a sort column is
        /// given.
        /// </summary>
        public enum OrderBySort
        {
            ASC,
            DESC
        }
        /// <summary>
        /// Compare two streams
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static bool CompareStreams(Stream a, Stream b)
        {
            // Two nulls count as equal and a single null throws. Streams of different length are
            // unequal without reading. Otherwise bytes are read in step from each stream's current
            // position, so both should start at position 0.
            if (a == null && b == null)
                return true;

            if (a == null || b == null)
                throw new System.ArgumentNullException(a == null ? "a" : "b");

            if (a.Length < b.Length)
                return false;

            if (a.Length > b.Length)
                return false;

            for (int i = 0; i < a.Length; ++i)
            {
                int aa = a.ReadByte();
                int bb = b.ReadByte();

                if (aa.CompareTo(bb) != 0)
                    return false;
            }

            return true;
        }
        /// <summary>
        /// Copy database using file path
        /// </summary>
        /// <param name="SourceFilePath"></param>
        /// <param name="ToFilePath"></param>
        public static void CopyDatabase(string SourceFilePath, string ToFilePath)
        {
            CopyDatabase(new FileStream(SourceFilePath, FileMode.Open), ToFilePath);
        }
        /// <summary>
        /// Copy database using a stream
        /// </summary>
        /// <param name="SourceStream"></param>
        /// <param name="ToFilePath"></param>
        public static void CopyDatabase(Stream SourceStream, string ToFilePath)
        {
            // Disposing the reader also closes the source stream. FileMode.Create creates or
            // truncates the target, so an existing file is fully overwritten. Data moves in
            // 2048-byte chunks until Read returns 0.
            using (BinaryReader reader = new BinaryReader(SourceStream))
            {
                using (BinaryWriter writer = new BinaryWriter(new FileStream(ToFilePath, FileMode.Create)))
                {
                    byte[] buffer = new byte[2048];
                    int length = 0;
                    while ((length = reader.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        writer.Write(buffer, 0, length);
                    }
                }
            }
            SourceStream.Close();
            Android.Media.MediaScannerConnection.ScanFile(Application.Context, new[] { ToFilePath }, null, null);
        }
        /// <summary>
        /// get database from assets folder & extract it to documents folder, return it's absolute path
        /// </summary>
        /// <param name="DatabaseFileName"></param>
        /// <returns></returns>
        public static string DatabasePath(string DatabaseFileName)
        {
            Stream dbBlankStream;

            // The working copy and the temporary copy both live in the personal folder. For
            // "app.db" they are app.db and tmp_app.db.
            string docPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
            string dbFile = DatabaseFileName;
            string tmpDbFile = "tmp_" + DatabaseFileName;
            var dbPath = System.IO.Path.Combine(docPath, dbFile);
            var tmpPath = System.IO.Path.Combine(docPath, tmpDbFile);

            bool isNewer = false;

            // The asset is always extracted to the temporary file first, on a pool thread, and
            // Wait blocks the caller until that finishes.
            Task.Factory.StartNew(() =>
            {
                dbBlankStream = Application.Context.Assets.Open(DatabaseFileName);
                CopyDatabase(dbBlankStream, tmpPath);
            }).Wait();

            //== Make a comparison ==//
            if (!System.IO.File.Exists(dbPath))
            {
                isNewer = true;
            }
            else
            {
                using (FileStream fsExist = new FileStream(dbPath, FileMode.Open, FileAccess.Read))
                {
                    using (FileStream fsNew = new FileStream(tmpPath, FileMode.Open, FileAccess.Read))
                    {
                        if (!CompareStreams(fsNew, fsExist))
                            isNewer = true;
                    }
                    // The temporary file is removed only when a working copy already existed. On
                    // the first run it stays in place.
                    System.IO.File.Delete(tmpPath);
                }
            }

            //== Copy database to document folder ==//
            if (isNewer)
                Task.Factory.StartNew(() =>
                {
                    // The asset is opened again because CopyDatabase closed the earlier stream.
                    // This overwrites the working copy, discarding any changes written to it since
                    // the last sync.
                    dbBlankStream = Application.Context.Assets.Open(DatabaseFileName);
                    CopyDatabase(dbBlankStream, dbPath);
                }).Wait();
            return dbPath;

        }
        /// <summary>
        /// SQLite Select *
        /// </summary>
        /// <param name="DatabaseFileName"></param>
        /// <param name="TableName"></param>
        /// <param name="FilterQuery"></param>
        /// <param name="OrderByColumn"></param>
        /// <param name="Sort"></param>
        /// <returns></returns>
        public static DataTable SelectAll(string DatabaseFileName, string TableName, string FilterQuery = "", string OrderByColumn = "", OrderBySort Sort = OrderBySort.ASC)
        {
            using SqliteConnection sqliteConnection = new SqliteConnection("Data Source=" + DatabasePath(DatabaseFileName));
            sqliteConnection.Open();
            // Clauses are appended in the order WHERE, then ORDER BY. For example, TableName
            // "Items", FilterQuery "Qty > 0", OrderByColumn "Name" and DESC give SELECT * FROM
            // Items WHERE Qty > 0 ORDER BY Name DESC. Blank filter or column strings are skipped.
            string queryString = "SELECT * FROM " + TableName;
            if (!string.IsNullOrWhiteSpace(FilterQuery))
                queryString += " WHERE " + FilterQuery;
            if (!string.IsNullOrWhiteSpace(OrderByColumn))
            {
                if (Sort == OrderBySort.ASC)
                {
                    queryString += " ORDER BY " + OrderByColumn + " ASC";
                }
                else
                {
                    queryString += " ORDER BY " + OrderByColumn + " DESC";
                }
            }


            using (var adapter = new SqliteDataAdapter(queryString, sqliteConnection))
            {
                using (var dataSet = new DataSet())
                {
                    // Fill names the result table after TableName. Tables[0] is that table, and
                    // null is returned only if the adapter produced no table.
                    adapter.Fill(dataSet, TableName);
                    if (dataSet.Tables.Count > 0)
                    {
                       return dataSet.Tables[0];
                        
                    }
                    else
                        return null;
                }
            }
        }
        /// <summary>
        /// SQLite Select * where Id equals "param"
        /// </summary>
        /// <param name="DatabaseFileName"></param>
        /// <param name="Id"></param>
        /// <param name="TableName"></param>
        /// <param name="FilterQuery"></param>
        /// <returns></returns>
        public static DataRow SelectById(string DatabaseFileName, int Id ,string TableName, string FilterQuery = "")
        {
            using SqliteConnection sqliteConnection = new SqliteConnection("Data Source=" + DatabasePath(DatabaseFileName));
            sqliteConnection.Open();
            // FilterQuery is appended raw after the Id test, so it must begin with its own
            // connector. For example, Id 5 with "AND Active = 1" gives ... WHERE Id = 5 AND Active
            // = 1.
            using (var adapter = new SqliteDataAdapter("SELECT * FROM " + TableName + " WHERE Id = "+Id+" "+FilterQuery, sqliteConnection))
            {
                using (var dataSet = new DataSet())
                {
                    adapter.Fill(dataSet, TableName);
                    if (dataSet.Tables.Count > 0)
                    {
                        // Only the first matching row is returned. No table and no rows both give
                        // null.
                        if (dataSet.Tables[0].Rows.Count > 0)
                        {
                            return dataSet.Tables[0].Rows[0];
                        }
                        else
                            return null;
                        
                    }
                    else
                        return null;
                }
            }
        }
    }
}
