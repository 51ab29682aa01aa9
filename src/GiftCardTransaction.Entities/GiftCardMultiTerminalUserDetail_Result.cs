namespace GiftCardTransaction.Entities
{
    using System;
    
    public partial class GiftCardMultiTerminalUserDetail_Result
    {
    }
}
