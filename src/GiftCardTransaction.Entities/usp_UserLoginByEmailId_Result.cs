/*
 * Gives an optional user id and an optional IsSubUser flag.
 */
namespace GiftCardTransaction.Entities
{
    using System;
    
    public partial class usp_UserLoginByEmailId_Result
    {
        public int? UserId { get; set; }
        public bool? IsSubUser { get; set; }
    }
}
