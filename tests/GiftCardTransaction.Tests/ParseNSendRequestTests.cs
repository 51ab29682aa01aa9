/*
 * Drives ParseNSendRequest end to end with '&'-separated TAG=value strings and checks both the
 * reply fields and the rows left in the database. The private builders compose the request for
 * each function code, Base64-encoding the card number and PIN. Send turns the reply into a string,
 * and Field picks single values out of it. Cards come from TestData, so the PIN stored on them has
 * to match Pin here. TestData.Card is read again after each request to see the stored state.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Text;
using GiftCardTransaction.Business;
using GiftCardTransaction.Entities;
using PelbeTo.Utility;
using Xunit;

namespace GiftCardTransaction.Tests
{
    /// <summary>
    /// Function codes 700-706 through ParseNSendRequest, as the example calls it, on the merchant of
    /// example/seed.sql (MID M1001, user 1, waiter sub-user 50, one offer); each test makes its own cards.
    /// </summary>
    public class ParseNSendRequestTests
    {
        /// <summary>
        /// This is the Base64 of the PIN that TestData.NewCard stores on every card; swapping it
        /// out of a request is how a wrong PIN is sent.
        /// </summary>
        private static readonly string Pin = Base64("1234");

        [Fact]
        public void LoadCreditsTheCardAndNotifiesItsWallet()
        {
            string card = TestData.NewCard(0, null);
            // The listener is registered before the request is sent, so whatever the load writes
            // to Trace about the card's wallet entry is captured.
            WalletNotifications wallet = new WalletNotifications();
            AddWallet(card);

            // Load type 1 goes to a card created empty and inactive, so a successful load must
            // both credit 100.00 and make the card active.
            string response = Send(Load(1, card, "100.00", "ORD-" + card));

            Assert.Equal("00", Field(response, "R00"));
            Assert.Equal("100.00", Field(response, "R02"));
            Assert.Equal("Credit", TestData.Card(card).TransactionType);
            Assert.True(TestData.Card(card).IsActive);
            using (GiftCardDataContextEntities context = new GiftCardDataContextEntities())
            {
                // R04 carries the new transaction id, which links the transaction row to the
                // sale-details row holding the ORD value.
                int transactionId = int.Parse(Field(response, "R04"));
                Assert.Equal(card, context.GiftCardTransactionInfo.Where(x => x.TransactionID == transactionId).Select(x => x.CardNumber).FirstOrDefault());
                Assert.True(context.GiftCardSaleDetails.Any(x => x.TransactionId == transactionId && x.OrderId == "ORD-" + card));
            }
            // The QR value stored by AddWallet showing up in the trace output is what shows the
            // wallet was notified.
            Assert.Contains("QR-" + card, wallet.Text);
        }

        [Fact]
        public void RefundLoadMakesARefundCard()
        {
            string card = TestData.NewCard(0, null);

            // The wrong PIN is refused and the card is left at 0; only the retry with the right
            // PIN loads it as a refund card.
            Assert.Equal("Invalid Card Details", Field(Send(Load(2, card, "30.00", string.Empty).Replace(Pin, Base64("4321"))), "R01"));
            Assert.Equal(0, TestData.Card(card).AssignedAmount);
            string response = Send(Load(2, card, "30.00", string.Empty));

            Assert.Equal("00", Field(response, "R00"));
            Assert.Equal("Refund", TestData.Card(card).TransactionType);
            Assert.Equal(30, TestData.Card(card).AssignedAmount);
        }

        [Fact]
        public void PromotionalLoadMakesAPromotionCardAndAnswersItsTransaction()
        {
            string card = TestData.NewCard(0, null);

            string response = Send(Load(3, card, "20.00", string.Empty));

            Assert.Equal("Promotion", TestData.Card(card).TransactionType);
            using (GiftCardDataContextEntities context = new GiftCardDataContextEntities())
            {
                // The card has exactly one transaction after this load, so Single yields the id
                // that R04 must carry.
                Assert.Equal(context.GiftCardTransactionInfo.Where(x => x.CardNumber == card).Select(x => x.TransactionID).Single().ToString(), Field(response, "R04"));
            }
        }

        [Fact]
        public void BalanceEnquiryAnswersTheBalance()
        {
            string card = TestData.NewCard(42.5m, "Credit");

            string response = Send("FNC=701&UID=1&AMT=0&TRK=" + Base64(card) + "&MID=M1001&TID=T1001&MTY=Restaurant&PIN=" + Pin);

            // The whole reply is compared, with the 42.5 balance formatted to two decimals.
            Assert.Equal("R00=00&R01=Available Balance&R02=42.50&R03=0", response);
            // After an enquiry, the trace log must not hold the Base64 card number.
            Assert.DoesNotContain(Base64(card), GenericHandler.TraceLog.ToString());
            // A card number followed by '=' and further digits still resolves to the card, even
            // with the empty PIN that BalanceEnquiry sends.
            Assert.Equal("42.50", Field(Send(BalanceEnquiry(card + "=251012340")), "R02"));
            // A '^' and text after the number makes the card unreadable.
            Assert.Equal("Invalid Card Details", Field(Send(BalanceEnquiry(card + "^HOLDER")), "R01"));
        }

        [Fact]
        public void RedeemDebitsTheCardAndRecordsTheTransaction()
        {
            string card = TestData.NewCard(100, "Credit");

            string response = Send(Redeem(card, "10.00"));

            Assert.Equal("00", Field(response, "R00"));
            // 100 less 10.00 leaves 90.00; on a redeem the transaction id comes back in R14, not
            // R04.
            Assert.Equal("90.00", Field(response, "R02"));
            Assert.Equal(90, TestData.Card(card).AssignedAmount);
            using (GiftCardDataContextEntities context = new GiftCardDataContextEntities())
            {
                int transactionId = int.Parse(Field(response, "R14"));
                Assert.Equal("Debit", context.GiftCardTransactionInfo.Where(x => x.TransactionID == transactionId).Select(x => x.TransactionType).Single());
            }
        }

        [Fact]
        public void RedeemOfAPfacUserAddsItsMerchantAsAGiftCardUser()
        {
            // Eight random hex characters keep the merchant id unique, so the GiftCardUser check
            // below can only be met by this redeem.
            User user = new User { IsPFACId = true, UserMerchantID = "PFAC" + Guid.NewGuid().ToString("N").Substring(0, 8) };
            using (GiftCardDataContextEntities context = new GiftCardDataContextEntities())
            {
                context.User.Add(user);
                context.SaveChanges();
            }

            // UID carries the new user's id and TID names a terminal other than T1001, while MID
            // stays M1001; the reply itself is not checked.
            Send(Redeem(TestData.NewCard(10, "Credit"), "1.00", uid: user.UserId.ToString(), tid: "T9999"));

            using (GiftCardDataContextEntities context = new GiftCardDataContextEntities())
            {
                Assert.True(context.GiftCardUser.Any(x => x.MID == user.UserMerchantID && x.userid == user.UserId));
            }
        }

        [Fact]
        public void RedeemThatCannotBeRecordedLeavesTheBalance()
        {
            GiftCardUser user = TestData.NewUser();
            string card = TestData.NewCard(100, "Credit");
            TestData.MoveToAccountWithoutNumber(card, user.MID);

            // The new user's UID and MID are swapped in, so the redeem runs against the account
            // with no merchant-account row. It fails with 03 and the 100 stays on the card.
            Assert.Equal("03", Field(Send(Redeem(card, "10.00", uid: user.userid.ToString()).Replace("MID=M1001", "MID=" + user.MID)), "R00"));
            Assert.Equal(100, TestData.Card(card).AssignedAmount);
        }

        [Fact]
        public void RedeemTakesTheMerchantsTaxesOutOfTheAmountAndIssuesAnIvuLotoNumber()
        {
            string card = TestData.NewCard(100, "Credit");

            // Sub-user 50 on terminal T9001 with TXE=1 turns on the merchant's taxes.
            string response = Send(Redeem(card, "22.30", uid: "50", tid: "T9001", taxesEnabled: "1"));

            // The 22.30 splits into 20.00 in R03, 0.20 in R05 and 2.10 in R06. These add back to
            // the 22.30 total in R07 that comes off the card: 100 - 22.30 = 77.70.
            Assert.Equal("20.00", Field(response, "R03"));
            Assert.Equal("0.20", Field(response, "R05"));
            Assert.Equal("2.10", Field(response, "R06"));
            Assert.Equal("22.30", Field(response, "R07"));
            Assert.NotEmpty(Field(response, "R10"));
            Assert.Equal(77.70m, TestData.Card(card).AssignedAmount);
        }

        [Fact]
        public void RedeemAtARestaurantAddsTheTip()
        {
            string card = TestData.NewCard(100, "Credit");

            // TIP=1 with TPA=2.00 adds the tip on top of the 20.00, so 22.00 is charged and 78 is
            // left of the 100.
            string response = Send(Redeem(card, "20.00", tip: "1", tipAmount: "2.00"));

            Assert.Equal("22.00", Field(response, "R07"));
            Assert.Equal("2.00", Field(response, "R08"));
            Assert.Equal(78, TestData.Card(card).AssignedAmount);
        }

        [Fact]
        public void RedeemOverTheBalanceOfAPosCardApprovesThePartLeft()
        {
            string card = TestData.NewCard(45.7m, "Credit");

            // Without the DVT tag, a redeem over the balance is partly approved rather than
            // declined.
            string response = Send(Redeem(card, "50.00", verifone: false));

            Assert.Equal("10", Field(response, "R00"));
            // The whole 45.70 balance is approved in R15, and the 4.30 still owed (50.00 - 45.70)
            // comes back in R16, with R00 set to 10.
            Assert.Equal("45.70", Field(response, "R15"));
            Assert.Equal("4.30", Field(response, "R16"));
            Assert.Equal(0, TestData.Card(card).AssignedAmount);
        }

        [Fact]
        public void RedeemWithAnOfferCardAppliesTheOffer()
        {
            // An offer card is made with no transaction type, so it starts inactive and empty; the
            // offer is the first one of merchant M1001.
            string card = TestData.NewCard(0, null, OfferId());

            string response = Send(Redeem(card, "50.00"));

            // A redeem on an offer card answers with the offer instead of debiting, and marks the
            // card used.
            Assert.Equal("R00=00&R01=Offer Redeemed&R02=40", response);
            Assert.True(TestData.Card(card).IsUsedCard);
        }

        [Fact]
        public void ReportListsTheLoadsAndRedeems()
        {
            string card = TestData.NewCard(0, null);
            Send(Load(1, card, "50.00", string.Empty));
            Send(Redeem(card, "5.00"));

            string response = Send("FNC=703&UID=1&SDT=2000-01-01 00:00:00&EDT=2099-12-31 23:59:59&MID=M1001&TID=T1001&ROW=100000&PKT=0&MTY=Restaurant");

            Assert.Equal("Report Succeed", Field(response, "R01"));
            // Each report row is '|'-separated: kind, card type, card number, amount, balance
            // after it (50.00 - 5.00 = 45.00), then Yes, and each row ends with ','.
            Assert.Contains("Load|Credit|" + card + "|50.00|50.00|Yes,", response);
            Assert.Contains("Redeem|Credit|" + card + "|5.00|45.00|Yes,", response);
            // SDT and EDT holding a single space are accepted too.
            Assert.Equal("Report Succeed", Field(Send("FNC=703&UID=1&SDT= &EDT= &MID=M1001&TID=T1001&ROW=100000&PKT=0&MTY=Restaurant"), "R01"));
        }

        [Fact]
        public void ResetEmptiesTheCard()
        {
            string card = TestData.NewCard(12, "Credit");

            string response = Send(Reset(card));

            // A reset clears both the balance and the transaction type.
            Assert.Equal("R00=00&R01=Card Reset Successfully&R02=0", response);
            Assert.Null(TestData.Card(card).TransactionType);
            Assert.Equal(0, TestData.Card(card).AssignedAmount);
        }

        [Fact]
        public void OfferBalanceEnquiryAnswersTheDiscount()
        {
            string card = TestData.NewCard(0, null, OfferId());

            // On an 80.00 purchase the offer is worth 10.00, leaving 70.00; an enquiry with code
            // 705 leaves the card unused.
            Assert.Equal("R00=00&R01=Offer Available&R02=10.00&R03=70.00&R04=10.00&", Send(Offer(705, card, "80.00")));
            Assert.False(TestData.Card(card).IsUsedCard);
        }

        [Fact]
        public void OfferRedeemUsesTheOfferCard()
        {
            string card = TestData.NewCard(0, null, OfferId());

            // A redeem with code 706 answers the same amounts as the enquiry but marks the card
            // used.
            Assert.Equal("R00=00&R01=Transaction Completed&R02=10.00&R03=70.00&R04=10.00&", Send(Offer(706, card, "80.00")));
            Assert.True(TestData.Card(card).IsUsedCard);
        }

        [Fact]
        public void AnUnknownFunctionCodeIsAnError()
        {
            Assert.Equal("05", Field(Send("FNC=799&UID=1&AMT=1"), "R00"));
        }

        [Fact]
        public void AMerchantWithoutAUserIsRefused()
        {
            string card = TestData.NewCard(10, "Credit");
            // UID 999 and MID M9999 name a user and merchant that no test creates.
            string request = "FNC=701&UID=999&AMT=0&TRK=" + Base64(card) + "&MID=M9999&TID=T9999&MTY=Restaurant&PIN=" + Pin;

            string response = Send(request);

            Assert.Equal("03", Field(response, "R00"));
            Assert.Equal("Invalid User", Field(response, "R01"));
            // ParseNSendRequest0 gives the same Invalid User answer, for a load as well as for the
            // enquiry.
            Assert.Equal("Invalid User", Field(new ParseXmlNAction().ParseNSendRequest0(Load(1, card, "1.00", string.Empty).Replace("UID=1&", "UID=999&").Replace("M1001", "M9999")).ToString(), "R01"));
            Assert.Equal("Invalid User", Field(new ParseXmlNAction().ParseNSendRequest0(request).ToString(), "R01"));
        }

        [Fact]
        public void ATerminalRedeemOverTheBalanceIsDeclined()
        {
            string card = TestData.NewCard(5, "Credit");

            // With the DVT tag present, a 10.00 redeem on a 5.00 card is declined in full.
            string response = Send(Redeem(card, "10.00"));

            Assert.Equal("Insufficient balance. Available balance: 5.00", Field(response, "R01"));
            Assert.Equal(5, TestData.Card(card).AssignedAmount);
            // A negative amount is refused with 03 even without the DVT tag, and the balance again
            // stays at 5.
            Assert.Equal("03", Field(Send(Redeem(card, "-5.00", verifone: false)), "R00"));
            Assert.Equal(5, TestData.Card(card).AssignedAmount);
        }

        [Fact]
        public void RejectedAndInactiveCardsAreDeclined()
        {
            string rejected = TestData.NewCard(10, "Credit");
            string inactive = TestData.NewCard(10, "Credit", active: false);
            using (GiftCardDataContextEntities context = new GiftCardDataContextEntities())
            {
                // Setting IsRejected directly in the database is what sets this card apart; the
                // inactive one comes from NewCard with active set to false.
                context.GiftCard.Where(x => x.GiftCardNumber == rejected).Single().IsRejected = true;
                context.SaveChanges();
            }

            Assert.Equal("Card Rejected", Field(Send(Redeem(rejected, "1.00")), "R01"));
            Assert.Equal("Card is not active", Field(Send(Redeem(inactive, "1.00")), "R01"));
        }

        [Fact]
        public void AResetCardCannotBeRedeemed()
        {
            string card = TestData.NewCard(10, "Credit");
            Send(Reset(card));

            Assert.Equal("Card has been reset", Field(Send(Redeem(card, "1.00")), "R01"));
        }

        [Fact]
        public void AnOfferCardIsUsedOnlyOnce()
        {
            string card = TestData.NewCard(0, null, OfferId());
            // The first 706 uses the card, so a second offer redeem and a plain redeem must both
            // be refused.
            Send(Offer(706, card, "80.00"));

            Assert.Equal("Card already used", Field(Send(Offer(706, card, "80.00")), "R01"));
            Assert.Equal("Card already used", Field(Send(Redeem(card, "50.00")), "R01"));
        }

        private static string Send(string request)
        {
            return new ParseXmlNAction().ParseNSendRequest(request).ToString();
        }

        private static string Field(string response, string tag)
        {
            // Takes the first '&'-separated piece that starts with the tag and '=', then drops its
            // first ParadigmStaticValue.TagLength characters to leave the value. First throws if
            // the reply has no such field.
            return response.Split('&').First(x => x.StartsWith(tag + "=")).Substring(ParadigmStaticValue.TagLength);
        }

        private static string Base64(string text)
        {
            // TRK and PIN values travel as Base64 of the UTF-8 text.
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(text));
        }

        private static string Load(int loadType, string card, string amount, string orderId)
        {
            // GLT carries the load type: in the tests above, 1 gives a Credit card, 2 a Refund
            // card and 3 a Promotion card. ORD may be empty.
            return "FNC=700&UID=1&AMT=" + amount + "&TRK=" + Base64(card) + "&MID=M1001&TID=T1001&GLT=" + loadType
                + "&MTY=Restaurant&PIN=" + Pin + "&ORD=" + orderId + "&DVT=POS&EMP=7";
        }

        private static string Redeem(string card, string amount, string uid = "1", string tid = "T1001", string taxesEnabled = "0", string tip = "0", string tipAmount = "0", bool verifone = true)
        {
            // The other redeem tags are pinned to 0 or left empty. When verifone is true the
            // request also carries XXX, DVT and EMP, and whether DVT is present decides between
            // declining and partly approving a redeem over the balance.
            return "FNC=702&UID=" + uid + "&AMT=" + amount + "&TRK=" + Base64(card) + "&MID=M1001&TID=" + tid + "&MTY=Restaurant&PIN=" + Pin
                + "&AST=0&SVT=0&TXE=" + taxesEnabled + "&MUT=0&STT=0&MTT=&TIP=" + tip + "&TPA=" + tipAmount + "&SRV=5&RST=0&FDA=0&TPP=0&VFR=0&INV="
                + (verifone ? "&XXX=&DVT=VeriFone&EMP=7" : string.Empty);
        }

        private static string BalanceEnquiry(string swipe)
        {
            // The swipe text is encoded whole, so anything after the card number reaches the
            // parser; PIN is sent empty.
            return "FNC=701&UID=1&AMT=0&TRK=" + Base64(swipe) + "&MID=M1001&TID=T1001&MTY=Restaurant&PIN=";
        }

        private static string Reset(string card)
        {
            return "FNC=704&UID=1&AMT=0&TRK=" + Base64(card) + "&MID=M1001&TID=T1001&MTY=Restaurant&PIN=" + Pin;
        }

        private static string Offer(int functionCode, string card, string purchaseAmount)
        {
            // GCN repeats the card number in plain text next to the encoded TRK, and PUR is the
            // purchase amount the offer is applied to.
            return "FNC=" + functionCode + "&UID=1&AMT=0&TRK=" + Base64(card) + "&MID=M1001&TID=T1001&MTY=Restaurant&PIN=" + Pin
                + "&ORD=&RQT=&DVT=POS&XXX=&PUR=" + purchaseAmount + "&DBA=Corner Shop&GCN=" + card;
        }

        private static void AddWallet(string card)
        {
            using (GiftCardDataContextEntities context = new GiftCardDataContextEntities())
            {
                // The QR value is built from the card number, so the load test can look for it in
                // the trace output.
                context.MobileDigitalGiftCardDetails.Add(new MobileDigitalGiftCardDetails { GiftCardNumber = card, QRCode = "QR-" + card });
                context.SaveChanges();
            }
        }

        private static int OfferId()
        {
            using (GiftCardDataContextEntities context = new GiftCardDataContextEntities())
            {
                // First throws if merchant M1001 has no offer ad.
                return context.GiftCardOfferAd.Where(x => x.MerchantId == "M1001").Select(x => x.ID).First();
            }
        }

        /// <summary>
        /// Collects the text of every Write and WriteLine sent to Trace after construction, because
        /// the constructor adds the instance to Trace.Listeners.
        /// </summary>
        private class WalletNotifications : TraceListener
        {
            private readonly StringBuilder text = new StringBuilder();

            public WalletNotifications()
            {
                Trace.Listeners.Add(this);
            }

            public string Text
            {
                get { return text.ToString(); }
            }

            public override void Write(string message)
            {
                text.Append(message);
            }

            public override void WriteLine(string message)
            {
                text.AppendLine(message);
            }
        }
    }
}
