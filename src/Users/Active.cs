/*
 * Stores and reads activity records in T_Active, plus activity lists joined with project and user
 * details. The single-row methods (Exists, Add, Update, Delete and GetModel) bind their values as
 * SqlParameters, and Add returns the ActiveID that the insert generates. GetViewModelListByUserId
 * joins T_Active with V_ProjectDetail and T_User, newest first, and ToViewList turns each row into
 * an ActiveViewModel holding a nested ProjectViewModel. The remaining list methods return raw
 * DataSets from T_Active or V_ActiveDetail, filtered either by user with a parameterized TOP or by
 * filter text the caller supplies.
 */
using System;
using System.Data;
using System.Text;
using System.Data.SqlClient;
using Microsoft.ApplicationBlocks.Data;
using QuasaLia.WAModel.ViewModels;
using QuasaLia.WAModel.Users;
using WACommon;
using System.Collections.Generic;

namespace QuasaLia.TELLALOR.Users
{
    /// <summary>
    /// 数据访问类:Active
    /// </summary>
    public class Active
    {
        public Active()
        { }
        #region  BasicMethod

        /// <summary>
        /// 得到最大ID
        /// </summary>
        public int GetMaxId()
        {
            // Delegates to DBHelper.GetMaxID for the ActiveId column of T_Active.
            return DBHelper.GetMaxID("ActiveId", "T_Active");
        }

        /// <summary>
        /// 是否存在该记录
        /// </summary>
        public bool Exists(int ActiveId)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select count(1) from T_Active");
            strSql.Append(" where ActiveId=@ActiveId ");
            SqlParameter[] parameters = {
					new SqlParameter("@ActiveId", SqlDbType.Int,4)			};
            parameters[0].Value = ActiveId;

            return DBHelper.Exists(strSql.ToString(), parameters);
        }


        /// <summary>
        /// 更新一条数据
        /// </summary>
        public void Update(QuasaLia.WAModel.Users.Active model)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("update T_Active set ");
            strSql.Append("ProjectId=@ProjectId,");
            strSql.Append("UserId=@UserId,");
            strSql.Append("ActiveTypeId=@ActiveTypeId,");
            strSql.Append("UpdateId=@UpdateId,");
            strSql.Append("OccurDate=@OccurDate,");
            strSql.Append("CommentID=@CommentID");
            // ActiveId only selects the row; all other columns are overwritten from the model, so
            // any property left unset writes its default.
            strSql.Append(" where ActiveId=@ActiveId ");
            // Parameters bind by name, so this array need not follow the SET list, but the index
            // assignments below must follow this array: 0 is the key ActiveId.
            SqlParameter[] parameters = {
					new SqlParameter("@ActiveId", SqlDbType.Int,4),
					new SqlParameter("@ProjectId", SqlDbType.Int,4),
					new SqlParameter("@UserId", SqlDbType.Int,4),
					new SqlParameter("@ActiveTypeId", SqlDbType.Int,4),
					new SqlParameter("@UpdateId", SqlDbType.Int,4),
					new SqlParameter("@OccurDate", SqlDbType.DateTime),
                    new SqlParameter("@CommentID",SqlDbType.Int,4)};
            parameters[0].Value = model.ActiveId;
            parameters[1].Value = model.ProjectId;
            parameters[2].Value = model.UserId;
            parameters[3].Value = model.ActiveTypeId;
            parameters[4].Value = model.UpdateId;
            parameters[5].Value = model.OccurDate;
            parameters[6].Value = model.CommentId;

