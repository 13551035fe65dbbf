/*
 * An order is either UNPAID (0) or SUCCESS (1); the example saves new orders as UNPAID.
 */
namespace QuasaLia.WAModel.Payment
{
    /// <summary>
    /// 枚举:OrderStatus
    /// </summary>
    public enum OrderStatus
    {
        UNPAID,
        SUCCESS
    }
}
