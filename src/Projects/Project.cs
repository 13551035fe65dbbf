/*
 * Reads and writes project rows in SQL Server through DBHelper, and either returns raw DataTables
 * or maps rows into ProjectModel, ProjectShowModel or ProjectViewModel objects. The queries fall
 * into a few groups: per-user counts, listing pages that join project, user, location and the
 * backing view and then cut a page with ROW_NUMBER, lookups over V_ProjectDetail, report queries,
 * and plain insert, update, delete and select on T_Project. The three public mappers read columns
 * by name, so every query that feeds one must return exactly the column names and aliases that
 * mapper expects. The class keeps no state between calls, and each method sends its own statement
 * through DBHelper.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Microsoft.ApplicationBlocks.Data;
using System.Text;
using System.Collections.Generic;
using QuasaLia.WAModel.Projects;
using QuasaLia.WAModel.ViewModels;
using QuasaLia.WAModel.Common;
using WACommon;
using ProjectModel = QuasaLia.WAModel.Projects.Project;


namespace QuasaLia.TELLALOR.Projects
{
    /// <summary>
    /// 数据访问类:Project
    /// </summary>
    public class Project
    {
        /// <summary>
        /// Counts T_Project rows. The where text is appended verbatim after " where ", so it must
        /// be a complete SQL predicate over T_Project columns with no alias. Null or empty text
        /// counts every row.
        /// </summary>
        public int GetCount(string where)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select count(projectid) from t_project");
            if (!string.IsNullOrEmpty(where))
            {
                strSql.Append(" where ").Append(where);
            }
            // A count query always yields one scalar row, so the conversion to int has a number to
            // work with even when no rows match, and it gives 0 in that case.
            return Convert.ToInt32(DBHelper.ExecuteScalar(strSql.ToString()));
        }

        /// <summary>
        /// 根据 [created 用户ID]获取项目总数
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public int GetCreatedCountByUser(int userId)
        {
            StringBuilder strSql = new StringBuilder();
            // Counts the projects whose owner column equals the user, which means the projects
            // that user created.
            strSql.Append("select count(projectid) from t_project where userId=@userId");

            SqlParameter[] parameters ={
					                                new SqlParameter("userId",userId)
					                        };
            return Convert.ToInt32(DBHelper.ExecuteScalar(strSql.ToString(), parameters));

        }

        /// <summary>
        /// 根据 [supported 用户ID]获取项目总数
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public int GetSupportedCountByUser(int userId)
        {
            StringBuilder strSql = new StringBuilder();
            // distinct projectid makes a project the user backed several times count once. Backs
            // whose status is the CANCELED or OVERDUE text are ignored, and those texts are
            // spliced in as SQL literals. Example: backs on project 5 (paid), project 5 again
            // (paid) and project 9 (canceled) give a count of 1.
            strSql.Append("select count(distinct projectid) from t_projectback where status<>'"
                + BackStatus.CANCELED + "' and status<>'" + BackStatus.OVERDUE
                + "' and userId=@userId");

            SqlParameter[] parameters ={
					                                new SqlParameter("userId",userId)
					                        };
            return Convert.ToInt32(DBHelper.ExecuteScalar(strSql.ToString(), parameters));

        }


        public DataTable QueryProjectListByUser(int userId)
        {
            // The left join keeps projects that have no backs. ISNULL turns their missing amount
            // into 0, and COUNT(back.BackID) skips the null ID, so such a project shows 0 and 0
            // rather than a count of 1. Example: backs of 50 and 30 give TotalBackAmount 80 and
            // TotalBackCount 2. This joins T_ProjectBack directly with no status filter, so backs
            // of every status are counted.
            string sql = @"select project.ProjectID,project.UserID, project.ProjectName,project.Status, project.DueDate, SUM(isnull(back.Amount,0)) as TotalBackAmount, COUNT(back.BackID) as TotalBackCount from dbo.T_Project project
	                            left join T_ProjectBack back
		                            on project.ProjectID = back.ProjectID
                            where project.UserID=@UserID
                            group by 	project.ProjectID,project.ProjectName,project.Status, project.DueDate,project.UserID";

            SqlParameter[] parameters = new SqlParameter[] { 
                new SqlParameter("@UserID", userId)            };
            return DBHelper.Query(sql, parameters).Tables[0];
        }


        /// <summary>
        /// 创建人获取待审核的项目列表
        /// </summary>
        /// <param name="projectStatus"></param>
        /// <returns></returns>
        public DataTable GetAuditingProjectListByProjectStatus(string projectStatus)
        {

            // Lists projects in the given status with the owner's nickname and the location text.
            // Both joins are left joins, so a project with no matching user or city still appears,
            // with nulls in those columns.
            string sql = @"select project.ProjectID,u.NickName, project.ProjectName,project.Status, project.CategoryDesc,loc.Location
                                from dbo.T_Project project
	                            left join T_User u
									on project.UserID = u.UserID
								left join V_Location loc
									on loc.CityCode = project.CityCode
                           where project.status=@Status";

            // A null status is sent as an empty string, so the query then matches only projects
            // whose Status is stored as empty text, and it does not fail.
            SqlParameter[] parameters = new SqlParameter[] {
                new SqlParameter("@Status", projectStatus ?? string.Empty) };
            return DBHelper.Query(sql, parameters).Tables[0];
        }


        /// <summary>
        /// 根据 [starred 用户ID]获取收藏的项目总数
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public int GetStarredCountByUser(int userId)
        {
            StringBuilder strSql = new StringBuilder();
            // Starred projects are t_subscribe rows joined to the user through the email address
            // rather than the user ID. The count therefore follows the user's current email, and
            // it counts subscription rows, so two subscriptions to one project count as two.
            strSql.Append("select count(projectid) from t_subscribe sub join t_user u on sub.email=u.email where u.userId=@userId");

            SqlParameter[] parameters ={
					                                new SqlParameter("userId",userId)
					                        };
            return Convert.ToInt32(DBHelper.ExecuteScalar(strSql.ToString(), parameters));
        }

        /// <summary>
        /// 获得数据列表,List<T>
        /// </summary>
        public List<ProjectModel> GetModelList(string strWhere)
        {
            // Runs GetList with the same raw predicate and maps the first table. strWhere follows
            // GetList's rules: empty means all rows, and null throws when Trim is called on it.
            DataSet ds = GetList(strWhere);
            return DataTableToList(ds.Tables[0]);
        }
        /// <summary>
        /// 将查询结果转换为列表。
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        public List<ProjectModel> DataTableToList(DataTable dt)
        {
            // Always returns a list, which is empty when the table has no rows; it never returns
            // null.
            List<ProjectModel> modelList = new List<ProjectModel>();
            int rowsCount = dt.Rows.Count;
            if (rowsCount > 0)
            {
                ProjectModel model;
                // Every column read below must exist in dt, or the DataRow indexer throws, so only
                // full T_Project-shaped results fit, such as GetList's output.
                for (int n = 0; n < rowsCount; n++)
                {
                    model = new ProjectModel();
                    // A DBNull column gives "" from ToString, so each non-string field is parsed
                    // only when text is present and otherwise keeps the model's default. Numbers
                    // and dates go out through ToString and back through Parse under the same
                    // current culture.
                    if (dt.Rows[n]["ProjectID"].ToString() != "")
                    {
                        model.ProjectID = int.Parse(dt.Rows[n]["ProjectID"].ToString());
                    }
                    if (dt.Rows[n]["UserID"].ToString() != "")
                    {
                        model.UserID = int.Parse(dt.Rows[n]["UserID"].ToString());
                    }
                    model.ProjectName = dt.Rows[n]["ProjectName"].ToString();
                    model.Description = dt.Rows[n]["Description"].ToString();
                    model.ProjectPhoto = dt.Rows[n]["ProjectPhoto"].ToString();
                    // CategoryID and CityCode stay strings on ProjectModel.
                    // DataTableToShowModelList, by contrast, parses CategoryID to int.
                    model.CategoryID = dt.Rows[n]["CategoryID"].ToString();
                    model.CategoryDesc = dt.Rows[n]["CategoryDesc"].ToString();
                    model.CityCode = dt.Rows[n]["CityCode"].ToString();
                    model.Status = dt.Rows[n]["Status"].ToString();
                    if (dt.Rows[n]["Goal"].ToString() != "")
                    {
                        model.Goal = decimal.Parse(dt.Rows[n]["Goal"].ToString());
                    }
                    if (dt.Rows[n]["DueDate"].ToString() != "")
                    {
                        model.DueDate = DateTime.Parse(dt.Rows[n]["DueDate"].ToString());
                    }
                    model.VideoCode = dt.Rows[n]["VideoCode"].ToString();
                    model.DetailDesc = dt.Rows[n]["DetailDesc"].ToString();
                    model.BackEmail = dt.Rows[n]["BackEmail"].ToString();
                    model.CancelEmail = dt.Rows[n]["CancelEmail"].ToString();
                    model.ADContent = dt.Rows[n]["ADContent"].ToString();
                    model.ADPhoto = dt.Rows[n]["ADPhoto"].ToString();
                    model.Editor = dt.Rows[n]["Editor"].ToString();
                    model.CreationCode = dt.Rows[n]["CreationCode"].ToString();
                    if (dt.Rows[n]["CreateTime"].ToString() != "")
                    {
                        model.CreateTime = DateTime.Parse(dt.Rows[n]["CreateTime"].ToString());
                    }
                    modelList.Add(model);
                }
            }
            return modelList;
        }


        /// <summary>
        /// 根据用户ID,或标题获取项目列表
        /// </summary>
        /// <param name="where"></param>
        /// <returns></returns>
        public DataTable GetProjectList(string where)
        {

            // The inner join with T_User drops any project whose owner row is missing. The where
            // text is appended raw and may use the aliases project and u; null where throws on
            // Trim.
            string sql = @"select project.ProjectID,project.Status, project.ProjectName,Project.Status, project.Description, project.CategoryDesc, project.DueDate
                        , u.NickName,u.Email from T_Project project
	                        join T_User u
		                        on u.UserID = project.UserID ";

            if (where.Trim() != "")
            {
                sql += " where " + where;
            }

            return DBHelper.Query(sql).Tables[0];
        }



        /// <summary>
        /// 根据推荐位置，项目类型获得项目列表
        /// </summary>
        /// <param name="recommendedCategory"></param>
        /// <param name="projectCategoryId"></param>
        /// <returns></returns>
        public List<ProjectShowModel> GetProjectShowModelListByRecommendCategory(string recommendedCategory, int? projectCategoryId)
        {
            // The derived table aggregates each project once. TotalBack and TotlBackCount come
            // from V_LOCKED_PAID_BACK, DueDays is DateDiff in days from now to DueDate, and
            // TotalBackPercentage is total divided by Goal times 100, truncated by convert(int).
            // Example: Goal 2000 with backs of 500 and 250 gives 750/2000*100 = 37.5, which
            // becomes 37. The outer join to T_ProjectRecommended is inner, so only recommended
            // projects are returned. Every project's Goal must be non-zero because the percentage
            // divides by it.
            string sql = @"select * from T_ProjectRecommended recommend
	                        join (
		                        SELECT project.ProjectID,project.CreateTime,project.Status as ProjectStatus, project.CategoryID, project.ProjectName, project.Description,project.CreationCode
                                                    ,project.CategoryDesc, loc.Location as Address, 
                                                    DateDiff(d,GETDATE(),project.DueDate) as DueDays
                                                    , u.UserID, u.NickName as UserName, SUM(isnull(back.Amount,0)) as TotalBack, Count(back.BackID) as TotlBackCount,
                                                    convert(int, SUM(isnull(back.Amount,0))/project.Goal*100) as TotalBackPercentage,project.DueDate
                                                    FROM T_Project project
	                                                    --left join T_ProjectRecommended pr
		                                               -- on project.ProjectID = pr.ProjectID
	                                                    left join T_User u
		                                                    on u.UserID = project.UserID
	                                                    left join V_Location loc
		                                                    on project.CityCode = loc.CityCode
	                                                    left join V_LOCKED_PAID_BACK back
		                                                    on back.ProjectID = project.ProjectID
                                                    
                                                    group by project.ProjectID, project.ProjectName, project.Description
                                                    ,project.CategoryDesc, loc.Location,project.Status
                                                    ,project.DueDate,project.CategoryID,project.CreateTime
                                                    , u.UserID, u.NickName,project.Goal,project.CreationCode,project.CreateTime
                                                    ) Project
								                        on Project.ProjectID = recommend.ProjectID ";
            // With a category ID, a row must match both the slot and that category.
            if (projectCategoryId.HasValue)
            {
                sql += " where  RecommendCategory=@RecommendCategory	AND ProjectCategoryID=@ProjectCategoryID";
                DataTable dt = DBHelper.Query(sql, new SqlParameter[] { new SqlParameter("@RecommendCategory", recommendedCategory),
                    new SqlParameter("@ProjectCategoryID", projectCategoryId.Value) }).Tables[0];

                return DataTableToShowModelList(dt);
            }

            // With no category ID, only slot rows whose ProjectCategoryID IS NULL are returned.
            // Null therefore means slot entries not tied to a category; it does not mean every
            // category.
            sql += "  where  RecommendCategory=@RecommendCategory	AND ProjectCategoryID IS NULL";

            return DataTableToShowModelList(DBHelper.Query(sql, 
                new SqlParameter[] { new SqlParameter("@RecommendCategory", recommendedCategory) }).Tables[0]);
        }

        /// <summary>
        /// 根据推荐位置获得项目列表
        /// </summary>
        /// <param name="categories"></param>
        /// <returns></returns>
        public List<ProjectShowModel> GetProjectShowModelListByRecommendCatetory(RecommendCategory[] categories, int from, int to)
        {
            // Concatenates the category-independent recommendations of each slot in the order the
            // array gives. A project listed in two slots appears twice. A 1-based inclusive window
            // [from, to] is then cut from the combined list.
            List<ProjectShowModel> modelList = new List<ProjectShowModel>();

            List<ProjectShowModel> ps = null;

            foreach (RecommendCategory category in categories)
            {
                // Passing null selects only slot rows with no project category, as explained in
                // GetProjectShowModelListByRecommendCategory.
                ps = GetProjectShowModelListByRecommendCategory(category.ToString(), null);

                foreach (ProjectShowModel p in ps)
                {
                    modelList.Add(p);
                }
            }

            // Turns the 1-based inclusive range into a 0-based start and a count. Example: from 3
            // and to 7 become start 2 and count 5, so items 3 to 7 are returned.
            from = from - 1;
            to = to - from;

            // When the start is past the end, an empty list is returned. With 4 items and from 3,
            // to 7, Math.Min(5, 2) gives items 3 and 4. from must be at least 1 and to at least
            // from − 1, or GetRange throws.
            if (from < modelList.Count)
            {
                return modelList.GetRange(from, Math.Min(to, modelList.Count - from));
            }

            return new List<ProjectShowModel>();


        }

        /// <summary>
        /// Returns the newest projects in RUNNING status, sorted by CreateTime descending. The top
        /// count is sent as a parameter, so no text is spliced. The left outer join keeps projects
        /// whose owner row is missing, with a null NickName.
        /// </summary>
        public DataTable GetMostRecentlyProject(int top)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select top(@top) ProjectId,ProjectName,[Description],u.NickName,CreateTime,CategoryDesc");
            strSql.Append(" from T_Project prj");
            strSql.Append(" left outer join T_User u");
            strSql.Append(" on prj.UserId = u.UserId");
            strSql.Append(" where prj.Status = 'RUNNING'");
            strSql.Append(" order by CreateTime desc");

            SqlParameter[] parameters = new SqlParameter[] { 
                new SqlParameter("@top",top)
            };

            return DBHelper.Query(strSql.ToString(), parameters).Tables[0];

        }

        /// <summary>
        /// 根据where条件，获取项目列表
        /// </summary>
        /// <returns></returns>
        public List <ProjectShowModel> GetProjectShowModelList(string strWhere, int from, int to)
        {
            // Rows are numbered after GROUP BY, because window functions run on the grouped
            // result, so each project gets one number, ordered by ProjectID descending. The outer
            // filter keeps numbers from @from to @to inclusive, 1-based. Example: from 11 and to
            // 20 gives the second page of ten.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select * from ( ");
            strSql.Append("select ROW_NUMBER() over(order by project.projectid desc)  as rownumber,  ");
            strSql.Append("             project.ProjectID, project.CategoryID, project.ProjectName, project.Description,project.CreationCode   ");
            strSql.Append("                 ,project.CategoryDesc, loc.Location as Address, project.Status as ProjectStatus,   ");
            strSql.Append("             DateDiff(d,GETDATE(),project.DueDate) as DueDays   ");
            strSql.Append("         , u.UserID, u.NickName as UserName, SUM(isnull(back.Amount,0)) as TotalBack, Count(back.BackID) as TotlBackCount,   ");
            strSql.Append("         convert(int, SUM(isnull(back.Amount,0))/project.Goal*100) as TotalBackPercentage,project.DueDate,project.CreateTime   ");
            strSql.Append("                 FROM T_Project project    ");
            strSql.Append("                 left join T_User u   ");
            strSql.Append("                      on u.UserID = project.UserID   ");
            strSql.Append("                 left join V_Location loc   ");
            strSql.Append("                     on project.CityCode = loc.CityCode   ");
            strSql.Append("                 left join V_LOCKED_PAID_BACK back   ");
            strSql.Append("                   on back.ProjectID = project.ProjectID   ");
            // strWhere lands before GROUP BY, so it filters individual joined rows before summing.
            // A predicate on back columns narrows which backs are totalled, not only which
            // projects appear. The aliases project, u, loc and back are available, and null
            // strWhere throws on Trim.
            if (strWhere.Trim().Length > 0)
            {
                strSql.Append("         where 	   ");
                strSql.Append(strWhere);
            }

            strSql.Append("                         group by project.ProjectID, project.ProjectName,project.Description   ");
            strSql.Append("                         ,project.CategoryDesc, loc.Location     ");
            strSql.Append("                         ,project.DueDate,project.CategoryID,project.CreateTime     ");
            strSql.Append("                         , u.UserID, u.NickName,project.Goal,project.CreationCode     ");
            strSql.Append("                         ,project.Status,project.CreateTime   ");

            // @from and @to are parameters, so the page bounds never change the SQL text.
            strSql.Append(") a where rownumber between @from and @to");

            SqlParameter[] parameters = new SqlParameter[]{
                new SqlParameter("@from",from),
                new SqlParameter("@to",to)};

            DataTable dt = DBHelper.Query(strSql.ToString(), parameters).Tables[0];

            return DataTableToShowModelList(dt);

        }

        /// <summary>
        /// 获取最新的项目列表
        /// </summary>
        /// <returns></returns>
        public List<ProjectShowModel> GetNewestProjectShowModelList(int from,int to)
        {
            // Same shape as GetProjectShowModelList, but numbered by CreateTime descending and
            // limited to four project statuses and to projects created within the last three
            // calendar days.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select * from ( ");
            strSql.Append("select ROW_NUMBER() over(order by project.createtime desc)  as rownumber,  ");
            strSql.Append("             project.ProjectID, project.CategoryID, project.ProjectName, project.Description,project.CreationCode   ");
            strSql.Append("                 ,project.CategoryDesc, loc.Location as Address, project.Status as ProjectStatus,   ");
            strSql.Append("             DateDiff(d,GETDATE(),project.DueDate) as DueDays   ");
            strSql.Append("         , u.UserID, u.NickName as UserName, SUM(isnull(back.Amount,0)) as TotalBack, Count(back.BackID) as TotlBackCount,   ");
            strSql.Append("         convert(int, SUM(isnull(back.Amount,0))/project.Goal*100) as TotalBackPercentage,project.DueDate,project.CreateTime   ");
            strSql.Append("                 FROM T_Project project    ");
            strSql.Append("                 left join T_User u   ");
            strSql.Append("                      on u.UserID = project.UserID   ");
            strSql.Append("                 left join V_Location loc   ");
            strSql.Append("                     on project.CityCode = loc.CityCode   ");
            strSql.Append("                 left join V_LOCKED_PAID_BACK back   ");
            strSql.Append("                   on back.ProjectID = project.ProjectID   ");

            // The four status texts are spliced in as literals and OR-ed together. A project in
            // any other status never appears in this list.
            strSql.Append("        where (project.Status='" + ProjectStatus.PAYED + "' or project.Status='" + ProjectStatus.END
                + "' or project.Status='" + ProjectStatus.SUCCESS
                + "' or project.Status='"
                + ProjectStatus.RETURNED + "')");

            strSql.Append("                         group by project.ProjectID, project.ProjectName, project.Description  ");
            strSql.Append("                         ,project.CategoryDesc, loc.Location     ");
            strSql.Append("                         ,project.DueDate,project.CategoryID     ");
            strSql.Append("                         , u.UserID, u.NickName,project.Goal,project.CreationCode, project.CreateTime,project.Status      ");
            // DateDiff in days counts day boundaries crossed. A project created at any hour three
            // calendar days before today gives 3 and is kept, while one created four days before
            // gives 4 and is dropped. HAVING may use CreateTime because it is a GROUP BY column.
            strSql.Append("                         having DateDiff(d,project.CreateTime, GETDATE())<=3");

            strSql.Append(") a where rownumber between @from and @to");

            SqlParameter[] parameters = new SqlParameter[]{
                new SqlParameter("@from",from),
                new SqlParameter("@to",to)};

            DataTable dt = DBHelper.Query(strSql.ToString(), parameters).Tables[0];

            return DataTableToShowModelList(dt);

        }

        /// <summary>
        /// 最热门的项目列表
        /// </summary>
        /// <returns></returns>
        public List<ProjectShowModel> GetHotProjectShowModelList(int from,int to)
        {
            // Uses the same four statuses and the same CreateTime-descending numbering as the
            // newest list; only the HAVING test differs.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select * from ( ");
            strSql.Append("select ROW_NUMBER() over(order by project.createtime desc)  as rownumber,  ");
            strSql.Append("             project.ProjectID,project.CreateTime, project.CategoryID, project.ProjectName, project.Description,project.CreationCode   ");
            strSql.Append("                 ,project.CategoryDesc, loc.Location as Address, project.Status as ProjectStatus,   ");
            strSql.Append("             DateDiff(d,GETDATE(),project.DueDate) as DueDays   ");
            strSql.Append("         , u.UserID, u.NickName as UserName, SUM(isnull(back.Amount,0)) as TotalBack, Count(back.BackID) as TotlBackCount,   ");
            strSql.Append("         convert(int, SUM(isnull(back.Amount,0))/project.Goal*100) as TotalBackPercentage,project.DueDate   ");
            strSql.Append("                 FROM T_Project project    ");
            strSql.Append("                 left join T_User u   ");
            strSql.Append("                      on u.UserID = project.UserID   ");
            strSql.Append("                 left join V_Location loc   ");
            strSql.Append("                     on project.CityCode = loc.CityCode   ");
            strSql.Append("                 left join V_LOCKED_PAID_BACK back   ");
            strSql.Append("                   on back.ProjectID = project.ProjectID   ");

            strSql.Append("        where (project.Status='" + ProjectStatus.PAYED + "' or project.Status='" + ProjectStatus.END
                + "' or project.Status='" + ProjectStatus.SUCCESS
                + "' or project.Status='"
                + ProjectStatus.RETURNED + "')");

            strSql.Append("                         group by project.ProjectID, project.ProjectName, project.Description   ");
            strSql.Append("                         ,project.CategoryDesc, loc.Location     ");
            strSql.Append("                         ,project.DueDate,project.CategoryID     ");
            strSql.Append("                         , u.UserID, u.NickName,project.Goal,project.CreationCode, project.CreateTime ,project.Status   ");
            // Keeps projects with more than 60 backs or a truncated percentage above 100. Example:
            // 40 backs totalling 1500 on a Goal of 1000 gives 150 and is kept. 61 backs at 10% are
            // also kept. 100.9% truncates to 100 and fails the second test.
            strSql.Append("                          having  Count(back.BackID)>60 or convert(int, SUM(isnull(back.Amount,0))/project.Goal*100)>100 ");
            strSql.Append(") a where rownumber between @from and @to");

            SqlParameter[] parameters = new SqlParameter[]{
                new SqlParameter("@from",from),
                new SqlParameter("@to",to)};

            DataTable dt = DBHelper.Query(strSql.ToString(), parameters).Tables[0];

            return DataTableToShowModelList(dt);
        }


        /// <summary>
        /// 即将结束的项目列表
        /// </summary>
        /// <returns></returns>
        public List<ProjectShowModel> GetEndingProjectShowModelList(int from, int to)
        {
            // Lists projects in the same four statuses whose DueDate is still ahead and falls on
            // today or one of the next three calendar days.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select * from ( ");
            strSql.Append("select ROW_NUMBER() over(order by project.createtime desc)  as rownumber,  ");
            strSql.Append("             project.ProjectID, project.CategoryID, project.ProjectName, project.Description,project.CreationCode   ");
            strSql.Append("                 ,project.CategoryDesc, loc.Location as Address, project.Status as ProjectStatus,   ");
            strSql.Append("             DateDiff(d,GETDATE(),project.DueDate) as DueDays   ");
            strSql.Append("         , u.UserID, u.NickName as UserName, SUM(isnull(back.Amount,0)) as TotalBack, Count(back.BackID) as TotlBackCount,   ");
            strSql.Append("         convert(int, SUM(isnull(back.Amount,0))/project.Goal*100) as TotalBackPercentage,project.DueDate,project.CreateTime   ");
            strSql.Append("                 FROM T_Project project    ");
            strSql.Append("                 left join T_User u   ");
            strSql.Append("                      on u.UserID = project.UserID   ");
            strSql.Append("                 left join V_Location loc   ");
            strSql.Append("                     on project.CityCode = loc.CityCode   ");
            strSql.Append("                 left join V_LOCKED_PAID_BACK back   ");
            strSql.Append("                   on back.ProjectID = project.ProjectID   ");


            strSql.Append("        where (project.Status='" + ProjectStatus.PAYED + "' or project.Status='" + ProjectStatus.END
                + "' or project.Status='" + ProjectStatus.SUCCESS
                + "' or project.Status='"
                + ProjectStatus.RETURNED + "')");

            strSql.Append("                         group by project.ProjectID, project.ProjectName, project.Description   ");
            strSql.Append("                         ,project.CategoryDesc, loc.Location     ");
            strSql.Append("                         ,project.DueDate,project.CategoryID     ");
            strSql.Append("                         , u.UserID, u.NickName,project.Goal,project.CreationCode ,project.Status,project.CreateTime   ");
            // DueDate > getdate() drops projects already past due. DateDiff ≤ 3 keeps a project
            // due late on the third day ahead even though more than 72 hours remain, because
            // DateDiff counts day boundaries. DueDays in the result is this same DateDiff value.
            strSql.Append("                           having  DateDiff(d,GETDATE(),project.DueDate)<=3 and project.DueDate > getdate() ");
            strSql.Append(") a where rownumber between @from and @to");

            SqlParameter[] parameters = new SqlParameter[]{
                new SqlParameter("@from",from),
                new SqlParameter("@to",to)};

            DataTable dt = DBHelper.Query(strSql.ToString(), parameters).Tables[0];

            return DataTableToShowModelList(dt);
        }

        /// <summary>
        /// 成功率超过100%
        /// </summary>
        /// <returns></returns>
        public List<ProjectShowModel> GetBackMoreThan100ProjectShowModelList(int from, int to)
        {
            // Lists projects in the same four statuses whose backed total is more than their Goal.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select * from ( ");
            strSql.Append("select ROW_NUMBER() over(order by project.createtime desc)  as rownumber,  ");
            strSql.Append("             project.ProjectID, project.CategoryID, project.ProjectName, project.Description,project.CreationCode   ");
            strSql.Append("                 ,project.CategoryDesc, loc.Location as Address, project.Status as ProjectStatus,   ");
            strSql.Append("             DateDiff(d,GETDATE(),project.DueDate) as DueDays   ");
            strSql.Append("         , u.UserID, u.NickName as UserName, SUM(isnull(back.Amount,0)) as TotalBack, Count(back.BackID) as TotlBackCount,   ");
            strSql.Append("         convert(int, SUM(isnull(back.Amount,0))/project.Goal*100) as TotalBackPercentage,project.DueDate,project.CreateTime   ");
            strSql.Append("                 FROM T_Project project    ");
            strSql.Append("                 left join T_User u   ");
            strSql.Append("                      on u.UserID = project.UserID   ");
            strSql.Append("                 left join V_Location loc   ");
            strSql.Append("                     on project.CityCode = loc.CityCode   ");
            strSql.Append("                 left join V_LOCKED_PAID_BACK back   ");
            strSql.Append("                   on back.ProjectID = project.ProjectID   ");

            strSql.Append("        where (project.Status='" + ProjectStatus.PAYED + "' or project.Status='" + ProjectStatus.END
                + "' or project.Status='" + ProjectStatus.SUCCESS
                + "' or project.Status='"
                + ProjectStatus.RETURNED + "')");

            strSql.Append("                         group by project.ProjectID, project.ProjectName, project.Description   ");
            strSql.Append("                         ,project.CategoryDesc, loc.Location     ");
            strSql.Append("                         ,project.DueDate,project.CategoryID     ");
            strSql.Append("                         , u.UserID, u.NickName,project.Goal,project.CreationCode,project.Status,project.CreateTime    ");
            // The test uses the truncated int percentage, so a project at 100.5% gives 100 and is
            // left out, while 101% is kept.
            strSql.Append("                          having  convert(int, SUM(isnull(back.Amount,0))/project.Goal*100)>100  ");
            strSql.Append(") a where rownumber between @from and @to");

            SqlParameter[] parameters = new SqlParameter[]{
                new SqlParameter("@from",from),
                new SqlParameter("@to",to)};

            DataTable dt = DBHelper.Query(strSql.ToString(), parameters).Tables[0];

            return DataTableToShowModelList(dt);
        }

        /// <summary>
        /// 目标筹款在1000以下
        /// </summary>
        /// <returns></returns>
        public List<ProjectShowModel> GetWeiWeiProjectShowModelList(int from, int to)
        {
            // Lists projects in the same four statuses whose Goal is at most 1000.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select * from ( ");
            strSql.Append("select ROW_NUMBER() over(order by project.createtime desc)  as rownumber,  ");
            strSql.Append("             project.ProjectID, project.CategoryID, project.ProjectName, project.Description,project.CreationCode   ");
            strSql.Append("                 ,project.CategoryDesc, loc.Location as Address, project.Status as ProjectStatus,   ");
            strSql.Append("             DateDiff(d,GETDATE(),project.DueDate) as DueDays   ");
            strSql.Append("         , u.UserID, u.NickName as UserName, SUM(isnull(back.Amount,0)) as TotalBack, Count(back.BackID) as TotlBackCount,   ");
            strSql.Append("         convert(int, SUM(isnull(back.Amount,0))/project.Goal*100) as TotalBackPercentage,project.DueDate,project.CreateTime   ");
            strSql.Append("                 FROM T_Project project    ");
            strSql.Append("                 left join T_User u   ");
            strSql.Append("                      on u.UserID = project.UserID   ");
            strSql.Append("                 left join V_Location loc   ");
            strSql.Append("                     on project.CityCode = loc.CityCode   ");
            strSql.Append("                 left join V_LOCKED_PAID_BACK back   ");
            strSql.Append("                   on back.ProjectID = project.ProjectID   ");

            strSql.Append("        where (project.Status='" + ProjectStatus.PAYED + "' or project.Status='" + ProjectStatus.END
                + "' or project.Status='" + ProjectStatus.SUCCESS
                + "' or project.Status='"
                + ProjectStatus.RETURNED + "')");

            strSql.Append("                         group by project.ProjectID, project.ProjectName, project.Description   ");
            strSql.Append("                         ,project.CategoryDesc, loc.Location     ");
            strSql.Append("                         ,project.DueDate,project.CategoryID     ");
            strSql.Append("                         , u.UserID, u.NickName,project.Goal,project.CreationCode ,project.Status,project.CreateTime    ");
            // The test is inclusive, so a Goal of exactly 1000 is kept. Goal is a GROUP BY column,
            // which lets HAVING use it without aggregating.
            strSql.Append("                          having  project.Goal<=1000    ");
            strSql.Append(") a where rownumber between @from and @to");

            SqlParameter[] parameters = new SqlParameter[]{
                new SqlParameter("@from",from),
                new SqlParameter("@to",to)};

            DataTable dt = DBHelper.Query(strSql.ToString(), parameters).Tables[0];

            return DataTableToShowModelList(dt);
        }


        /// <summary>
        /// 获得创建人ID获得项目列表
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public IList<ProjectViewModel> GetProjectViewModelByCreator(int userId)
        {
            // Returns every V_ProjectDetail row owned by the user, newest CreateTime first, mapped
            // by ToViewModelList. That mapper needs the view's column names, so the select * over
            // the view has to stay.
            string sql = "select * from V_ProjectDetail where UserId=@UserId Order by CreateTime desc";
            SqlParameter[] parameters = new SqlParameter[]{
                new SqlParameter("@UserId",userId)};
            DataTable dt = DBHelper.Query(sql, parameters).Tables[0];
            return ToViewModelList(dt);
        }

        /// <summary>
        /// 根据项目ID获得项目列表
        /// </summary>
        /// <param name="ProjectID"></param>
        /// <returns></returns>
        public IList<ProjectViewModel> GetProjectViewModelByProjectID(int ProjectID)
        {
            // Returns a list even for a single ID. When the project does not exist the list is
            // empty, and each row the view yields for that ID becomes one entry.
            string sql = "select * from V_ProjectDetail where ProjectID=@ProjectID";
            SqlParameter[] parameters = new SqlParameter[]{
                new SqlParameter("@ProjectID",ProjectID)};
            DataTable dt = DBHelper.Query(sql, parameters).Tables[0];
            return ToViewModelList(dt);
        }


        /// <summary>
        /// 获得项目状态获得项目列表
        /// </summary>
        /// <param name="status"></param>
        /// <returns></returns>
        public IList<ProjectViewModel> GetProjectViewModelByStatus(ProjectStatus status)
        {
            // The status is sent as its ToString() text, so it has to match the spelling stored in
            // V_ProjectDetail's Status column.
            string sql = "select * from V_ProjectDetail where Status=@Status";
            SqlParameter[] parameters = new SqlParameter[]{
                new SqlParameter("@Status",status.ToString())};
            DataTable dt = DBHelper.Query(sql, parameters).Tables[0];
            return ToViewModelList(dt);
        }

        /// <summary>
        /// 获得已经支持过的项目
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public IList<ProjectViewModel> GetProjectViewModelBySupporter(int userId)
        {
            // Returns one row per back, not per project, so a project backed twice by the user
            // appears twice, newest back first. OVERDUE and CANCELED backs are left out. Because
            // of the left outer join, a back whose project has no view row yields an all-null row,
            // which maps to a model with ProjectId unset.
            string sql = "select detail.* from T_ProjectBack back ";
            sql += "left outer join V_ProjectDetail detail ";
            sql += "on back.projectId = detail.projectId ";
            sql += "where back.UserId = @UserId and back.Status<>'" + BackStatus.OVERDUE + "' AND back.Status<>'" + BackStatus.CANCELED + "' " + " order by back.BackTime desc";

            SqlParameter[] parameters = new SqlParameter[]{
                new SqlParameter("@UserId",userId)};
            DataTable dt = DBHelper.Query(sql, parameters).Tables[0];
            return ToViewModelList(dt);
        }

        public DataTable GetProjectSubscribe(int userId)
        {
            // For each project the user backed, returns the user's email, the project and an
            // IsSubscribe flag. The flag is the text 'true' when a T_ProjectNoticeSubscribe row
            // exists for that user and project, and 'false' otherwise; it is not a bit column.
            // distinct folds several backs on one project into one row, because all the selected
            // columns are then equal.
            string sql = @"select distinct
            		        a.UserId as BackUserId,
            		        u.Email as BackUserEmail,
            		        a.ProjectId as BackProjectId,
            		        project.ProjectName,
            		        (case when(sub.UserID is Null) then 'false' else 'true' end) as IsSubscribe 
                            from 
            		                (select * from T_ProjectBack where UserId=@UserId) a 
                            join T_Project project 
                                on a.ProjectId = project.ProjectId 
                            join T_User u 
                                on a.UserId = u.UserId 
                            left outer join T_ProjectNoticeSubscribe sub 
                                on sub.UserID = u.UserID and sub.ProjectId = a.ProjectId";

            SqlParameter[] parameters = new SqlParameter[]{
                new SqlParameter("@UserId",userId)};

            return DBHelper.Query(sql, parameters).Tables[0];
        }

        /// <summary>
        /// 获得账户收藏项目
        /// </summary>
        /// <param name="email"></param>
        /// <returns></returns>
        public IList<ProjectViewModel> GetProjectViewModelByStarred(string email)
        {
            // Projects are tied to the subscriber by email, not by user ID, and are sorted by the
            // CreatedTime column, newest first. select * brings the t_subscribe columns along with
            // the view's, and ToViewModelList picks out what it needs by name.
            string sql = "select * from t_subscribe sub ";
            sql += "join V_ProjectDetail detail ";
            sql += "on sub.ProjectId = detail.ProjectId ";
            sql += "where sub.email = @Email Order by CreatedTime desc";

            SqlParameter[] parameters = new SqlParameter[]{
                new SqlParameter("@Email",email)};
            DataTable dt = DBHelper.Query(sql, parameters).Tables[0];
            return ToViewModelList(dt);
        }

        /// <summary>
        /// Builds one ProjectViewModel per row and always returns a list, empty for an empty table.
        /// Every column named below, including Percentage, BackCount, DuaDays and TotalBackAmount,
        /// must exist in dt, so only rows shaped like V_ProjectDetail fit. A field guarded by
        /// ObjectConverter.HasValue is set only when that check passes and otherwise keeps the
        /// model default.
        /// </summary>
        public IList<ProjectViewModel> ToViewModelList(DataTable dt)
        {
            List<ProjectViewModel> modelList = new List<ProjectViewModel>();

            foreach (DataRow row in dt.Rows)
            {
                ProjectViewModel viewModel = new ProjectViewModel();
                if (ObjectConverter.HasValue(row["CategoryId"]))
                    viewModel.CategoryId = ObjectConverter.ToInt32(row["CategoryId"]);
                viewModel.CategoryName = row["CategoryDesc"].ToString();
                if (ObjectConverter.HasValue(row["CityCode"]))
                    viewModel.CityCode = ObjectConverter.ToInt32(row["CityCode"]);
                viewModel.Location = row["Location"].ToString();
                if (ObjectConverter.HasValue(row["Percentage"]))
                    viewModel.Percentage = ObjectConverter.ToDecimal(row["Percentage"]);
                viewModel.ProjectDescription = row["Description"].ToString();
                if (ObjectConverter.HasValue(row["ProjectId"]))
                    viewModel.ProjectId = ObjectConverter.ToInt32(row["ProjectId"]);
                viewModel.ProjectName = row["ProjectName"].ToString();
                viewModel.ProjectNickName = row["NickName"].ToString();
                viewModel.ProjectPhoto = row["ProjectPhoto"].ToString();
                viewModel.CreationCode = row["CreationCode"].ToString();
                // An empty TotalBackAmount, which is what a DBNull gives from ToString, is
                // replaced by "0" before parsing, so a project with no backs gets 0 instead of a
                // parse failure.
                viewModel.TotalBackAmount = decimal.Parse(row["TotalBackAmount"] == null || row["TotalBackAmount"].ToString().Length <= 0 ? "0" : row["TotalBackAmount"].ToString());

                if (ObjectConverter.HasValue(row["UserId"]))
                    viewModel.ProjectUserId = ObjectConverter.ToInt32(row["UserId"]);
                if (ObjectConverter.HasValue(row["BackCount"]))
                    viewModel.BackCount = Convert.ToInt32(row["BackCount"]);

                if (ObjectConverter.HasValue(row["Goal"]))
                    viewModel.ProjectGoal = Convert.ToDecimal(row["Goal"]);
                if (ObjectConverter.HasValue(row["DuaDays"]))
                    viewModel.DuaDays = ObjectConverter.ToInt32(row["DuaDays"]);
                if (ObjectConverter.HasValue(row["Editor"]))
                    viewModel.Editor = row["Editor"].ToString();
                viewModel.ProjectStatus = row["Status"].ToString();
                // DueDate goes through ToString and DateTime.Parse under the current culture, the
                // same culture that produced the text.
                if (ObjectConverter.HasValue(row["DueDate"]))
                    viewModel.DueDate = DateTime.Parse(row["DueDate"].ToString());

                modelList.Add(viewModel);
            }

            return modelList;
        }


        /// <summary>
        /// 将查询结果转换为列表。
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        public List<ProjectShowModel> DataTableToShowModelList(DataTable dt)
        {
            // Shared by every listing query. The columns read here are the aliases those queries
            // define: Address, UserName, ProjectStatus, TotalBack, TotalBackPercentage, DueDays
            // and the spelling TotlBackCount. Renaming an alias in any query breaks this mapper
            // with an ArgumentException. An empty table gives an empty list.
            List<ProjectShowModel> modelList = new List<ProjectShowModel>();
            int rowsCount = dt.Rows.Count;
            if (rowsCount > 0)
            {
                ProjectShowModel model;
                for (int n = 0; n < rowsCount; n++)
                {
                    model = new ProjectShowModel();
                    // ProjectID and UserID stay strings on ProjectShowModel, so a null column
                    // becomes "" rather than 0.
                    model.ProjectID = dt.Rows[n]["ProjectID"].ToString();
                    model.UserID = dt.Rows[n]["UserID"].ToString();
                    model.ProjectName = dt.Rows[n]["ProjectName"].ToString();
                    model.ProjectDescription = dt.Rows[n]["Description"].ToString();
                    if (dt.Rows[n]["CategoryID"].ToString() != "")
                    {
                        model.CategoryID = int.Parse(dt.Rows[n]["CategoryID"].ToString());
                    }
                    model.Category = dt.Rows[n]["CategoryDesc"].ToString();
                    model.Address = dt.Rows[n]["Address"].ToString();
                    if (dt.Rows[n]["DueDate"].ToString() != "")
                    {
                        model.DueDate = DateTime.Parse(dt.Rows[n]["DueDate"].ToString());
                    }
                    // SQL already converts the percentage to int, so the decimal parse and
                    // Convert.ToInt32 see a whole number and give it back unchanged. A null
                    // percentage, from a null Goal, leaves the default.
                    if (dt.Rows[n]["TotalBackPercentage"].ToString() != "")
                    {
                        model.TotalBackPercentage = Convert.ToInt32(decimal.Parse(dt.Rows[n]["TotalBackPercentage"].ToString()));
                    }
                    if (dt.Rows[n]["TotalBack"].ToString() != "")
                    {
                        model.TotalBack = decimal.Parse(dt.Rows[n]["TotalBack"].ToString());
                    }
                    if (dt.Rows[n]["DueDays"].ToString() != "")
                    {
                        model.DueDays = int.Parse(dt.Rows[n]["DueDays"].ToString());
                    }
                    // Reads the TotlBackCount alias into TotalBackCount. COUNT never returns null,
                    // so this is always set when the column is present.
                    if (dt.Rows[n]["TotlBackCount"].ToString() != "")
                    {
                        model.TotalBackCount = int.Parse(dt.Rows[n]["TotlBackCount"].ToString());
                    }
                    model.CreateTime = ObjectConverter.ToDateTime(dt.Rows[n]["CreateTime"]);
                    model.UserName = dt.Rows[n]["UserName"].ToString();
                    model.CreationCode = dt.Rows[n]["CreationCode"].ToString();
                    model.ProjectStatus = dt.Rows[n]["ProjectStatus"].ToString();

                    modelList.Add(model);
                }
            }
            return modelList;
        }


        /// <summary>
        /// 获取项目金额百分比
        /// </summary>
        /// <returns></returns>
        public DataTable GetAmountReport(int projectId)
        {
         // Subquery a totals all of the project's backs, of any status; the BackID filter means a
         // project with no backs has no row in a, and the report is then empty. Subquery b groups
         // the project's backs by their amount, giving pledges and a sum per distinct amount. The
         // join turns each amount into a share of the whole. Example: backs of 10, 10 and 50 give
         // a total of 70, tier 10 with 2 pledges and 20 (about 28.6%), and tier 50 with 1 pledge
         // and 50 (about 71.4%).
         string sql = @"select *, TotalOneAmount/TotalBackAmount*100 as AmountPercentage from (
                            select project.projectid, sum(back.Amount) as TotalBackAmount
                            from T_Project project
	                            left join T_ProjectBack back
		                            on project.ProjectID = back.ProjectID
                            where back.BackID is not null		
                            group by project.ProjectID
                            ) a
                            join 
                            (select project.ProjectID, back.amount as TierAmount, COUNT(back.BackID) PLEDGES, SUM(back.Amount) AS TotalOneAmount
                            from T_Project project
	                            left join T_ProjectBack back
		                            on project.ProjectID = back.ProjectID
                            group by back.Amount, project.ProjectID) b
	                            on a.ProjectID = b.ProjectID
                            where a.ProjectID=@ProjectId";

            SqlParameter[] parameter = new SqlParameter[]{
                new SqlParameter("@ProjectId",projectId)
            };
            return DBHelper.Query(sql, parameter).Tables[0];
        }


        /// <summary>
        /// 获取项目奖励分配比例
        /// </summary>
        /// <param name="projectId"></param>
        /// <returns></returns>
        public DataTable GetRewardDistributeReport(int projectId)
        {
            StringBuilder strSql = new StringBuilder();
            // Groups the project's PAID and LOCKED backs by reward and sums the reward's tier
            // amount, not the backed amount. TotalAmount is the same sum over all such backs.
            // Multiplying by 100 before dividing means integer amounts still give a whole
            // percentage instead of 0. Example: reward A at 20 with 3 backs gives 60, reward B at
            // 100 with 1 back gives 100, TotalAmount is 160, and the shares are 37.5 and 62.5, or
            // 37 and 62 with integer columns.
            strSql.Append("select a.*, Total*100/TotalAmount as AmountPercentage from (");
			strSql.Append("	select count(pb.BackId) as Pledges,Pr.Amount as TierAmount,sum(pr.Amount) as Total,");
			strSql.Append("	pr.Description,(select sum(pr1.Amount) from T_ProjectBack pb1");
			strSql.Append("	left outer join T_ProjectReward pr1");
			strSql.Append("	on pb1.RewardId = pr1.RewardId where (pb1.ProjectId = @ProjectId and pb1.Status='PAID') or (pb1.ProjectId = @ProjectId and pb1.Status='LOCKED')) as TotalAmount from T_ProjectBack pb left outer join T_ProjectReward pr");
			strSql.Append("	on pb.RewardId = pr.RewardId");
			// The two OR branches together mean ProjectId = @ProjectId and Status is PAID or
			// LOCKED. Backs with no reward fall into one group whose summed amount is null, and
			// that gives a null percentage.
			strSql.Append("	where (pb.ProjectId = @ProjectId and pb.Status='PAID') or (pb.ProjectId = @ProjectId and pb.Status='LOCKED')");
			strSql.Append("	group by pb.RewardId,pr.Amount,pr.Description");
            strSql.Append(") a  ");

            SqlParameter[] parameter = new SqlParameter[]{
                new SqlParameter("@ProjectId",projectId)
            };
            return DBHelper.Query(strSql.ToString(),parameter).Tables[0];
        }


        /// <summary>
        /// 获得报告通知停送人列表
        /// </summary>
        /// <param name="projectID"></param>
        /// <returns></returns>
        public DataTable GetReportEmailList(int projectID)
        {
            // Pairs each survey report with the backs on the same project and the same reward, so
            // each backer gets the report for the reward they chose, together with the owner's and
            // backer's names, the backer's email and the survey deadline. Only backs in the PAYED
            // status text are included.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select psr.ReportID,u.UserID as prjUserID,pb.Amount as backAmount,");
            strSql.Append("	u.NickName as prjNickName,bu.UserID as backUserID,bu.NickName as backNickName,");
            strSql.Append("	bu.Email as backEmail,psr.ReportContent,pr.Amount,pr.Description,ps.Deadline");
            strSql.Append(" from T_ProjectSurveyReport psr inner join T_ProjectBack pb");
            strSql.Append(" on psr.ProjectID = pb.ProjectID and psr.RewardID = pb.RewardID");
            strSql.Append(" left outer join T_Project prj on psr.ProjectID = prj.ProjectID");
            strSql.Append(" left outer join T_User u on prj.UserID = u.UserID");
            strSql.Append(" left outer join T_User bu on pb.UserID = bu.UserID");
            // A project with several T_ProjectSurvey rows repeats each report-and-back pair once
            // per survey row.
            strSql.Append(" left outer join T_ProjectSurvey ps on pb.ProjectID = ps.ProjectID");
            strSql.Append(" left outer join T_ProjectReward pr on pb.RewardID = pr.RewardID");
            strSql.Append(" where pb.ProjectID=@ProjectID and pb.Status = '"+BackStatus.PAYED+"'");

            SqlParameter[] parameter = new SqlParameter[]{
                new SqlParameter("@ProjectID",projectID)
            };

            return DBHelper.Query(strSql.ToString(), parameter).Tables[0];
        }

        public Project()
        { }

        /// <summary>
        /// 得到最大ID
        /// </summary>
        public int GetMaxId()
        {
            // Returns whatever DBHelper.GetMaxID computes for the ProjectID column of T_Project;
            // no query text is built here.
            return DBHelper.GetMaxID("ProjectID", "T_Project");
        }

        /// <summary>
        /// 是否存在该记录
        /// </summary>
        public bool Exists(int ProjectID)
        {
            // Reports whether a T_Project row with this ID exists, through DBHelper.Exists on a
            // count(1) query.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select count(1) from T_Project");
            strSql.Append(" where ProjectID=@ProjectID ");
            SqlParameter[] parameters = {
                new SqlParameter("@ProjectID", SqlDbType.Int,4)
            };
            parameters[0].Value = ProjectID;

            return DBHelper.Exists(strSql.ToString(), parameters);
        }

        /// <summary>
        /// 增加一条数据
        /// </summary>
        public int Add(ProjectModel model)
        {
            // Inserts every column except ProjectID, then runs select @@IDENTITY in the same batch
            // so the scalar returned is the identity value just generated. A null scalar is
            // reported as 0, so 0 means no ID came back.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("insert into T_Project(");
            strSql.Append("UserID,ProjectName,Description,ProjectPhoto,CategoryID,CategoryDesc,CityCode,Status,Goal,DueDate,VideoCode,DetailDesc,BackEmail,CancelEmail,ADContent,ADPhoto,Editor,CreationCode,CreateTime)");
            strSql.Append(" values (");
            strSql.Append("@UserID,@ProjectName,@Description,@ProjectPhoto,@CategoryID,@CategoryDesc,@CityCode,@Status,@Goal,@DueDate,@VideoCode,@DetailDesc,@BackEmail,@CancelEmail,@ADContent,@ADPhoto,@Editor,@CreationCode,@CreateTime)");
            strSql.Append(";select @@IDENTITY");
            // parameters[i] is filled by position below, so this array and the assignments must
            // stay in the same order when a column is added or removed.
            SqlParameter[] parameters = {
                new SqlParameter("@UserID", SqlDbType.Int,4),
                new SqlParameter("@ProjectName", SqlDbType.NVarChar,100),
                new SqlParameter("@Description", SqlDbType.NVarChar,1000),
                new SqlParameter("@ProjectPhoto", SqlDbType.NVarChar,100),
                new SqlParameter("@CategoryID", SqlDbType.NVarChar,100),
                new SqlParameter("@CategoryDesc", SqlDbType.NVarChar,100),
                new SqlParameter("@CityCode", SqlDbType.NVarChar,100),
                new SqlParameter("@Status", SqlDbType.NVarChar,100),
                new SqlParameter("@Goal", SqlDbType.Decimal,9),
                new SqlParameter("@DueDate", SqlDbType.DateTime),
                new SqlParameter("@VideoCode", SqlDbType.NVarChar),
                new SqlParameter("@DetailDesc", SqlDbType.NVarChar),
                new SqlParameter("@BackEmail", SqlDbType.NVarChar,1000),
                new SqlParameter("@CancelEmail", SqlDbType.NVarChar,1000),
                new SqlParameter("@ADContent", SqlDbType.NVarChar,1000),
                new SqlParameter("@ADPhoto", SqlDbType.NVarChar,500),
                new SqlParameter("@Editor", SqlDbType.NVarChar,100),
                new SqlParameter("@CreationCode", SqlDbType.NVarChar,100),
                new SqlParameter("@CreateTime", SqlDbType.DateTime)
            };
            parameters[0].Value = model.UserID;
            parameters[1].Value = model.ProjectName;
            parameters[2].Value = model.Description;
            parameters[3].Value = model.ProjectPhoto;
            parameters[4].Value = model.CategoryID;
            parameters[5].Value = model.CategoryDesc;
            parameters[6].Value = model.CityCode;
            parameters[7].Value = model.Status;
            parameters[8].Value = model.Goal;
            parameters[9].Value = model.DueDate;
            parameters[10].Value = model.VideoCode;
            parameters[11].Value = model.DetailDesc;
            parameters[12].Value = model.BackEmail;
            parameters[13].Value = model.CancelEmail;
            parameters[14].Value = model.ADContent;
            parameters[15].Value = model.ADPhoto;
            parameters[16].Value = model.Editor;
            parameters[17].Value = model.CreationCode;
            parameters[18].Value = model.CreateTime;

            // GetSingle runs the insert and the identity select together. Its scalar is the only
            // source of the new ID.
            object obj = DBHelper.GetSingle(strSql.ToString(), parameters);
            if (obj == null)
            {
                return 0;
            }
            return Convert.ToInt32(obj);
        }

        /// <summary>
        /// 更新一条数据
        /// </summary>
        public void Update(ProjectModel model)
        {
            // Overwrites every column of the row, including UserID and CreateTime, from the model.
            // A caller changing a few fields must start from a fully loaded model, for example one
            // from GetModel, or the unchanged fields are replaced with the model's defaults.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("update T_Project set ");
            strSql.Append("UserID=@UserID,");
            strSql.Append("ProjectName=@ProjectName,");
            strSql.Append("Description=@Description,");
            strSql.Append("ProjectPhoto=@ProjectPhoto,");
            strSql.Append("CategoryID=@CategoryID,");
            strSql.Append("CategoryDesc=@CategoryDesc,");
            strSql.Append("CityCode=@CityCode,");
            strSql.Append("Status=@Status,");
            strSql.Append("Goal=@Goal,");
            strSql.Append("DueDate=@DueDate,");
            strSql.Append("VideoCode=@VideoCode,");
            strSql.Append("DetailDesc=@DetailDesc,");
            strSql.Append("BackEmail=@BackEmail,");
            strSql.Append("CancelEmail=@CancelEmail,");
            strSql.Append("ADContent=@ADContent,");
            strSql.Append("ADPhoto=@ADPhoto,");
            strSql.Append("Editor=@Editor,");
            strSql.Append("CreationCode=@CreationCode,");
            strSql.Append("CreateTime=@CreateTime");
            strSql.Append(" where ProjectID=@ProjectID ");
            // Unlike Add, ProjectID is element 0 here, so every later index is one higher than in
            // Add. The assignments below follow this array's order.
            SqlParameter[] parameters = {
                new SqlParameter("@ProjectID", SqlDbType.Int,4),
                new SqlParameter("@UserID", SqlDbType.Int,4),
                new SqlParameter("@ProjectName", SqlDbType.NVarChar,100),
                new SqlParameter("@Description", SqlDbType.NVarChar,1000),
                new SqlParameter("@ProjectPhoto", SqlDbType.NVarChar,100),
                new SqlParameter("@CategoryID", SqlDbType.NVarChar,100),
                new SqlParameter("@CategoryDesc", SqlDbType.NVarChar,100),
                new SqlParameter("@CityCode", SqlDbType.NVarChar,100),
                new SqlParameter("@Status", SqlDbType.NVarChar,100),
                new SqlParameter("@Goal", SqlDbType.Decimal,9),
                new SqlParameter("@DueDate", SqlDbType.DateTime),
                new SqlParameter("@VideoCode", SqlDbType.NVarChar),
                new SqlParameter("@DetailDesc", SqlDbType.NVarChar),
                new SqlParameter("@BackEmail", SqlDbType.NVarChar,1000),
                new SqlParameter("@CancelEmail", SqlDbType.NVarChar,1000),
                new SqlParameter("@ADContent", SqlDbType.NVarChar,1000),
                new SqlParameter("@ADPhoto", SqlDbType.NVarChar,500),
                new SqlParameter("@Editor", SqlDbType.NVarChar,100),
                new SqlParameter("@CreationCode", SqlDbType.NVarChar,100),
                new SqlParameter("@CreateTime", SqlDbType.DateTime)
            };
            parameters[0].Value = model.ProjectID;
            parameters[1].Value = model.UserID;
            parameters[2].Value = model.ProjectName;
            parameters[3].Value = model.Description;
            parameters[4].Value = model.ProjectPhoto;
            parameters[5].Value = model.CategoryID;
            parameters[6].Value = model.CategoryDesc;
            parameters[7].Value = model.CityCode;
            parameters[8].Value = model.Status;
            parameters[9].Value = model.Goal;
            parameters[10].Value = model.DueDate;
            parameters[11].Value = model.VideoCode;
            parameters[12].Value = model.DetailDesc;
            parameters[13].Value = model.BackEmail;
            parameters[14].Value = model.CancelEmail;
            parameters[15].Value = model.ADContent;
            parameters[16].Value = model.ADPhoto;
            parameters[17].Value = model.Editor;
            parameters[18].Value = model.CreationCode;
            parameters[19].Value = model.CreateTime;

            // The result of ExecuteSql is not used, so an ID with no row updates nothing and the
            // caller is not told.
            DBHelper.ExecuteSql(strSql.ToString(), parameters);
        }

        /// <summary>
        /// 删除一条数据
        /// </summary>
        public void Delete(int ProjectID)
        {
            // Removes only the T_Project row with this ID. The statement does not touch rows in
            // other tables that refer to the project.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("delete from T_Project ");
            strSql.Append(" where ProjectID=@ProjectID ");
            SqlParameter[] parameters = {
                new SqlParameter("@ProjectID", SqlDbType.Int,4)
            };
            parameters[0].Value = ProjectID;

            DBHelper.ExecuteSql(strSql.ToString(), parameters);
        }

        /// <summary>
        /// 得到一个对象实体
        /// </summary>
        public ProjectModel GetModel(int ProjectID)
        {
            // Returns null when no row matches, and otherwise a model filled with the same parsing
            // rules as DataTableToList. The two mappings must be kept consistent when columns
            // change.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select  top 1 ProjectID,UserID,ProjectName,Description,ProjectPhoto,CategoryID,CategoryDesc,CityCode,Status,Goal,DueDate,VideoCode,DetailDesc,BackEmail,CancelEmail,ADContent,ADPhoto,Editor,CreationCode,CreateTime from T_Project ");
            strSql.Append(" where ProjectID=@ProjectID ");
            SqlParameter[] parameters = {
                new SqlParameter("@ProjectID", SqlDbType.Int,4)
            };
            parameters[0].Value = ProjectID;

            ProjectModel model = new ProjectModel();
            DataSet ds = DBHelper.Query(strSql.ToString(), parameters);
            // Only the first row is read, and top 1 already limits the result to at most one row.
            if (ds.Tables[0].Rows.Count > 0)
            {
                DataRow row = ds.Tables[0].Rows[0];
                if (row["ProjectID"].ToString() != "")
                {
                    model.ProjectID = int.Parse(row["ProjectID"].ToString());
                }
                if (row["UserID"].ToString() != "")
                {
                    model.UserID = int.Parse(row["UserID"].ToString());
                }
                model.ProjectName = row["ProjectName"].ToString();
                model.Description = row["Description"].ToString();
                model.ProjectPhoto = row["ProjectPhoto"].ToString();
                model.CategoryID = row["CategoryID"].ToString();
                model.CategoryDesc = row["CategoryDesc"].ToString();
                model.CityCode = row["CityCode"].ToString();
                model.Status = row["Status"].ToString();
                if (row["Goal"].ToString() != "")
                {
                    model.Goal = decimal.Parse(row["Goal"].ToString());
                }
                if (row["DueDate"].ToString() != "")
                {
                    model.DueDate = DateTime.Parse(row["DueDate"].ToString());
                }
                model.VideoCode = row["VideoCode"].ToString();
                model.DetailDesc = row["DetailDesc"].ToString();
                model.BackEmail = row["BackEmail"].ToString();
                model.CancelEmail = row["CancelEmail"].ToString();
                model.ADContent = row["ADContent"].ToString();
                model.ADPhoto = row["ADPhoto"].ToString();
                model.Editor = row["Editor"].ToString();
                model.CreationCode = row["CreationCode"].ToString();
                if (row["CreateTime"].ToString() != "")
                {
                    model.CreateTime = DateTime.Parse(row["CreateTime"].ToString());
                }
                return model;
            }
            return null;
        }

        /// <summary>
        /// 获得数据列表
        /// </summary>
        public DataSet GetList(string strWhere)
        {
            // Returns every T_Project column in the order DataTableToList reads them. strWhere is
            // appended raw as a predicate, empty selects all rows, and null throws on Trim.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select ProjectID,UserID,ProjectName,Description,ProjectPhoto,CategoryID,CategoryDesc,CityCode,Status,Goal,DueDate,VideoCode,DetailDesc,BackEmail,CancelEmail,ADContent,ADPhoto,Editor,CreationCode,CreateTime ");
            strSql.Append(" FROM T_Project ");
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
            // Top of 0 or less means no row limit. strWhere follows the other GetList's rules.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select ");
            if (Top > 0)
            {
                strSql.Append(" top " + Top.ToString());
            }
            strSql.Append(" ProjectID,UserID,ProjectName,Description,ProjectPhoto,CategoryID,CategoryDesc,CityCode,Status,Goal,DueDate,VideoCode,DetailDesc,BackEmail,CancelEmail,ADContent,ADPhoto,Editor,CreationCode,CreateTime ");
            strSql.Append(" FROM T_Project ");
            if (strWhere.Trim() != "")
            {
                strSql.Append(" where " + strWhere);
            }
            // filedOrder is always appended after "order by", so it must be a non-empty sort list.
            // Example: Top 5, "" and "CreateTime desc" build select top 5 … FROM T_Project order
            // by CreateTime desc.
            strSql.Append(" order by " + filedOrder);
            return DBHelper.Query(strSql.ToString());
        }
    }
}
