/*
 * One transaction line for a card: amount and balance as nullable doubles, active state,
 * RedeemFrom source, trace number, time and type.
 */
namespace GiftCardTransaction.Entities
{
    using System;
    
    public partial class usp_GetGiftCardTransactionDetails_Result
    {
        public string GiftCardNumber { get; set; }
        public double? Amount { get; set; }
        public double? Balance { get; set; }
        public bool? IsActive { get; set; }
        public string RedeemFrom { get; set; }
        public int? SystemTrace { get; set; }
        public DateTime? TransactionDateTime { get; set; }
        public string TransactionType { get; set; }
    }
}
