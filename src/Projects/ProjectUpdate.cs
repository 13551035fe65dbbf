/*
 * Stores project updates in T_ProjectUpdate and turns them into UpdateViewModel objects for
 * display. The basic methods insert, change, delete, look up and list raw rows. GetModel and
 * DataTableToList convert rows into ProjectUpdate models with the same NULL-tolerant parsing. The
 * view methods then enrich each model through four helper data-access objects held in fields:
 * Project for the parent project, User for the project owner, Location for the city text and
 * UpdateComments for the comment list and count. SetUpdateView builds the brief form used in
 * lists, and GetUpdateView builds the full form for a single update.
 */
using QuasaLia.WAModel.Projects;
using QuasaLia.WAModel.ViewModels;
using System;
using System.Data;
using System.Text;
using System.Data.SqlClient;
using QuasaLia.TELLALOR;
using System.Collections.Generic;
namespace QuasaLia.TELLALOR.Projects
{
    /// <summary>
    /// 数据访问类:ProjectUpdate
    /// </summary>
    public class ProjectUpdate
    {
        /// <summary>
        /// Collaborating data-access objects are created once per instance and reused by every
        /// view-building call. SetUpdateView and GetUpdateView depend on all four of them.
        /// </summary>
        private Project projectDAL = new Project();
        private QuasaLia.TELLALOR.Users.User userDAL = new Users.User();
        private UpdateComments commentDAL = new UpdateComments();
        private QuasaLia.TELLALOR.Common.Location locDAL = new Common.Location();

        public ProjectUpdate()
        { }
        #region  BasicMethod

        /// <summary>
        /// 得到最大ID
        /// </summary>
        public int GetMaxId()
        {
            // Passes the key column and table name to DBHelper.GetMaxID, which computes the
            // maximum.
            return DBHelper.GetMaxID("UpdateID", "T_ProjectUpdate");
        }

        /// <summary>
        /// 是否存在该记录
        /// </summary>
        public bool Exists(int UpdateID)
        {
            StringBuilder strSql = new StringBuilder();
            // count(1) over the key; the result is handed to DBHelper.Exists, which turns it into
            // the boolean.
            strSql.Append("select count(1) from T_ProjectUpdate");
            strSql.Append(" where UpdateID=@UpdateID ");
            SqlParameter[] parameters = {
					new SqlParameter("@UpdateID", SqlDbType.Int,4)};
            parameters[0].Value = UpdateID;

            return DBHelper.Exists(strSql.ToString(), parameters);
        }

        /// <summary>
        /// 增加一条数据
        /// </summary>
        public int Add(WAModel.Projects.ProjectUpdate model)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("insert into T_ProjectUpdate(");
            strSql.Append("ProjectID,UpdateTitle,UpdateContent,UpdateTime,OnlyBacker, Sequnce)");
            strSql.Append(" values (");
            strSql.Append("@ProjectID,@UpdateTitle,@UpdateContent,@UpdateTime,@OnlyBacker, @Sequnce)");
            // The identity read is appended to the same batch as the insert, so the single scalar
            // returned is the identity value generated for the new update row.
            strSql.Append(";select @@IDENTITY");
            SqlParameter[] parameters = {
					new SqlParameter("@ProjectID", SqlDbType.Int,4),
					new SqlParameter("@UpdateTitle", SqlDbType.NVarChar,200),
					new SqlParameter("@UpdateContent", SqlDbType.NVarChar),
					new SqlParameter("@UpdateTime", SqlDbType.DateTime),
					new SqlParameter("@OnlyBacker", SqlDbType.Bit,1),
					new SqlParameter("@Sequnce", SqlDbType.Int,4)};
            parameters[0].Value = model.ProjectID;
            parameters[1].Value = model.UpdateTitle;
            parameters[2].Value = model.UpdateContent;
            parameters[3].Value = model.UpdateTime;
            parameters[4].Value = model.OnlyBacker;
            parameters[5].Value = model.Sequnce;

