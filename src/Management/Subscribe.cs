/*
 * Reads and writes the T_Subscribe rows that link an email address to a project, building the SQL
 * here and running it through DBHelper. Most methods act either on one (email, project) pair or on
 * every row of one email. UpdateSubscribe replaces an email's whole set of rows in one batch.
 * GetNoticeSubscribeList and UpdateSendStatus work as a pair: the first picks unsent rows whose
 * project is due within 48 hours, and once a notice has gone out the second sets IsSended so later
 * runs skip that row.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text;

namespace QuasaLia.TELLALOR.Management
{
    /// <summary>
    /// 数据访问类:Subscribe
    /// </summary>
    public class Subscribe
    {
        /// <summary>
        /// Returns how many subscription rows this email has. count(projectid) skips rows whose
        /// ProjectId is null, so 0 means the email has no subscribed project.
        /// </summary>
        public int GetCountByUserEmail(string email)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select count(projectid) from T_Subscribe where email=@email");
            SqlParameter[] parameters = {new SqlParameter("email",email)};
            return Convert.ToInt32(DBHelper.ExecuteScalar(strSql.ToString(), parameters));
        }

        /// <summary>
        /// 根据Email删除记录
        /// </summary>
        public void DeleteByEmail(string email)
        {
            // Removes every subscription of this email, across all projects, in one statement.
            string strSql = "delete from T_Subscribe where email = @Email";
            SqlParameter[] parameters ={ 
                                       new SqlParameter("@Email", email) 
                                   };
            DBHelper.ExecuteSql(strSql,parameters);
        }

        /// <summary>
        /// 更新订阅记录 需要先删除旧数据再添加新的
        /// </summary>
        public void UpdateSubscribe(string[] projects,string email)
        {
            // Statements are queued in order, each with its own parameter array, and handed to
            // DBHelper.ExecuteSqlTransaction together rather than run one by one.
            IList<KeyValuePair<string, SqlParameter[]>> list =
                new List<KeyValuePair<string, SqlParameter[]>>();

            // The delete must come first, because running it after the inserts would remove the
            // new rows too. With an empty projects array only this delete runs, which clears all
            // of the email's subscriptions.
            list.Add(new KeyValuePair<string, SqlParameter[]>("delete from T_Subscribe where email = @Email",
                new SqlParameter[] { new SqlParameter("@Email", email) }));

            // Each project id is passed as a string, and a duplicate in the array gives two
            // inserts of the same pair. CreatedTime and IsSended are not set by this insert, so
            // their values are left to the table.
            foreach(string project in projects)
            {
                list.Add(new KeyValuePair<string, SqlParameter[]>(
                    "insert into T_Subscribe(ProjectId,Email) values (@ProjectId,@Email)", 
                    new SqlParameter[] { new SqlParameter("@ProjectId", project), new SqlParameter("@Email", email) }));
            }

            DBHelper.ExecuteSqlTransaction(list);
        }

        /// <summary>
        /// Gets the model.
        /// </summary>
        /// <param name="email">The email.</param>
        /// <param name="projectId">The project id.</param>
        public WAModel.Management.Subscribe GetModel(string email, int projectId)
        {
            // Looks up one pair. It returns null when no row matches, and otherwise a model filled
            // from the first row.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select  top 1 ProjectID,Email,CreatedTime from T_Subscribe ");
            strSql.Append(" where Email=@Email and ProjectID=@ProjectID");
            SqlParameter[] parameters = {
					new SqlParameter("@Email", email),new SqlParameter("@ProjectID",projectId)			};

            WAModel.Management.Subscribe model = new WAModel.Management.Subscribe();
            DataSet ds = DBHelper.Query(strSql.ToString(), parameters);
            if (ds.Tables[0].Rows.Count > 0)
            {
                // DBNull becomes an empty string through ToString, so these checks leave ProjectID
                // and CreatedTime at their defaults for null columns instead of failing in Parse.
                if (ds.Tables[0].Rows[0]["ProjectID"].ToString() != "")
                {
                    model.ProjectID = int.Parse(ds.Tables[0].Rows[0]["ProjectID"].ToString());
                }
                model.Email = ds.Tables[0].Rows[0]["Email"].ToString();
                if (ds.Tables[0].Rows[0]["CreatedTime"].ToString() != "")
                {
                    model.CreatedTime = DateTime.Parse(ds.Tables[0].Rows[0]["CreatedTime"].ToString());
                }
                return model;
            }
            else
            {
                return null;
            }
        }
        /// <summary>
        /// 获取未过时的订阅数据列表
        /// </summary>
        public DataTable GetNoticeSubscribeList()
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select pro.ProjectId,pro.ProjectName,pro.BackCount,sub.email from T_Subscribe sub");
            strSql.Append(" left outer join V_ProjectDetail pro");
            strSql.Append(" on sub.ProjectId = pro.ProjectId");
            // datediff(hour, now, duedate) counts hour boundaries up to the due date. A project
            // due in 30 hours gives 30 and is kept; one due in 50 hours, or already past (0 or
            // less), is not. A subscription with no matching project has a null duedate, so this
            // filter drops it even though the join is an outer join.
            strSql.Append(" where datediff(hour,getdate(),duedate)>0 and datediff(hour,getdate(),duedate)<=48 and sub.IsSended = 0");
            return DBHelper.Query(strSql.ToString()).Tables[0];
        }

        /// <summary>
        /// 更新数据的发送状态，已提醒to true
        /// </summary>
        public void UpdateSendStatus(int projectId,string email)
        {
            // Marks one pair as notified. GetNoticeSubscribeList only returns rows with IsSended =
            // 0, so this stops a second notice for the same project and email.
            string strSql = "update T_Subscribe set IsSended=1 where ProjectId=@ProjectId and Email=@Email";
            SqlParameter[] parameters ={
                                          new SqlParameter("@ProjectId",projectId),
                                          new SqlParameter("@Email",email)
                                      };
            DBHelper.ExecuteSql(strSql, parameters);
        }

        public Subscribe()
        {
        }

        /// <summary>
        /// 增加一条数据
        /// </summary>
        public void Add(WAModel.Management.Subscribe model)
        {
            // Inserts one pair stamped with the model's own CreatedTime; IsSended is not set here.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("insert into T_Subscribe(");
            strSql.Append("ProjectID,Email,CreatedTime)");
            strSql.Append(" values (");
            strSql.Append("@ProjectID,@Email,@CreatedTime)");
            SqlParameter[] parameters = {
                    new SqlParameter("@ProjectID", SqlDbType.Int, 4),
                    new SqlParameter("@Email", SqlDbType.NVarChar, 100),
                    new SqlParameter("@CreatedTime", SqlDbType.DateTime)
            };
            parameters[0].Value = model.ProjectID;
            parameters[1].Value = model.Email;
            parameters[2].Value = model.CreatedTime;

            DBHelper.ExecuteSql(strSql.ToString(), parameters);
        }

        /// <summary>
        /// 更新一条数据
        /// </summary>
        public void Update(WAModel.Management.Subscribe model)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("update T_Subscribe set ");
            strSql.Append("ProjectID=@ProjectID,");
            strSql.Append("Email=@Email,");
            strSql.Append("CreatedTime=@CreatedTime");
            // The where clause reuses the @ProjectID and @Email values from the set clause. The
            // key columns are therefore written back unchanged, and only CreatedTime can actually
            // change. A model whose pair has no row updates nothing.
            strSql.Append(" where Email=@Email and ProjectID=@ProjectID");
            SqlParameter[] parameters = {
                    new SqlParameter("@ProjectID", SqlDbType.Int, 4),
                    new SqlParameter("@Email", SqlDbType.NVarChar, 100),
                    new SqlParameter("@CreatedTime", SqlDbType.DateTime)
            };
            parameters[0].Value = model.ProjectID;
            parameters[1].Value = model.Email;
            parameters[2].Value = model.CreatedTime;

            DBHelper.ExecuteSql(strSql.ToString(), parameters);
        }

        /// <summary>
        /// 删除一条数据
        /// </summary>
        public void Delete(string email, int projectId)
        {
            // Deletes only the row for this exact email and project pair.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("delete from T_Subscribe ");
            strSql.Append(" where Email=@Email and ProjectID=@ProjectID");
            SqlParameter[] parameters = {
					new SqlParameter("@Email", email),new SqlParameter("@ProjectID",projectId)			};

            DBHelper.ExecuteSql(strSql.ToString(), parameters);
        }

        /// <summary>
        /// 获得数据列表
        /// </summary>
        public DataSet GetList(string strWhere)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select ProjectID,Email,CreatedTime ");
            strSql.Append(" FROM T_Subscribe ");
            // strWhere is appended as raw SQL after where, and a blank string returns every row.
            // It must not be null, because Trim is called on it.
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
            // A Top of 0 or less leaves out the top clause, so all matching rows come back. For
            // example, Top = 5 gives "select  top 5 ProjectID,...".
            if (Top > 0)
            {
                strSql.Append(" top " + Top.ToString());
            }
            strSql.Append(" ProjectID,Email,CreatedTime ");
            strSql.Append(" FROM T_Subscribe ");
            if (strWhere.Trim() != "")
            {
                strSql.Append(" where " + strWhere);
            }
            // order by is always appended, so filedOrder must name at least one column.
            strSql.Append(" order by " + filedOrder);
            return DBHelper.Query(strSql.ToString());
        }
    }
}
