/*
 * Adds an amount to a gift card's balance, either as a refund or as a promotional load, and
 * records a matching transaction row. Each method opens its own data context and finds the card by
 * number, adding the PIN only for non-QR requests that carry a non-zero PIN. It then checks that
 * the merchant may use the card's account, that the card is not rejected and that its current
 * transaction type allows this kind of load. Only then does it raise the balance, activate the
 * card, add a GiftCardTransactionInfo and save, returning a success or error response object. The
 * two differ in where the system trace comes from: refunds read it from a merchant
 * stored-procedure result under a static lock, while promotions increment a counter on the User
 * row.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using GiftCardTransaction.DAL;
using GiftCardTransaction.Entities;
using GiftCardTransaction.Model;
using PelbeTo.Utility;



namespace GiftCardTransaction.Business
{
    public partial class ParseXmlNAction
    {
        /// <summary>
        /// One lock object shared by every call in this class across threads; here it only guards
        /// the GetGiftCradUserDetails stored-procedure call.
        /// </summary>
        private static readonly object syncRoot = new object();

         private static object GiftCardRefundBalance(string deviceType,string cardNumber, int? pinNumber, double Amount, string TID, string merchantId, string merchantType, bool isQRCode, int UserId, int? EmployeeId, string language = "")
        {
            string methodName = System.Reflection.MethodBase.GetCurrentMethod().Name;
            StringBuilder requestParameters = new StringBuilder();
            requestParameters.Append("Request : ");
            requestParameters.Append(Environment.NewLine);
            requestParameters.Append("functionCode : ");
            requestParameters.Append(Environment.NewLine);

            GenericHandler.CreateFunctionStartTrace(methodName, requestParameters.ToString());
            SuccessResponseClass success = new SuccessResponseClass();
            object responseResult = null;
            try
            {
                using (var gf = new GiftCardDataContextEntities())
                {

                    // The placeholder card is always replaced by a query result below, so gc ends
                    // up null when no card matches.
                    GiftCard gc = new GiftCard();
                    if (isQRCode)
                    {
                        gc = gf.GiftCard.Where(x => x.GiftCardNumber == cardNumber).FirstOrDefault();
                    }
                    else
                    {
                        // A null or zero PIN means no PIN was given, so the card is matched by
                        // number alone; for example pinNumber 0 finds the card even if its stored
                        // PIN differs.
                        if (pinNumber != null && pinNumber != 0)
                        {
                            gc = gf.GiftCard.Where(x => x.GiftCardNumber == cardNumber && x.GiftCardPin == pinNumber).FirstOrDefault();
                       }
                        else
                        {
                            gc = gf.GiftCard.Where(x => x.GiftCardNumber == cardNumber).FirstOrDefault();
                        }
                    }
                    if (gc != null)
                    {
                        WriteLog("enter in  GiftCardLoadBalance" + gc.IsRejected.ToString());


                        // All account ids linked to the merchant; the card is accepted for this
                        // merchant when its own AccountId is among them.
                        List<int> merchantAccountIds = gf.GiftCardMerchants.Where(x => x.MerchantId == merchantId).Select(x => x.AccountId).ToList();
                        int? cardAccountId = gc.AccountId;
                        // Account numbers belonging to the card's account; only the first is
                        // stored on the transaction row, and an empty list makes that index throw,
                        // which the catch turns into the NotAssociatedMerchant response.
                        List<string> merchantAccountNumber = gf.GiftCardMerchantAccount.Where(x => x.AccountId == cardAccountId).Select(x => x.AccountNumber).ToList();
                        // A null card AccountId boxes to null and matches nothing; with merchant
                        // accounts [3, 7] and card account 7 the result is true.
                        var isValidAccount = merchantAccountIds.Any(x => x.Equals(cardAccountId));
                        // Falls back to a data-layer check by card number and merchant when no
                        // direct account link exists.
                        if (!isValidAccount)
                        {
                            var DL = new DLTransaction();
                            if (DL.IsValidMerchantForGiftCard(cardNumber, merchantId))
                            {
                                isValidAccount = true;
                            }
                        }

                        List<GetGiftCradUserDetails_Result> userDetailsList = null;
                        // The stored-procedure results are materialized with ToList inside the
                        // lock, so the query has finished before another thread can enter.
                        lock (syncRoot)
                        {
                            userDetailsList = gf.GetGiftCradUserDetails(merchantId).ToList();


                        }
                        // If the procedure returns no rows, userDetails is null and reading
                        // SystemTrace throws; the catch then answers with NotAssociatedMerchant.
                        GetGiftCradUserDetails_Result userDetails = userDetailsList.FirstOrDefault();

                        int systemTrace = 0;
                        // For refunds the trace number is taken as stored for the merchant;
                        // nothing here increments or saves it.
                        systemTrace = userDetails.SystemTrace;
                       
                        if (isValidAccount)
                        {
                            // Convert.ToBoolean turns a null flag into false, so a card with no
                            // rejection value counts as not rejected.
                            if (!Convert.ToBoolean(gc.IsRejected))
                            {

                                // A refund is allowed on a card that has never had a transaction
                                // type, whose last type is refund (compared case-insensitively),
                                // or that is inactive; any other type on an active card gets the
                                // message from getTransactionMessage.
                                if (gc.TransactionType == null || gc.TransactionType.ToLower().Equals("refund") || gc.IsActive == false)
                                {
                                    // The double amount is converted to decimal before adding, so
                                    // 12.5 added to a balance of 20 gives 32.5.
                                    gc.AssignedAmount = gc.AssignedAmount + Convert.ToDecimal(Amount);
                                    gc.IsActive = true;
                                    // Stores the enum name "Refund", which the lower-cased
                                    // comparison above accepts on the next refund.
                                    gc.TransactionType = TransactionType.Refund.ToString();
                                    // LeftBalance records the balance after this refund, and
                                    // GiftCardTransactionType copies the card's type just set.
                                    GiftCardTransactionInfo gcTransaction = new GiftCardTransactionInfo
                                    {
                                        TransactionAmount = Amount,
                                        MerchantID = merchantId,
                                        CardNumber = cardNumber,
                                        TransactionDateTime = DateTime.Now,
                                        GiftCardMerchantAccNumber = merchantAccountNumber[0],
                                        TransactionType = TransactionType.Refund.ToString(),
                                        TerminalID = TID,
                                        LeftBalance = Convert.ToDouble(gc.AssignedAmount),
                                        MerchantType = merchantType,
                                        GiftCardTransactionType = gc.TransactionType,
                                        UserId = UserId,
                                        SystemTrace = systemTrace,
                                        DeviceType = deviceType,
                                        EmployeeId = EmployeeId ?? 0,
                                        UTCTransactionDateTime = DateTime.UtcNow
                                    };
                                    gf.GiftCardTransactionInfo.Add(gcTransaction);
                                    // One SaveChanges persists the card's new balance and state
                                    // together with the new transaction row.
                                    gf.SaveChanges();
                                    success.AssignedAmount = Convert.ToDecimal(gc.AssignedAmount);
                                    success.TransactionAmount = Convert.ToDecimal(Amount);
                                    success.Type = 1;
                                    success.MerchantType = merchantType;
                                    success.Transactiontype = gc.TransactionType;
                                    success.TipAmount = 0.00M;
                                    success.Systemtrace = systemTrace;
                                    // TransactionID is read after SaveChanges so it carries the
                                    // key assigned by the store.
                                    success.TransactionId = gcTransaction.TransactionID;
                                    responseResult = CreateSuccessResponseGiftCard(success);
                                }
                                else
                                {
                                    responseResult = CreateErrorResponseGiftCard(getTransactionMessage(gc.TransactionType, merchantType, "refund"));
                                }
                            }
                            else
                            {
                                responseResult = CreateErrorResponseGiftCard(GiftCardResource.CardRejectedMsg);
                            }
                        }
                        else
                        {
                            responseResult = CreateErrorResponseGiftCard("Invalid User");
                        }

                    }
                    else
                    {
                        // The language code "mx" in any letter case selects the Spanish resource;
                        // any other non-empty value, or none, falls back to the default resource.
                        if (!string.IsNullOrEmpty(language))
                        {
                            responseResult = language.ToLower() == "mx" ? CreateErrorResponseGiftCard(GiftCardResourceSpanish.InvalidCardDetails) : CreateErrorResponseGiftCard(GiftCardResource.InvalidCardDetails);
                        }
                        else { responseResult = CreateErrorResponseGiftCard(GiftCardResource.InvalidCardDetails); }

                    }
                }

            }
            catch (Exception e)
            {
                // Every exception, whatever its cause, gives the same merchant-association
                // message; the details go only to the log.
                responseResult = CreateErrorResponseGiftCard(GiftCardResource.NotAssociatedMerchant);
                WriteLog("Error In GiftCardRefundBalance Method" + e);
            }
            return responseResult;
        }

        /// <summary>
        /// Follows the same lookup, merchant check and save steps as GiftCardRefundBalance but
        /// loads a promotion, and takes its trace number from the calling user's own counter
        /// instead of the merchant procedure.
        /// </summary>
        private static object GiftCardPromotionalBalance(string deviceType,string cardNumber, int? pinNumber, double Amount, string TID, string merchantId, string merchantType, bool isQRCode, int UserId, int? EmployeeId, string language = "")
        {
            string methodName = System.Reflection.MethodBase.GetCurrentMethod().Name;
            StringBuilder requestParameters = new StringBuilder();
            requestParameters.Append("Request : ");
            requestParameters.Append(Environment.NewLine);
            requestParameters.Append("functionCode : ");
            requestParameters.Append(Environment.NewLine);

            GenericHandler.CreateFunctionStartTrace(methodName, requestParameters.ToString());


            SuccessResponseClass success = new SuccessResponseClass();
            object responseResult = null;
            try
            {
                using (var gf = new GiftCardDataContextEntities())
                {

                    GiftCard gc = new GiftCard();
                    if (isQRCode)
                    {
                        gc = gf.GiftCard.Where(x => x.GiftCardNumber == cardNumber).FirstOrDefault();
                    }
                    else
                    {
                        if (pinNumber != null && pinNumber != 0)
                        {
                            gc = gf.GiftCard.Where(x => x.GiftCardNumber == cardNumber && x.GiftCardPin == pinNumber).FirstOrDefault();
                        }
                        else
                        {
                            gc = gf.GiftCard.Where(x => x.GiftCardNumber == cardNumber).FirstOrDefault();
                        }
                    }
                    if (gc != null)
                    {
                        WriteLog("enter in  GiftCardLoadBalance" + gc.IsRejected.ToString());


                        List<int> merchantAccountIds = gf.GiftCardMerchants.Where(x => x.MerchantId == merchantId).Select(x => x.AccountId).ToList();
                        int? cardAccountId = gc.AccountId;
                        List<string> merchantAccountNumber = gf.GiftCardMerchantAccount.Where(x => x.AccountId == cardAccountId).Select(x => x.AccountNumber).ToList();
                        var isValidAccount = merchantAccountIds.Any(x => x.Equals(cardAccountId));
                        int userId = UserId;
                        int systemTrace = 0;
                        // The trace counter lives on the User row of the caller; when no such user
                        // exists, systemTrace stays 0 on the transaction and response.
                        User user = gf.User.Where(x => x.UserId == userId).FirstOrDefault();
                        if (user != null)
                        {
                            // Resets after 999999 before incrementing: 999999 becomes 1000000, and
                            // the next call sees 1000000, resets to 0 and stores 1, so traces run
                            // from 1 to 1000000.
                            if (user.SystemTrace > 999999)
                            {
                                user.SystemTrace = 0;
                            }
                            user.SystemTrace = user.SystemTrace + 1;
                            // The counter is saved at once, before the merchant and card checks,
                            // so a trace number is used up even when the request is then refused;
                            // no lock surrounds this read-increment-save.
                            gf.SaveChanges();
                            systemTrace = user.SystemTrace;
                        }
                        if (isValidAccount)
                        {
                            if (!Convert.ToBoolean(gc.IsRejected))
                            {

                                // Compares the lower-cased card type with the
                                // GiftCardResource.promotion value, so a later promotion on an
                                // active card succeeds only if that value matches the lowered enum
                                // name stored below.
                                if (gc.TransactionType == null || gc.TransactionType.ToLower().Equals(GiftCardResource.promotion) || gc.IsActive == false)
                                {
                                    gc.AssignedAmount = gc.AssignedAmount + Convert.ToDecimal(Amount);
                                    gc.IsActive = true;
                                    // Marks the card with the enum name "Promotion", which also
                                    // decides what a later refund on an active card is allowed to
                                    // do.
                                    gc.TransactionType = TransactionType.Promotion.ToString();
                                    GiftCardTransactionInfo gcTransaction = new GiftCardTransactionInfo
                                    {
                                        TransactionAmount = Amount,
                                        MerchantID = merchantId,
                                        CardNumber = cardNumber,
                                        TransactionDateTime = DateTime.Now,
                                        GiftCardMerchantAccNumber = merchantAccountNumber[0],
                                        LeftBalance = Convert.ToDouble(gc.AssignedAmount),
                                        TransactionType = TransactionType.Promotion.ToString(),
                                        TerminalID = TID,
                                        MerchantType = merchantType,
                                        GiftCardTransactionType = gc.TransactionType,
                                        UserId = UserId,
                                        SystemTrace = systemTrace,
                                        DeviceType = deviceType,
                                        EmployeeId = EmployeeId ?? 0,
                                        UTCTransactionDateTime = DateTime.UtcNow
                                    };
                                    gf.GiftCardTransactionInfo.Add(gcTransaction);
                                    gf.SaveChanges();
                                    success.AssignedAmount = Convert.ToDecimal(gc.AssignedAmount);
                                    success.TransactionAmount = Convert.ToDecimal(Amount);
                                    success.Type = 1;
                                    success.MerchantType = merchantType;
                                    success.Transactiontype = gc.TransactionType;
                                    success.TipAmount = 0.00M;
                                    success.Systemtrace = systemTrace;
                                    success.TransactionId = gcTransaction.TransactionID;
                                    responseResult = CreateSuccessResponseGiftCard(success);
                                }
                                else
                                {
                                    // Passes "promotional" as the requested operation so the
                                    // message reflects a refused promotional load rather than a
                                    // refund.
                                    responseResult = CreateErrorResponseGiftCard(getTransactionMessage(gc.TransactionType, merchantType, "promotional"));
                                }
                            }
                            else
                            {
                                responseResult = CreateErrorResponseGiftCard(GiftCardResource.CardRejectedMsg);
                            }

                        }
                        else
                        {
                            responseResult = CreateErrorResponseGiftCard("Invalid User");
                        }
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(language))
                        {
                            responseResult = language.ToLower() == "mx" ? CreateErrorResponseGiftCard(GiftCardResourceSpanish.InvalidCardDetails) : CreateErrorResponseGiftCard(GiftCardResource.InvalidCardDetails);
                        }
                        else { responseResult = CreateErrorResponseGiftCard(GiftCardResource.InvalidCardDetails); }

                    }
                }
            }
            catch (Exception e)
            {
                // As in the refund path, any failure, including an empty account-number list or a
                // failed save, is reported as the merchant-association error.
                responseResult = CreateErrorResponseGiftCard(GiftCardResource.NotAssociatedMerchant);
                WriteLog("Error In GiftCardPromotionalBalance Method" + e);

            }
            return responseResult;
        }
    }
}
