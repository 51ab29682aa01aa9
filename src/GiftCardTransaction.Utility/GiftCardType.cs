/*
 * Card kinds numbered 1 to 3; 0 is not a named kind.
 */
namespace GiftCardTransaction.Utility
{
    public enum GiftCardType
    {
        GiftCard = 1,
        ReturnGift = 2,
        PromotionalGift = 3
    }
}
