/*
 * Creates the database rows the tests need: gift-card users with a known password, cards on
 * merchant M1001's account, and accounts with no merchant-account row. It also reads single cards
 * or users back. Random numbers and names keep rows from different tests apart. Each method opens
 * and disposes its own context, so what it returns is a snapshot of the database at that moment.
 */
using System;
using System.Linq;
using GiftCardTransaction.Entities;

namespace GiftCardTransaction.Tests
{
    /// <summary>
    /// Cards of the merchant of example/seed.sql (MID M1001) and gift-card users, made for one test each.
    /// </summary>
    internal static class TestData
    {
        /// <summary>
        /// This plain password is the one that validates against the stored password string set in
        /// NewUser, as UtilityTests checks.
        /// </summary>
        public const string Password = "Secret#2024";

        public static GiftCardUser NewUser()
        {
            // Twelve hex digits of a new Guid make the name, merchant id and user name unique,
            // while userid is always 900.
            string name = "user" + Guid.NewGuid().ToString("N").Substring(0, 12);
            GiftCardUser user = new GiftCardUser
            {
                userid = 900, MID = "M" + name, Merchantname = name, username = name, ISActive = true, LoginCount = 3,
                password = "AQIFIYNUSnpHXrvCRX1TOWaM4uwmDud9/4M0z7LMWZ1sKoBUnaE/Gm12yABXPzbO"
            };
            using (GiftCardDataContextEntities context = new GiftCardDataContextEntities())
            {
                context.GiftCardUser.Add(user);
                context.SaveChanges();
            }
            return user;
        }

        public static string NewCard(decimal balance, string transactionType, int? offerId = null, bool active = true)
        {
            // The first eight bytes of a Guid are read as a ulong, padded to 20 digits, and the
            // last 15 are kept, so every number is 16 digits starting with 7. For example, a value
            // of 123 gives 7000000000000123.
            string number = "7" + BitConverter.ToUInt64(Guid.NewGuid().ToByteArray(), 0).ToString("D20").Substring(5);
            using (GiftCardDataContextEntities context = new GiftCardDataContextEntities())
            {
                // Cards go on the first account of merchant M1001; First throws if there is none.
                int accountId = context.GiftCardMerchants.Where(x => x.MerchantId == "M1001").Select(x => x.AccountId).First();
                // Every card gets PIN 1234, which ParseNSendRequestTests sends Base64-encoded. A
                // card with no transaction type is created inactive whatever active says.
                context.GiftCard.Add(new GiftCard
                {
                    GiftCardNumber = number, GiftCardPin = 1234, AccountId = accountId, AssignedAmount = balance,
                    TransactionType = transactionType, IsActive = active && transactionType != null, OfferId = offerId
                });
                context.SaveChanges();
            }
            return number;
        }

        /// <summary>
        /// Moves the card to a new account of the merchant that has no merchant-account row.
        /// </summary>
        public static void MoveToAccountWithoutNumber(string number, string merchantId)
        {
            // Account ids fall between 1,000,000 and 1,999,999.
            int accountId = 1000000 + new Random().Next(1000000);
            using (GiftCardDataContextEntities context = new GiftCardDataContextEntities())
            {
                context.GiftCard.Where(x => x.GiftCardNumber == number).Single().AccountId = accountId;
                // Only the GiftCardMerchants link is added for the new account, which ties the
                // card to the given merchant.
                context.GiftCardMerchants.Add(new GiftCardMerchants { MerchantId = merchantId, AccountId = accountId });
                context.SaveChanges();
            }
        }

        public static GiftCard Card(string number)
        {
            using (GiftCardDataContextEntities context = new GiftCardDataContextEntities())
            {
                // The card is loaded in a context disposed on return, so tests call Card again
                // after each request rather than holding one instance.
                return context.GiftCard.Where(x => x.GiftCardNumber == number).Single();
            }
        }

        public static GiftCardUser User(int id)
        {
            using (GiftCardDataContextEntities context = new GiftCardDataContextEntities())
            {
                // The user is looked up by the id column, not by userid.
                return context.GiftCardUser.Where(x => x.id == id).Single();
            }
        }
    }
}
