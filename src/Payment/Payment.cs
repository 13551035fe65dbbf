/*
 * Produces a transaction number by running the GetLastSequenceValue stored procedure for a named
 * sequence and returning its single result as text.
 */
using Microsoft.ApplicationBlocks.Data;
using System.Data;
using System.Data.SqlClient;

namespace QuasaLia.TELLALOR.Payment
{
    /// <summary>
    /// 支付
    /// </summary>
    public class Payment
    {
        /// <summary>
        /// 根据序列名称生成交易NO。
        /// </summary>
        /// <param name="seqName"></param>
        /// <returns></returns>
        public string GenerateOrderID(string seqName)
        {
            // The sequence name is sent as VarChar of up to 100 characters.
            SqlParameter[] spSeqName ={
                                            new SqlParameter("@seqName",SqlDbType.VarChar,100)
                                        };
            spSeqName[0].Value = seqName;
            // ToString is called directly on the result, so GetSingle must return a value; a null
            // result would throw NullReferenceException.
            return DBHelper.GetSingle("GetLastSequenceValue", CommandType.StoredProcedure, spSeqName).ToString();
        }
    }
}
