/*
 * Converts raw database values to int, decimal, DateTime and bool. A null, DBNull or empty-string
 * value gives 0, 0m, DateTime.MinValue or false, and any other value is converted with the
 * invariant culture, so "1.5" reads the same on any machine.
 */
using System;
using System.Globalization;
namespace WACommon
{
    /// <summary>
    /// 数据库值转换:null、DBNull 与空字符串都视为没有值
    /// </summary>
    public static class ObjectConverter
    {
        public static bool HasValue(object value)
        {
            // Only an exactly empty string counts as missing; a string of spaces passes this check
            // and then fails to convert.
            return value != null && value != DBNull.Value && value.ToString() != "";
        }

        public static int ToInt32(object value)
        {
            return HasValue(value) ? Convert.ToInt32(value, CultureInfo.InvariantCulture) : 0;
        }

        public static decimal ToDecimal(object value)
        {
            return HasValue(value) ? Convert.ToDecimal(value, CultureInfo.InvariantCulture) : 0m;
        }

        public static DateTime ToDateTime(object value)
        {
            return HasValue(value) ? Convert.ToDateTime(value, CultureInfo.InvariantCulture) : DateTime.MinValue;
        }

        public static bool ToBoolean(object value)
        {
            return HasValue(value) && Convert.ToBoolean(value, CultureInfo.InvariantCulture);
        }
    }
}
