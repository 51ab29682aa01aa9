/*
 * Relates an optional sub-user id to an optional parent user id and parent merchant id, with a
 * U_Language string.
 */
namespace GiftCardTransaction.Entities
{
    using System;
    
    public partial class MobileUserDetails
    {
        public int Id { get; set; }
        public int? SubUserId { get; set; }
        public int? Parent_UserId { get; set; }
        public string Parent_MerchantId { get; set; }
        public string U_Language { get; set; }
    }
}
