/*
 * Returns a user id together with that user's password string.
 */
namespace GiftCardTransaction.Entities
{
    using System;
    
    public partial class ValidateTokenForGiftCard_Result
    {
        public int UserId { get; set; }
        public string Password { get; set; }
    }
}
