/*
 * Data access for comments on project updates stored in T_UpdateComments, mapping rows to
 * WAModel.Projects.UpdateComments. GetList and GetModelList inner join T_User and return rows or
 * models. The GetTableList overloads left join T_User, add the author's Photo and HomepageAddress,
 * and also return the total count of matching comments for paging. DataTableToList and GetModel
 * apply the same column-by-column mapping rules, and Add returns the new identity from the same
 * batch as its insert.
 */
using System;
using System.Data;
using System.Text;
using System.Data.SqlClient;
using QuasaLia.WAModel.Projects;
using System.Collections.Generic;

namespace QuasaLia.TELLALOR.Projects
{
    /// <summary>
    /// 数据访问类:UpdateComments
    /// </summary>
    public class UpdateComments
    {
        /// <summary>
        /// Gets the model list.
        /// </summary>
        /// <param name="strWhere">The STR where.</param>
        public List<WAModel.Projects.UpdateComments> GetModelList(string strWhere)
        {
            // Runs GetList with the same filter and maps its first table, so strWhere follows
            // GetList's rules. No matching rows gives an empty list.
            DataSet ds = GetList(strWhere);
            return DataTableToList(ds.Tables[0]);
        }
        /// <summary>
        /// 获得数据列表
        /// </summary>
        public DataSet GetList(string strWhere)
        {
            StringBuilder strSql = new StringBuilder();
            // The inner join drops comments whose UserID has no T_User row. UserID is qualified
            // with u because both tables have that column, and strWhere can name columns of either
            // table, using u for T_User.
            strSql.Append("select CommentID,UpdateID,u.UserID,UserNickName,IsProjectOwner,CommentContent,CreatedTime, u.Photo,u.HomepageAddress ");
            strSql.Append(" FROM T_UpdateComments ");
            strSql.Append(" join T_User u");
            strSql.Append("	on u.UserID = T_UpdateComments.UserID ");
            if (strWhere.Trim() != "")
            {
                strSql.Append(" where " + strWhere);
            }
            return DBHelper.Query(strSql.ToString());
        }

        public DataTable GetTableList(string strWhere, out int count)
        {
            // The count runs as its own query on T_UpdateComments alone, with alias c. strWhere
            // must therefore use only comment columns, written with c or unqualified, and it
            // counts every matching comment.
            string countsql = "select count(CommentId) from T_UpdateComments c";
            if (!string.IsNullOrEmpty(strWhere))
            {
                countsql = countsql + " where " + strWhere;
            }
            count =Convert.ToInt32(DBHelper.GetSingle(countsql));

            // The left outer join keeps comments that have no user row, and for those Photo and
            // HomepageAddress come back as DBNull. No order by is added, so row order is left to
            // the database.
            string strSql = "select c.*,u.Photo,u.HomepageAddress  from t_UpdateComments c left outer join T_User u on c.UserId = u.UserId";
            if (!string.IsNullOrEmpty(strWhere))
            {
                strSql = strSql + " where " + strWhere;
            }
            return DBHelper.Query(strSql).Tables[0];
        }

        public DataTable GetTableList(int top,string strWhere, out int count)
        {
            string countsql = "select count(CommentId) from T_UpdateComments c";
            if (!string.IsNullOrEmpty(strWhere))
            {
                countsql = countsql + " where " + strWhere;
            }
            // The count is not limited by top. With 40 matching comments and top = 10, count is 40
            // while the table holds 10 rows, which lets a caller tell whether more remain.
            count = Convert.ToInt32(DBHelper.GetSingle(countsql));

            // top is sent as a parameter rather than spliced into the text, which is why it is
            // written in parentheses.
            string strSql = "select top (@top) c.*,u.Photo,u.HomepageAddress  from t_UpdateComments c left outer join T_User u on c.UserId = u.UserId";
            if (!string.IsNullOrEmpty(strWhere))
            {
                strSql = strSql + " where " + strWhere;
            }

            // Sorting newest first is what makes top pick the latest comments rather than
            // arbitrary ones.
            strSql = strSql+ " order by CreatedTime DESC";
            return DBHelper.Query(strSql,new SqlParameter("@top",top)).Tables[0];
        }

