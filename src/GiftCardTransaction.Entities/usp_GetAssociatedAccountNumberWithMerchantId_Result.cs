namespace GiftCardTransaction.Entities
{
    using System;
    
    public partial class usp_GetAssociatedAccountNumberWithMerchantId_Result
    {
    }
}
