/*
 * Runs SQL Server commands for the data layer from one configured connection string. Query helpers
 * open their own SqlConnection on each call and turn rows into Hashtables keyed by column name,
 * with DBNull turned into null. GetPages wraps a caller's SELECT in a ROW_NUMBER() window and can
 * append a count query, which it reads back from a second result set. Execute binds parameters by
 * scanning the SQL for @name tokens, and it records SqlException messages in a static last-error
 * field instead of throwing. A separate static connection is opened and closed only through
 * OpenConn and CloseConn.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Collections;
using System.Text.RegularExpressions;

namespace Northwind.DAL.Common
{
    /// <summary>
    /// SqlServer 数据库帮助类
    /// </summary>
    public class DBUtil
    {
        /// <summary>
        /// Shared by all callers because it is static. Only Execute writes it, and the message
        /// stays until another SqlException replaces it.
        /// </summary>
        private static string strLastError;

        #region [变量，SqlCommand管理,SqlDataAdapter管理]
        /// <summary>
        /// 连接字符串
        /// </summary>
        public static string connectionString = ConfigurationManager.ConnectionStrings["ConnectionString"].ConnectionString; 

        /// <summary>
        /// SqlConnection引用
        /// </summary>
        private static SqlConnection conn = null;
        #endregion

        #region [Methods : Private]
        /// <summary>
        /// 取得数据库连接的Connection
        /// </summary>
        private static void getConn()
        {
            // Created lazily, so repeated OpenConn calls reuse the existing connection instead of
            // replacing it.
            if (conn == null)
                conn = new SqlConnection(connectionString);
        }
        #endregion

        #region [Methods : Public]

        /// <summary>
        /// Open数据库连接
        /// </summary>
        public static void OpenConn()
        {
            getConn();
            // The state check keeps a second call from calling Open on a connection that is
            // already open, which SqlConnection rejects.
            if (conn.State != ConnectionState.Open)
                conn.Open();
        }
        /// <summary>
        /// Close数据库连接
        /// </summary>
        public static void CloseConn()
        {
            if (conn != null)
            {
                conn.Close();
                conn.Dispose();
                // Resetting to null lets the next OpenConn build a fresh connection, because a
                // disposed SqlConnection cannot be reopened.
                conn = null;
            }
        }
        /// <summary>
        /// 返回DAL层最后的错误信息
        /// </summary>
        /// <returns></returns>
        public static string GetLastError()
        {
            return strLastError;
        }
        #endregion

        #region 取得分页数据，返回数据集合

        /// <summary>
        /// 取得分页数据，返回数据集合
        /// </summary>
        /// <param name="PageIndex">页数</param>
        /// <param name="PageSize">记录数</param>
        /// <param name="SelectSQL">查询语句</param>
        /// <param name="CountSQL">计数语句</param>
        /// <param name="total">总数</param>
        /// <returns></returns>
        public static IList<Hashtable> GetPages(int PageSize, int PageIndex, string SelectSQL, string CountSQL, string strOrder, out int total, string UnQueryAffixColumns = "")
        {
            // total stays 0 unless the count query returns a row, for example when CountSQL is
            // empty.
            total = 0;

            //拼写分页查询数据语句
            string stringPageSelect = "SELECT TOP {0} * {7} FROM (SELECT ROW_NUMBER() OVER ({1}) AS __RowNumber,* FROM ({2}) AS TB ) AS T WHERE T.__RowNumber > {3} AND T.__RowNumber <= {4} {5};{6}";
            // PageIndex arrives zero-based and becomes one-based here. A negative input still ends
            // up as 1 through the check below.
            PageIndex++;
            if (PageSize <= 0)
                PageSize = 10;
            if (PageIndex <= 0)
                PageIndex = 1;

            // Row numbers start at 1, so page n covers row numbers above PageSize*(n-1) up to
            // PageSize*n. For PageSize 20 and a caller PageIndex of 2 (3 after the increment), the
            // window is 40 < __RowNumber <= 60.
            int intLastSize = PageSize * (PageIndex - 1);
            // In the template, strOrder fills both OVER(...) and the trailing order, so it must be
            // a complete ORDER BY clause. UnQueryAffixColumns goes right after the outer *, so a
            // non-empty value needs a leading comma. CountSQL follows a semicolon and runs as a
            // second statement.
            int intEndSize = intLastSize + PageSize;

            //生成完整的分页查询语句
            string stringSql = string.Format(stringPageSelect, PageSize, strOrder, SelectSQL, intLastSize, intEndSize, strOrder, CountSQL, UnQueryAffixColumns);
            //定义一个集合变量来存储数据，准备返回出去
            IList<Hashtable> ListRows = new List<Hashtable>();
            //用datareader来读取数据库
            SqlDataReader myReader = GetDataReader(stringSql);
            if (myReader != null)
            {
                try
                {
                    // Each row becomes a Hashtable keyed by column name. Because the outer SELECT
                    // uses *, every row also carries the __RowNumber column.
                    while (myReader.Read()) // 读取每行
                    {
                        Hashtable row = new Hashtable();
                        for (int i = 0; i < myReader.FieldCount; i++)	// 读取单元格
                        {
                            object obj = myReader.GetValue(i);
                            // DBNull is mapped to null so callers can test values with plain null
                            // checks.
                            if (obj.GetType() == typeof(System.DBNull))
                                obj = null;
                            // If two columns share a name, the later one overwrites the earlier
                            // one under the same key.
                            row[myReader.GetName(i)] = obj;											// 键值1 = 值                            
                        }
                        ListRows.Add(row);
                    }
                    // When a count query is given, it produces the second result set. The cast to
                    // int requires the COUNT result to be of type int, not bigint.
                    if (myReader.NextResult())// 转到Count结果集。如果启用RecordsAffected 参数。
                    {
                        if (myReader.Read())
                            total = (int)myReader[0];
                    }
                }
                finally
                {
                    // Closing the reader also closes its connection, because GetDataReader opened
                    // it with CommandBehavior.CloseConnection. Doing this in finally releases the
                    // connection even when reading throws.
                    myReader.Close();
                    myReader.Dispose();
                }
            }

            return ListRows;
        }

        /// <summary>
        /// 取得分页数据，返回数据集合
        /// </summary>
        /// <param name="PageIndex">页数</param>
        /// <param name="PageSize">记录数</param>
        /// <param name="SelectSQL">查询语句</param>
        /// <param name="strOrder">排序语句</param>
        /// <returns></returns>
        public static IList<Hashtable> GetPages(int PageSize, int PageIndex, string SelectSQL, string strOrder, string UnQueryAffixColumns = "")
        {
            int total = 0;
            // With an empty CountSQL the batch has a single result set, so no count runs and the
            // discarded total stays 0.
            return GetPages(PageSize, PageIndex, SelectSQL, "", strOrder, out total, UnQueryAffixColumns);
        }
        #endregion

        /// <summary>
        /// 按条件查询
        /// </summary>
        /// <param name="sql">sql 条件和参数key需有@前缀</param>
        /// <returns></returns>
        public static IList<Hashtable> Select(string sql)
        {
            DataTable table = GetDataTable(sql, null, false);
            return DataTableToList(table);
        }
        /// <summary>
        /// 按条件查询
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        public static IList<Hashtable> Select(string sql, Hashtable args)
        {
            DataTable table = GetDataTable(sql, args, false);
            return DataTableToList(table);
        }
        /// <summary>
        /// 按条件查询分页，返回总数
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="total"></param>
        /// <returns></returns>
        public static ArrayList Select(string sql, int pageSize, int pageIndex, out int total)
        {
            // This paging overload reads every matching row and slices the list in memory, so
            // total is the full row count. pageIndex is zero-based.
            IList<Hashtable> records = Select(sql);
            total = records.Count;

            ArrayList retVal = new ArrayList();
            // Example: pageSize 10 and pageIndex 2 over 25 rows give begin 20 and end clamped from
            // 30 to 25, so rows 21 to 25 are returned. If begin is past total, the list is empty.
            int begin = pageIndex * pageSize;
            int end = begin + pageSize;
            if (end > total) end = total;
            for (int index = begin; index < end; index++)
            {
                Hashtable hashtable = records[index];
                if (hashtable == null)
                {
                    continue;
                }
                retVal.Add(hashtable);
            }
            return retVal;
        }
        /// <summary>
        /// 查询操作
        /// </summary>
        /// <param name="sql">sql 语句</param>
        /// <returns></returns>
        public static DataTable GetDataTable(string sql)
        {
            return GetDataTable(sql, null, false);
        }
        /// <summary>
        /// 查询操作
        /// </summary>
        /// <param name="sql">sql 条件和参数key需有@前缀</param>
        /// <param name="args">条件参数</param>
        /// <returns></returns>
        public static DataTable GetDataTable(string sql, Hashtable args)
        {
            return GetDataTable(sql, args, false);
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="args"></param>
        /// <param name="IsStore"></param>
        /// <returns></returns>
        public static DataTable GetDataTable(string sql, Hashtable args,bool IsStore)
        {
            // Each call uses its own connection, which hides the static conn field. The using
            // block closes the connection even if Fill throws.
            using (SqlConnection conn = new SqlConnection(connectionString))
            {
                conn.Open();
                DataTable table = new DataTable();

                SqlCommand cmd = new SqlCommand(sql, conn);
                // When IsStore is true, sql is the procedure name and args become its parameters.
                if (IsStore)
                    cmd.CommandType = CommandType.StoredProcedure;

                if (args != null)
                    SetArgs(args, cmd);

                SqlDataAdapter adapter = new SqlDataAdapter(cmd);
                // Fill builds the columns from the result schema, so the table needs no predefined
                // columns.
                adapter.Fill(table);
                adapter.Dispose();
                cmd.Dispose();

                conn.Close();

                return table;
            }
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="sql"></param>
        /// <returns></returns>
        public static SqlDataReader GetDataReader(string sql)
        {
            return GetDataReader(sql, null);
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        public static SqlDataReader GetDataReader(string sql, Hashtable args)
        {
            // This connection is not disposed here; it lives as long as the returned reader does.
            SqlConnection conn = new SqlConnection(connectionString);
            SqlCommand cmd = new SqlCommand(sql, conn);
            try
            {
                conn.Open();
                if (args != null)
                    SetArgs(args, cmd);

                // CommandBehavior.CloseConnection ties the connection to the reader, so the caller
                // must close the reader to release the connection.
                return cmd.ExecuteReader(CommandBehavior.CloseConnection);
            }
            catch
            {
                // Closing here releases the connection when Open or ExecuteReader throws. The
                // exception still reaches the caller.
                conn.Close();
                throw;
            }
        }
        /// <summary>
        /// 操作语句
        /// </summary>
        /// <param name="sql">sql 条件和参数key需有@前缀</param>
        /// <returns></returns>
        public static int Execute(string sql)
        {
            return Execute(sql, null);
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        public static int Execute(string sql, Hashtable args)
        {
            using (SqlConnection conn = new SqlConnection(connectionString))
            {
                using SqlCommand cmd = new SqlCommand(sql,conn);
                try
                {
                    conn.Open();
                    // Unlike the query methods, Execute binds parameters by the @name tokens found
                    // in sql, so args may be keyed with or without the @ prefix.
                    if (args != null)
                        SetArgs(sql,args, cmd);
                    // Returns the number of affected rows that SQL Server reports.
                    int retVal = cmd.ExecuteNonQuery();
                    cmd.Dispose();
                    conn.Close();
                    return retVal;
                }
                catch (SqlException sqlException)
                {
                    // Only SqlException is caught. Its message is stored for GetLastError and 0 is
                    // returned, which is the same value as a statement that changed no rows. Other
                    // exceptions propagate.
                    strLastError = sqlException.Message;
                    return 0;
                }
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="args"></param>
        /// <param name="cmd"></param>
        private static void SetArgs(Hashtable args, IDbCommand cmd)
        {
            // Each Hashtable key is used verbatim as the parameter name. Null values are sent as
            // DBNull.Value, because ADO.NET treats a parameter whose Value is null as not
            // supplied.
            IDictionaryEnumerator enumerator = args.GetEnumerator();
            while (enumerator.MoveNext())
            {
                string key = enumerator.Key.ToString();
                object val = enumerator.Value;
                if (val == null)
                {
                    val = DBNull.Value;
                }

                cmd.Parameters.Add(new SqlParameter(key, val));
            }
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="args"></param>
        /// <param name="cmd"></param>
        private static void SetArgs(string sql, Hashtable args, IDbCommand cmd)
        {
            // Each @word token in sql becomes a parameter. Example: for "UPDATE T SET A=@a WHERE
            // Id=@id" with args {"a":1,"@id":5}, @a falls back to key "a" and @id matches
            // directly.
            MatchCollection matches = Regex.Matches(sql, "@\\w+");
            foreach (Match match in matches)
            {
                string group = match.Value;
                // A Hashtable returns null for a missing key. A key absent in both forms, or a
                // null value, therefore ends up as DBNull.Value. Args keys that never appear in
                // sql are ignored.
                object val = args[group];
                if (val == null)
                {
                    val = args[group.Substring(1)];
                }
                if (val == null)
                    val = DBNull.Value;

                cmd.Parameters.Add(new SqlParameter(group, val));
            }
            cmd.CommandText = sql;
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        private static IList<Hashtable> DataTableToList(DataTable data)
        {
            // Uses the same row conversion as GetPages: column names become keys and DBNull
            // becomes null, with one Hashtable per row in table order.
            IList<Hashtable> retVal = new List<Hashtable>();
            for (int i = 0; i < data.Rows.Count; i++)
            {
                DataRow row = data.Rows[i];
                Hashtable hashtable = new Hashtable();
                for (int j = 0; j < data.Columns.Count; j++)
            {
                var val = row[j];
                 if (val.GetType() == typeof(System.DBNull))
                        { 
                            val = null;
                        }
                    hashtable[data.Columns[j].ColumnName] = val;
               }

                retVal.Add(hashtable);
            }
            return retVal;
        }
    }

}
