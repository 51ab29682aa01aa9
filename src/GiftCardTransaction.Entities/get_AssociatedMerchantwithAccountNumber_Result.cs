namespace GiftCardTransaction.Entities
{
    using System;
    
    public partial class get_AssociatedMerchantwithAccountNumber_Result
    {
    }
}
