namespace GiftCardTransaction.Entities
{
    using System;
    
    public partial class usp_GetMobileMerchantIdByEmailId_Result
    {
    }
}
