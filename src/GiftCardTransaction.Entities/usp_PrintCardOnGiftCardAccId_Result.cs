namespace GiftCardTransaction.Entities
{
    using System;
    
    public partial class usp_PrintCardOnGiftCardAccId_Result
    {
    }
}
