namespace GiftCardTransaction.Entities
{
    using System;
    
    public partial class CheckGiftCardUserByToken_Result
    {
    }
}
