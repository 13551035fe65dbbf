/*
 * Reads one user's balance for a single money type from V_UserMoney, using the user id and the
 * enum's name as the filter.
 */
using System;
using Microsoft.ApplicationBlocks.Data;
using System.Data.SqlClient;

namespace QuasaLia.TELLALOR.Common
{
    /// <summary>
    /// 用户余额
    /// </summary>
    public class UserMoney
    {
        public static decimal GetAmountByMoneyType(int userId, QuasaLia.WAModel.Common.MoneyType moneyType)
        {
            string strSql = "SELECT AMOUNT FROM V_UserMoney WHERE UserID=" + userId + " AND MoneyType='" + moneyType.ToString() + "'";            

            // If the scalar comes back as null, Convert.ToDecimal yields 0.
            return Convert.ToDecimal(DBHelper.ExecuteScalar(strSql));
        }
    }
}
