/*
 * Reads and writes rows of T_FAQ through DBHelper, mapping table columns to and from the FAQ
 * model. GetFAQList serves the home page by joining each FAQ to its category name in T_Dict. The
 * remaining methods are single-row create, read, update and delete, plus two list queries. Add
 * leaves FAQID to the table, while Exists, Update, Delete and GetModel locate a row by it. No
 * state is kept between calls, so the methods can be called in any order.
 */
using System;
using System.Data;
using System.Text;
using System.Data.SqlClient;
using WACommon;
using QuasaLia.TELLALOR;
using QuasaLia.WAModel.Common;
namespace QuasaLia.TELLALOR.Common
{
	/// <summary>
	/// 数据访问类:FAQ
	/// </summary>
	public class FAQ
	{
        #region for home page
        /// <summary>
        /// The left outer join keeps FAQs whose FAQCategory matches no DictCode under parent '01',
        /// and for those rows FAQCategoryName is null. Rows come highest OrderNumber first.
        /// </summary>
        public DataTable GetFAQList()
        {
            string strSql = "select faq.*,cate.DictName as FAQCategoryName from T_FAQ faq ";
            strSql += "left outer join (";
            strSql += " select * from T_Dict where ParentCode='01') cate";
            strSql += " on faq.FAQCategory = cate.DictCode order by OrderNumber desc";
            return DBHelper.Query(strSql).Tables[0];
        }
        #endregion

		public FAQ()
		{}
		#region  BasicMethod
        /// <summary>
        /// ID自增长，创建之前先获得下一个ID
        /// </summary>
        public int GetMaxId()
        {
            // The value comes straight from DBHelper.GetMaxID for column FAQID of T_FAQ. Add never
            // passes an ID, so callers that want this number must ask for it themselves.
            return DBHelper.GetMaxID("FAQID", "T_FAQ");
        }

        /// <summary>
        /// 是否存在该记录
        /// </summary>
        public bool Exists(int FAQID)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select count(1) from T_FAQ");
            strSql.Append(" where FAQID=@FAQID ");
            SqlParameter[] parameters = {
					new SqlParameter("@FAQID", SqlDbType.Int,4)			};
            parameters[0].Value = FAQID;

            return DBHelper.Exists(strSql.ToString(), parameters);
        }


        /// <summary>
        /// 增加一条数据
        /// </summary>
        public void Add(QuasaLia.WAModel.Common.FAQ model)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("insert into T_FAQ(");
            strSql.Append("FAQCategory,FAQTitle,FAQAnswer,OrderNumber)");
            strSql.Append(" values (");
            strSql.Append("@FAQCategory,@FAQTitle,@FAQAnswer,@OrderNumber)");
            // Parameters bind by name, so their order in this array need not follow the column
            // list. The index assignments below must follow the array order, not the SQL order.
            SqlParameter[] parameters = {
					new SqlParameter("@FAQCategory", SqlDbType.NVarChar,100),
					new SqlParameter("@FAQTitle", SqlDbType.NVarChar,1000),
					new SqlParameter("@OrderNumber", SqlDbType.Int),
					new SqlParameter("@FAQAnswer", SqlDbType.NVarChar)};
            parameters[0].Value = model.FAQCategory;
            parameters[1].Value = model.FAQTitle;
            parameters[2].Value = model.OrderNumber;
            parameters[3].Value = model.FAQAnswer;