            // A null scalar is mapped to 0, so a return of 0 means no id came back. Otherwise
            // Convert.ToInt32 converts @@IDENTITY, which SQL Server returns as a numeric type
            // rather than an int.
            object obj = DBHelper.GetSingle(strSql.ToString(), parameters);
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
        public void Update(WAModel.Projects.ProjectUpdate model)
        {
            StringBuilder strSql = new StringBuilder();
            // Every column except the key is overwritten, so callers must pass a fully populated
            // model, usually one obtained from GetModel, or the fields they left unset will
            // replace the stored values.
            strSql.Append("update T_ProjectUpdate set ");
            strSql.Append("ProjectID=@ProjectID,");
            strSql.Append("UpdateTitle=@UpdateTitle,");
            strSql.Append("UpdateContent=@UpdateContent,");
            strSql.Append("UpdateTime=@UpdateTime,");
            strSql.Append("OnlyBacker=@OnlyBacker,");
            strSql.Append("Sequnce=@Sequnce");
            strSql.Append(" where UpdateID=@UpdateID ");
            // UpdateID comes first in the array but last in the SQL; SqlClient binds parameters by
            // name, so array order only has to match the index assignments below.
            SqlParameter[] parameters = {
					new SqlParameter("@UpdateID", SqlDbType.Int,4),
					new SqlParameter("@ProjectID", SqlDbType.Int,4),
					new SqlParameter("@UpdateTitle", SqlDbType.NVarChar,200),
					new SqlParameter("@UpdateContent", SqlDbType.NVarChar),
					new SqlParameter("@UpdateTime", SqlDbType.DateTime),
					new SqlParameter("@OnlyBacker", SqlDbType.Bit,1),
					new SqlParameter("@Sequnce", SqlDbType.Int,4)};
            parameters[0].Value = model.UpdateID;
            parameters[1].Value = model.ProjectID;
            parameters[2].Value = model.UpdateTitle;
            parameters[3].Value = model.UpdateContent;
            parameters[4].Value = model.UpdateTime;
            parameters[5].Value = model.OnlyBacker;
            parameters[6].Value = model.Sequnce;

            DBHelper.ExecuteSql(strSql.ToString(), parameters);
        }

        /// <summary>
        /// 删除一条数据
        /// </summary>
        public void Delete(int UpdateID)
        {
            StringBuilder strSql = new StringBuilder();
            // Deletes only the update row; this statement does not touch any rows in
            // T_UpdateComments that refer to it.
            strSql.Append("delete from T_ProjectUpdate ");
            strSql.Append(" where UpdateID=@UpdateID ");
            SqlParameter[] parameters = {
					new SqlParameter("@UpdateID", SqlDbType.Int,4)};
            parameters[0].Value = UpdateID;

            DBHelper.ExecuteSql(strSql.ToString(), parameters);
        }

        /// <summary>
        /// 得到一个对象实体
        /// </summary>
        public WAModel.Projects.ProjectUpdate GetModel(int UpdateID)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select  top 1 UpdateID,ProjectID,UpdateTitle,UpdateContent,UpdateTime,OnlyBacker,Sequnce from T_ProjectUpdate ");
            strSql.Append(" where UpdateID=@UpdateID ");
            SqlParameter[] parameters = {
					new SqlParameter("@UpdateID", SqlDbType.Int,4)};
            parameters[0].Value = UpdateID;

