namespace GiftCardTransaction.Entities
{
    using System;
    
    public partial class getBelviriaMerchantDetails_Result
    {
    }
}