            DBHelper.ExecuteSql(strSql.ToString(), parameters);
        }

        /// <summary>
        /// 删除一条数据
        /// </summary>
        public void Delete(int ActiveId)
        {

            StringBuilder strSql = new StringBuilder();
            strSql.Append("delete from T_Active ");
            strSql.Append(" where ActiveId=@ActiveId ");
            SqlParameter[] parameters = {
					new SqlParameter("@ActiveId", SqlDbType.Int,4)			};
            parameters[0].Value = ActiveId;

            DBHelper.ExecuteSql(strSql.ToString(), parameters);
        }


        /// <summary>
        /// 得到一个对象实体
        /// </summary>
        public QuasaLia.WAModel.Users.Active GetModel(int ActiveId)
        {

            StringBuilder strSql = new StringBuilder();
            // top 1 keeps at most one row; the fields are read by name, so the column order here
            // does not matter.
            strSql.Append("select  top 1 ActiveId,ProjectId,UserId,ActiveTypeId,UpdateId,CommentID, OccurDate from T_Active ");
            strSql.Append(" where ActiveId=@ActiveId ");
            SqlParameter[] parameters = {
					new SqlParameter("@ActiveId", SqlDbType.Int,4)			};
            parameters[0].Value = ActiveId;

            QuasaLia.WAModel.Users.Active model = new QuasaLia.WAModel.Users.Active();
            DataSet ds = DBHelper.Query(strSql.ToString(), parameters);
            // No matching row returns null. When a row is found, each DBNull column renders as an
            // empty string and leaves its model property at the default.
            if (ds.Tables[0].Rows.Count > 0)
            {
                if (ds.Tables[0].Rows[0]["ActiveId"].ToString() != "")
                {
                    model.ActiveId = int.Parse(ds.Tables[0].Rows[0]["ActiveId"].ToString());
                }
                if (ds.Tables[0].Rows[0]["ProjectId"].ToString() != "")
                {
                    model.ProjectId = int.Parse(ds.Tables[0].Rows[0]["ProjectId"].ToString());
                }
                if (ds.Tables[0].Rows[0]["UserId"].ToString() != "")
                {
                    model.UserId = int.Parse(ds.Tables[0].Rows[0]["UserId"].ToString());
                }
                if (ds.Tables[0].Rows[0]["ActiveTypeId"].ToString() != "")
                {
                    model.ActiveTypeId = int.Parse(ds.Tables[0].Rows[0]["ActiveTypeId"].ToString());
                }
                if (ds.Tables[0].Rows[0]["UpdateId"].ToString() != "")
                {
                    model.UpdateId = int.Parse(ds.Tables[0].Rows[0]["UpdateId"].ToString());
                }
                if (ds.Tables[0].Rows[0]["CommentID"].ToString() != "")
                {
                    model.CommentId = int.Parse(ds.Tables[0].Rows[0]["CommentID"].ToString());
                }
                if (ds.Tables[0].Rows[0]["OccurDate"].ToString() != "")
                {
                    // OccurDate is turned into text and parsed back with DateTime.Parse, both
                    // under the current culture.
                    model.OccurDate = DateTime.Parse(ds.Tables[0].Rows[0]["OccurDate"].ToString());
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
            strSql.Append("select ActiveId,ProjectId,UserId,ActiveTypeId,UpdateId,CommentID,OccurDate ");
            strSql.Append(" FROM T_Active ");
            // strWhere must not be null because Trim is called on it; an empty or whitespace-only
            // string returns the whole table.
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
            // A Top of 0 or less leaves TOP out and returns every matching row. Example: Top 20,
            // strWhere "UserId=5" and filedOrder "OccurDate desc" return the 20 newest activities
            // of user 5.
            if (Top > 0)
            {
                strSql.Append(" top " + Top.ToString());
            }
            strSql.Append(" ActiveId,ProjectId,UserId,ActiveTypeId,UpdateId,CommentID, OccurDate ");
            strSql.Append(" FROM T_Active ");
            if (strWhere.Trim() != "")
            {
                strSql.Append(" where " + strWhere);
            }
            // ORDER BY is always appended, so filedOrder must be a non-empty column list.
            strSql.Append(" order by " + filedOrder);
            return DBHelper.Query(strSql.ToString());
        }

        #endregion  BasicMethod

        #region  ExtensionMethod

        /// <summary>
        /// 增加一条数据
        /// </summary>
        public int Add(QuasaLia.WAModel.Users.Active model)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("insert into T_Active(");
            strSql.Append("ProjectId,UserId,ActiveTypeId,UpdateId,CommentID, OccurDate)");
            // OUTPUT Inserted.ActiveID makes the insert return the new key as a one-column result,
            // which GetSingle reads. ActiveId itself is not in the column list, so the table
            // supplies it.
            strSql.Append(" output Inserted.ActiveID values (");
            strSql.Append("@ProjectId,@UserId,@ActiveTypeId,@UpdateId,@CommentID, @OccurDate)");
            // The array follows the column list: 0 ProjectId, 1 UserId, 2 ActiveTypeId, 3
            // UpdateId, 4 CommentID, 5 OccurDate. The index assignments below depend on this
            // order.
            SqlParameter[] parameters = {
					new SqlParameter("@ProjectId", SqlDbType.Int,4),
					new SqlParameter("@UserId", SqlDbType.Int,4),
					new SqlParameter("@ActiveTypeId", SqlDbType.Int,4),
					new SqlParameter("@UpdateId", SqlDbType.Int,4),
                    new SqlParameter("@CommentID",SqlDbType.Int,4),
					new SqlParameter("@OccurDate", SqlDbType.DateTime)};
            parameters[0].Value = model.ProjectId;
            parameters[1].Value = model.UserId;
            parameters[2].Value = model.ActiveTypeId;
            parameters[3].Value = model.UpdateId;
            parameters[4].Value = model.CommentId;
            parameters[5].Value = model.OccurDate;

            object obj = DBHelper.GetSingle(strSql.ToString(), parameters);
            // If GetSingle yields null, the method returns 0 instead of an id.
            if (obj == null)
            {
                return 0;
            }
            else
            {
                return Convert.ToInt32(obj);
            }
        }

        public List<WAModel.ViewModels.ActiveViewModel> GetViewModelListByUserId(int top, int? userId)
        {
            StringBuilder strSql = new StringBuilder();
            // TOP(@top) takes its row count from a parameter. pjDetail.* supplies the project
            // columns that ToViewList reads by name, such as CategoryId, Location and Goal. The
            // acting user's id is aliased to ActUserId, so the UserId column that ToViewList maps
            // to ProjectUserId must come from pjDetail.*.
            strSql.Append("SELECT TOP(@top) pjDetail.*,active.ActiveId,active.ActiveTypeId,active.UpdateId,active.CommentId,active.OccurDate,");
            strSql.Append("[user].NickName AS ActNickName,[User].Photo as ActUserPhoto,");
            strSql.Append("[User].UserId AS ActUserId ");
            strSql.Append("FROM T_Active active ");
            // LEFT OUTER JOINs keep an activity even when no project or user matches it; those
            // columns then arrive as DBNull, which ToViewList skips or turns into empty text.
            strSql.Append("LEFT OUTER JOIN V_ProjectDetail pjDetail ON ");
            strSql.Append("active.ProjectId = pjDetail.ProjectId ");
            strSql.Append("LEFT OUTER JOIN T_User [user] ON ");
            // Rows are limited to one user and sorted newest first before TOP takes the first
            // rows.
            strSql.Append("active.UserId = [user].UserId WHERE active.UserId=@UserId order by occurDate desc");

            SqlParameter[] parameters = {
					new SqlParameter("top",top),
					new SqlParameter("userId",(object)userId ?? DBNull.Value)
                                        };

            DataSet ds = DBHelper.Query(strSql.ToString(), parameters);
            // Only the first table of the DataSet is mapped.
            return ToViewList(ds.Tables[0]);
        }

        /// <summary>
        /// Every column named below must be in the table, because the DataRow indexer throws
        /// ArgumentException for an unknown column name.
        /// </summary>
        public List<ActiveViewModel> ToViewList(DataTable dt)
        {
            List<ActiveViewModel> list = new List<ActiveViewModel>();
            // An empty table returns an empty list, never null.
            if (dt.Rows.Count == 0)
            {
                return list;
            }

            foreach (DataRow dr in dt.Rows)
            {
                ActiveViewModel activeViewModel = new ActiveViewModel();
                // ProjectModel is always created, so each activity carries a ProjectViewModel even
                // when no project matched.
                activeViewModel.ProjectModel = new ProjectViewModel();

                // Numeric and date fields are set only when ObjectConverter.HasValue accepts the
                // column and otherwise keep their defaults; text fields are copied with ToString,
                // so DBNull becomes an empty string.
                if (ObjectConverter.HasValue(dr["ActiveId"]))
                {
                    activeViewModel.ActiveId = ObjectConverter.ToInt32(dr["ActiveId"]);
                }

                if (ObjectConverter.HasValue(dr["ActiveTypeId"]))
                {
                    activeViewModel.ActiveTypeId = ObjectConverter.ToInt32(dr["ActiveTypeId"]);
                }

                if (ObjectConverter.HasValue(dr["UpdateId"]))
                {
                    activeViewModel.UpdateId = ObjectConverter.ToInt32(dr["UpdateId"]);
                }

                if (ObjectConverter.HasValue(dr["CommentId"]))
                {
                    activeViewModel.CommentId = ObjectConverter.ToInt32(dr["CommentId"]);
                }
                activeViewModel.ActNickName = dr["ActNickName"].ToString();
                activeViewModel.ActUserPhoto = dr["ActUserPhoto"].ToString();

                if (ObjectConverter.HasValue(dr["CategoryId"]))
                {
                    activeViewModel.ProjectModel.CategoryId = ObjectConverter.ToInt32(dr["CategoryId"]);
                }

                // The view's column names differ from the model's here: CategoryDesc fills
                // CategoryName, and later Description fills ProjectDescription and NickName fills
                // ProjectNickName.
                activeViewModel.ProjectModel.CategoryName = dr["CategoryDesc"].ToString();

                if (ObjectConverter.HasValue(dr["CityCode"]))
                {
                    activeViewModel.ProjectModel.CityCode = ObjectConverter.ToInt32(dr["CityCode"]);
                }
                activeViewModel.ProjectModel.Location = dr["Location"].ToString();

                if (ObjectConverter.HasValue(dr["OccurDate"]))
                {
                    activeViewModel.OccurDate = ObjectConverter.ToDateTime(dr["OccurDate"]);
                }

                if (ObjectConverter.HasValue(dr["Percentage"]))
                {
                    activeViewModel.ProjectModel.Percentage = ObjectConverter.ToDecimal(dr["Percentage"]);
                }

                activeViewModel.ProjectModel.ProjectDescription = dr["Description"].ToString();

                if (ObjectConverter.HasValue(dr["ProjectId"]))
                {
                    activeViewModel.ProjectModel.ProjectId = ObjectConverter.ToInt32(dr["ProjectId"]);
                }
                activeViewModel.ProjectModel.ProjectName = dr["ProjectName"].ToString();
                activeViewModel.ProjectModel.ProjectNickName = dr["NickName"].ToString();
                activeViewModel.ProjectModel.ProjectPhoto = dr["ProjectPhoto"].ToString();
                activeViewModel.ProjectModel.CreationCode = dr["CreationCode"].ToString();
                activeViewModel.ProjectModel.ProjectUserPhoto = dr["ProjectUserPhoto"].ToString();

                // dr["UserId"] fills ProjectUserId; the acting user's id arrives as ActUserId and
                // is not read in this method.
                if (ObjectConverter.HasValue(dr["UserId"]))
                {
                    activeViewModel.ProjectModel.ProjectUserId = ObjectConverter.ToInt32(dr["UserId"]);
                }

                if (ObjectConverter.HasValue(dr["BackCount"]))
                {
                    activeViewModel.ProjectModel.BackCount = ObjectConverter.ToInt32(dr["BackCount"]);
                }

                if (ObjectConverter.HasValue(dr["Goal"]))
                {
                    // Goal goes through ObjectConverter.ToInt32 and then Convert.ToDecimal, so
                    // ProjectGoal holds the integer result as a decimal; for example, 5000 becomes
                    // 5000m.
                    activeViewModel.ProjectModel.ProjectGoal = Convert.ToDecimal(ObjectConverter.ToInt32(dr["Goal"]));
                }

                if (ObjectConverter.HasValue(dr["DuaDays"]))
                {
                    activeViewModel.ProjectModel.DuaDays = ObjectConverter.ToInt32(dr["DuaDays"]);
                }

                if (ObjectConverter.HasValue(dr["TotalBackAmount"]))
                {
                    // TotalBackAmount is parsed from its text form with decimal.Parse under the
                    // current culture.
                    activeViewModel.ProjectModel.TotalBackAmount = decimal.Parse(dr["TotalBackAmount"].ToString());
                }

                if (ObjectConverter.HasValue(dr["Percentage"]))
                {
                    activeViewModel.ProjectModel.Percentage = decimal.Parse(dr["Percentage"].ToString());
                }

                list.Add(activeViewModel);
            }
            return list;
        }

        public DataSet GetUserActive(int top, int? userId)
        {
            // Returns raw T_Active rows for one user, capped by top. The query has no ORDER BY, so
            // SQL Server chooses which rows TOP keeps.
            string strSql = "select top(@top) * from T_Active where UserId=@userId";

            SqlParameter[] parameters = {
					new SqlParameter("top",top),
					new SqlParameter("userId",(object)userId ?? DBNull.Value)};

            return DBHelper.Query(strSql, parameters);
        }

        public DataSet GetUserActiveDetail(int top, int? userId)
        {
            // Works the same way as GetUserActive but reads V_ActiveDetail, so the columns
            // returned are the view's.
            string strSql = "select top(@top) * from V_ActiveDetail where UserId=@userId";

            SqlParameter[] parameters = {
					new SqlParameter("top",top),
					new SqlParameter("userId",(object)userId ?? DBNull.Value)};

            return DBHelper.Query(strSql, parameters);
        }

        /// <summary>
        /// 获取记录TOP数量
        /// </summary>
        /// <param name="top"></param>
        /// <param name="where"></param>
        public DataSet GetTopList(int top, string where)
        {
            // top must be at least 1; 0 or a negative value throws ArgumentException before any
            // SQL is built.
            if (top <= 0)
                throw new ArgumentException("top value can not less than 1");

            StringBuilder strSql = new StringBuilder();
            // top is written into the text, so 5 gives "select top 5 * from T_Active". where is
            // appended only when it is not null or empty.
            strSql.AppendFormat("select top {0} * from T_Active", top);
            if (!string.IsNullOrEmpty(where))
            {
                strSql.Append(" where " + where);
            }

            return DBHelper.Query(strSql.ToString());
        }

        /// <summary>
        /// 获取记录TOP数量
        /// </summary>
        /// <param name="top"></param>
        /// <param name="where"></param>
        public DataSet GetTopDetailList(int top, string where)
        {
            // The same rule holds here: top below 1 throws before the query is built.
            if (top <= 0)
                throw new ArgumentException("top value can not less than 1");

            StringBuilder strSql = new StringBuilder();
            // This builds the same query as GetTopList but against V_ActiveDetail; for example, 3
            // gives "select top 3 * from V_ActiveDetail".
            strSql.AppendFormat("select top {0} * from V_ActiveDetail", top);
            if (!string.IsNullOrEmpty(where))
            {
                strSql.Append(" where " + where);
            }

            return DBHelper.Query(strSql.ToString());
        }
        #endregion  ExtensionMethod
    }
}
