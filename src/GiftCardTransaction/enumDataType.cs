/*
 * Offer data kinds numbered 1, 2 and 5; 3 and 4 are unnamed.
 */
namespace GiftCardTransaction
{
    public enum enumDataType
    {
        Offer_HasBalance = 1,
        Offer_NoBalanceEvaluate = 2,
        Offer_Apply = 5
    }
}
