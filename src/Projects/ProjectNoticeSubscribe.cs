/*
 * Reads and writes the T_ProjectNoticeSubscribe table, whose rows pair a ProjectID with a UserID
 * and record a CreatedTime. Every method builds a SQL string and passes it with its parameters to
 * DBHelper. Single rows are found by the (projectId, userId) pair, so Delete and GetModel take
 * both keys. UpdateProjectNoticeSubscribe replaces a user's whole subscription set in one batch:
 * it first deletes that user's rows, then inserts one row per project. GetSubscribeUsers goes the
 * other way, from a project to the nickname and email of each subscriber.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Data.SqlClient;
using QuasaLia.WAModel.Projects;
namespace QuasaLia.TELLALOR.Projects
{
    /// <summary>
    /// 数据访问类:ProjectNoticeSubscribe
    /// </summary>
    public class ProjectNoticeSubscribe
    {
        public ProjectNoticeSubscribe()
        { }
        #region  BasicMethod




        /// <summary>
        /// 增加一条数据
        /// </summary>
        public void Add(QuasaLia.WAModel.Projects.ProjectNoticeSubscribe model)
        {
            // Inserts one row from the model as it stands. CreatedTime comes from the model rather
            // than the database clock, and nothing here checks whether the pair already exists.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("insert into T_ProjectNoticeSubscribe(");
            strSql.Append("ProjectID,UserID,CreatedTime)");
            strSql.Append(" values (");
            strSql.Append("@ProjectID,@UserID,@CreatedTime)");
            SqlParameter[] parameters = {
					new SqlParameter("@ProjectID",SqlDbType.Int,4),
					new SqlParameter("@UserID",SqlDbType.Int,4),
					new SqlParameter("@CreatedTime",SqlDbType.DateTime)};
            parameters[0].Value = model.ProjectID;
            parameters[1].Value = model.UserID;
            parameters[2].Value = model.CreatedTime;

            DBHelper.ExecuteSql(strSql.ToString(), parameters);
        }
        /// <summary>
        /// 更新一条数据
        /// </summary>
        public void Update(QuasaLia.WAModel.Projects.ProjectNoticeSubscribe model)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("update T_ProjectNoticeSubscribe set ");
            strSql.Append("ProjectID=@ProjectID,");
            strSql.Append("UserID=@UserID,");
            strSql.Append("CreatedTime=@CreatedTime");
            // ProjectID and UserID are set from the same parameters the where clause matches on,
            // so only CreatedTime can actually change. A model whose pair has no row updates
            // nothing.
            strSql.Append(" where UserID=@UserID and ProjectID=@ProjectID");
            SqlParameter[] parameters = {
					new SqlParameter("@ProjectID",SqlDbType.Int,4),
					new SqlParameter("@UserID",SqlDbType.Int,4),
					new SqlParameter("@CreatedTime",SqlDbType.DateTime)};
            parameters[0].Value = model.ProjectID;
            parameters[1].Value = model.UserID;
            parameters[2].Value = model.CreatedTime;

            DBHelper.ExecuteSql(strSql.ToString(), parameters);
        }

        /// <summary>
        /// 删除一条数据
        /// </summary>
        public void Delete(int projectId,int userId)
        {

            StringBuilder strSql = new StringBuilder();
            strSql.Append("delete from T_ProjectNoticeSubscribe ");
            strSql.Append(" where UserID=@UserID and ProjectID=@ProjectID");
            // These parameters are built from int values, so their type is inferred as int. They
            // bind by name, so the order of the two entries does not matter.
            SqlParameter[] parameters = { 
                                            new SqlParameter("@UserID",userId), 
                                            new SqlParameter("@ProjectID", projectId) };

            DBHelper.ExecuteSql(strSql.ToString(), parameters);
        }
        /// <summary>
        /// 得到一个对象实体
        /// </summary>
        public QuasaLia.WAModel.Projects.ProjectNoticeSubscribe GetModel(int projectId,int userId)
        {

            StringBuilder strSql = new StringBuilder();
            strSql.Append("select  top 1 ProjectID,UserID,CreatedTime from T_ProjectNoticeSubscribe ");
            strSql.Append(" where UserID=@UserID and ProjectID=@ProjectID");
            SqlParameter[] parameters = { 
                                            new SqlParameter("@UserID",userId), 
                                            new SqlParameter("@ProjectID", projectId) };

            QuasaLia.WAModel.Projects.ProjectNoticeSubscribe model = new QuasaLia.WAModel.Projects.ProjectNoticeSubscribe();
            DataSet ds = DBHelper.Query(strSql.ToString(), parameters);
            // When no row matches, the method returns null rather than an empty model, so callers
            // must check for null.
            if (ds.Tables[0].Rows.Count > 0)
            {
                // A NULL column reads as DBNull, whose ToString is empty, so that field keeps
                // whatever value the new model starts with. For example, a NULL CreatedTime is
                // never passed to DateTime.Parse.
                if (ds.Tables[0].Rows[0]["ProjectID"].ToString() != "")
                {
                    model.ProjectID = int.Parse(ds.Tables[0].Rows[0]["ProjectID"].ToString());
                }
                if (ds.Tables[0].Rows[0]["UserID"].ToString() != "")
                {
                    model.UserID = int.Parse(ds.Tables[0].Rows[0]["UserID"].ToString());
                }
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
        /// 获得数据列表
        /// </summary>
        public DataSet GetList(string strWhere)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select ProjectID,UserID,CreatedTime ");
            strSql.Append(" FROM T_ProjectNoticeSubscribe ");
            // strWhere must not be null, because Trim is called on it. An empty or blank string
            // returns every row; any other text is appended verbatim after where.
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
            // A Top of zero or less leaves out the top clause. For example, Top=5 gives "select
            // top 5 ProjectID,...", while Top=0 returns every matching row.
            if (Top > 0)
            {
                strSql.Append(" top " + Top.ToString());
            }
            strSql.Append(" ProjectID,UserID,CreatedTime ");
            strSql.Append(" FROM T_ProjectNoticeSubscribe ");
            if (strWhere.Trim() != "")
            {
                strSql.Append(" where " + strWhere);
            }
            // The order by clause is always appended, so filedOrder must hold at least one column.
            // An empty value leaves a bare order by, which the server rejects.
            strSql.Append(" order by " + filedOrder);
            return DBHelper.Query(strSql.ToString());
        }

        /// <summary>
        /// 删除用户订阅的项目变更列表
        /// </summary>
        /// <param name="userId"></param>
        public void DeleteAllNoticeSubscribe(int userId)
        {

            StringBuilder strSql = new StringBuilder();
            // Removes every subscription the user has, whatever the project. A user with no
            // subscriptions affects no rows.
            strSql.Append("delete from T_ProjectNoticeSubscribe WHERE UserID=@UserID ");
            SqlParameter[] parameters = { new SqlParameter("@UserID", userId), };

            DBHelper.ExecuteSql(strSql.ToString(), parameters);
        }

        /// <summary>
        /// 更新新的用户订阅的项目变更列表
        /// </summary>
        /// <param name="projectIds"></param>
        /// <param name="userId"></param>
        public void UpdateProjectNoticeSubscribe(string[] projectIds, int userId)
        {
            IList<KeyValuePair<string, SqlParameter[]>> arrSQLStrings = new List<KeyValuePair<string, SqlParameter[]>>();
            // The delete is queued first so the inserts that follow rebuild the set from nothing.
            // If the order were reversed, the delete would also remove the rows just added.
            arrSQLStrings.Add(new KeyValuePair<string, SqlParameter[]>("delete from T_ProjectNoticeSubscribe where UserId = @UserID",
                new SqlParameter[]{new SqlParameter("@UserID",userId)}));
            // An empty array leaves only the delete, which clears all of the user's subscriptions.
            // Each entry becomes its own insert, so a repeated ID produces two inserts for the
            // same pair.
            foreach (string item in projectIds)
            {
                // The project ID is passed as a string. CreatedTime comes from the server's
                // GETDATE(), not the model or the client clock.
                arrSQLStrings.Add(new KeyValuePair<string, SqlParameter[]>("insert into T_ProjectNoticeSubscribe(ProjectId,UserID, CreatedTime) values (@ProjectId,@UserID, GETDATE())", 
                    new SqlParameter[]{new SqlParameter("@ProjectId",item),new SqlParameter("@UserID",userId)}));
            }
            // The delete and all inserts are handed to DBHelper.ExecuteSqlTransaction together, in
            // list order.
            DBHelper.ExecuteSqlTransaction(arrSQLStrings);
        }

        /// <summary>
        /// 获取订阅产品变更通知的用户列表
        /// </summary>
        /// <param name="projectId"></param>
        /// <returns></returns>
        public DataTable GetSubscribeUsers(int projectId)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select u.UserId,u.NickName,u.Email from T_ProjectNoticeSubscribe pns");
            // The left outer join keeps a subscription even when no T_User row matches; in that
            // case UserId, NickName and Email come back as DBNull.
            strSql.Append(" left outer join T_User u on");
            strSql.Append(" pns.UserId = u.UserId");
            strSql.Append(" where projectId=@ProjectId");
            SqlParameter[] parameters = { new SqlParameter("@ProjectId", projectId) };
            return DBHelper.Query(strSql.ToString(), parameters).Tables[0];
        }
        
        #endregion  BasicMethod
    }
}