            // FAQID is not inserted; the table supplies it, and the new value is not returned to
            // the caller.
            DBHelper.ExecuteSql(strSql.ToString(), parameters);
        }
        /// <summary>
        /// 更新一条数据
        /// </summary>
        public void Update(QuasaLia.WAModel.Common.FAQ model)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("update T_FAQ set ");
            strSql.Append("FAQCategory=@FAQCategory,");
            strSql.Append("FAQTitle=@FAQTitle,");
            strSql.Append("FAQAnswer=@FAQAnswer,");
            strSql.Append("OrderNumber=@OrderNumber");
            strSql.Append(" where FAQID=@FAQID ");
            SqlParameter[] parameters = {
					new SqlParameter("@FAQID", SqlDbType.Int,4),
					new SqlParameter("@FAQCategory", SqlDbType.NVarChar,100),
					new SqlParameter("@FAQTitle", SqlDbType.NVarChar,1000),
					new SqlParameter("@FAQAnswer", SqlDbType.NVarChar),
					new SqlParameter("@OrderNumber", SqlDbType.NVarChar)};
            // Only the row whose FAQID equals model.FAQID changes; if none matches, the statement
            // affects no rows.
            parameters[0].Value = model.FAQID;
            parameters[1].Value = model.FAQCategory;
            parameters[2].Value = model.FAQTitle;
            parameters[3].Value = model.FAQAnswer;
            parameters[4].Value = model.OrderNumber;

            DBHelper.ExecuteSql(strSql.ToString(), parameters);
        }

        /// <summary>
        /// 删除一条数据
        /// </summary>
        public void Delete(int FAQID)
        {

            StringBuilder strSql = new StringBuilder();
            strSql.Append("delete from T_FAQ ");
            strSql.Append(" where FAQID=@FAQID ");
            SqlParameter[] parameters = {
					new SqlParameter("@FAQID", SqlDbType.Int,4)			};
            parameters[0].Value = FAQID;

            DBHelper.ExecuteSql(strSql.ToString(), parameters);
        }
        public QuasaLia.WAModel.Common.FAQ GetModel(int FAQID)
        {

            StringBuilder strSql = new StringBuilder();
            strSql.Append("select  top 1 FAQID,FAQCategory,FAQTitle,FAQAnswer,OrderNumber from T_FAQ ");
            strSql.Append(" where FAQID=@FAQID ");
            SqlParameter[] parameters = {
					new SqlParameter("@FAQID", SqlDbType.Int,4)			};
            parameters[0].Value = FAQID;

            QuasaLia.WAModel.Common.FAQ model = new QuasaLia.WAModel.Common.FAQ();
            DataSet ds = DBHelper.Query(strSql.ToString(), parameters);
            // When no row matches, the method returns null rather than an empty model.
            if (ds.Tables[0].Rows.Count > 0)
            {
                // A null FAQID reads back as an empty string. In that case the model keeps its
                // default 0 instead of failing in int.Parse.
                if (ds.Tables[0].Rows[0]["FAQID"].ToString() != "")
                {
                    model.FAQID = int.Parse(ds.Tables[0].Rows[0]["FAQID"].ToString());
                }
                model.FAQCategory = ds.Tables[0].Rows[0]["FAQCategory"].ToString();
                model.FAQTitle = ds.Tables[0].Rows[0]["FAQTitle"].ToString();
                model.FAQAnswer = ds.Tables[0].Rows[0]["FAQAnswer"].ToString();
                model.OrderNumber = ObjectConverter.ToInt32(ds.Tables[0].Rows[0]["OrderNumber"]);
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
            strSql.Append("select FAQID,FAQCategory,FAQTitle,FAQAnswer,OrderNumber");
            strSql.Append(" FROM T_FAQ ");
            // strWhere is condition text without the where keyword. An empty or whitespace string
            // lists every row, and null throws on Trim.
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
            // A Top of zero or less drops the top clause. filedOrder is always appended, so it
            // must be a non-empty ordering. Example: Top=5, strWhere='' and
            // filedOrder='OrderNumber desc' give select top 5 FAQID,... FROM T_FAQ order by
            // OrderNumber desc.
            if (Top > 0)
            {
                strSql.Append(" top " + Top.ToString());
            }
            strSql.Append(" FAQID,FAQCategory,FAQTitle,FAQAnswer,OrderNumber ");
            strSql.Append(" FROM T_FAQ ");
            if (strWhere.Trim() != "")
            {
                strSql.Append(" where " + strWhere);
            }
            strSql.Append(" order by " + filedOrder);
            return DBHelper.Query(strSql.ToString());
        }

		#endregion  BasicMethod
	}
}
