/*
 * Reads and writes gift-card data through GiftCardDataContextEntities. Each method opens its own
 * context and disposes it before returning, so no two calls share a context or its tracked
 * changes. IsValidUser looks the user up, checks the password hash with Rfc2898, and only then
 * stores the new token.
 */
using System;
using System.Linq;
using System.Text;
using GiftCardTransaction.Entities;
using GiftCardTransaction.TransactionEntities.Request_Response;
using PelbeTo.Utility;

namespace GiftCardTransaction.DAL
{
    public class DLTransaction
    {
        /// <summary>
        /// Checks the credentials of a gift-card user and stores the new token for it.
        /// </summary>
        public static bool IsValidUser(GiftCardUserCredentials credentials, string token)
        {
            using (GiftCardDataContextEntities context = new GiftCardDataContextEntities())
            {
                ValidateTokenForGiftCard_Result user = context.ValidateTokenForGiftCard(credentials.Category, credentials.UserName, credentials.Password, credentials.UserId, credentials.MerchantId).FirstOrDefault();
                // A missing user or a hash mismatch returns before the update, so the token is
                // written only after a matching password. Rfc2898 also gives false for an empty
                // password or an empty stored hash.
                if (user == null || !Rfc2898.ValidatePassword(credentials.Password, user.Password))
                {
                    return false;
                }
                // True only when the update's first result is true; an empty result counts as
                // false.
                return context.UpdateUserTokenForGiftCard(credentials.Category, credentials.MerchantId, token, true, user.UserId).FirstOrDefault() == true;
            }
        }

        /// <summary>
        /// Encodes the text's UTF-8 bytes, so "ab" becomes "YWI=".
        /// </summary>
        public static string Base64Encode(string plainText)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(plainText));
        }

        /// <summary>
        /// True when the card's account is one of the merchant's gift-card accounts.
        /// </summary>
        public bool IsValidMerchantForGiftCard(string cardNumber, string merchantId)
        {
            using (GiftCardDataContextEntities context = new GiftCardDataContextEntities())
            {
                // Takes the account of the first card with this number. A null account returns
                // false without querying the merchant table.
                int? accountId = context.GiftCard.Where(x => x.GiftCardNumber == cardNumber).Select(x => x.AccountId).FirstOrDefault();
                return accountId != null && context.GiftCardMerchants.Any(x => x.MerchantId == merchantId && x.AccountId == accountId);
            }
        }

        public string getMerchantNameFromCard(string merchantId, bool isBanktechMerchant, string merchantType, int isLocationOrMerchant, bool isPFAC)
        {
            using (GiftCardDataContextEntities context = new GiftCardDataContextEntities())
            {
                // The first value the stored function returns, or null when it returns no row; the
                // method at 103 follows the same pattern.
                return context.getMechantNameOnGiftCardNumber(merchantId, isBanktechMerchant, merchantType, isLocationOrMerchant, isPFAC).FirstOrDefault();
            }
        }

        public string getPrimaryMerchantIdAssociatedWithSecondary(string merchantId, string merchantType)
        {
            using (GiftCardDataContextEntities context = new GiftCardDataContextEntities())
            {
                return context.GetSecondaryAssociatedMerchantId(merchantId, merchantType).FirstOrDefault();
            }
        }

        public void SaveGiftCardSaleDetails(int saleId, string orderId)
        {
            using (GiftCardDataContextEntities context = new GiftCardDataContextEntities())
            {
                // Each call adds a new row without looking for an existing one, and CreatedDate is
                // the server's local time.
                context.GiftCardSaleDetails.Add(new GiftCardSaleDetails { TransactionId = saleId, OrderId = orderId, CreatedDate = DateTime.Now });
                context.SaveChanges();
            }
        }
    }
}
