/*
 * A gift card row in the data context's GiftCard set. It holds the card number, an optional PIN
 * and account, the assigned amount as a nullable decimal, active, rejected and used flags, and an
 * optional validity window.
 */
namespace GiftCardTransaction.Entities
{
    using System;
    
    public partial class GiftCard
    {
        public int Id { get; set; }
        public string GiftCardNumber { get; set; }
        public int? GiftCardPin { get; set; }
        public int? AccountId { get; set; }
        public decimal? AssignedAmount { get; set; }
        public string TransactionType { get; set; }
        public bool IsActive { get; set; }
        public bool? IsRejected { get; set; }
        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }
        public string applicableOn { get; set; }
        public int? OfferId { get; set; }
        public bool IsUsedCard { get; set; }
    }
}
