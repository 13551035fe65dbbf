/*
 * Stores and reads promotion sources for projects in T_PopularizeSource: adding a source, deleting
 * one by SourceID, counting visits per source, and listing sources. Each method builds SQL text
 * and hands it to DBHelper. Add, Delete and UpdateAccessCount pass their values as SqlParameters,
 * while GetList appends the caller's filter and sort text as written.
 */
#region Model
using System.Data;
using System.Text;
using System.Data.SqlClient;
using Microsoft.ApplicationBlocks.Data;
#endregion
namespace QuasaLia.TELLALOR.Projects
{
    /// <summary>
    /// 数据访问类:PopularizeSource
    /// </summary>
    public class PopularizeSource
    {
        #region 添加项目推广点击源记录
        public void Add(QuasaLia.WAModel.Projects.PopularizeSource model)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("insert into T_PopularizeSource ");
            strSql.Append(" (ProjectID,SourceName,SourceIdentity,SourceStartDate,SourceRemark)");
            strSql.Append(" values");
            strSql.Append(" (@ProjectID,@SourceName,@SourceIdentity,@SourceStartDate,@SourceRemark)");
            // Each parameter takes its type from the model value it is built from.
            SqlParameter[] parameters = {
					new SqlParameter("@ProjectID", model.ProjectID),
					new SqlParameter("@SourceName", model.SourceName),
					new SqlParameter("@SourceIdentity", model.SourceIdentity),
					new SqlParameter("@SourceStartDate", model.SourceStartDate),
					new SqlParameter("@SourceRemark", model.SourceRemark)};
            DBHelper.ExecuteSql(strSql.ToString(), parameters);
        }
        #endregion

        #region 删除推广源记录
        public void Delete(int sourceID)
        {
            string strSql = "delete from T_PopularizeSource where SourceID=@SourceID";
            SqlParameter[] parameters = { new SqlParameter("@SourceID", sourceID) };
            DBHelper.ExecuteSql(strSql, parameters);
        }
        #endregion

        #region 更新项目推广点击次数
        public void UpdateAccessCount(int projectId, string sourceIdentity)
        {
            // The increment is done inside the UPDATE, so no read is needed first. If no row
            // matches this ProjectID and SourceIdentity, nothing changes and no row is created; if
            // several match, each one is incremented.
            string strSql = "update T_PopularizeSource set AccessCount=AccessCount+1 where ProjectID=@ProjectID and SourceIdentity=@SourceIdentity";
            SqlParameter[] parameters = {new SqlParameter("@ProjectID",projectId),
                                            new SqlParameter("@SourceIdentity",sourceIdentity)};

            DBHelper.ExecuteSql(strSql, parameters);
        }
        #endregion

        #region 获取推广源列表
        /// <summary>
        /// 获得数据列表
        /// </summary>
        public DataTable GetList(string where,string order)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select * from T_PopularizeSource");
            // where and order are both optional; null or empty leaves the clause out. Example:
            // "ProjectID=3" and "SourceID desc" give "select * from T_PopularizeSource where
            // ProjectID=3 order by SourceID desc".
            if (!string.IsNullOrEmpty(where))
            {
                strSql.Append(" where " + where);
            }
            if (!string.IsNullOrEmpty(order))
            {
                strSql.Append(" order by " + order);
            }
            // Only the first table of the returned DataSet is used.
            return DBHelper.Query(strSql.ToString()).Tables[0];
        }
        #endregion
    }
}
