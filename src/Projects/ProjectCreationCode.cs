/*
 * Stores and reads creation codes in T_ProjectCreationCode, keyed by the CreateCode string.
 * Exists, Add, Update, Delete and GetModel each work on one code and pass their values to DBHelper
 * as named SqlParameters. GetModel maps one row onto a model and returns null when the code is not
 * found. The two GetList overloads return DataSets and splice the caller's filter and ordering
 * text into the query. Update overwrites every non-key column from the model, so any property left
 * at its default is written as that default.
 */
using System;
using System.Data;
using System.Text;
using System.Data.SqlClient;
using Microsoft.ApplicationBlocks.Data;
using QuasaLia.WAModel.Projects;
using WACommon;

namespace QuasaLia.TELLALOR.Projects
{
    /// <summary>
    /// 数据访问类:ProjectCreationCode
    /// </summary>
    public class ProjectCreationCode
    {
        public ProjectCreationCode()
        { }
        #region  BasicMethod

        /// <summary>
        /// 是否存在该记录
        /// </summary>
        public bool Exists(string CreateCode)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select count(1) from T_ProjectCreationCode");
            strSql.Append(" where CreateCode=@CreateCode ");
            SqlParameter[] parameters = {
					new SqlParameter("@CreateCode", SqlDbType.NVarChar,50)			};
            parameters[0].Value = CreateCode;

            return DBHelper.Exists(strSql.ToString(), parameters);
        }


        /// <summary>
        /// 增加一条数据
        /// </summary>
        public void Add(QuasaLia.WAModel.Projects.ProjectCreationCode model)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("insert into T_ProjectCreationCode(");
            strSql.Append("CreateCode,UserID,IsUsed,ExpiredDate,ProposalID,Editor)");
            strSql.Append(" values (");
            strSql.Append("@CreateCode,@UserID,@IsUsed,@ExpiredDate,@ProposalID,@Editor)");
            SqlParameter[] parameters = {
					new SqlParameter("@CreateCode", SqlDbType.NVarChar,100),
					new SqlParameter("@UserID", SqlDbType.Int,4),
					new SqlParameter("@IsUsed", SqlDbType.Bit,1),
					new SqlParameter("@ExpiredDate", SqlDbType.DateTime),
					new SqlParameter("@ProposalID", SqlDbType.Int,4),
					new SqlParameter("@Editor", SqlDbType.NVarChar,100)};
            // Values are assigned by index, so they must follow the array above: 0 CreateCode, 1
            // UserID, 2 IsUsed, 3 ExpiredDate, 4 ProposalID, 5 Editor.
            parameters[0].Value = model.CreateCode;
            parameters[1].Value = model.UserID;
            parameters[2].Value = model.IsUsed;
            parameters[3].Value = model.ExpiredDate;
            parameters[4].Value = model.ProposalID;
            parameters[5].Value = model.Editor;

