namespace GiftCardTransaction.Entities
{
    using System;
    
    public partial class USP_GetTwilioAcDetails_Result
    {
    }
}
