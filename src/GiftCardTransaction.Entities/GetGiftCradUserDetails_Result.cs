/*
 * Exposes one integer, SystemTrace, which cannot be null here.
 */
namespace GiftCardTransaction.Entities
{
    using System;
    
    public partial class GetGiftCradUserDetails_Result
    {
        public int SystemTrace { get; set; }
    }
}
