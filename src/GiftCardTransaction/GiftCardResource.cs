/*
 * Fixed English texts for gift-card replies and log lines. They are const strings, so the compiler
 * copies each value into the code that uses it, and a change reaches another assembly only once
 * that assembly is rebuilt. Most are whole sentences. Two hold format slots, one ends ready for a
 * number to be appended, and the first two are only their own names.
 */
namespace GiftCardTransaction
{
    public static class GiftCardResource
    {
        /// <summary>
        /// Each of these two values equals its own name, so it reads as a key, not as a sentence
        /// for a user.
        /// </summary>
        public const string InvalidFunctionCode = "InvalidFunctionCode";
        public const string ErrorResponseMsg = "ErrorResponseMsg";
        public const string promotion = "promotion";
        public const string CardNotActiveMsg = "Card is not active";
        public const string CardRejectedMsg = "Card Rejected";
        public const string CardResetMessage = "Card has been reset";
        public const string EnterGiftcardMethodMsg = "Entered gift card method";
        public const string PassedToGiftcardMethodMsg = "Passed to gift card method";
        public const string PassedToOfferBalanceEnquiryMethod = "Passed to offer balance enquiry method";
        public const string PassedToOfferRedeemGiftcardMethod = "Passed to offer redeem gift card method";
        /// <summary>
        /// Ends in ": ", so appending a balance such as 25.00 gives "Insufficient balance.
        /// Available balance: 25.00".
        /// </summary>
        public const string InsufficientBalanceAvailable = "Insufficient balance. Available balance: ";
        public const string InvalidCardDetails = "Invalid Card Details";
        public const string InvalidGiftCard = "Invalid Gift Card";
        public const string IsUsedCard = "Card already used";
        public const string NoOffer = "No offer available";
        public const string NotAssociatedMerchant = "Card is not associated with this merchant";
        public const string RecordNotAvailableMsg = "Record not available";
        /// <summary>
        /// Has two format slots: string.Format with "promotional" and "refund" gives "This is a
        /// promotional card, it cannot be used for refund".
        /// </summary>
        public const string UseRequestTypeMessage = "This is a {0} card, it cannot be used for {1}";
        /// <summary>
        /// Takes the same two slots as above, with "in-store" before the card kind.
        /// </summary>
        public const string UseInStoreRequestTypeMessage = "This is an in-store {0} card, it cannot be used for {1}";
        public const string UseInStoreCreditMessage = "Use this card for in-store credit only";
        public const string UseInStoreRefundMessage = "Use this card for in-store refund only";
        public const string UsePromotionalGiftCardMessage = "Use this card for promotion only";
        /// <summary>
        /// The three Tap texts repeat the three Use texts above, with "at this merchant" added.
        /// </summary>
        public const string TapUseInStoreCreditMessage = "Use this card for in-store credit at this merchant only";
        public const string TapUseInStoreRefundMessage = "Use this card for in-store refund at this merchant only";
        public const string TapUsePromotionalGiftCardMessage = "Use this card for promotion at this merchant only";
    }
}
