/*
 * Stores and reads the survey record of a project in T_ProjectSurvey, looked up by ProjectID. Add
 * inserts the start date and deadline, and Exist counts the rows for a project. GetModel reads the
 * first row through a data reader, which ReaderToModel turns into a model.
 */
using System;
using System.Data;
using System.Text;
using System.Data.SqlClient;
using WACommon;
using QuasaLia.TELLALOR;
using QuasaLia.WAModel.Projects;
namespace QuasaLia.TELLALOR.Projects
{
	/// <summary>
	/// 数据访问类:ProjectSurvey
	/// </summary>
	public class ProjectSurvey
	{
        public void Add(QuasaLia.WAModel.Projects.ProjectSurvey model)
        {
            StringBuilder strSql = new StringBuilder();
            // The parameters are built from the model values directly, so their SQL types are
            // inferred from the .NET types of ProjectID, Deadline and StartDate.
            strSql.Append("insert into T_ProjectSurvey(ProjectID,Deadline,StartDate) values (@ProjectID,@Deadline,@StartDate)");
            SqlParameter[] parameters = {
					new SqlParameter("@ProjectID", model.ProjectID),
					new SqlParameter("@Deadline", model.Deadline),
					new SqlParameter("@StartDate", model.StartDate)};
            DBHelper.ExecuteSql(strSql.ToString(), parameters);
        }

        public bool Exist(int projectID)
        {
            string strSql = "select count(ProjectID) from T_ProjectSurvey where ProjectID=@ProjectID";
            SqlParameter[] parameters = {
					new SqlParameter("@ProjectID", projectID)};
            // Any count above zero, including several rows for one project, reports true.
            int cnt = Convert.ToInt32(DBHelper.GetSingle(strSql, parameters));
            if (cnt > 0)
            {
                return true;
            }

            return false;
        }

        public QuasaLia.WAModel.Projects.ProjectSurvey GetModel(int projectID)
        {
            string strSql = "select * from T_ProjectSurvey where ProjectID=@ProjectID";
            SqlParameter[] parameters = {
					new SqlParameter("@ProjectID", projectID)};
            using (IDataReader dr = DBHelper.ExecuteReader(strSql, parameters))
            {
                // ReaderToModel must run while the reader is still open; the using block closes it
                // only after the model is built. Only the first row is read.
                if (dr.Read())
                {
                    return ReaderToModel(dr);
                }
                else
                {
                    return null;
                }
            }
        }

        public QuasaLia.WAModel.Projects.ProjectSurvey ReaderToModel(IDataReader reader)
        {
            QuasaLia.WAModel.Projects.ProjectSurvey model = new QuasaLia.WAModel.Projects.ProjectSurvey();
            model.ProjectID = ObjectConverter.ToInt32(reader["ProjectID"]);

            model.StartDate = ObjectConverter.ToDateTime(reader["StartDate"]);
            model.Deadline = ObjectConverter.ToDateTime(reader["Deadline"]);

            return model;
        }

	}
}
