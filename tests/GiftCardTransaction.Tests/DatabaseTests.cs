/*
 * Runs a round trip through GiftCardDataContextEntities on a live database. It inserts a user, a
 * merchant login and a card, reads the login back with a case-insensitive filter, and inserts a
 * transaction to check its generated key. It then raises the card amount, calls two stored
 * functions, and opens a second context to confirm the update was saved.
 */
using System;
using System.Linq;
using GiftCardTransaction.Entities;
using Xunit;

namespace GiftCardTransaction.Tests
{
    public class DatabaseTests
    {
        [Fact]
        public void TheContextQueriesInsertsUpdatesAndCallsFunctions()
        {
            // Eight hex characters of a new GUID keep rows left by earlier runs from matching.
            string suffix = Guid.NewGuid().ToString("N").Substring(0, 8);
            using (GiftCardDataContextEntities context = new GiftCardDataContextEntities())
            {
                User user = new User { EmailId = "owner" + suffix + "@example.com", UserMerchantID = "MID" + suffix };
                context.User.Add(user);
                context.GiftCardUser.Add(new GiftCardUser { userid = 0, MID = "MID" + suffix, Merchantname = "Shop " + suffix, ISActive = true });
                context.GiftCard.Add(new GiftCard { GiftCardNumber = "CARD" + suffix, AssignedAmount = 10, IsActive = true });
                context.SaveChanges();

                // ToLower on both sides has to translate to SQL; finding the row with the
                // upper-case search text shows the comparison ignored case.
                GiftCardUser found = context.GiftCardUser.Where(x => x.Merchantname.ToLower().Equals(("SHOP " + suffix).ToLower())).FirstOrDefault();
                Assert.Equal("MID" + suffix, found.MID);

                GiftCardTransactionInfo info = new GiftCardTransactionInfo { UserId = user.UserId, CardNumber = "CARD" + suffix, TransactionAmount = 4, TransactionType = "Credit", TransactionDateTime = DateTime.Now };
                context.GiftCardTransactionInfo.Add(info);
                context.SaveChanges();
                Assert.True(info.TransactionID > 0);

                GiftCard card = context.GiftCard.Where(x => x.GiftCardNumber == "CARD" + suffix).FirstOrDefault();
                // The card started at 10, so this saves 10 + 4 = 14, which the fresh context below
                // expects.
                card.AssignedAmount = card.AssignedAmount + 4;
                context.SaveChanges();

                Assert.Equal(user.UserId, context.usp_UserLoginByEmailId(user.EmailId).Single().UserId);
                // A window of one hour either side of now catches the transaction inserted above,
                // and null is passed for the last argument.
                Assert.Equal(4, context.usp_GetGiftCardTransactionDetails(user.UserId, DateTime.Now.AddHours(-1), DateTime.Now.AddHours(1), null).Single().Amount);
            }
            // A new context has no cached entities, so the 14 must come from the database.
            using (GiftCardDataContextEntities context = new GiftCardDataContextEntities())
            {
                Assert.Equal(14, context.GiftCard.Where(x => x.GiftCardNumber == "CARD" + suffix).Select(x => x.AssignedAmount).FirstOrDefault());
            }
        }
    }
}
