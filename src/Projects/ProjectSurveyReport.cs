/*
 * Stores and reads survey reports in T_ProjectSurveyReport through DBHelper, each report tied to a
 * project and a reward. Lookups by ReportID go through a data reader, and ReaderToModel maps the
 * current row to the model. Exist answers whether a project and reward pair already has a report,
 * and GetList returns a raw DataTable.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.SqlClient;

namespace QuasaLia.TELLALOR.Projects
{
    public class ProjectSurveyReport
    {
        /// <summary>
        /// 增加一个调查报告
        /// </summary>
        public void Add(QuasaLia.WAModel.Projects.ProjectSurveyReport model)
        {
            StringBuilder strSql = new StringBuilder();

            // ReportID is not supplied, so its value is left to the table. The four values are
            // passed as parameters taken straight from the model.
            strSql.Append("insert into T_ProjectSurveyReport(RewardID,ProjectID,ReportContent,Amount)");
            strSql.Append(" values(@RewardID,@ProjectID,@ReportContent,@Amount)");
            SqlParameter[] parameters = {
										new SqlParameter("@RewardID", model.RewardID),
            							new SqlParameter("@ProjectID", model.ProjectID),
										new SqlParameter("@ReportContent", model.ReportContent),
                                        new SqlParameter("@Amount",model.Amount)
            
							};

            DBHelper.ExecuteSql(strSql.ToString(), parameters);
        }

        public DataTable GetList(string where,string order)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select * from T_ProjectSurveyReport");
            // Either argument may be null or empty to skip its clause. Otherwise it is appended as
            // raw SQL, so where must be a valid condition and order a valid order by list. Because
            // of select *, the returned columns follow the table's own columns.
            if(!string.IsNullOrEmpty(where))
            {
                strSql.Append(" where ").Append(where);
            }
            if(!string.IsNullOrEmpty(order))
            {
                strSql.Append(" order by ").Append(order);
            }

            return DBHelper.Query(strSql.ToString()).Tables[0];
        }

        /// <summary>
        /// 得到报告
        /// </summary>
        public QuasaLia.WAModel.Projects.ProjectSurveyReport GetModel(int reportID)
        {
            string strSql = "select * from T_ProjectSurveyReport where ReportID=@ReportID";
            SqlParameter[] parameters = {
					new SqlParameter("@ReportID", reportID)			};
            // The using block disposes the reader on both return paths. Only the first row is
            // mapped, and null comes back when the id has no row.
            using (System.Data.IDataReader dr = DBHelper.ExecuteReader(strSql, parameters))
            {
                if (dr.Read())
                {
                    return ReaderToModel(dr);
                }
                return null;
            }
        }

        /// <summary>
        /// Expects the reader to be already positioned on a row by Read, and reads five columns by
        /// name. ReportContent becomes an empty string when the column is null.
        /// </summary>
        public QuasaLia.WAModel.Projects.ProjectSurveyReport ReaderToModel(System.Data.IDataReader reader)
        {
            QuasaLia.WAModel.Projects.ProjectSurveyReport model = new QuasaLia.WAModel.Projects.ProjectSurveyReport();
            model.ProjectID = global::WACommon.ObjectConverter.ToInt32(reader["ProjectID"]);
            model.RewardID = global::WACommon.ObjectConverter.ToInt32(reader["RewardID"]);
            model.ReportContent = reader["ReportContent"].ToString();
            model.Amount = global::WACommon.ObjectConverter.ToDecimal(reader["Amount"]);
            model.ReportID = global::WACommon.ObjectConverter.ToInt32(reader["ReportID"]);
            return model;
        }

        /// <summary>
        /// 是否存在调查报告
        /// </summary>
        public bool Exist(int projectID,int rewardID)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select count(RewardID) from T_ProjectSurveyReport where ProjectID=@ProjectID and RewardID=@RewardID");
            SqlParameter[] parameters = { 
                                            new SqlParameter("@ProjectID",projectID),
                                            new SqlParameter("@RewardID",rewardID)
                                        };

            // Any count above zero gives true, including 2 or more when the same pair has several
            // reports.
            if (Convert.ToInt32(DBHelper.GetSingle(strSql.ToString(), parameters)) > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 删除调查报告
        /// </summary>
        public void Delete(int reportID)
        {
            // Removes the single report with this id; other reports for the same project are
            // untouched.
            string strSql = "delete from T_ProjectSurveyReport where ReportID=@ReportID";
            SqlParameter[] parameters = { 
                                        new SqlParameter("@ReportID",reportID)
                                        };

            DBHelper.ExecuteSql(strSql, parameters);
        }
    }
}
