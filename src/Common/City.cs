/*
 * Reads and writes rows of the City table and ranks cities by how many projects refer to them.
 * Every method builds its SQL text, binds parameters where it has them and hands the statement to
 * DBHelper. Methods share no state, so they can be called in any order. Lookups return a WAModel
 * City or null, list queries return a DataSet with the caller's filter and sort order, and the
 * ranking returns a single DataTable.
 */
using System;
using System.Data;
using System.Text;
using System.Data.SqlClient;
using QuasaLia.TELLALOR;
using QuasaLia.WAModel.Common;
namespace QuasaLia.TELLALOR.Common
{
	/// <summary>
	/// 数据访问类:City
	/// </summary>
	public class City
	{
		public City()
		{}
		#region BasicMethod



		/// <summary>
		/// 增加一条数据
		/// </summary>
		public void Add(QuasaLia.WAModel.Common.City model)
		{
			// Column list and parameter array are in the same order, and the values below are
			// assigned by index to match it; keep all three in step when adding a column.
			StringBuilder strSql=new StringBuilder();
			strSql.Append("insert into City(");
			strSql.Append("CityCode,CountryCode,CityName)");
			strSql.Append(" values (");
			strSql.Append("@CityCode,@CountryCode,@CityName)");
			// Sizes follow the columns: the two codes are 4-byte ints and CityName holds up to 100
			// Unicode characters.
			SqlParameter[] parameters = {
					new SqlParameter("@CityCode", SqlDbType.Int,4),
					new SqlParameter("@CountryCode", SqlDbType.Int,4),
					new SqlParameter("@CityName", SqlDbType.NVarChar,100)};
			parameters[0].Value = model.CityCode;
			parameters[1].Value = model.CountryCode;
			parameters[2].Value = model.CityName;

			DBHelper.ExecuteSql(strSql.ToString(),parameters);
		}
		/// <summary>
		/// 更新一条数据
		/// </summary>
		public void Update(QuasaLia.WAModel.Common.City model)
		{
			StringBuilder strSql=new StringBuilder();
			// CityCode is both the WHERE key and a SET target with the same parameter, so the
			// matched row keeps its code; this method can change only CountryCode and CityName.
			strSql.Append("update City set ");
			strSql.Append("CityCode=@CityCode,");
			strSql.Append("CountryCode=@CountryCode,");
			strSql.Append("CityName=@CityName");
			strSql.Append(" where CityCode=@CityCode");
			SqlParameter[] parameters = {
					new SqlParameter("@CityCode", SqlDbType.Int,4),
					new SqlParameter("@CountryCode", SqlDbType.Int,4),
					new SqlParameter("@CityName", SqlDbType.NVarChar,100)};
			parameters[0].Value = model.CityCode;
			parameters[1].Value = model.CountryCode;
			parameters[2].Value = model.CityName;

			DBHelper.ExecuteSql(strSql.ToString(),parameters);
		}

		/// <summary>
		/// 删除一条数据
		/// </summary>
		public void Delete(int CityCode)
		{
			
			StringBuilder strSql=new StringBuilder();
			// Removes every row whose CityCode matches; an unknown code deletes nothing and raises
			// no error here.
			strSql.Append("delete from City ");
			strSql.Append(" where CityCode=@CityCode");
			SqlParameter[] parameters = {
					new SqlParameter("@CityCode", SqlDbType.Int,4)			};
			parameters[0].Value = CityCode;

			DBHelper.ExecuteSql(strSql.ToString(),parameters);
		}


		/// <summary>
		/// 得到一个对象实体
		/// </summary>
		public QuasaLia.WAModel.Common.City GetModel(int CityCode)
		{
			
			StringBuilder strSql=new StringBuilder();
			// TOP 1 keeps the result to a single row even if CityCode were duplicated.
			strSql.Append("select  top 1 CityCode,CountryCode,CityName from City ");
			strSql.Append(" where CityCode=@CityCode");
			SqlParameter[] parameters = {
					new SqlParameter("@CityCode", SqlDbType.Int,4)			};
			parameters[0].Value = CityCode;

			QuasaLia.WAModel.Common.City model=new QuasaLia.WAModel.Common.City();
			DataSet ds=DBHelper.Query(strSql.ToString(),parameters);
			// With no matching row the model built above is discarded and null is returned, so
			// callers must check for null.
			if(ds.Tables[0].Rows.Count>0)
			{
				// A NULL column becomes DBNull, whose ToString() is an empty string, so the guard
				// leaves that property at its default.
				if(ds.Tables[0].Rows[0]["CityCode"].ToString()!="")
				{
					model.CityCode=ds.Tables[0].Rows[0]["CityCode"].ToString();
				}
				if(ds.Tables[0].Rows[0]["CountryCode"].ToString()!="")
				{
					model.CountryCode=ds.Tables[0].Rows[0]["CountryCode"].ToString();
				}
				// CityName is copied without a guard, so a NULL name arrives as an empty string.
				model.CityName=ds.Tables[0].Rows[0]["CityName"].ToString();
				return model;
			}
			else
			{
				return null;
			}
		}

		/// <summary>
		/// 获得数据列表
		/// </summary>
		public DataSet GetList(string strWhere)
		{
			StringBuilder strSql=new StringBuilder();
			strSql.Append("select CityCode,CountryCode,CityName ");
			strSql.Append(" FROM City ");
			// strWhere is appended verbatim after " where ", so it must be a complete SQL
			// condition such as "CountryCode=86"; a blank string selects every row, and null
			// throws on Trim().
			if(strWhere.Trim()!="")
			{
				strSql.Append(" where "+strWhere);
			}
			return DBHelper.Query(strSql.ToString());
		}

		/// <summary>
		/// 获得前几行数据
		/// </summary>
		public DataSet GetList(int Top,string strWhere,string filedOrder)
		{
			StringBuilder strSql=new StringBuilder();
			strSql.Append("select ");
			// A Top of 0 or less omits the TOP clause and returns all matching rows; Top=5
			// produces "select  top 5 CityCode,...".
			if(Top>0)
			{
				strSql.Append(" top "+Top.ToString());
			}
			strSql.Append(" CityCode,CountryCode,CityName ");
			strSql.Append(" FROM City ");
			if(strWhere.Trim()!="")
			{
				strSql.Append(" where "+strWhere);
			}
			// The sort clause is always appended, so filedOrder must name at least one column, for
			// example "CityName asc".
			strSql.Append(" order by " + filedOrder);
			return DBHelper.Query(strSql.ToString());
		}

        /// <summary>
        /// 获取有说定数量的项目的城市
        /// </summary>
        /// <param name="top"></param>
        /// <returns></returns>
        public DataTable GetTopProjectCountCityList(int top)
        {
            // The left join keeps cities with no projects, and COUNT(ProjectID) skips the NULLs
            // that produces, so such cities get PCount 0 and sort last; @Top caps how many cities
            // are returned.
            string sql = @"select top (@Top) COUNT(ProjectID) as PCount, City.CityCode, City.CityName 
                            from City 
	                            left join T_Project project
		                            on City.CityCode =  project.CityCode
                            group by City.CityCode, City.CityName  order by PCount desc";
            return DBHelper.Query(sql, new SqlParameter("@Top", top)).Tables[0];
        }
		#endregion  BasicMethod
	}
}
