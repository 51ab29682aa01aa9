namespace GiftCardTransaction.Entities
{
    using System;
    
    public partial class USP_GetWhatsappTemplate_Result
    {
    }
}
