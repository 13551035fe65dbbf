/*
 * Maps rows of T_ProjectFAQ to the ProjectFAQ model through DBHelper. Each row is keyed by the
 * pair of ProjectID and Sequnce. Add inserts a row, Update rewrites one, and Delete and GetModel
 * locate one by the pair. The two GetList methods return query results for caller-supplied
 * conditions. LastUpdate is read back by GetModel and the lists but never written here.
 */
using System;
using System.Data;
using System.Text;
using System.Data.SqlClient;
using QuasaLia.TELLALOR;
using QuasaLia.WAModel.Projects;
namespace QuasaLia.TELLALOR.Projects
{
	/// <summary>
	/// 数据访问类:T_ProjectFAQ
	/// </summary>
	public class ProjectFAQ
	{
        /// <summary>
        /// Both seq and projectId must match, so the same sequence number under another project is
        /// left untouched.
        /// </summary>
        public void Delete(int seq, int projectId)
        {

            StringBuilder strSql = new StringBuilder();
            strSql.Append("delete from T_ProjectFAQ ");
            strSql.Append(" where Sequnce=@Sequnce and ProjectID=@ProjectID");
            SqlParameter[] parameters = {
					new SqlParameter("@Sequnce", seq), new SqlParameter("@ProjectID", projectId)			};

            DBHelper.ExecuteSql(strSql.ToString(), parameters);
        }

		public ProjectFAQ()
		{}
		#region  BasicMethod

		/// <summary>
		/// 增加一条数据
		/// </summary>
		public void Add(QuasaLia.WAModel.Projects.ProjectFAQ model)
		{
			StringBuilder strSql=new StringBuilder();
			strSql.Append("insert into T_ProjectFAQ(");
			// LastUpdate is not in the column list, so its value on insert is whatever the table
			// supplies.
			strSql.Append("ProjectID,Sequnce,QuestionTitle,Answer)");
			strSql.Append(" values (");
			strSql.Append("@ProjectID,@Sequnce,@QuestionTitle,@Answer)");
			SqlParameter[] parameters = {
					new SqlParameter("@ProjectID", SqlDbType.Int,4),
					new SqlParameter("@Sequnce", SqlDbType.Int,4),
					new SqlParameter("@QuestionTitle", SqlDbType.NVarChar,500),
					new SqlParameter("@Answer", SqlDbType.NVarChar)};
			parameters[0].Value = model.ProjectID;
			parameters[1].Value = model.Sequnce;
			parameters[2].Value = model.QuestionTitle;
			parameters[3].Value = model.Answer;

			DBHelper.ExecuteSql(strSql.ToString(),parameters);
		}
		/// <summary>
		/// 更新一条数据
		/// </summary>
		public void Update(QuasaLia.WAModel.Projects.ProjectFAQ model)
		{
			StringBuilder strSql=new StringBuilder();
			strSql.Append("update T_ProjectFAQ set ");
			strSql.Append("ProjectID=@ProjectID,");
			strSql.Append("Sequnce=@Sequnce,");
			strSql.Append("QuestionTitle=@QuestionTitle,");
			strSql.Append("Answer=@Answer");
			// The same @ProjectID and @Sequnce values feed both the set list and the where clause,
			// so Update can change only QuestionTitle and Answer. Moving a row to another key
			// needs Delete followed by Add.
			strSql.Append(" where Sequnce=@Sequnce and ProjectID=@ProjectID");
			SqlParameter[] parameters = {
					new SqlParameter("@ProjectID", SqlDbType.Int,4),
					new SqlParameter("@Sequnce", SqlDbType.Int,4),
					new SqlParameter("@QuestionTitle", SqlDbType.NVarChar,500),
					new SqlParameter("@Answer", SqlDbType.NVarChar)};
			parameters[0].Value = model.ProjectID;
			parameters[1].Value = model.Sequnce;
			parameters[2].Value = model.QuestionTitle;
			parameters[3].Value = model.Answer;

			DBHelper.ExecuteSql(strSql.ToString(),parameters);
		}

		public QuasaLia.WAModel.Projects.ProjectFAQ GetModel(int seq, int projectId)
		{
			
			StringBuilder strSql=new StringBuilder();
			strSql.Append("select  top 1 ProjectID,Sequnce,QuestionTitle,Answer,LastUpdate from T_ProjectFAQ ");
			strSql.Append(" where Sequnce=@Sequnce and ProjectID=@ProjectID");
			SqlParameter[] parameters = {
					new SqlParameter("@Sequnce", seq), new SqlParameter("@ProjectID", projectId)			};

			QuasaLia.WAModel.Projects.ProjectFAQ model=new QuasaLia.WAModel.Projects.ProjectFAQ();
			DataSet ds=DBHelper.Query(strSql.ToString(),parameters);
			if(ds.Tables[0].Rows.Count>0)
			{
				// The empty-string checks skip null columns and leave the model's defaults.
				// LastUpdate is turned to text and back with DateTime.Parse under the current
				// culture.
				if(ds.Tables[0].Rows[0]["ProjectID"].ToString()!="")
				{
					model.ProjectID=int.Parse(ds.Tables[0].Rows[0]["ProjectID"].ToString());
				}
				if(ds.Tables[0].Rows[0]["Sequnce"].ToString()!="")
				{
					model.Sequnce=int.Parse(ds.Tables[0].Rows[0]["Sequnce"].ToString());
				}
				model.QuestionTitle=ds.Tables[0].Rows[0]["QuestionTitle"].ToString();
				model.Answer=ds.Tables[0].Rows[0]["Answer"].ToString();
				if(ds.Tables[0].Rows[0]["LastUpdate"].ToString()!="")
				{
					model.LastUpdate=DateTime.Parse(ds.Tables[0].Rows[0]["LastUpdate"].ToString());
				}
				return model;
			}
			else
			{
				// null tells the caller that no row matches the pair.
				return null;
			}
		}

		/// <summary>
		/// 获得数据列表
		/// </summary>
		public DataSet GetList(string strWhere)
		{
			StringBuilder strSql=new StringBuilder();
			strSql.Append("select ProjectID,Sequnce,QuestionTitle,Answer,LastUpdate ");
			strSql.Append(" FROM T_ProjectFAQ ");
			// An empty or whitespace strWhere lists every row; otherwise the text is placed after
			// where unchanged.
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
			// A Top at or below zero returns every matching row. filedOrder is appended
			// unconditionally, so it must name an ordering, for example 'Sequnce'.
			if(Top>0)
			{
				strSql.Append(" top "+Top.ToString());
			}
			strSql.Append(" ProjectID,Sequnce,QuestionTitle,Answer, LastUpdate ");
			strSql.Append(" FROM T_ProjectFAQ ");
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
