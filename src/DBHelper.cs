/*
 * Wraps ADO.NET calls to SQL Server. Every method opens its own connection from the shared
 * connectionString, builds its command through PrepareCommand, and disposes both before it
 * returns, except ExecuteReader, whose connection closes when the caller closes the reader.
 * GetMaxID and Exists build on GetSingle, which turns DBNull into null on top of ExecuteScalar.
 * Parameters are cleared from each command after it runs, because a SqlParameter can belong to
 * only one command's collection at a time.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
namespace QuasaLia.TELLALOR
{
    /// <summary>
    /// SQL Server 数据访问帮助类:每次调用打开自己的连接
    /// </summary>
    public static class DBHelper
    {
        /// <summary>
        /// 连接字符串,读自配置 ConnectionString,宿主或测试也可以直接设置
        /// </summary>
        public static string connectionString = ConfigurationManager.AppSettings["ConnectionString"];

        #region 公用方法

        /// <summary>
        /// 得到最大ID加一,空表为1
        /// </summary>
        public static int GetMaxID(string FieldName, string TableName)
        {
            // On an empty table max(...)+1 is NULL, which GetSingle turns into null, so 1 is
            // returned; with ids 1 to 7 the query gives 8.
            object obj = GetSingle("select max(" + FieldName + ")+1 from " + TableName);
            return obj == null ? 1 : Convert.ToInt32(obj);
        }

        /// <summary>
        /// 查询的第一个值大于0时为存在
        /// </summary>
        public static bool Exists(string strSql, params SqlParameter[] cmdParms)
        {
            // Suits count-style queries: a first value of 3 gives true, while 0, no row or NULL
            // gives false; a non-numeric value makes Convert.ToInt32 throw.
            object obj = GetSingle(strSql, cmdParms);
            return obj != null && Convert.ToInt32(obj) > 0;
        }

        #endregion

        #region 执行SQL语句

        /// <summary>
        /// 执行SQL语句,返回影响的记录数
        /// </summary>
        public static int ExecuteSql(string SQLString, params SqlParameter[] cmdParms)
        {
            using (SqlConnection connection = new SqlConnection(connectionString))
            using (SqlCommand cmd = new SqlCommand())
            {
                PrepareCommand(cmd, connection, null, CommandType.Text, SQLString, cmdParms);
                int rows = cmd.ExecuteNonQuery();
                // Detaches the parameters so the caller can pass the same SqlParameter objects to
                // another call.
                cmd.Parameters.Clear();
                return rows;
            }
        }

        /// <summary>
        /// 在一个事务中执行多条SQL语句,任一条失败则回滚并抛出
        /// </summary>
        public static void ExecuteSqlTransaction(IList<KeyValuePair<string, SqlParameter[]>> SQLStringList)
        {
            using (SqlConnection connection = new SqlConnection(connectionString))
            {
                // The connection must be open before BeginTransaction; PrepareCommand then finds
                // it open and leaves it as is.
                connection.Open();
                using (SqlTransaction trans = connection.BeginTransaction())
                using (SqlCommand cmd = new SqlCommand())
                {
                    try
                    {
                        foreach (KeyValuePair<string, SqlParameter[]> item in SQLStringList)
                        {
                            // One command serves every statement, and its parameters are cleared
                            // after each one so the next statement gets only its own.
                            PrepareCommand(cmd, connection, trans, CommandType.Text, item.Key, item.Value);
                            cmd.ExecuteNonQuery();
                            cmd.Parameters.Clear();
                        }
                        // Commit is reached only after every statement has succeeded.
                        trans.Commit();
                    }
                    catch
                    {
                        // The failing statement's parameters are still attached, so they are
                        // cleared here as well before the rollback undoes the statements already
                        // run.
                        cmd.Parameters.Clear();
                        trans.Rollback();
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// 执行查询,返回第一行第一列;没有行或为DBNull时返回null
        /// </summary>
        public static object GetSingle(string SQLString, params SqlParameter[] cmdParms)
        {
            // No row gives null from ExecuteScalar, and a NULL value gives DBNull, which is mapped
            // to null, so callers need only test for null.
            return GetSingle(SQLString, CommandType.Text, cmdParms);
        }

        /// <summary>
        /// 执行查询或存储过程,返回第一行第一列;没有行或为DBNull时返回null
        /// </summary>
        public static object GetSingle(string SQLString, CommandType cmdType, SqlParameter[] cmdParms)
        {
            object obj = ExecuteScalar(SQLString, cmdType, cmdParms);
            return obj == DBNull.Value ? null : obj;
        }

        /// <summary>
        /// 执行查询,返回第一行第一列
        /// </summary>
        public static object ExecuteScalar(string SQLString, params SqlParameter[] cmdParms)
        {
            return ExecuteScalar(SQLString, CommandType.Text, cmdParms);
        }

        /// <summary>
        /// This overload also takes a CommandType, so GetSingle can call stored procedures through
        /// it.
        /// </summary>
        private static object ExecuteScalar(string SQLString, CommandType cmdType, SqlParameter[] cmdParms)
        {
            using (SqlConnection connection = new SqlConnection(connectionString))
            using (SqlCommand cmd = new SqlCommand())
            {
                PrepareCommand(cmd, connection, null, cmdType, SQLString, cmdParms);
                object obj = cmd.ExecuteScalar();
                cmd.Parameters.Clear();
                return obj;
            }
        }

        /// <summary>
        /// 执行查询,返回SqlDataReader;关闭Reader时关闭连接
        /// </summary>
        public static SqlDataReader ExecuteReader(string SQLString, params SqlParameter[] cmdParms)
        {
            // The connection and command are not in using blocks because the reader outlives this
            // method; the caller must close the reader, or the connection stays open.
            SqlConnection connection = new SqlConnection(connectionString);
            SqlCommand cmd = new SqlCommand();
            try
            {
                PrepareCommand(cmd, connection, null, CommandType.Text, SQLString, cmdParms);
                // CloseConnection ties the connection's life to the reader's.
                SqlDataReader myReader = cmd.ExecuteReader(CommandBehavior.CloseConnection);
                cmd.Parameters.Clear();
                return myReader;
            }
            catch
            {
                // The connection is closed here only on failure, because no reader exists then to
                // close it.
                connection.Close();
                throw;
            }
        }

        /// <summary>
        /// 执行查询,返回DataSet
        /// </summary>
        public static DataSet Query(string SQLString, params SqlParameter[] cmdParms)
        {
            using (SqlConnection connection = new SqlConnection(connectionString))
            using (SqlCommand cmd = new SqlCommand())
            {
                PrepareCommand(cmd, connection, null, CommandType.Text, SQLString, cmdParms);
                using (SqlDataAdapter da = new SqlDataAdapter(cmd))
                {
                    DataSet ds = new DataSet();
                    // The result table is named "ds", so callers can read it as ds.Tables["ds"] or
                    // ds.Tables[0].
                    da.Fill(ds, "ds");
                    cmd.Parameters.Clear();
                    return ds;
                }
            }
        }

        private static void PrepareCommand(SqlCommand cmd, SqlConnection conn, SqlTransaction trans, CommandType cmdType, string cmdText, SqlParameter[] cmdParms)
        {
            // Opening only a closed connection lets the transaction path pass in a connection that
            // is already open.
            if (conn.State != ConnectionState.Open)
            {
                conn.Open();
            }
            cmd.Connection = conn;
            cmd.CommandText = cmdText;
            cmd.CommandType = cmdType;
            // Null outside a transaction; inside one, every command must carry the transaction, or
            // SqlClient refuses to run it on that connection.
            cmd.Transaction = trans;
            // A call with no parameters passes an empty array, and a null array is also allowed.
            if (cmdParms != null)
            {
                foreach (SqlParameter parameter in cmdParms)
                {
                    cmd.Parameters.Add(parameter);
                }
            }
        }

        #endregion
    }
}
