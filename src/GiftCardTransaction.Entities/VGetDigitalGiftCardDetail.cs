namespace GiftCardTransaction.Entities
{
    using System;
    
    public partial class VGetDigitalGiftCardDetail
    {
    }
}