            DBHelper.ExecuteSql(strSql.ToString(), parameters);
        }
        /// <summary>
        /// 更新一条数据
        /// </summary>
        public void Update(QuasaLia.WAModel.Projects.ProjectCreationCode model)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("update T_ProjectCreationCode set ");
            strSql.Append("UserID=@UserID,");
            strSql.Append("IsUsed=@IsUsed,");
            strSql.Append("ExpiredDate=@ExpiredDate,");
            strSql.Append("ProposalID=@ProposalID,");
            strSql.Append("Editor=@Editor");
            // CreateCode only picks the row and is never changed by Update; a code that does not
            // exist updates nothing.
            strSql.Append(" where CreateCode=@CreateCode ");
            SqlParameter[] parameters = {
					new SqlParameter("@CreateCode", SqlDbType.NVarChar,100),
					new SqlParameter("@UserID", SqlDbType.Int,4),
					new SqlParameter("@IsUsed", SqlDbType.Bit,1),
					new SqlParameter("@ExpiredDate", SqlDbType.DateTime),
					new SqlParameter("@ProposalID", SqlDbType.Int,4),
					new SqlParameter("@Editor", SqlDbType.NVarChar,100)};
            // Index 0 is the WHERE key; the other indexes fill the SET list and are bound by name.
            parameters[0].Value = model.CreateCode;
            parameters[1].Value = model.UserID;
            parameters[2].Value = model.IsUsed;
            parameters[3].Value = model.ExpiredDate;
            parameters[4].Value = model.ProposalID;
            parameters[5].Value = model.Editor;

            DBHelper.ExecuteSql(strSql.ToString(), parameters);
        }

        /// <summary>
        /// 删除一条数据
        /// </summary>
        public void Delete(string CreateCode)
        {

            StringBuilder strSql = new StringBuilder();
            strSql.Append("delete from T_ProjectCreationCode ");
            strSql.Append(" where CreateCode=@CreateCode ");
            SqlParameter[] parameters = {
					new SqlParameter("@CreateCode", SqlDbType.NVarChar,50)			};
            parameters[0].Value = CreateCode;

            DBHelper.ExecuteSql(strSql.ToString(), parameters);
        }


        /// <summary>
        /// 得到一个对象实体
        /// </summary>
        public QuasaLia.WAModel.Projects.ProjectCreationCode GetModel(string CreateCode)
        {

            StringBuilder strSql = new StringBuilder();
            // top 1 keeps at most one row, which is the only row read below.
            strSql.Append("select  top 1 CreateCode,UserID,IsUsed,ExpiredDate,ProposalID,Editor from T_ProjectCreationCode ");
            strSql.Append(" where CreateCode=@CreateCode ");
            SqlParameter[] parameters = {
					new SqlParameter("@CreateCode", SqlDbType.NVarChar,50)			};
            parameters[0].Value = CreateCode;

            // The model is created before the query but is returned only when a row is found, so
            // callers must check for null.
            QuasaLia.WAModel.Projects.ProjectCreationCode model = new QuasaLia.WAModel.Projects.ProjectCreationCode();
            DataSet ds = DBHelper.Query(strSql.ToString(), parameters);
            if (ds.Tables[0].Rows.Count > 0)
            {
                model.CreateCode = ds.Tables[0].Rows[0]["CreateCode"].ToString();
                // Each nullable column is tested through ToString, because DBNull renders as an
                // empty string; an empty column leaves the model property at its default.
                if (ds.Tables[0].Rows[0]["UserID"].ToString() != "")
                {
                    model.UserID = int.Parse(ds.Tables[0].Rows[0]["UserID"].ToString());
                }
                if (ds.Tables[0].Rows[0]["IsUsed"].ToString() != "")
                {
                    // A bit column renders as "True" or "False", so lower-casing matches it, and a
                    // value of "1" is also accepted. Example: "True" becomes "true", so IsUsed is
                    // true; "False" falls to the else branch and sets it false.
                    if ((ds.Tables[0].Rows[0]["IsUsed"].ToString() == "1") || (ds.Tables[0].Rows[0]["IsUsed"].ToString().ToLower() == "true"))
                    {
                        model.IsUsed = true;
                    }
                    else
                    {
                        model.IsUsed = false;
                    }
                }
                if (ds.Tables[0].Rows[0]["ExpiredDate"].ToString() != "")
                {
                    // The date is turned into text and parsed back, both under the current
                    // culture.
                    model.ExpiredDate = DateTime.Parse(ds.Tables[0].Rows[0]["ExpiredDate"].ToString());
                }
                if (ds.Tables[0].Rows[0]["ProposalID"].ToString() != "")
                {
                    model.ProposalID = int.Parse(ds.Tables[0].Rows[0]["ProposalID"].ToString());
                }
                // Editor is copied as text, so a null Editor becomes an empty string.
                model.Editor = ds.Tables[0].Rows[0]["Editor"].ToString();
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
            strSql.Append("select CreateCode,UserID,IsUsed,ExpiredDate,ProposalID,Editor ");
            strSql.Append(" FROM T_ProjectCreationCode ");
            // strWhere must not be null, since Trim is called on it; an empty or whitespace-only
            // string returns every row. Otherwise it is appended as written: "UserID=7" gives "...
            // FROM T_ProjectCreationCode  where UserID=7".
            if (strWhere.Trim() != "")
            {
                strSql.Append(" where " + strWhere);
            }
            return DBHelper.Query(strSql.ToString());
        }

        /// <summary>
        /// 获得前几行数据
        /// </summary>
        public DataSet GetList(int Top, string strWhere, string filedOrder)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select ");
            // A Top of 0 or less leaves TOP out, so every matching row comes back; a Top of 10
            // gives "select  top 10 CreateCode,...".
            if (Top > 0)
            {
                strSql.Append(" top " + Top.ToString());
            }
            strSql.Append(" CreateCode,UserID,IsUsed,ExpiredDate,ProposalID,Editor ");
            strSql.Append(" FROM T_ProjectCreationCode ");
            if (strWhere.Trim() != "")
            {
                strSql.Append(" where " + strWhere);
            }
            // ORDER BY is always appended, so filedOrder must name at least one column.
            strSql.Append(" order by " + filedOrder);
            return DBHelper.Query(strSql.ToString());
        }

        #endregion  BasicMethod
    }
}
