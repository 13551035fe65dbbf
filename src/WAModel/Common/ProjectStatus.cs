/*
 * Declares four status values, PAYED through RETURNED, numbered 0 to 3; Project itself keeps its
 * status as text.
 */
namespace QuasaLia.WAModel.Common
{
    /// <summary>
    /// 枚举:ProjectStatus
    /// </summary>
    public enum ProjectStatus
    {
        PAYED,
        END,
        SUCCESS,
        RETURNED
    }
}
