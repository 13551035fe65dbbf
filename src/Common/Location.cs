/*
 * Queries the V_Location view to translate between location names and city codes, and to list
 * names or codes that contain a search string. Each method runs one parameterised query through
 * DBHelper. The substring searches wrap the input in % wildcards on both sides.
 */
using System.Data;
using System.Text;
using System.Data.SqlClient;
using QuasaLia.TELLALOR;
using QuasaLia.WAModel.Common;
using System.Collections.Generic;
namespace QuasaLia.TELLALOR.Common
{
	/// <summary>
	/// 数据访问类:Location
	/// </summary>
	public class Location
	{
	    public string GetLocationListJSon(string filter)
        {
            string strSql = "SELECT * FROM V_Location WHERE Location like @Filter ";
            SqlParameter[] parameters = {
					new SqlParameter("@Filter", "%" + filter + "%")
            };
            DataSet ds = DBHelper.Query(strSql, parameters);
            List<string> locs = new List<string>();
            StringBuilder sb = new StringBuilder();
            // Each Location is wrapped in double quotes and joined with commas, so matches A and B
            // give ["A","B"]. With no match the result is an empty string, not [].
            foreach (DataRow dr in ds.Tables[0].Rows)
            {
                locs.Add("\"" + dr["Location"].ToString() + "\"");
            }
            if (locs.Count > 0)
            {
                string result = string.Join(",", locs.ToArray());
                sb.Append("[");
                sb.Append(result);
                sb.Append("]");
            }
            return sb.ToString();
        }

        public string GetCityIDByLocation(string location)
        {
            string strSql = "SELECT CityCode FROM V_Location WHERE Location = @Location";
            SqlParameter[] parameters = {
					new SqlParameter("@Location", location)
            };
            // A null from GetSingle becomes an empty string, so callers test for empty rather than
            // null.
            object obj = DBHelper.GetSingle(strSql, parameters);
            if (obj == null)
            {
                return string.Empty;
            }

            return obj.ToString();
        }

        public string GetLocationByCityID(string cityCode)
        {
            string strSql = "SELECT Location FROM V_Location WHERE CityCode = @CityCode";
            SqlParameter[] parameters = {
					new SqlParameter("@CityCode", cityCode)
            };
            // The reverse lookup follows the same rule: a null result from GetSingle is returned
            // as an empty string.
            object obj = DBHelper.GetSingle(strSql, parameters);
            if (obj == null)
            {
                return string.Empty;
            }

            return obj.ToString();
        }

        public string[] GetCityList(string locNameCriteria)
        {
            // At most eight matches are read, and only their CityCode values are returned, in the
            // order the view yields them.
            string strSql = "SELECT top 8 * FROM V_Location WHERE Location like @Criteria ";
            SqlParameter[] parameters = {
					new SqlParameter("@Criteria", "%" + locNameCriteria + "%")
            };
            DataTable dt = DBHelper.Query(strSql, parameters).Tables[0];
            List<string> codeList = new List<string>();
            foreach (DataRow dr in dt.Rows)
            {
                codeList.Add(dr["CityCode"].ToString());
            }
            return codeList.ToArray();
        }
    }
}
