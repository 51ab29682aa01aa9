/*
 * Pairs an integer account id with its account number string.
 */
namespace GiftCardTransaction.Entities
{
    using System;
    
    public partial class GiftCardMerchantAccount
    {
        public int AccountId { get; set; }
        public string AccountNumber { get; set; }
    }
}
