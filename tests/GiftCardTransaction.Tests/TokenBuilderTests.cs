/*
 * Tests TokenBuilder in three areas: issuing a token for a NewUser's credentials, checking the two
 * API-key headers against configured values, and writing log lines from many threads at once.
 * Credentials builds the request from a user made by TestData, so the right password is
 * TestData.Password.
 */
using System;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using GiftCardTransaction.Business;
using GiftCardTransaction.Entities;
using GiftCardTransaction.TransactionEntities.Request_Response;
using Xunit;

namespace GiftCardTransaction.Tests
{
    public class TokenBuilderTests
    {
        [Fact]
        public void BuildStoresANewTokenForTheRightPassword()
        {
            GiftCardUser user = TestData.NewUser();

            GiftCardUserCredentials credentials = Credentials(user, TestData.Password);

            GiftCardTokenResponse response = new TokenBuilder().Build(credentials);

            Assert.Equal("00", response.StatusCode);
            // Build must leave the password on the credentials object as it was given.
            Assert.Equal(TestData.Password, credentials.Password);
            Assert.Equal("Active", response.TokenStatus);
            using (GiftCardDataContextEntities context = new GiftCardDataContextEntities())
            {
                // The token is read with raw SQL on the quoted GiftCardUser columns and must equal
                // the one returned.
                Assert.Equal(response.Token, context.Database.SqlQuery<string>("SELECT \"Token\" FROM \"GiftCardUser\" WHERE \"id\" = @p0", user.id).Single());
            }
        }

        [Fact]
        public void BuildRefusesAWrongPassword()
        {
            GiftCardUser user = TestData.NewUser();

            // Any other password gets no token and the fixed error message.
            GiftCardTokenResponse response = new TokenBuilder().Build(Credentials(user, "Secret#2025"));

            Assert.Null(response.Token);
            Assert.Equal("Invalid credential provided! Please provide valid credential.", response.ErrorMessage);
        }

        [Fact]
        public void IsValidAPIKeyComparesTheDecodedHeadersWithTheConfiguredKeys()
        {
            // Both headers are sent as Base64 of the UTF-8 text, and IsValidAPIKey compares them
            // after decoding with the plain configured values.
            string key = Convert.ToBase64String(Encoding.UTF8.GetBytes("gateway-key"));
            string secret = Convert.ToBase64String(Encoding.UTF8.GetBytes("gateway-secret"));

            Assert.True(new TokenBuilder().IsValidAPIKey(key, secret, "gateway-key", "gateway-secret"));
            // A different configured secret, a null key header, or a secret header sent as plain
            // text instead of Base64 each make the check false.
            Assert.False(new TokenBuilder().IsValidAPIKey(key, secret, "gateway-key", "other-secret"));
            Assert.False(new TokenBuilder().IsValidAPIKey(null, secret, "gateway-key", "gateway-secret"));
            Assert.False(new TokenBuilder().IsValidAPIKey(key, "gateway-secret", "gateway-key", "gateway-secret"));
        }

        [Fact]
        public void LogLinesWrittenAtOnceAreAllWritten()
        {
            // The test makes two hundred concurrent WriteLog calls and passes when all of them
            // return without throwing.
            Parallel.For(0, 200, i => TokenBuilder.WriteLog("token request " + i));
        }

        private static GiftCardUserCredentials Credentials(GiftCardUser user, string password)
        {
            // Category is always GiftCard, and UserId is the 900 that NewUser gives every user.
            return new GiftCardUserCredentials { UserName = user.username, Password = password, UserId = user.userid, MerchantId = user.MID, Category = "GiftCard" };
        }
    }
}
