/*
 * Looks up the T_Dict rows whose ParentCode equals the given code and returns every column of them
 * as the first table of the query result.
 */
using System.Data;
using System.Data.SqlClient;
using QuasaLia.TELLALOR;
using QuasaLia.WAModel.Common;
namespace QuasaLia.TELLALOR.Common
{
	/// <summary>
	/// 数据访问类:T_Dict
	/// </summary>
	public class Dict
	{
	    public DataTable GetDictByParentCode(string parentCode)
	    {
	        string strSql = "select * from T_Dict where ParentCode=@ParentCode";
            SqlParameter[] parameters ={
                new SqlParameter("@ParentCode",parentCode)
            };
            return DBHelper.Query(strSql, parameters).Tables[0];
	    }
	}
}
