/*
 * Handles two gift card operations: redeeming an amount against a card's balance and resetting a
 * card. Both open a `GiftCardDataContextEntities` context and look the card up by number. Both
 * accept the merchant if `GiftCardMerchants` links its MID to the card's account, or if
 * `DLTransaction.IsValidMerchantForGiftCard` accepts it. Both then refuse rejected or inactive
 * cards. Redeem also consumes a per-user trace number, writes the new balance and a
 * `GiftCardTransactionInfo` row, and builds a `SuccessResponseClass`. Reset nulls
 * `TransactionType` and zeros the balance, which makes a later redeem of that card answer with
 * `CardResetMessage`.
 */
using Decryption;
using GiftCardTransaction.BAL;
using GiftCardTransaction.DAL;
using GiftCardTransaction.Entities;
using TwilioMessageServices;
using GiftCardTransaction.Entity;
using GiftCardTransaction.Model;
using log4net;
using Newtonsoft.Json;
using PelbeTo.Utility;
using System;
using System.Collections.Generic;
using System.Data.Entity.Validation;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Web.Script.Serialization;
using WCFParadigmGateway.Utility;

namespace GiftCardTransaction.Business
{
    public partial class ParseXmlNAction
    {
        #region Gift Card Redeemtion
        /// <summary>
        /// Returns whatever `CreateSuccessResponseGiftCard` or `CreateErrorResponseGiftCard`
        /// produces; declines come back as error responses rather than exceptions, and any
        /// exception is caught and mapped to the `NotAssociatedMerchant` message.
        /// </summary>
        private static object RedeemGiftCardBalance(TransactionRequest objTransactionRequest)
        {
            string functionCode = MethodBase.GetCurrentMethod().Name;
            // The trace text holds only the fixed labels; no request values are appended to it.
            StringBuilder logBuilder = new StringBuilder();
            logBuilder.Append("Request : ");
            logBuilder.Append(Environment.NewLine);
            logBuilder.Append("functionCode : ");
            logBuilder.Append(Environment.NewLine);
            GenericHandler.CreateFunctionStartTrace(functionCode, logBuilder.ToString());
            SuccessResponseClass response = new SuccessResponseClass();
            dynamic objCreditCardDetailsResponse = null;
            // Becomes the card's new balance, and stays 0 on the partial-redeem path where the
            // whole balance is used up.
            decimal deductableBalance = 0;
            try
            {

                using (GiftCardDataContextEntities objEntity = new Entities.GiftCardDataContextEntities())
                {
                    GiftCard objGiftCard = new GiftCard();
                    // VeriFone requests may not redeem partially, so a balance short of total plus
                    // tip is declined outright instead of being approved for what the card holds.
                    var allowPartialRedeem = true;
                    if (objTransactionRequest.IsVeriFone)
                    {
                        allowPartialRedeem = false;
                    }
                    var UserId = objTransactionRequest.UserID;
                    // Stays 0 when no `User` row matches `UserID`, and that 0 is then written to
                    // the transaction record and the response.
                    int terminalTraceNumber = 0;
                    var objMerchant = objEntity.User.Where(x => x.UserId == UserId).FirstOrDefault();
                    if (objMerchant != null)
                    {
                        // Wraps the counter: 999999 is not above the limit and becomes 1000000,
                        // and on the next call 1000000 resets to 0 and becomes 1, so issued values
                        // run from 1 to 1000000.
                        if (objMerchant.SystemTrace > 999999)
                        {
                            objMerchant.SystemTrace = 0;
                        }
                        objMerchant.SystemTrace = objMerchant.SystemTrace + 1;
                        // Saved at once, before any card check, so the trace number is used up
                        // even when the redemption is later declined or fails.
                        objEntity.SaveChanges();
                        terminalTraceNumber = objMerchant.SystemTrace;
                    }
                    // Looked up by card number alone, unlike `ResetGiftCard`, which also matches
                    // the PIN when one is given.
                    objGiftCard = objEntity.GiftCard.Where(x => x.GiftCardNumber == objTransactionRequest.CardNumber).FirstOrDefault();
                    if (!object.Equals(objGiftCard, null))
                    {
                        // Account ids linked to the requesting MID; the card is accepted directly
                        // only if its own account is among them.
                        List<int> merchantAccountIds = objEntity.GiftCardMerchants.Where(x => x.MerchantId == objTransactionRequest.MID).Select(x => x.AccountId).ToList();
                        int? cardAccountId = objGiftCard.AccountId;
                        // The card account's numbers; the first one is stored on the transaction
                        // row, and an empty list makes that indexing throw, which the catch turns
                        // into the `NotAssociatedMerchant` response before anything else is saved.
                        List<string> merchantAccountNumber = objEntity.GiftCardMerchantAccount.Where(x => x.AccountId == cardAccountId).Select(x => x.AccountNumber).ToList();
                        // `int.Equals` with a boxed `int?` is false when `AccountId` is null, so a
                        // card without an account never matches here and relies on the
                        // `DLTransaction` check.
                        bool isValidMerchant = merchantAccountIds.Any(x => x.Equals(cardAccountId));
                        if (isValidMerchant == false)
                        {
                            DLTransaction objDLTransaction = new DLTransaction();
                            if (objDLTransaction.IsValidMerchantForGiftCard(objTransactionRequest.CardNumber, objTransactionRequest.MID))
                            {
                                isValidMerchant = true;
                            }
                        }
                        if (isValidMerchant)
                        {
                            // Checks run in a fixed order: rejected, then inactive, then reset,
                            // with `TransactionType` null being the state `ResetGiftCard` leaves.
                            if (Convert.ToBoolean(objGiftCard.IsRejected))
                            {
                                objCreditCardDetailsResponse = CreateErrorResponseGiftCard(GiftCardResource.CardRejectedMsg);
                            }
                            else if (!Convert.ToBoolean(objGiftCard.IsActive))
                            {
                                objCreditCardDetailsResponse = CreateErrorResponseGiftCard(GiftCardResource.CardNotActiveMsg);
                            }
                            else if (object.Equals(objGiftCard.TransactionType, null))
                            {
                                objCreditCardDetailsResponse = CreateErrorResponseGiftCard(GiftCardResource.CardResetMessage);
                            }
                            else
                            {
                                // Uses total plus tip; a shortfall is declined only when partial
                                // redeem is off, and a negative sum is always declined. Example:
                                // balance 20, total 25, tip 0 on VeriFone returns the
                                // insufficient-balance message with "20" appended.
                                if (((objGiftCard.AssignedAmount < (objTransactionRequest.TotalAmount + Convert.ToDecimal(objTransactionRequest.TipAmount))) || (objTransactionRequest.TotalAmount + Convert.ToDecimal(objTransactionRequest.TipAmount)) < 0))
                                {
                                    // When partial redeem is on and only the tip causes the
                                    // shortfall, execution continues. Example: balance 20, total
                                    // 18, tip 5 is not caught by the next check (20 < 18 is
                                    // false), so 18 is deducted and 2 remains.
                                    if (allowPartialRedeem == false || (objTransactionRequest.TotalAmount + Convert.ToDecimal(objTransactionRequest.TipAmount)) < 0)
                                    {
                                        objCreditCardDetailsResponse = CreateErrorResponseGiftCard(GiftCardResource.InsufficientBalanceAvailable + objGiftCard.AssignedAmount);
                                        return objCreditCardDetailsResponse;
                                    }
                                }
                                // Partial redeem compares against `TotalAmount` only. Example:
                                // balance 15, total 25 approves 15, leaves 10 in
                                // `RemainingPaidAmount`, and sets the balance to 0.
                                if (((objGiftCard.AssignedAmount < objTransactionRequest.TotalAmount) && ((allowPartialRedeem == true) && (Convert.ToDecimal(objGiftCard.AssignedAmount) != 0))))
                                {
                                    deductableBalance = 0;
                                    response.RemainingPaidAmount = Convert.ToDecimal(objTransactionRequest.TotalAmount) - Convert.ToDecimal(objGiftCard.AssignedAmount);
                                    response.ApprovedAmount = Convert.ToDecimal(objGiftCard.AssignedAmount);
                                }
                                else if ((objGiftCard.AssignedAmount < objTransactionRequest.TotalAmount) && ((allowPartialRedeem == true) && (Convert.ToDecimal(objGiftCard.AssignedAmount) == 0)))
                                {
                                    objCreditCardDetailsResponse = CreateErrorResponseGiftCard(GiftCardResource.InsufficientBalanceAvailable + objGiftCard.AssignedAmount);
                                    return objCreditCardDetailsResponse;
                                }
                                else if (objTransactionRequest.MerchantType.ToLower().Equals("restaurant") && objTransactionRequest.IsTip)
                                {
                                    // Either value of `IsTipPartialAdjusted` deducts only
                                    // `TotalAmount`; the tip stays on the request, so it is
                                    // recorded and echoed but not taken from the balance.
                                    if (objTransactionRequest.IsTipPartialAdjusted)
                                    {
                                        deductableBalance = Convert.ToDecimal(objGiftCard.AssignedAmount) - Convert.ToDecimal(objTransactionRequest.TotalAmount);
                                    }
                                    else
                                    {
                                        deductableBalance = Convert.ToDecimal(objGiftCard.AssignedAmount) - Convert.ToDecimal(objTransactionRequest.TotalAmount);
                                    }
                                    response.ApprovedAmount = Convert.ToDecimal(objTransactionRequest.TotalAmount);
                                }
                                else
                                {
                                    deductableBalance = Convert.ToDecimal(objGiftCard.AssignedAmount) - Convert.ToDecimal(objTransactionRequest.TotalAmount);
                                    // Outside the restaurant-with-tip case the tip is zeroed, so
                                    // the transaction row and the response both carry 0.
                                    objTransactionRequest.TipAmount = 0;
                                    response.ApprovedAmount = Convert.ToDecimal(objTransactionRequest.TotalAmount);
                                }
                                // Changes only the tracked entity; it is persisted by the
                                // `SaveChanges` that also inserts the transaction row.
                                objGiftCard.AssignedAmount = deductableBalance;

                                // Hit after the balance was changed in memory; returning here
                                // disposes the context without saving, so the balance stays as it
                                // was, while the trace increment saved earlier remains.
                                if (objTransactionRequest.ApprovedOrDeclinedMessage == "Offer has Already Redeemed." || objTransactionRequest.ApprovedOrDeclinedMessage == "Offer is Not Available." || objTransactionRequest.ApprovedOrDeclinedMessage == "Invalid Gift Card.")
                                {
                                    objCreditCardDetailsResponse = CreateErrorResponseGiftCard(objTransactionRequest.ApprovedOrDeclinedMessage);
                                    return objCreditCardDetailsResponse;
                                }
                                // `LeftBalance` is the new balance and `GiftCardTransactionType`
                                // is the card's type before this redemption; `TransactionAmount`
                                // and `Total` come from separate request fields.
                                GiftCardTransactionInfo tInfo = new GiftCardTransactionInfo()
                                {
                                    TransactionAmount = Convert.ToDouble(objTransactionRequest.TransactionAmount),
                                    MerchantID = objTransactionRequest.MID,
                                    CardNumber = objTransactionRequest.CardNumber,
                                    TransactionDateTime = DateTime.Now,
                                    TransactionType = PelbeTo.Utility.TransactionType.Debit.ToString(),
                                    TerminalID = objTransactionRequest.TID,
                                    LeftBalance = Convert.ToDouble(deductableBalance),
                                    MerchantType = objTransactionRequest.MerchantType,
                                    ServiceTax = Convert.ToDouble(objTransactionRequest.CalculatedServiceTax),
                                    MunicipalTax = Convert.ToDouble(objTransactionRequest.CalculatedMunicipalTax),
                                    SaleTax = Convert.ToDouble(objTransactionRequest.CalculatedSaleTax),
                                    Total = Convert.ToDouble(objTransactionRequest.TotalAmount),
                                    TaxCalculationType = objTransactionRequest.ManualTaxType,
                                    MunicipalTaxPercent = objTransactionRequest.MunicipalTaxPercent,
                                    StateTaxPercent = objTransactionRequest.StateTaxPercent,
                                    ServiceTaxPercent = objTransactionRequest.ServiceTaxPercent,
                                    GiftCardTransactionType = objGiftCard.TransactionType, // old transaction type' in terms of Cards
                                    TipAmount = Convert.ToDouble(objTransactionRequest.TipAmount),
                                    ServerId = objTransactionRequest.ServerId,
                                    Controlnumber = objTransactionRequest.IVULottoNumber,
                                    UserId = objTransactionRequest.UserID,
                                    FoodTransactionAmount = objTransactionRequest.FoodTransactionAmount,
                                    ReducedStateTax = objTransactionRequest.ReducedStateTax,
                                    SystemTrace = terminalTraceNumber,
                                    DeviceType = objTransactionRequest.DeviceType,
                                    UTCTransactionDateTime = DateTime.UtcNow,
                                    GiftCardMerchantAccNumber = merchantAccountNumber[0],
                                    EmployeeId = objTransactionRequest.EmployeeId ?? 0
                                };

                                objEntity.GiftCardTransactionInfo.Add(tInfo);
                                // Saves the new balance and the transaction row together;
                                // `TransactionID` is read afterwards, since Entity Framework fills
                                // store-generated keys on save.
                                objEntity.SaveChanges();
                                int transactionId = tInfo.TransactionID;

                                // Reports the balance after this redemption, not the balance
                                // before it.
                                response.AssignedAmount = Convert.ToDecimal(objGiftCard.AssignedAmount);
                                response.TransactionAmount = Convert.ToDecimal(objTransactionRequest.TransactionAmount);
                                response.TotalAmount = objTransactionRequest.TotalAmount;
                                response.Type = 2; // transaction
                                response.MunicipalTax = objTransactionRequest.CalculatedMunicipalTax;
                                response.StateTax = objTransactionRequest.CalculatedSaleTax;
                                response.ServiceTax = objTransactionRequest.CalculatedServiceTax;
                                response.MerchantType = objTransactionRequest.MerchantType;
                                response.Transactiontype = objGiftCard.TransactionType;
                                response.TipAmount = objTransactionRequest.TipAmount;
                                response.IsTip = objTransactionRequest.IsTip;
                                response.ServerId = objTransactionRequest.ServerId;
                                response.IVULottoNumber = objTransactionRequest.IVULottoNumber;
                                response.Systemtrace = terminalTraceNumber;
                                response.ReducedStateTax = objTransactionRequest.ReducedStateTax;
                                response.FoodTransactionAmount = objTransactionRequest.FoodTransactionAmount;
                                response.TransactionId = transactionId;
                                // Taken from `AmountAfterDiscount`, separate from the
                                // `TotalAmount` used for the deduction.
                                response.AmountToPaid = Convert.ToDecimal(objTransactionRequest.AmountAfterDiscount);
                                objCreditCardDetailsResponse = CreateSuccessResponseGiftCard(response);
                            }
                        }
                        else
                        {
                            objCreditCardDetailsResponse = CreateErrorResponseGiftCard(GiftCardResource.NotAssociatedMerchant);
                        }
                    }
                    else
                    {
                        objCreditCardDetailsResponse = CreateErrorResponseGiftCard(GiftCardResource.InvalidCardDetails);
                    }
                }
            }
            catch (Exception ex)
            {
                // Every exception, including database and lookup failures, is answered with the
                // merchant-association message, and the full exception is written to the log.
                objCreditCardDetailsResponse = CreateErrorResponseGiftCard(GiftCardResource.NotAssociatedMerchant);
                WriteLog("Error In GiftCardPromotionalBalance Method" + ex);
            }
            return objCreditCardDetailsResponse;
        }
        #endregion
        #region Gift Card Reset
        /// <summary>
        /// Clears a card's value after the same lookup and merchant checks as redeem; it writes no
        /// transaction row and uses no trace number.
        /// </summary>
        private static object ResetGiftCard(TransactionRequest objTransactionRequest)
        {
            string functionCode = MethodBase.GetCurrentMethod().Name;
            StringBuilder logBuilder = new StringBuilder();
            logBuilder.Append("Request : ");
            logBuilder.Append(Environment.NewLine);
            logBuilder.Append("functionCode : ");
            logBuilder.Append(Environment.NewLine);
            GenericHandler.CreateFunctionStartTrace(functionCode, logBuilder.ToString());
            SuccessResponseClass response = new SuccessResponseClass();
            dynamic objCreditCardDetailsResponse = null;
            try
            {
                using (GiftCardDataContextEntities objEntity = new Entities.GiftCardDataContextEntities())
                {
                    GiftCard objGiftCard = new GiftCard();

                    // QR-code requests match on card number only; otherwise a positive `CardCVV`
                    // must equal the stored PIN, and a `CardCVV` of 0 or less falls back to
                    // number-only matching.
                    if (objTransactionRequest.IsQRCode)
                    {
                        objGiftCard = objEntity.GiftCard.Where(x => x.GiftCardNumber == objTransactionRequest.CardNumber).FirstOrDefault();
                    }
                    else
                    { 
                        if (objTransactionRequest.CardCVV > 0)
                        {
                            objGiftCard = objEntity.GiftCard.Where(x => x.GiftCardNumber == objTransactionRequest.CardNumber && x.GiftCardPin == objTransactionRequest.CardCVV).FirstOrDefault();
                        }
                        else
                        {
                            objGiftCard = objEntity.GiftCard.Where(x => x.GiftCardNumber == objTransactionRequest.CardNumber).FirstOrDefault();

                        }
                    }


                    // A wrong PIN gives the same `InvalidCardDetails` response as an unknown card
                    // number.
                    if (!object.Equals(objGiftCard, null))
                    {
                        List<int> merchantAccountIds = objEntity.GiftCardMerchants.Where(x => x.MerchantId == objTransactionRequest.MID).Select(x => x.AccountId).ToList();
                        int? cardAccountId = objGiftCard.AccountId;
                        // Same direct-then-fallback merchant test as in redeem, without fetching
                        // account numbers, since no transaction row is written here.
                        bool isValidMerchant = merchantAccountIds.Any(x => x.Equals(cardAccountId));
                        if (isValidMerchant == false)
                        {
                            DLTransaction objDLTransaction = new DLTransaction();
                            if (objDLTransaction.IsValidMerchantForGiftCard(objTransactionRequest.CardNumber, objTransactionRequest.MID))
                            {
                                isValidMerchant = true;
                            }
                        }
                        if (isValidMerchant)
                        {
                            // Rejected and inactive cards are refused before any change, so only
                            // active, non-rejected cards are reset.
                            if (Convert.ToBoolean(objGiftCard.IsRejected))
                            {
                                objCreditCardDetailsResponse = CreateErrorResponseGiftCard(GiftCardResource.CardRejectedMsg);
                            }
                            else if (!Convert.ToBoolean(objGiftCard.IsActive))
                            {
                                objCreditCardDetailsResponse = CreateErrorResponseGiftCard(GiftCardResource.CardNotActiveMsg);
                            }
                            else
                            {
                                // Nulling `TransactionType` is what later makes
                                // `RedeemGiftCardBalance` answer with `CardResetMessage`, and the
                                // zero balance would decline any redemption anyway.
                                objGiftCard.TransactionType = null;
                                objGiftCard.AssignedAmount = 0;
                                objEntity.SaveChanges();
                                // Type 3 marks a reset response, compared with 2 for a redemption.
                                response.Type = 3; //Reset
                                response.MerchantType = string.Empty;
                                objCreditCardDetailsResponse = CreateSuccessResponseGiftCard(response);
                            }
                        }
                        else
                        {
                            objCreditCardDetailsResponse = CreateErrorResponseGiftCard(GiftCardResource.NotAssociatedMerchant);
                        }
                    }
                    else
                    {

                        objCreditCardDetailsResponse = CreateErrorResponseGiftCard(GiftCardResource.InvalidCardDetails);

                    }
                }
            }
            catch (Exception ex)
            {
                // As in redeem, any failure, including a failed save, returns the
                // merchant-association error and logs the exception.
                objCreditCardDetailsResponse = CreateErrorResponseGiftCard(GiftCardResource.NotAssociatedMerchant);
                WriteLog("Error In GiftCardPromotionalBalance Method" + ex);
            }
            return objCreditCardDetailsResponse;
        }
        #endregion
    }
}