        /// <summary>
        /// 对象实体转换
        /// </summary>
        public List<WAModel.Projects.UpdateComments> DataTableToList(DataTable dt)
        {
            // Builds one model per row, in table order. The table must have the CommentID,
            // UpdateID, UserID, UserNickName, IsProjectOwner, CommentContent and CreatedTime
            // columns, and extra columns such as Photo are ignored. An empty table gives an empty
            // list.
            List<WAModel.Projects.UpdateComments> modelList = new List<WAModel.Projects.UpdateComments>();
            int rowsCount = dt.Rows.Count;
            if (rowsCount > 0)
            {
                WAModel.Projects.UpdateComments model;
                for (int n = 0; n < rowsCount; n++)
                {
                    model = new WAModel.Projects.UpdateComments();
                    // An empty string stands for DBNull here. In that case the property keeps its
                    // default instead of failing in int.Parse.
                    if (dt.Rows[n]["CommentID"].ToString() != "")
                    {
                        model.CommentID = int.Parse(dt.Rows[n]["CommentID"].ToString());
                    }
                    if (dt.Rows[n]["UpdateID"].ToString() != "")
                    {
                        model.UpdateID = int.Parse(dt.Rows[n]["UpdateID"].ToString());
                    }
                    if (dt.Rows[n]["UserID"].ToString() != "")
                    {
                        model.UserID = int.Parse(dt.Rows[n]["UserID"].ToString());
                    }
                    model.UserNickName = dt.Rows[n]["UserNickName"].ToString();
                    if (dt.Rows[n]["IsProjectOwner"].ToString() != "")
                    {
                        // A bit column reads back as "True" or "False", and "1" covers a numeric
                        // value. Anything else, such as "False" or "0", sets false; a null column
                        // leaves the default.
                        if ((dt.Rows[n]["IsProjectOwner"].ToString() == "1") || (dt.Rows[n]["IsProjectOwner"].ToString().ToLower() == "true"))
                        {
                            model.IsProjectOwner = true;
                        }
                        else
                        {
                            model.IsProjectOwner = false;
                        }
                    }
                    model.CommentContent = dt.Rows[n]["CommentContent"].ToString();
                    if (dt.Rows[n]["CreatedTime"].ToString() != "")
                    {
                        model.CreatedTime = DateTime.Parse(dt.Rows[n]["CreatedTime"].ToString());
                    }
                    modelList.Add(model);
                }
            }
            return modelList;
        }

        public UpdateComments()
        {
        }

        /// <summary>
        /// 得到最大ID
        /// </summary>
        public int GetMaxId()
        {
            // Delegates to DBHelper.GetMaxID for the CommentID column of T_UpdateComments.
            return DBHelper.GetMaxID("CommentID", "T_UpdateComments");
        }

        /// <summary>
        /// 是否存在该记录
        /// </summary>
        public bool Exists(int CommentID)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select count(1) from T_UpdateComments");
            strSql.Append(" where CommentID=@CommentID ");
            SqlParameter[] parameters = {
                    new SqlParameter("@CommentID", SqlDbType.Int, 4)
            };
            parameters[0].Value = CommentID;

            // Passes the count query to DBHelper.Exists and returns its answer unchanged.
            return DBHelper.Exists(strSql.ToString(), parameters);
        }

        /// <summary>
        /// 增加一条数据
        /// </summary>
        public int Add(WAModel.Projects.UpdateComments model)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("insert into T_UpdateComments(");
            strSql.Append("UpdateID,UserID,UserNickName,IsProjectOwner,CommentContent,CreatedTime)");
            strSql.Append(" values (");
            strSql.Append("@UpdateID,@UserID,@UserNickName,@IsProjectOwner,@CommentContent,@CreatedTime)");
            // Appending select @@IDENTITY makes the same batch return the identity value generated
            // by the insert, which GetSingle then reads back.
            strSql.Append(";select @@IDENTITY");
            SqlParameter[] parameters = {
                    new SqlParameter("@UpdateID", SqlDbType.Int, 4),
                    new SqlParameter("@UserID", SqlDbType.Int, 4),
                    new SqlParameter("@UserNickName", SqlDbType.NVarChar, 100),
                    new SqlParameter("@IsProjectOwner", SqlDbType.Bit, 1),
                    new SqlParameter("@CommentContent", SqlDbType.NVarChar),
                    new SqlParameter("@CreatedTime", SqlDbType.DateTime)
            };
            parameters[0].Value = model.UpdateID;
            parameters[1].Value = model.UserID;
            parameters[2].Value = model.UserNickName;
            parameters[3].Value = model.IsProjectOwner;
            parameters[4].Value = model.CommentContent;
            parameters[5].Value = model.CreatedTime;

