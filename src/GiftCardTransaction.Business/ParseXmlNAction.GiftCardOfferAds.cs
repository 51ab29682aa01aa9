/*
 * Redeems an amount from a gift card for a merchant's user and records the debit. GiftCardOfferAds
 * looks up the user, may swap in the user's credit merchant ID, runs a merchant insert procedure
 * and checks the user with checkUserExist. It then loads the card by number and checks, in order,
 * the weekday list, the start and end dates, the merchant-to-account link, rejection, activity,
 * transaction type and balance. Only when all of these pass does it lower the card balance and add
 * a transaction row in the same context, saved together. Every early exit jumps to the ENDPOINT
 * label.
 */
using System;
using System.Configuration;
using System.Linq;
using System.Web;
using System.Web.Configuration;
using GiftCardTransaction.Model;
using GiftCardTransaction.Utility;
using GiftCardTransaction.TransactionEntities.Request_Response;
using PelbeTo.Utility;
using GiftCardTransaction.Entities;
namespace GiftCardTransaction.Business
{
    public partial class ParseXmlNAction
    {
        DAL.DLTransaction dLTransaction = new DAL.DLTransaction();

        private static object objectLock = new object();
        /// <summary>
        /// These are static, so they are read from configuration once for the type;
        /// Convert.ToBoolean turns a missing IsTraceEnabled setting (null) into false, so tracing
        /// is off unless it is configured.
        /// </summary>
        private static bool IsLogEnabled = Convert.ToBoolean(ConfigurationManager.AppSettings["IsTraceEnabled"]);
        private static string LogDirectory = ConfigurationManager.AppSettings["GiftCardLogDirectory"];

