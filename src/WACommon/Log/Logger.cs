/*
 * Writes the local time and the full exception text, including its stack trace, to standard error.
 */
using System;
namespace QuasaLia.WACommon.Log
{
    /// <summary>
    /// 错误日志:时间与异常写到标准错误
    /// </summary>
    public static class Logger
    {
        public static void WriteErrorLog(Exception ex)
        {
            Console.Error.WriteLine("{0:yyyy-MM-dd HH:mm:ss} {1}", DateTime.Now, ex);
        }
    }
}
