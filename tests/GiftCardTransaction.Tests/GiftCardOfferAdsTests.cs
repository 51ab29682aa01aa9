/*
 * Exercises the offer-ad payment path of ParseXmlNAction.GiftCardOfferAds against the database.
 * Each test makes a fresh 50.00 promotion card with OfferAdCard, sends a request built by Request,
 * and then reads back both the response and the stored card. The card's weekday and validity
 * window decide whether the item is paid. A successful payment must lower the balance and add a
 * Debit row, while each refusal tested here must leave the 50 on the card.
 */
using System;
using System.Linq;
using GiftCardTransaction.Business;
using GiftCardTransaction.Entities;
using GiftCardTransaction.TransactionEntities.Request_Response;
using Xunit;

namespace GiftCardTransaction.Tests
{
    public class GiftCardOfferAdsTests
    {
        [Fact]
        public void TheItemIsPaidFromTheCardOnAnApplicableDay()
        {
            string card = OfferAdCard(DateTime.Now);

            GiftCardOfferAdsResponse response = new ParseXmlNAction().GiftCardOfferAds(Request(card, 15));

            Assert.Equal("00", response.Code);
            Assert.Equal("success", response.Status);
            // 50 less the 15 item leaves 35, both on the card and as the LeftBalance of its single
            // Debit row.
            Assert.Equal(35, TestData.Card(card).AssignedAmount);
            using (GiftCardDataContextEntities context = new GiftCardDataContextEntities())
            {
                Assert.Equal(35, context.GiftCardTransactionInfo.Where(x => x.CardNumber == card && x.TransactionType == "Debit").Select(x => x.LeftBalance).Single());
            }
        }

        [Fact]
        public void TheCardIsRefusedOnAnotherDay()
        {
            // The stored weekday is tomorrow's, so today never matches it, while StartDate and
            // EndDate still enclose now.
            string card = OfferAdCard(DateTime.Now.AddDays(1));

            GiftCardOfferAdsResponse response = new ParseXmlNAction().GiftCardOfferAds(Request(card, 15));

            Assert.Equal("Not applicable for today", response.Message);
            Assert.Equal(50, TestData.Card(card).AssignedAmount);
        }

        [Fact]
        public void TheCardIsRefusedBeforeItsStartDate()
        {
            // Today's weekday matches here, so the refusal comes only from StartDate lying one day
            // ahead.
            string card = OfferAdCard(DateTime.Now, 1);

            GiftCardOfferAdsResponse response = new ParseXmlNAction().GiftCardOfferAds(Request(card, 15));

            Assert.Equal("01", response.Code);
            Assert.Equal("Please use in valid time period", response.Message);
        }

        [Fact]
        public void APaymentThatCannotBeRecordedLeavesTheBalance()
        {
            GiftCardUser user = TestData.NewUser();
            string card = OfferAdCard(DateTime.Now);
            // The card now sits on an account of the new user's merchant that has no
            // merchant-account row. The request is sent as that merchant, the payment cannot be
            // recorded, and the 50 stays on the card.
            TestData.MoveToAccountWithoutNumber(card, user.MID);
            GiftCardOfferAdsRequest request = Request(card, 15);
            request.MerchantID = user.MID;

            Assert.Equal("01", new ParseXmlNAction().GiftCardOfferAds(request).Code);
            Assert.Equal(50, TestData.Card(card).AssignedAmount);
        }

        [Fact]
        public void AnItemOverTheBalanceIsRefused()
        {
            string card = OfferAdCard(DateTime.Now);

            // 60 is more than the 50 balance; the message quotes the balance with two decimals.
            GiftCardOfferAdsResponse response = new ParseXmlNAction().GiftCardOfferAds(Request(card, 60));

            Assert.Contains("Insufficient balance. Available balance: 50.00", response.Message);
            Assert.Equal(50, TestData.Card(card).AssignedAmount);
        }

        [Fact]
        public void AnUnknownCardIsRefused()
        {
            // None of the tests here create a card with this number, so the reply carries code 01
            // and no message.
            GiftCardOfferAdsResponse response = new ParseXmlNAction().GiftCardOfferAds(Request("7000000000000000", 15));

            Assert.Equal("01", response.Code);
            Assert.Null(response.Message);
        }

        /// <summary>
        /// Makes a 50.00 promotion card that is valid from startsInDays days from now (yesterday by
        /// default) until tomorrow, and only on the weekday of applicableOn.
        /// </summary>
        private static string OfferAdCard(DateTime applicableOn, int startsInDays = -1)
        {
            string card = TestData.NewCard(50, "Promotion");
            using (GiftCardDataContextEntities context = new GiftCardDataContextEntities())
            {
                GiftCard giftCard = context.GiftCard.Where(x => x.GiftCardNumber == card).Single();
                // "dddd" writes the full weekday name of the date in the current culture.
                giftCard.applicableOn = applicableOn.ToString("dddd");
                giftCard.StartDate = DateTime.Now.AddDays(startsInDays);
                giftCard.EndDate = DateTime.Now.AddDays(1);
                context.SaveChanges();
            }
            return card;
        }

        /// <summary>
        /// These are fixed terminal details of the seeded merchant; only the card and the item
        /// amount change between tests.
        /// </summary>
        private static GiftCardOfferAdsRequest Request(string card, decimal itemAmount)
        {
            return new GiftCardOfferAdsRequest
            {
                CardNumber = card, MerchantID = "M1001", MerchantType = "Restaurant", TerminalID = "T1001",
                DeviceType = "POS", UserID = 1, EmployeeId = 7, ItemAmount = itemAmount
            };
        }
    }
}
