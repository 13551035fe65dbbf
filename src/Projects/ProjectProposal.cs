/*
 * Reads and writes T_ProjectProposal rows, keyed by ProposalID, through DBHelper, and maps result
 * rows onto ProjectProposal models. Add returns the new identity value, GetModel returns one model
 * or null, and the GetList overloads return raw DataSets filtered by a where clause the caller
 * supplies. GetModelList passes GetList's result to DataTableToList, which maps each row the same
 * way GetModel does. The methods that log through Logger turn any exception into a null return, so
 * their callers must treat null as failure.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Data.SqlClient;
using QuasaLia.WAModel.Projects;
using QuasaLia.WACommon.Log;
namespace QuasaLia.TELLALOR.Projects
{
	/// <summary>
	/// 数据访问类:ProjectProposal
	/// </summary>
	public class ProjectProposal
	{
		public ProjectProposal()
		{}
		#region  BasicMethod
		/// <summary>
		/// 得到最大ID
		/// </summary>
		public int GetMaxId()
		{
		// Passes the ProposalID column and T_ProjectProposal table names to DBHelper.GetMaxID and
		// returns its result unchanged.
		return DBHelper.GetMaxID("ProposalID", "T_ProjectProposal"); 
		}
		/// <summary>
		/// 是否存在该记录
		/// </summary>
		public bool Exists(int ProposalID)
		{
			// Counts the rows with the given ProposalID and lets DBHelper.Exists turn that count
			// into a bool.
			StringBuilder strSql=new StringBuilder();
			strSql.Append("select count(1) from T_ProjectProposal");
			strSql.Append(" where ProposalID=@ProposalID ");
			SqlParameter[] parameters = {
					new SqlParameter("@ProposalID", SqlDbType.Int,4)			};
			parameters[0].Value = ProposalID;

			return DBHelper.Exists(strSql.ToString(),parameters);
		}


		/// <summary>
		/// 增加一条数据
		/// </summary>
		public int Add(QuasaLia.WAModel.Projects.ProjectProposal model)
		{
			StringBuilder strSql=new StringBuilder();
			strSql.Append("insert into T_ProjectProposal(");
			// ProposalID is not in the column list, so the database assigns it.
			strSql.Append("Description,UserID,CreatedTime,CatetoryID,CategoryDesc,Goal,RewardInfo,RelatedInformation,Status)");
			strSql.Append(" values (");
            strSql.Append("@Description,@UserID,@CreatedTime,@CatetoryID,@CategoryDesc,@Goal,@RewardInfo,@RelatedInformation,@Status)");
			// Appending select @@IDENTITY to the same batch returns the identity value last
			// generated in this session. GetSingle reads it as a single value.
			strSql.Append(";select @@IDENTITY");
			SqlParameter[] parameters = {					
					new SqlParameter("@Description",SqlDbType.NVarChar,1000),
					new SqlParameter("@UserID",SqlDbType.Int,4),
					new SqlParameter("@CreatedTime",SqlDbType.DateTime),
					new SqlParameter("@CatetoryID",SqlDbType.Int,4),
					new SqlParameter("@CategoryDesc",SqlDbType.NVarChar,100),
					new SqlParameter("@Goal",SqlDbType.NVarChar,100),
					new SqlParameter("@RewardInfo",SqlDbType.NVarChar,1000),
					new SqlParameter("@RelatedInformation",SqlDbType.NVarChar,1000),
					new SqlParameter("@Status",SqlDbType.NVarChar,100)};
		    parameters[0].Value = model.Description;
			parameters[1].Value = model.UserID;
			parameters[2].Value = model.CreatedTime;
			parameters[3].Value = model.CatetoryID;
			parameters[4].Value = model.CategoryDesc;
			parameters[5].Value = model.Goal;
			parameters[6].Value = model.RewardInfo;
			parameters[7].Value = model.RelatedInformation;
			parameters[8].Value = model.Status;

			object obj = DBHelper.GetSingle(strSql.ToString(),parameters);
			// A null scalar is reported as 0, so callers can treat 0 as "no ID". Otherwise the
			// value, which @@IDENTITY returns as a numeric type, is converted to int.
			if (obj == null)
			{
				return 0;
			}
			else
			{
				return Convert.ToInt32(obj);
			}
		}
		/// <summary>
		/// 更新一条数据
		/// </summary>
		public void Update(QuasaLia.WAModel.Projects.ProjectProposal model)
		{
			// Overwrites every column, including UserID and CreatedTime, with the model's values,
			// so a partly filled model writes its defaults. A ProposalID with no row changes
			// nothing.
			StringBuilder strSql=new StringBuilder();
			strSql.Append("update T_ProjectProposal set ");
			strSql.Append("Description=@Description,");
			strSql.Append("UserID=@UserID,");
			strSql.Append("CreatedTime=@CreatedTime,");
			strSql.Append("CatetoryID=@CatetoryID,");
			strSql.Append("CategoryDesc=@CategoryDesc,");
			strSql.Append("Goal=@Goal,");
			strSql.Append("RewardInfo=@RewardInfo,");
			strSql.Append("RelatedInformation=@RelatedInformation,");
			strSql.Append("Status=@Status");
			strSql.Append(" where ProposalID=@ProposalID ");
			SqlParameter[] parameters = {
					new SqlParameter("@ProposalID",SqlDbType.Int,4),
					new SqlParameter("@Description",SqlDbType.NVarChar,1000),
					new SqlParameter("@UserID",SqlDbType.Int,4),
					new SqlParameter("@CreatedTime",SqlDbType.DateTime),
					new SqlParameter("@CatetoryID",SqlDbType.Int,4),
					new SqlParameter("@CategoryDesc",SqlDbType.NVarChar,100),
					new SqlParameter("@Goal",SqlDbType.NVarChar,100),
					new SqlParameter("@RewardInfo",SqlDbType.NVarChar,1000),
					new SqlParameter("@RelatedInformation",SqlDbType.NVarChar,1000),
					new SqlParameter("@Status",SqlDbType.NVarChar,100)};
			// Here index 0 is ProposalID, unlike in Add, so every later index sits one place
			// further on than in Add's array.
			parameters[0].Value = model.ProposalID;
			parameters[1].Value = model.Description;
			parameters[2].Value = model.UserID;
			parameters[3].Value = model.CreatedTime;
			parameters[4].Value = model.CatetoryID;
			parameters[5].Value = model.CategoryDesc;
			parameters[6].Value = model.Goal;
			parameters[7].Value = model.RewardInfo;
			parameters[8].Value = model.RelatedInformation;
			parameters[9].Value = model.Status;

			DBHelper.ExecuteSql(strSql.ToString(),parameters);
		}

		/// <summary>
		/// 删除一条数据
		/// </summary>
		public void Delete(int ProposalID)
		{
			
			StringBuilder strSql=new StringBuilder();
			strSql.Append("delete from T_ProjectProposal ");
			strSql.Append(" where ProposalID=@ProposalID ");
			SqlParameter[] parameters = {
					new SqlParameter("@ProposalID", SqlDbType.Int,4)			};
			parameters[0].Value = ProposalID;

			DBHelper.ExecuteSql(strSql.ToString(),parameters);
		}
		/// <summary>
		/// 得到一个对象实体
		/// </summary>
		public QuasaLia.WAModel.Projects.ProjectProposal GetModel(int ProposalID)
		{
			
			StringBuilder strSql=new StringBuilder();
			strSql.Append("select  top 1 ProposalID,Description,UserID,CreatedTime,CatetoryID,CategoryDesc,Goal,RewardInfo,RelatedInformation,Status from T_ProjectProposal ");
			strSql.Append(" where ProposalID=@ProposalID ");
			SqlParameter[] parameters = {
					new SqlParameter("@ProposalID", SqlDbType.Int,4)			};
			parameters[0].Value = ProposalID;

			QuasaLia.WAModel.Projects.ProjectProposal model=new QuasaLia.WAModel.Projects.ProjectProposal();
			DataSet ds=DBHelper.Query(strSql.ToString(),parameters);
			// No row gives null. If a row is found, a model is always returned, even when some of
			// its columns are NULL.
			if(ds.Tables[0].Rows.Count>0)
			{
				if(ds.Tables[0].Rows[0]["ProposalID"].ToString()!="")
				{
					model.ProposalID=int.Parse(ds.Tables[0].Rows[0]["ProposalID"].ToString());
				}
				// String columns are copied through ToString with no check, so NULL becomes an
				// empty string. Numeric and date columns are parsed only when their text is
				// non-empty.
				model.Description=ds.Tables[0].Rows[0]["Description"].ToString();
				if(ds.Tables[0].Rows[0]["UserID"].ToString()!="")
				{
					model.UserID=int.Parse(ds.Tables[0].Rows[0]["UserID"].ToString());
				}
				if(ds.Tables[0].Rows[0]["CreatedTime"].ToString()!="")
				{
					model.CreatedTime=DateTime.Parse(ds.Tables[0].Rows[0]["CreatedTime"].ToString());
				}
				if(ds.Tables[0].Rows[0]["CatetoryID"].ToString()!="")
				{
					model.CatetoryID=int.Parse(ds.Tables[0].Rows[0]["CatetoryID"].ToString());
				}
				model.CategoryDesc=ds.Tables[0].Rows[0]["CategoryDesc"].ToString();
				model.Goal=ds.Tables[0].Rows[0]["Goal"].ToString();
				model.RewardInfo=ds.Tables[0].Rows[0]["RewardInfo"].ToString();
				model.RelatedInformation=ds.Tables[0].Rows[0]["RelatedInformation"].ToString();
				model.Status=ds.Tables[0].Rows[0]["Status"].ToString();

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
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select ProposalID,Description,UserID,CreatedTime,CatetoryID,CategoryDesc,Goal,RewardInfo,RelatedInformation,Status ");
            strSql.Append(" FROM T_ProjectProposal ");
            // strWhere must not be null, because Trim is called on it. Blank text returns the
            // whole table; any other text is appended verbatim after where.
            if (strWhere.Trim() != "")
            {
                strSql.Append(" where " + strWhere);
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
			// A Top of zero or less omits the top clause. For example, Top=10 limits the result to
			// ten rows, while Top=0 returns every match.
			if(Top>0)
			{
				strSql.Append(" top "+Top.ToString());
			}
			strSql.Append(" ProposalID,Description,UserID,CreatedTime,CatetoryID,CategoryDesc,Goal,RewardInfo,RelatedInformation,Status ");
			strSql.Append(" FROM T_ProjectProposal ");
			if(strWhere.Trim()!="")
			{
				strSql.Append(" where "+strWhere);
			}
			// order by is always appended, so filedOrder must name at least one column.
			strSql.Append(" order by " + filedOrder);
			return DBHelper.Query(strSql.ToString());
		}

        /// <summary>
        /// 获得只有该管理员管理的类别的申请
        /// </summary>
        /// <param name="proposalStatus">申请状态</param>
        /// <param name="userName">管理员登录名</param>
        /// <returns></returns>
        public DataTable GetProposalListByStatus(String proposalStatus, string userName)
        {
            try
            {
                StringBuilder strSql = new StringBuilder();
                // The inner join drops proposals whose UserID has no T_User row, and adds the
                // user's Authenticated flag and NickName. p.UserID is qualified because both
                // tables have a UserID column.
                strSql.Append("select u.Authenticated, ProposalID, Description, CategoryDesc,Goal, RewardInfo, RelatedInformation, p.Status,p.UserID, NickName from T_ProjectProposal p ");
                strSql.Append("       join T_User u "); 
				strSql.Append("             on p.UserID = u.UserID ");
				strSql.Append("        where p.Status=@ProposalStatus    and ");
                // The subquery limits results to categories the administrator may manage. It maps
                // the login name to T_Administrators.ID, matches that ID as UserID in
                // T_DataAuthorization, and keeps ObjectID values whose ObjectType is 'Category'.
                // An administrator with no such rows gets an empty table.
                strSql.Append("        CatetoryID in(select ObjectID from T_DataAuthorization  da  ");
                strSql.Append("      join T_Administrators a ");
                strSql.Append("     \t\t\t\t\t\t\t\ton a.ID =   da.UserID ");
                strSql.Append("\t\t\t\t\t\twhere a.LoginName = @LoginName  and ObjectType='Category')");
                // Null arguments are replaced by an empty string so each parameter always carries
                // a value. An empty status or login then matches only rows that hold an empty
                // value.
                SqlParameter[] parameters = {
                        new SqlParameter("@ProposalStatus", proposalStatus ?? ""),
                        new SqlParameter("@LoginName", userName ?? "") };
                return DBHelper.Query(strSql.ToString(), parameters).Tables[0];
            }
            catch (Exception ex)
            {
                // Any failure, including a database error, is logged and returned as null. So null
                // means failure, while a query with no matches gives an empty table.
                Logger.WriteErrorLog(ex);
                return null;
            }
        }

		#region  ExtensionMethod
		 /// <summary>
        /// 获得数据列表
        /// </summary>
        /// <returns></returns>
        public List<QuasaLia.WAModel.Projects.ProjectProposal> GetModelList(string strWhere)
        {
            try
            {
                // Exceptions from GetList are caught here. Conversion errors are caught inside
                // DataTableToList, which also returns null, so callers get null from either path.
                DataSet ds = GetList(strWhere);
                return DataTableToList(ds.Tables[0]);
            }
            catch (Exception ex)
            {
                Logger.WriteErrorLog(ex);
                return null;
            }
        }


        /// <summary>
        /// 数据表转换为实体集合
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        public List<QuasaLia.WAModel.Projects.ProjectProposal> DataTableToList(DataTable dt)
        {
            try
            {
                List<QuasaLia.WAModel.Projects.ProjectProposal> modelList = new List<QuasaLia.WAModel.Projects.ProjectProposal>();
                // An empty table skips the loop and returns an empty list, not null.
                int rowsCount = dt.Rows.Count;
                if (rowsCount > 0)
                {
                    QuasaLia.WAModel.Projects.ProjectProposal model;
                    for (int n = 0; n < rowsCount; n++)
                    {
                        // A fresh model is created for each row so no two list entries share one
                        // instance.
                        model = new QuasaLia.WAModel.Projects.ProjectProposal();
                        if (dt.Rows[n]["ProposalID"].ToString() != "")
                        {
                            model.ProposalID = int.Parse(dt.Rows[n]["ProposalID"].ToString());
                        }
                        // This follows the same mapping as GetModel. NULL string columns become
                        // empty strings, and numeric and date columns are parsed only when their
                        // text is non-empty.
                        model.Description = dt.Rows[n]["Description"].ToString();
                        if (dt.Rows[n]["UserID"].ToString() != "")
                        {
                            model.UserID = int.Parse(dt.Rows[n]["UserID"].ToString());
                        }
                        if (dt.Rows[n]["CreatedTime"].ToString() != "")
                        {
                            model.CreatedTime = DateTime.Parse(dt.Rows[n]["CreatedTime"].ToString());
                        }
                        if (dt.Rows[n]["CatetoryID"].ToString() != "")
                        {
                            model.CatetoryID = int.Parse(dt.Rows[n]["CatetoryID"].ToString());
                        }
                        model.CategoryDesc = dt.Rows[n]["CategoryDesc"].ToString();
                        model.Goal = dt.Rows[n]["Goal"].ToString();
                        model.RewardInfo = dt.Rows[n]["RewardInfo"].ToString();
                        model.RelatedInformation = dt.Rows[n]["RelatedInformation"].ToString();
                        model.Status = dt.Rows[n]["Status"].ToString();
                        
                        modelList.Add(model);
                    }
                }
                return modelList;
            }
            catch (Exception ex) {
                // One bad row, such as a value int.Parse cannot read, or a null dt, makes the
                // whole call log the error and return null. Any rows already converted are
                // dropped.
                Logger.WriteErrorLog(ex);
                return null;
            }
            
        }

		#endregion  ExtensionMethod
		#endregion  BasicMethod
	}
}
