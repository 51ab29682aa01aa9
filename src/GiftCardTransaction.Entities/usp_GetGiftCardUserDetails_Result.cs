/*
 * Exposes one non-nullable integer, userid.
 */
namespace GiftCardTransaction.Entities
{
    using System;
    
    public partial class usp_GetGiftCardUserDetails_Result
    {
        public int userid { get; set; }
    }
}
