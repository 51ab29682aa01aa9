/*
 * Links a merchant id string to an integer account id, keyed by Id.
 */
namespace GiftCardTransaction.Entities
{
    using System;
    
    public partial class GiftCardMerchants
    {
        public int Id { get; set; }
        public string MerchantId { get; set; }
        public int AccountId { get; set; }
    }
}
