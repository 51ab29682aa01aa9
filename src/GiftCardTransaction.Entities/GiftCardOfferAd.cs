/*
 * Describes an offer for one merchant: assigned amount, order amount and total spent as nullable
 * decimals, a percentage flag, redemption state and an optional date window.
 */
namespace GiftCardTransaction.Entities
{
    using System;
    
    public partial class GiftCardOfferAd
    {
        public int ID { get; set; }
        public string MerchantId { get; set; }
        public decimal? AssignedAmount { get; set; }
        public decimal? OrderAmount { get; set; }
        public decimal? TotalAmountSpent { get; set; }
        public bool IsPercentage { get; set; }
        public bool? IsRedeemed { get; set; }
        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }
    }
}
