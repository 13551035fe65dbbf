/*
 * Maps rows of T_UserWebURL, a user's named links, to the UserWebURL model through DBHelper. Add
 * inserts UserID, Name and URL and leaves UrlId to the table. Update, Delete and GetModel locate a
 * row by UrlId. The GetList methods return the rows that match a caller-written condition.
 */
using System;
using System.Data;
using System.Text;
using System.Data.SqlClient;
using QuasaLia.TELLALOR;
using QuasaLia.WAModel.Users;
namespace QuasaLia.TELLALOR.Users
{
	/// <summary>
	/// 数据访问类:T_UserWebURL
	/// </summary>
	public class UserWebURL
	{
		public UserWebURL()
		{}
		#region  BasicMethod

		/// <summary>
		/// 增加一条数据
		/// </summary>
		public void Add(QuasaLia.WAModel.Users.UserWebURL model)
		{
			StringBuilder strSql=new StringBuilder();
			strSql.Append("insert into T_UserWebURL(");
			strSql.Append("UserID,Name,URL)");
			strSql.Append(" values (");
			strSql.Append("@UserID,@Name,@URL)");
			SqlParameter[] parameters = {
					new SqlParameter("@UserID", SqlDbType.Int,4),
					new SqlParameter("@Name", SqlDbType.NVarChar,200),
					new SqlParameter("@URL", SqlDbType.NVarChar,500)};
			parameters[0].Value = model.UserID;
			parameters[1].Value = model.Name;
			parameters[2].Value = model.URL;

			DBHelper.ExecuteSql(strSql.ToString(),parameters);
		}
		/// <summary>
		/// 更新一条数据
		/// </summary>
		public void Update(QuasaLia.WAModel.Users.UserWebURL model)
		{
			StringBuilder strSql=new StringBuilder();
			strSql.Append("update T_UserWebURL set ");
			strSql.Append("UserID=@UserID,");
			strSql.Append("Name=@Name,");
			strSql.Append("URL=@URL");
			// UserID is in the set list too, so Update can move a link to another user; only UrlId
			// selects the row.
			strSql.Append(" where UrlId=@UrlId");
			SqlParameter[] parameters = {
					new SqlParameter("@UserID", SqlDbType.Int,4),
					new SqlParameter("@Name", SqlDbType.NVarChar,200),
					new SqlParameter("@URL", SqlDbType.NVarChar,500),
                    new SqlParameter("@UrlId", SqlDbType.Int,4)};
			parameters[0].Value = model.UserID;
			parameters[1].Value = model.Name;
			parameters[2].Value = model.URL;
            parameters[3].Value = model.UrlId;

			DBHelper.ExecuteSql(strSql.ToString(),parameters);
		}

		/// <summary>
		/// 删除一条数据
		/// </summary>
		public void Delete(int urlId)
		{
			
			StringBuilder strSql=new StringBuilder();
            strSql.Append("delete from T_UserWebURL ");
			strSql.Append(" where UrlId=@UrlId");
			SqlParameter[] parameters = {
					new SqlParameter("@UrlId", SqlDbType.Int,4)			};
			parameters[0].Value = urlId;

			DBHelper.ExecuteSql(strSql.ToString(),parameters);
		}
		
		public QuasaLia.WAModel.Users.UserWebURL GetModel(int urlId)
		{
			
			StringBuilder strSql=new StringBuilder();
			// UrlId is not selected. GetModel copies the requested urlId into the model instead,
			// and this equals the stored key because the where clause matched it.
			strSql.Append("select  top 1 UserID,Name,URL from T_UserWebURL ");
			strSql.Append(" where UrlId=@UrlId");
			SqlParameter[] parameters = {
					new SqlParameter("@UrlId", SqlDbType.Int,4)			};
			parameters[0].Value = urlId;

			QuasaLia.WAModel.Users.UserWebURL model=new QuasaLia.WAModel.Users.UserWebURL();
			DataSet ds=DBHelper.Query(strSql.ToString(),parameters);
			if(ds.Tables[0].Rows.Count>0)
			{
				// A null UserID reads back as an empty string and leaves the model's default 0
				// instead of failing in int.Parse.
				if(ds.Tables[0].Rows[0]["UserID"].ToString()!="")
				{
					model.UserID=int.Parse(ds.Tables[0].Rows[0]["UserID"].ToString());
				}
				model.Name=ds.Tables[0].Rows[0]["Name"].ToString();
				model.URL=ds.Tables[0].Rows[0]["URL"].ToString();
				model.UrlId=urlId;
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
			strSql.Append("select UrlId,UserID,Name,URL ");
			strSql.Append(" FROM T_UserWebURL ");
			// An empty or whitespace strWhere lists every link, and null throws on Trim.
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
			// A Top of zero or less omits the top clause. Example: Top=10, strWhere='UserID=3' and
			// filedOrder='Name' give select top 10 UserID,Name,URL FROM T_UserWebURL where
			// UserID=3 order by Name.
			if(Top>0)
			{
				strSql.Append(" top "+Top.ToString());
			}
			strSql.Append(" UserID,Name,URL ");
			strSql.Append(" FROM T_UserWebURL ");
			if(strWhere.Trim()!="")
			{
				strSql.Append(" where "+strWhere);
			}
			strSql.Append(" order by " + filedOrder);
			return DBHelper.Query(strSql.ToString());
		}

		#endregion  BasicMethod
	}
}
