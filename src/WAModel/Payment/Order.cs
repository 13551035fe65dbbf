/*
 * Holds a payment order keyed by its text OrderNo, with the owning user's id, the amount, the
 * creation and success dates, and an OrderStatus.
 */
using System;
namespace QuasaLia.WAModel.Payment
{
    /// <summary>
    /// 实体类:Order
    /// </summary>
    public class Order
    {
        public string OrderNo { get; set; }
        public int UserID { get; set; }
        public decimal Amount { get; set; }
        public DateTime CreateDate { get; set; }
        public OrderStatus Status { get; set; }
        public DateTime SuccessDate { get; set; }
    }
}