            WAModel.Projects.ProjectUpdate model = new WAModel.Projects.ProjectUpdate();
            DataSet ds = DBHelper.Query(strSql.ToString(), parameters);
            // Returns null when no row has this UpdateID; the pre-built model is then discarded.
            if (ds.Tables[0].Rows.Count > 0)
            {
                if (ds.Tables[0].Rows[0]["UpdateID"].ToString() != "")
                {
                    model.UpdateID = int.Parse(ds.Tables[0].Rows[0]["UpdateID"].ToString());
                }
                if (ds.Tables[0].Rows[0]["ProjectID"].ToString() != "")
                {
                    model.ProjectID = int.Parse(ds.Tables[0].Rows[0]["ProjectID"].ToString());
                }
                model.UpdateTitle = ds.Tables[0].Rows[0]["UpdateTitle"].ToString();
                model.UpdateContent = ds.Tables[0].Rows[0]["UpdateContent"].ToString();
                if (ds.Tables[0].Rows[0]["UpdateTime"].ToString() != "")
                {
                    model.UpdateTime = DateTime.Parse(ds.Tables[0].Rows[0]["UpdateTime"].ToString());
                }
                // The bit column's ToString() gives "True" or "False". Checking for "1" as well as
                // a case-insensitive "true" accepts both string forms, and a NULL value leaves
                // OnlyBacker unset.
                if (ds.Tables[0].Rows[0]["OnlyBacker"].ToString() != "")
                {
                    if ((ds.Tables[0].Rows[0]["OnlyBacker"].ToString() == "1") || (ds.Tables[0].Rows[0]["OnlyBacker"].ToString().ToLower() == "true"))
                    {
                        model.OnlyBacker = true;
                    }
                    else
                    {
                        model.OnlyBacker = false;
                    }
                }
                // A NULL Sequnce leaves the model's default; a non-empty value must parse as an
                // int.
                if (ds.Tables[0].Rows[0]["Sequnce"].ToString() != string.Empty)
                {
                    model.Sequnce = Int32.Parse(ds.Tables[0].Rows[0]["Sequnce"].ToString());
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
            strSql.Append("select UpdateID,ProjectID,UpdateTitle,UpdateContent,UpdateTime,OnlyBacker, Sequnce ");
            strSql.Append(" FROM T_ProjectUpdate");
            // strWhere is inserted verbatim as the WHERE condition; a blank value lists every
            // update, and null throws on Trim().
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
            // Top of 0 or less drops the TOP clause. GetModelList relies on this overload with
            // Top=100000.
            if (Top > 0)
            {
                strSql.Append(" top " + Top.ToString());
            }
            strSql.Append(" UpdateID,ProjectID,UpdateTitle,UpdateContent,UpdateTime,OnlyBacker, Sequnce ");
            strSql.Append(" FROM T_ProjectUpdate ");
            if (strWhere.Trim() != "")
            {
                strSql.Append(" where " + strWhere);
            }
            // filedOrder is always appended, so it must name a sort column such as " Sequnce
            // Desc".
            strSql.Append(" order by " + filedOrder);
            return DBHelper.Query(strSql.ToString());
        }

        /// <summary>
        /// 根据条件返回一个update 列表，每个update包含titlt, count of comments next to it
        /// </summary>
        /// <param name="strWhere"></param>
        /// <returns></returns>
        public DataTable GetUpdateList(string strWhere)
        {
            StringBuilder strSql = new StringBuilder();

            // The left join keeps updates that have no comments, and COUNT(c.CommentID) gives them
            // 0. Because the condition is placed before GROUP BY, strWhere must use the aliases u
            // or c, for example "u.ProjectID=5".
            strSql.Append(
@"select u.UpdateID, u.UpdateTitle, COUNT(c.CommentID) as CommentsCount, u.Sequnce  from T_ProjectUpdate u ");
            strSql.Append(
@"     left join T_UpdateComments c ");
            strSql.Append(
@"     on u.UpdateID = c.UpdateID ");
            if (strWhere.Trim() != "")
            {
                strSql.Append(" where " + strWhere);
            }
            // Every selected column that is not aggregated has to appear here, so adding a column
            // to the SELECT list means adding it to the GROUP BY as well.
            strSql.Append(@" group by u.UpdateID, u.UpdateTitle, u.Sequnce");
            return DBHelper.Query(strSql.ToString()).Tables[0];
        }

        /// <summary>
        /// 返回一个最新的投资人更新的列表
        /// </summary>
        /// <param name="top"></param>
        /// <returns></returns>
        public List<UpdateViewModel> GetLastProjectUpdate(int top)
        {
            // Inner joins drop any update whose project has no matching V_Location row for its
            // CityCode. Rows are ordered newest UpdateTime first before TOP(@top) is applied.
            string sql = @" select top (@top) p.ProjectID,p.ProjectName, p.CategoryDesc, loc.Location, pu.UpdateID,pu.Sequnce, pu.UpdateTitle, pu.UpdateContent from T_Project p
	                        join T_ProjectUpdate pu
		                        on p.ProjectID = pu.ProjectID
	                        join V_Location loc
		                        on loc.CityCode = p.CityCode
                        order by pu.UpdateTime desc		";
            DataTable dt = DBHelper.Query(sql, new SqlParameter("@top", top)).Tables[0];
            List<UpdateViewModel> result = new List<UpdateViewModel>();
            // With no rows this returns null instead of an empty list, so callers must handle
            // null.
            if (dt.Rows.Count > 0)
            {


                foreach (DataRow dr in dt.Rows)
                {
                    UpdateViewModel update = new UpdateViewModel();
                    // ID columns are guarded against NULL the same way as in GetModel.
                    if (dr["UpdateID"].ToString() != "")
                    {
                        update.UpdateID = int.Parse(dr["UpdateID"].ToString());
                    }
                    if (dr["ProjectID"].ToString() != "")
                    {
                        update.ProjectId = int.Parse(dr["ProjectID"].ToString());
                    }
                    update.UpdateTitle = dr["UpdateTitle"].ToString();
                    update.UpdateContent = dr["UpdateContent"].ToString();
                    update.ProjectName = dr["ProjectName"].ToString();
                    update.CategoryDesc = dr["CategoryDesc"].ToString();
                    update.Location = dr["Location"].ToString();
                    update.Sequence = int.Parse(dr["Sequnce"].ToString());
                    result.Add(update);
                }
                return result;
            }
            else
                return null;
        }
        
        /// <summary>
        /// 取得某个项目的more info列表，只有最少部分的项目描述记录
        /// </summary>
        /// <param name="projectId"></param>
        /// <returns></returns>
        public List<UpdateViewModel> GetUpdateListByProjectID(int projectId)
        {
            List<UpdateViewModel> updateList = new List<UpdateViewModel>();

            // The project is fetched here before the update list is read.
            projectDAL.GetModel(projectId);

            // The filter becomes a literal condition such as "ProjectID=42". Updates are sorted by
            // Sequnce descending and capped at 100000 rows through GetModelList.
            List<WAModel.Projects.ProjectUpdate> updates = this.GetModelList(string.Concat("ProjectID=",projectId), " Sequnce Desc");
            foreach (var item in updates)
            {
                // Each update is turned into a brief view with its own project, user, location and
                // comment lookups, so a project with n updates makes n rounds of those calls.
                UpdateViewModel updateViewModel = SetUpdateView(item);
                updateViewModel.Sequence = item.Sequnce;
                updateList.Add(updateViewModel);
            }

            return updateList;
        }

        /// <summary>
        /// 返回one more info's view model, the whole description for one update
        /// </summary>
        /// <param name="updateId"></param>
        /// <returns></returns>
        public UpdateViewModel GetUpdateView(int updateId)
        {
            // An unknown updateId returns null before any other lookup is made.
            WAModel.Projects.ProjectUpdate update = this.GetModel(updateId);
            if (update == null)
            {
                return null;
            }
            // ProjectID.Value throws if the stored update has no ProjectID, so this method
            // requires that column to be set.
            WAModel.Projects.Project project = projectDAL.GetModel(update.ProjectID.Value);

            UpdateViewModel updateViewModel = new UpdateViewModel();
            // The user loaded is the project owner, not a separate author of the update, so
            // UpdateUserName and UserPhoto always show the owner.
            var user = userDAL.GetModel(project.UserID);
            updateViewModel.UpdateUserName = user.NickName;
            updateViewModel.UserPhoto = user.Photo;
            updateViewModel.UpdateID = update.UpdateID;
            updateViewModel.CategoryDesc = project.CategoryDesc;
            updateViewModel.Location = locDAL.GetLocationByCityID(project.CityCode);
            updateViewModel.ProjectId = update.ProjectID;
            updateViewModel.ProjectName = project.ProjectName;
            updateViewModel.UpdateContent = update.UpdateContent;
            // Unlike SetUpdateView, the full view turns off the content brief and calls the
            // comment lookup without the leading 3 argument; the other fields are filled the same
            // way.
            updateViewModel.ShowContentBrief = false;
            updateViewModel.UpdateTime = update.UpdateTime.Value;
            updateViewModel.UpdateTitle = update.UpdateTitle;
            int totalcount = 0;
            // Comments are requested with a literal filter such as "UpdateID=12". totalcount
            // receives the comment total through the out parameter and becomes CommentCount.
            var result = commentDAL.GetTableList(string.Concat("UpdateID=", updateViewModel.UpdateID), out totalcount);
            updateViewModel.Comments = result;
            updateViewModel.CommentCount = totalcount;
            updateViewModel.ProjectOwnerId = project.UserID;
            // The image path joins the three project fields with no separator: CreationCode "x",
            // CategoryID 3 and UserID 7 give "../ProjectPics/x37140X105.jpg".
            updateViewModel.ProjectImage = "../ProjectPics/" + project.CreationCode + project.CategoryID + project.UserID + "140X105.jpg";
            updateViewModel.Sequence = update.Sequnce;
            updateViewModel.OnlyBacker = update.OnlyBacker;
            return updateViewModel;
        }



        /// <summary>
        /// 获取从[fromIndex, toIndex]的update list
        /// </summary>
        /// <param name="fromIndex"></param>
        /// <param name="toIndex"></param>
        /// <returns></returns>
        public List<UpdateViewModel> GetUpdateList(int fromIndex, int toIndex)
        {
            List<UpdateViewModel> updateList = new List<UpdateViewModel>();

            // Pages through updates by newest UpdateTime using 1-based inclusive indexes
            // M=fromIndex and N=toIndex. The inner query marks the first M-1 newest updates and
            // NOT EXISTS excludes them, then TOP(N-M+1) takes the next ones. For example, from 11
            // to 20 skips the 10 newest updates and returns the following 10, while fromIndex 1
            // gives TOP(0) inside, so nothing is skipped.
            string sql = @" SELECT TOP (@N-@M+1) * FROM T_ProjectUpdate AS a WHERE Not Exists
                         (Select * From (Select Top (@M-1) * From T_ProjectUpdate order by UpdateTime DESC) b Where b.UpdateID=a.UpdateID ) 
                         Order by UpdateTime DESC";
            DataSet ds = DBHelper.Query(sql, new SqlParameter("@M", fromIndex), new SqlParameter("@N", toIndex));

            // select * supplies every column DataTableToList reads, so this query and the
            // converter must stay in step.
            List<WAModel.Projects.ProjectUpdate> updates = DataTableToList(ds.Tables[0]);

            foreach (var item in updates)
            {
                UpdateViewModel updateViewModel = SetUpdateView(item);
                updateList.Add(updateViewModel);
            }

            return updateList;
        }

        /// <summary>
        /// Builds the brief view used in lists. It loads the project by ProjectID.Value, which must
        /// not be null, then the owner, the location text and the comments, and sets
        /// ShowContentBrief to true.
        /// </summary>
        private UpdateViewModel SetUpdateView(WAModel.Projects.ProjectUpdate update)
        {
            WAModel.Projects.Project project = projectDAL.GetModel(update.ProjectID.Value);

            UpdateViewModel updateViewModel = new UpdateViewModel();
            var user = userDAL.GetModel(project.UserID);
            updateViewModel.UpdateUserName = user.NickName;
            updateViewModel.UserPhoto = user.Photo;
            updateViewModel.UpdateID = update.UpdateID;
            updateViewModel.CategoryDesc = project.CategoryDesc;
            updateViewModel.Location = locDAL.GetLocationByCityID(project.CityCode);
            updateViewModel.ProjectId = update.ProjectID;
            updateViewModel.ProjectName = project.ProjectName;
            updateViewModel.UpdateContent = update.UpdateContent;
            updateViewModel.ShowContentBrief = true;
            updateViewModel.UpdateTime = update.UpdateTime.Value;
            updateViewModel.UpdateTitle = update.UpdateTitle;
            int totalcount = 0;
            // Unlike GetUpdateView, this call passes 3 as the first argument to GetTableList;
            // CommentCount still comes from the out total.
            var result = commentDAL.GetTableList(3, string.Concat("UpdateID=", updateViewModel.UpdateID), out totalcount);
            updateViewModel.Comments = result;
            updateViewModel.CommentCount = totalcount;
            updateViewModel.ProjectOwnerId = project.UserID;
            updateViewModel.ProjectImage = "../ProjectPics/" + project.CreationCode + project.CategoryID + project.UserID + "140X105.jpg";
            updateViewModel.Sequence = update.Sequnce;
            updateViewModel.OnlyBacker = update.OnlyBacker;
            return updateViewModel;
        }


        /// <summary>
        /// 通过updateid获得project update view
        /// </summary>
        /// <param name="updateId"></param>
        /// <returns></returns>
        public UpdateViewModel GetUpdateInfoById(int updateId)
        {
            WAModel.Projects.ProjectUpdate update = this.GetModel(updateId);
            // An unknown id yields null; otherwise the result is the brief view, not the full one
            // from GetUpdateView.
            return update == null ? null : SetUpdateView(update);
        }
        /// <summary>
        /// 获得数据列表
        /// </summary>
        public List<WAModel.Projects.ProjectUpdate> GetModelList(string strWhere, string orderString)
        {
            // Reuses the Top overload with a fixed 100000-row cap, so the result is never
            // unbounded, and orderString is required by that overload.
            DataSet ds = GetList(100000, strWhere, orderString);
           

            return DataTableToList(ds.Tables[0]);
        }
        /// <summary>
        /// 转换table
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        public List<WAModel.Projects.ProjectUpdate> DataTableToList(DataTable dt)
        {
            List<WAModel.Projects.ProjectUpdate> modelList = new List<WAModel.Projects.ProjectUpdate>();
            // An empty table gives an empty list, never null, unlike GetLastProjectUpdate.
            int rowsCount = dt.Rows.Count;
            if (rowsCount > 0)
            {
                WAModel.Projects.ProjectUpdate model;
                for (int n = 0; n < rowsCount; n++)
                {
                    model = new WAModel.Projects.ProjectUpdate();
                    // NULL handling here matches GetModel exactly: empty ToString() values are
                    // skipped, and OnlyBacker accepts "1" or "true" in any case.
                    if (dt.Rows[n]["UpdateID"].ToString() != "")
                    {
                        model.UpdateID = int.Parse(dt.Rows[n]["UpdateID"].ToString());
                    }
                    if (dt.Rows[n]["ProjectID"].ToString() != "")
                    {
                        model.ProjectID = int.Parse(dt.Rows[n]["ProjectID"].ToString());
                    }
                    model.UpdateTitle = dt.Rows[n]["UpdateTitle"].ToString();
                    model.UpdateContent = dt.Rows[n]["UpdateContent"].ToString();
                    if (dt.Rows[n]["UpdateTime"].ToString() != "")
                    {
                        model.UpdateTime = DateTime.Parse(dt.Rows[n]["UpdateTime"].ToString());
                    }
                    if (dt.Rows[n]["OnlyBacker"].ToString() != "")
                    {
                        if ((dt.Rows[n]["OnlyBacker"].ToString() == "1") || (dt.Rows[n]["OnlyBacker"].ToString().ToLower() == "true"))
                        {
                            model.OnlyBacker = true;
                        }
                        else
                        {
                            model.OnlyBacker = false;
                        }
                    }
                    if (dt.Rows[n]["Sequnce"].ToString() != string.Empty)
                    {
                        model.Sequnce = Int32.Parse(dt.Rows[n]["Sequnce"].ToString());
                    }

                    modelList.Add(model);
                }

            }
            return modelList;
        }

        public string GetUpdatedProjectCount()
        {
            // Counts projects that have at least one update, and returns the number as a string
            // rather than an int.
            string sql = @"SELECT COUNT(DISTINCT PROJECTID) FROM T_PROJECTUPDATE";
            return DBHelper.ExecuteScalar(sql).ToString();
        }

        public int GetMaxSequnce(int projectId)
        {
            // ISNULL turns the NULL that MAX gives for a project with no updates into 0, so
            // int.Parse below always receives a number.
            string sql = @"SELECT ISNULL(Max(Sequnce),0) FROM T_PROJECTUPDATE WHERE PROJECTID=@ProjectID";

            return int.Parse(DBHelper.ExecuteScalar(sql, new SqlParameter("@ProjectID", projectId)).ToString());
        }
        #endregion  BasicMethod
    }
}