        /// <summary>
        /// Code becomes 00 and Status becomes success only after the debit is saved; every other
        /// outcome keeps 01/unsuccess. Some exits leave Message unset, such as an empty MerchantID,
        /// an unknown user, an unknown card, or a merchant not linked to the card's account.
        /// </summary>
        public GiftCardOfferAdsResponse GiftCardOfferAds(GiftCardOfferAdsRequest Request)
        {
            GiftCardOfferAdsResponse giftCardOfferAdsResponse = new GiftCardOfferAdsResponse();
            try
            {
                // Failure values are preset so that any exit, including the catch, reports 01
                // unless the save completes.
                giftCardOfferAdsResponse.Code = "01";
                giftCardOfferAdsResponse.Status = "unsuccess";
                if (!string.IsNullOrEmpty(Request.MerchantID))
                {
                    using (GiftCardDataContextEntities context = new GiftCardDataContextEntities())
                    {
                        var user = context.User.Where(x => x.UserId == Request.UserID).FirstOrDefault();
                        if (user != null)
                        {
                            // For a user flagged IsPFACId, the request's merchant is replaced by
                            // the user's CreditMerchantID, and the replaced value is used for
                            // every later lookup, the procedure call and the saved transaction.
                            if (user.IsPFACId == true)
                            {
                                Request.MerchantID = user.CreditMerchantID;
                            }

                            bool IsBanktech = false;
                            // This is a case-insensitive match on the raw merchant type string; a
                            // null MerchantType throws here and is reported through the catch.
                            if (Request.MerchantType.ToLower() == "banktech") 
                            {
                                IsBanktech = true;
                            }
                            // Runs with the possibly replaced merchant ID before the user check,
                            // so it executes even when checkUserExist then reports an invalid
                            // user.
                            context.usp_AddBelviriaMerchantInsertIntoGiftCardUser(Request.MerchantID, user.IsPFACId);
                            #region Check for Valid UserID
                            if (checkUserExist(IsBanktech, Request.MerchantID, Request.MerchantType, Request.UserID, user.IsPFACId) == null)
                            {                           
                                giftCardOfferAdsResponse.Message = "Invalid User";
                                
                                #endregion
                            }
                            else
                            {
                                var Giftcard = new GiftCard();

                                Giftcard = context.GiftCard.Where(x => x.GiftCardNumber == Request.CardNumber).FirstOrDefault();

                                if (Giftcard != null)
                                {
                                // applicableOn holds comma-separated weekday names, and each entry
                                // is compared exactly, without trimming or case folding, to
                                // today's full weekday name in the current culture; for example,
                                // "Monday,Friday" matches on a Friday.
                                var arr = Giftcard.applicableOn.ToString().Split(',');
                                    bool flag = false;
                                    for(int i =0; i< arr.Length;i++)
                                    {
                                        if(arr[i]== System.DateTime.Now.ToString("dddd"))
                                        {
                                            flag = true;
                                        }
                                    }
                                    if (!(flag))
                                    {
                                        giftCardOfferAdsResponse.Message = "Not applicable for today";                                    
                                    }
                                    else
                                    {
                                        // Both bounds are inclusive and use local time; a null
                                        // StartDate or EndDate throws on .Value and ends in the
                                        // catch.
                                        if ((Giftcard.StartDate.Value) <= System.DateTime.Now)
                                    {
                                        if ((Giftcard.EndDate.Value) >= System.DateTime.Now)
                                        {
                                            // a gift card can be merchant type 
                                            // one merchant must have one account
                                            // one account may be associated multiple merchants
                                            // one gift card must be associated with one account
                                            var giftcardmerchants = context.GiftCardMerchants
                                                                        .Where(x => x.MerchantId == Request.MerchantID)
                                                                        .Select(x => x.AccountId).ToList(); // from the merchant table
                                            var cardAccountId = Giftcard.AccountId;
                                            // These are the account numbers registered for the
                                            // card's account; the first one is copied into the
                                            // transaction record, so an empty list makes the later
                                            // [0] index throw and the catch report its message.
                                            var merchantAccountNumber = context.GiftCardMerchantAccount.Where(x => x.AccountId == cardAccountId).Select(x => x.AccountNumber).ToList();// from the gift card merchant account table

                                            // The merchant qualifies if any of its account IDs
                                            // equals the card's account ID; otherwise the DAL
                                            // check by card number and merchant gets a second
                                            // chance.
                                            bool isValidMerchant = giftcardmerchants.Any(x => x.Equals(cardAccountId));
                                            decimal newBalanceAmount = 0;

                                            if (!isValidMerchant)
                                            {
                                                DAL.DLTransaction dLTransaction = new DAL.DLTransaction();
                                                if (dLTransaction.IsValidMerchantForGiftCard(Request.CardNumber, Request.MerchantID))
                                                {
                                                    isValidMerchant = true;
                                                }
                                            }
                                            if (!isValidMerchant)
                                            {
                                                goto ENDPOINT;
                                            }

                                            // The first failing check wins, in this order:
                                            // rejected, inactive, reset (no TransactionType),
                                            // insufficient balance. If these flags are null,
                                            // Convert.ToBoolean reads them as false, so a null
                                            // IsActive counts as inactive.
                                            if (Convert.ToBoolean(Giftcard.IsRejected))
                                            {
                                                giftCardOfferAdsResponse.Message = CreateErrorResponseGiftCard(GiftCardResource.CardRejectedMsg).ToString();
                                                goto ENDPOINT;
                                            }
                                            else if (!Convert.ToBoolean(Giftcard.IsActive))
                                            {
                                                giftCardOfferAdsResponse.Message = CreateErrorResponseGiftCard(GiftCardResource.CardNotActiveMsg).ToString();
                                                goto ENDPOINT;
                                            }
                                            else if (Giftcard.TransactionType == null)
                                            {
                                                giftCardOfferAdsResponse.Message = CreateErrorResponseGiftCard(GiftCardResource.CardResetMessage).ToString();
                                                goto ENDPOINT;
                                            }
                                            #region Calculate Balance After Deduct
                                            else if (Giftcard.AssignedAmount < Request.ItemAmount)
                                            {
                                                giftCardOfferAdsResponse.Message = CreateErrorResponseGiftCard(GiftCardResource.InsufficientBalanceAvailable + Giftcard.AssignedAmount).ToString();
                                                goto ENDPOINT;
                                            }
                                            else
                                            {
                                                // Example: AssignedAmount 50.00 and ItemAmount 20.00
                                                // give newBalanceAmount 30.00; an ItemAmount of
                                                // 60.00 was already refused above.
                                                newBalanceAmount = (Convert.ToDecimal(Giftcard.AssignedAmount) - Request.ItemAmount);
                                            }
                                            #endregion Calculate Balance After Deduct

                                            // The card entity is tracked by this context, so the
                                            // new balance is written by the same SaveChanges call
                                            // that inserts the transaction row.
                                            Giftcard.AssignedAmount = newBalanceAmount;

                                            // In this debit record, taxes, tip and percentages are
                                            // fixed at zero, Total equals the item amount,
                                            // LeftBalance is the new card balance, and a null
                                            // EmployeeId is stored as 0.
                                            GiftCardTransactionInfo giftCardInfo = new GiftCardTransactionInfo()
                                            {
                                                TransactionAmount = Convert.ToDouble(Request.ItemAmount),
                                                MerchantID = Request.MerchantID,
                                                CardNumber = Request.CardNumber,
                                                TransactionDateTime = DateTime.Now,                                           
                                                GiftCardMerchantAccNumber = merchantAccountNumber[0],
                                                TransactionType = TransactionType.Debit.ToString(),
                                                TerminalID = Request.TerminalID,
                                                LeftBalance = Convert.ToDouble(newBalanceAmount),
                                                MerchantType = Request.MerchantType,
                                                ServiceTax = Convert.ToDouble(00.00),
                                                MunicipalTax = Convert.ToDouble(00.00),
                                                SaleTax = Convert.ToDouble(00.00),
                                                Total = Convert.ToDouble(Request.ItemAmount),
                                                TaxCalculationType = "",
                                                MunicipalTaxPercent = 00.00M,
                                                StateTaxPercent = 00.00M,
                                                ServiceTaxPercent = 00.00M,
                                                GiftCardTransactionType = Giftcard.TransactionType,
                                                TipAmount = Convert.ToDouble(00.00),
                                                ServerId = 0,
                                                Controlnumber = "",
                                                UserId = Request.UserID,
                                                FoodTransactionAmount = 00.00M,
                                                ReducedStateTax = 00.00M,
                                                SystemTrace = 00,
                                                DeviceType = Request.DeviceType,
                                                UTCTransactionDateTime = DateTime.UtcNow,

                                                EmployeeId = Request.EmployeeId == null ? 0 : (int)(Request.EmployeeId),
                                            };

                                            context.GiftCardTransactionInfo.Add(giftCardInfo);
                                            // One save persists both the balance change and the
                                            // transaction; if it throws, the success code is never
                                            // set and the catch supplies the message.
                                            context.SaveChanges();


                                            giftCardOfferAdsResponse.Code = "00";
                                            giftCardOfferAdsResponse.Status = "success";
                                            goto ENDPOINT;
                                        }

                                    }

                                        // Reached when today is an allowed weekday but now is
                                        // before StartDate or after EndDate.
                                        giftCardOfferAdsResponse.Code = "01";
                                        giftCardOfferAdsResponse.Status = "unsuccess";
                                        giftCardOfferAdsResponse.Message = "Please use in valid time period";

                                    }



                                }
                            }
                        }
                        // Every goto lands here, still inside the using block, so the context is
                        // disposed on the way out.
                        ENDPOINT:

                        {

                        }
                    }


                }
            }
            catch (Exception exc)
            {
                // Any exception, such as from a null request field or a failed save, becomes the
                // message while Code stays 01.
                giftCardOfferAdsResponse.Message = ((exc.Message).ToString());
            }
            return giftCardOfferAdsResponse;

        }

    }
}
