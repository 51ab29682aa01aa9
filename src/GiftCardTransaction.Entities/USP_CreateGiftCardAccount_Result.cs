namespace GiftCardTransaction.Entities
{
    using System;
    
    public partial class USP_CreateGiftCardAccount_Result
    {
    }
}
