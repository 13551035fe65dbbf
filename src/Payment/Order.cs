/*
 * Stores and loads payment orders in T_Order, keyed by their order number. Add writes every
 * column, Update changes only the status and success date, and GetModel reads one order back
 * through a data reader. Status is written as the text of an OrderStatus value and turned back
 * into the enum with Enum.Parse, so the stored text and the enum members must match. All
 * statements go through DBHelper, and no state is kept between calls.
 */
using System;
using System.Data;
using System.Text;
using System.Data.SqlClient;
using QuasaLia.WAModel.Payment;
namespace QuasaLia.TELLALOR.Payment
{
    /// <summary>
    /// 数据访问类:Order
    /// </summary>
    public class Order
    {
        public Order()
        { }

        #region  BasicMethod



        /// <summary>
        /// 增加一条数据
        /// </summary>
        public void Add(QuasaLia.WAModel.Payment.Order model)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("insert into T_Order(");
            strSql.Append("OrderNo,UserID,Amount,CreateDate,Status,SuccessDate)");
            strSql.Append(" values (");
            strSql.Append("@OrderNo,@UserID,@Amount,@CreateDate,@Status,@SuccessDate)");
            // OrderNo and Status are limited to 20 characters; Amount is a Decimal parameter with
            // no explicit precision or scale.
            SqlParameter[] parameters = {
					new SqlParameter("@OrderNo", SqlDbType.VarChar,20),
					new SqlParameter("@UserID", SqlDbType.Int,4),
					new SqlParameter("@Amount", SqlDbType.Decimal),
					new SqlParameter("@CreateDate", SqlDbType.DateTime),
					new SqlParameter("@Status", SqlDbType.VarChar,20),
					new SqlParameter("@SuccessDate", SqlDbType.DateTime)};
            parameters[0].Value = model.OrderNo;
            parameters[1].Value = model.UserID;
            parameters[2].Value = model.Amount;
            parameters[3].Value = model.CreateDate;
            // The enum is stored by name through ToString(), which is the form GetModel's
            // Enum.Parse reads back.
            parameters[4].Value = model.Status.ToString();
            parameters[5].Value = model.SuccessDate;
            DBHelper.ExecuteSql(strSql.ToString(), parameters);

        }

        /// <summary>
        /// 更新一条数据
        /// </summary>
        public void Update(QuasaLia.WAModel.Payment.Order model)
        {
            StringBuilder strSql = new StringBuilder();
            // Only Status and SuccessDate are rewritten. OrderNo serves solely as the key, and
            // UserID, Amount and CreateDate keep their stored values.
            strSql.Append("update T_Order set ");
            strSql.Append("Status=@Status,");
            strSql.Append("SuccessDate=@SuccessDate");
            strSql.Append(" where OrderNo=@OrderNo");
            SqlParameter[] parameters = {
					new SqlParameter("@Status", SqlDbType.VarChar,20),
					new SqlParameter("@SuccessDate", SqlDbType.DateTime),
					new SqlParameter("@OrderNo", SqlDbType.VarChar,20)};
            parameters[0].Value = model.Status;
            parameters[1].Value = model.SuccessDate;
            parameters[2].Value = model.OrderNo;

            DBHelper.ExecuteSql(strSql.ToString(), parameters);
        }

        /// <summary>
        /// 根据订单号获取订单信息
        /// </summary>
        public QuasaLia.WAModel.Payment.Order GetModel(string orderNo)
        {

            // select * lets the reader fetch columns by name below, so column order in the table
            // does not matter.
            string sql = "select * from T_Order where OrderNo=@OrderNo";
            SqlParameter[] parameters = new SqlParameter[1];
            parameters[0] = new SqlParameter("@OrderNo", SqlDbType.VarChar, 20);
            parameters[0].Value = orderNo;
            using SqlDataReader reader = DBHelper.ExecuteReader(sql, parameters);

            // The model stays null when no order has this number, so an unknown number yields null
            // rather than an empty order.
            QuasaLia.WAModel.Payment.Order model = null;

            // Only the first row is read; order numbers are looked up as if unique.
            if (reader.Read())
            {
                model = new WAModel.Payment.Order();
                model.OrderNo = reader["OrderNo"].ToString();
                // Amount, UserID and CreateDate go through the shared ObjectConverter helpers
                // rather than direct casts.
                model.Amount = global::WACommon.ObjectConverter.ToDecimal(reader["Amount"]);
                // The stored Status text must name an OrderStatus member or give its numeric
                // value, otherwise Enum.Parse throws an ArgumentException and no model is
                // returned.
                model.Status = (OrderStatus)Enum.Parse(typeof(OrderStatus), reader["Status"].ToString());
                model.UserID = global::WACommon.ObjectConverter.ToInt32(reader["UserID"]);
                model.CreateDate = global::WACommon.ObjectConverter.ToDateTime(reader["CreateDate"]);
                // A NULL SuccessDate reads as an empty string, which leaves the property unset for
                // orders that have not succeeded.
                if (reader["SuccessDate"].ToString() != "")
                {
                    model.SuccessDate = DateTime.Parse(reader["SuccessDate"].ToString());
                }
            }
            return model;
        }
        #endregion
    }
}