            object obj = DBHelper.GetSingle(strSql.ToString(), parameters);
            // When no value comes back the method returns 0, so callers always get an int.
            // Otherwise the identity, which @@IDENTITY returns as a numeric, is converted with
            // Convert.ToInt32.
            if (obj == null)
            {
                return 0;
            }
            return Convert.ToInt32(obj);
        }

        /// <summary>
        /// 更新一条数据
        /// </summary>
        public void Update(WAModel.Projects.UpdateComments model)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("update T_UpdateComments set ");
            strSql.Append("UpdateID=@UpdateID,");
            strSql.Append("UserID=@UserID,");
            strSql.Append("UserNickName=@UserNickName,");
            strSql.Append("IsProjectOwner=@IsProjectOwner,");
            strSql.Append("CommentContent=@CommentContent,");
            strSql.Append("CreatedTime=@CreatedTime");
            // Every column is overwritten from the model, keyed by CommentID. An id with no row
            // changes nothing.
            strSql.Append(" where CommentID=@CommentID ");
            SqlParameter[] parameters = {
                    new SqlParameter("@CommentID", SqlDbType.Int, 4),
                    new SqlParameter("@UpdateID", SqlDbType.Int, 4),
                    new SqlParameter("@UserID", SqlDbType.Int, 4),
                    new SqlParameter("@UserNickName", SqlDbType.NVarChar, 100),
                    new SqlParameter("@IsProjectOwner", SqlDbType.Bit, 1),
                    new SqlParameter("@CommentContent", SqlDbType.NVarChar),
                    new SqlParameter("@CreatedTime", SqlDbType.DateTime)
            };
            parameters[0].Value = model.CommentID;
            parameters[1].Value = model.UpdateID;
            parameters[2].Value = model.UserID;
            parameters[3].Value = model.UserNickName;
            parameters[4].Value = model.IsProjectOwner;
            parameters[5].Value = model.CommentContent;
            parameters[6].Value = model.CreatedTime;

            DBHelper.ExecuteSql(strSql.ToString(), parameters);
        }

        /// <summary>
        /// 删除一条数据
        /// </summary>
        public void Delete(int CommentID)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("delete from T_UpdateComments ");
            strSql.Append(" where CommentID=@CommentID ");
            SqlParameter[] parameters = {
                    new SqlParameter("@CommentID", SqlDbType.Int, 4)
            };
            parameters[0].Value = CommentID;

            // Removes the single comment with this id.
            DBHelper.ExecuteSql(strSql.ToString(), parameters);
        }

        /// <summary>
        /// 得到一个对象实体
        /// </summary>
        public WAModel.Projects.UpdateComments GetModel(int CommentID)
        {
            StringBuilder strSql = new StringBuilder();
            // Reads T_UpdateComments alone, without the T_User join, so the model gets no Photo or
            // HomepageAddress. Returns null when the id has no row.
            strSql.Append("select  top 1 CommentID,UpdateID,UserID,UserNickName,IsProjectOwner,CommentContent,CreatedTime from T_UpdateComments ");
            strSql.Append(" where CommentID=@CommentID ");
            SqlParameter[] parameters = {
                    new SqlParameter("@CommentID", SqlDbType.Int, 4)
            };
            parameters[0].Value = CommentID;

            WAModel.Projects.UpdateComments model = new WAModel.Projects.UpdateComments();
            DataSet ds = DBHelper.Query(strSql.ToString(), parameters);
            if (ds.Tables[0].Rows.Count > 0)
            {
                DataRow row = ds.Tables[0].Rows[0];
                // Applies the same null and boolean mapping rules as DataTableToList to the single
                // row.
                if (row["CommentID"].ToString() != "")
                {
                    model.CommentID = int.Parse(row["CommentID"].ToString());
                }
                if (row["UpdateID"].ToString() != "")
                {
                    model.UpdateID = int.Parse(row["UpdateID"].ToString());
                }
                if (row["UserID"].ToString() != "")
                {
                    model.UserID = int.Parse(row["UserID"].ToString());
                }
                model.UserNickName = row["UserNickName"].ToString();
                if (row["IsProjectOwner"].ToString() != "")
                {
                    if ((row["IsProjectOwner"].ToString() == "1") || (row["IsProjectOwner"].ToString().ToLower() == "true"))
                    {
                        model.IsProjectOwner = true;
                    }
                    else
                    {
                        model.IsProjectOwner = false;
                    }
                }
                model.CommentContent = row["CommentContent"].ToString();
                if (row["CreatedTime"].ToString() != "")
                {
                    model.CreatedTime = DateTime.Parse(row["CreatedTime"].ToString());
                }
                return model;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// 获得前几行数据
        /// </summary>
        public DataSet GetList(int Top, string strWhere, string filedOrder)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select ");
            // A Top of 0 or less drops the top clause. strWhere must not be null, and filedOrder
            // is always appended after order by, so it must name a column.
            if (Top > 0)
            {
                strSql.Append(" top " + Top.ToString());
            }
            strSql.Append(" CommentID,UpdateID,UserID,UserNickName,IsProjectOwner,CommentContent,CreatedTime ");
            strSql.Append(" FROM T_UpdateComments ");
            if (strWhere.Trim() != "")
            {
                strSql.Append(" where " + strWhere);
            }
            strSql.Append(" order by " + filedOrder);
            return DBHelper.Query(strSql.ToString());
        }
    }
}
