/*
 * Ties an order id and an optional creation time to a transaction through its integer
 * TransactionId.
 */
namespace GiftCardTransaction.Entities
{
    using System;
    
    public partial class GiftCardSaleDetails
    {
        public int Id { get; set; }
        public int TransactionId { get; set; }
        public string OrderId { get; set; }
        public DateTime? CreatedDate { get; set; }
    }
}
