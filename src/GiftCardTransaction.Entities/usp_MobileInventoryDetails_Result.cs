namespace GiftCardTransaction.Entities
{
    using System;
    
    public partial class usp_MobileInventoryDetails_Result
    {
    }
}
