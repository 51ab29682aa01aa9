/*
 * Request actions numbered 700 to 706, with ZERO for 0; FunctionName also uses 700 to 704.
 */
namespace GiftCardTransaction.Utility
{
    public enum ActionType
    {
        ZERO = 0,
        CreditBalance = 700,
        BalanceEnquiry = 701,
        RedeemGiftCard = 702,
        GiftcardReport = 703,
        ResetGiftCard = 704,
        IssuanceOfferBalanceEnquiry = 705,
        IssueanceOfferRedeemgiftcard = 706
    }
}
