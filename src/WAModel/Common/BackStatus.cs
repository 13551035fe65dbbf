/*
 * Declares three status values, PAYED, CANCELED and OVERDUE, numbered 0 to 2.
 */
namespace QuasaLia.WAModel.Common
{
    /// <summary>
    /// 枚举:BackStatus
    /// </summary>
    public enum BackStatus
    {
        PAYED,
        CANCELED,
        OVERDUE
    }
}
