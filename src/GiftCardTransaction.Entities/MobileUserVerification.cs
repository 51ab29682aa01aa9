/*
 * Holds an optional user id and its U_Language string, keyed by Id.
 */
namespace GiftCardTransaction.Entities
{
    using System;
    
    public partial class MobileUserVerification
    {
        public int Id { get; set; }
        public int? UserId { get; set; }
        public string U_Language { get; set; }
    }
}
