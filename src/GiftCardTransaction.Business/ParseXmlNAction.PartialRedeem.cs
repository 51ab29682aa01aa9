/*
 * Handles partial redemption of a gift card for a merchant. It resolves the merchant user and its
 * tax settings, finds and validates the card, and debits its balance. It then splits taxes out of
 * the amount and records the debit, plus an invoice payment when an invoice number is given.
 * RedeemGiftCardBalancePartially reads tax flags and rates from a UserDetailsModel of the kind
 * checkUserExist builds. The redeem path runs in one data context: it advances the user's system
 * trace counter, looks up the card, checks merchant association and card status, then saves the
 * updated balance, a GiftCardTransactionInfo row and an optional MobilePaymentDetail tied to that
 * row. Exceptions inside the redeem path become gift card error responses instead of propagating.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Text;
using System.Reflection;
using PelbeTo.Utility;
using GiftCardTransaction.Entities;
using GiftCardTransaction.Model;
using GiftCardTransaction.DAL;
using TwilioMessageService;
using DigitalGiftCard;
using GiftCardTransaction.Common;
using WCFParadigmGateway.Utility;

namespace GiftCardTransaction.Business
{
    public partial class ParseXmlNAction
    {
        /// <summary>
        /// Resolves the merchant user and its tax settings. For Belviria merchants, a direct
        /// GiftCardUser match gives a model with every tax off. Otherwise the industry-specific
        /// lookup supplies the real tax flags and rates. Other merchants get the first row of
        /// usp_GetGiftCardUserDetails, also with taxes off. Because each query ends in
        /// FirstOrDefault, the returned model is null when a query yields no rows.
        /// </summary>
        public UserDetailsModel checkUserExist(bool isBelviriaMerchant, string merchantId, string merchantType, int userId, bool IsPFAC)
        {
            var objUser = new UserDetailsModel();
            using (var context = new GiftCardDataContextEntities())
            {
                if (isBelviriaMerchant)
                {
                    // The match needs both the merchant id and the user id, so a user registered
                    // under a different merchant falls through to the sub-user path below.
                    var objGiftCardUser = (from giftcard in context.GiftCardUser
                                           where giftcard.MID == merchantId && giftcard.userid == userId
                                           select giftcard).FirstOrDefault();

                    if (objGiftCardUser != null)
                    {
                        objUser = new UserDetailsModel
                        {
                            userid = objGiftCardUser.userid,
                            Merchantname = objGiftCardUser.Merchantname,
                            MID = objGiftCardUser.MID,
                            IsTaxesEnables = false,
                            IsServiceTax = false,
                            ServiceTax = 0,
                            SaleTax = 0,
                            MunicipalTaxs = 0,
                            IsTaxAutoCalculate = false
                        };
                    }
                    else
                    {
                        // A sub-user of this merchant is replaced by its parent user, so tax
                        // settings come from the parent account. The id is swapped only when the
                        // parent User row exists; otherwise the original userId goes to the
                        // lookup.
                        var subuserdetail = (from x in context.MobileUserDetails
                                             where x.SubUserId == userId && x.Parent_MerchantId == merchantId
                                             select x).FirstOrDefault();
                        if (subuserdetail != null)
                        {
                            var _user = (from x in context.User where x.UserId == subuserdetail.Parent_UserId select x).FirstOrDefault();
                            if (_user != null)
                                userId = _user.UserId;
                        }

                        // The lookup's tax flags and rates feed the tax split in
                        // RedeemGiftCardBalancePartially. Convert turns a null flag into false and
                        // a null rate into 0.
                        objUser = (from x in context.GetBelviriaUserDetailByIndustry
                                   (merchantType, merchantId, userId, IsPFAC)
                                   select new UserDetailsModel
                                   {
                                       userid = x.userid,
                                       Merchantname = x.Merchantname,
                                       MID = x.MID,
                                       IsTaxesEnables = Convert.ToBoolean(x.IsTaxesEnables),
                                       IsServiceTax = x.IsServiceTax,
                                       ServiceTax = Convert.ToDouble(x.ServiceTax),
                                       SaleTax = Convert.ToDouble(x.SaleTax),
                                       MunicipalTaxs = Convert.ToDouble(x.MunicipalTaxs),
                                       ReducedStateTax = x.ReducedStateTax,
                                       IsTaxAutoCalculate = x.IsTaxAutoCalculate,
                                   }).FirstOrDefault();
                    }
                }
                else
                {
                    // Only userid is read from the row: MID echoes the argument and every tax
                    // field is zeroed. A model built here therefore skips the auto tax split in
                    // RedeemGiftCardBalancePartially.
                    objUser = (from x in context.usp_GetGiftCardUserDetails(merchantId, merchantType)
                               select new UserDetailsModel
                               {
                                   userid = x.userid,
                                   MID = merchantId,
                                   IsTaxesEnables = false,
                                   IsServiceTax = false,
                                   ServiceTax = 0,
                                   SaleTax = 0,
                                   MunicipalTaxs = 0,
                                   IsTaxAutoCalculate = false,
                               }).FirstOrDefault();
                }
            }
            return objUser;
        }

        /// <summary>
        /// Returns the percentage share of amount, rounded to two places with midpoints going away
        /// from zero. For example, 19.99 at 7 gives 1.3993, which rounds to 1.40. The start and end
        /// traces bracket the calculation. On an exception such as decimal overflow, the buffered
        /// trace and the error are logged and the method returns 0.
        /// </summary>
        private static decimal CalculateTaxes(decimal amount, decimal percentage)
        {
            string functionCode = MethodBase.GetCurrentMethod().Name;

            StringBuilder sbInParameters = new StringBuilder();
            sbInParameters.Append("amount : ");
            sbInParameters.Append(amount);
            sbInParameters.Append(Environment.NewLine);
            sbInParameters.Append("percentage : ");
            sbInParameters.Append(percentage);
            sbInParameters.Append(Environment.NewLine);

            GenericHandler.CreateFunctionStartTrace(functionCode, sbInParameters.ToString());
            decimal result = decimal.Zero; 
            try
            {
                result = (percentage * amount / 100);
                result = Math.Round(result, 2, MidpointRounding.AwayFromZero);
                GenericHandler.CreateFunctionEndTrace(functionCode);
            }
            catch (Exception ex)
            {
                // Write runtime information to the exception logs.
                ErrorLogging.LogTrace(GenericHandler.TraceLog.ToString());
                // The trace buffer is emptied right after it is written, so this call's entries
                // are not logged again with a later failure.
                GenericHandler.TraceLog.Clear();

                ErrorLogging.LogError(ex);
            }
            return result;
        }

        /// <summary>
        /// Returns true when any GiftCard row carries exactly this number, whatever its PIN, active
        /// or rejected state. Exceptions from the query reach the caller.
        /// </summary>
        public static bool IsExistCardNumber(string cardNumber)
        {
            try
            {
                using (GiftCardDataContextEntities context = new GiftCardDataContextEntities())
                {
                    var oResult = (from giftcard in context.GiftCard
                                   where giftcard.GiftCardNumber == cardNumber
                                   select giftcard).FirstOrDefault();

                    if (!Equals(null, oResult))
                        return true;

                    return false;
                }
            }
            catch { throw; }

        }

        /// <summary>
        /// Decodes Base64 and reads the bytes as UTF-8. Malformed input throws FormatException and
        /// null throws ArgumentNullException.
        /// </summary>
        public string ConvertFromBase64ToString(string encodedData)
        {
            var decodedData = Convert.FromBase64String(encodedData);

            return System.Text.Encoding.UTF8.GetString(decodedData);
        }

        /// <summary>
        /// Debits a gift card for the request's amount plus tip. When the balance is short, it
        /// takes what remains and reports the uncovered part. It returns a success response built
        /// from the saved transaction, or an error response for a decline message, card state or
        /// exception. It returns null when no card matches, or when the merchant is not linked and
        /// no listed decline message applies.
        /// </summary>
        private static object RedeemGiftCardBalancePartially(TransactionRequest objTransactionRequest, UserDetailsModel objUser)
        {
            string functionCode = MethodBase.GetCurrentMethod().Name;

            StringBuilder sbInParameters = new StringBuilder();
            sbInParameters.Append("Request : ");
            sbInParameters.Append(Environment.NewLine);
            sbInParameters.Append("functionCode : ");
            sbInParameters.Append(Environment.NewLine);
            GenericHandler.CreateFunctionStartTrace(functionCode, sbInParameters.ToString());

            // Collects the success fields; RemainingPaidAmount is set in the balance step, the
            // rest once the transaction is saved.
            var objResultResponse = new SuccessResponseClass();
            object objResponse = null;
            decimal LeftBalance;
            try
            {
                LeftBalance = 0;
                using (GiftCardDataContextEntities context = new GiftCardDataContextEntities())
                {
                    GiftCard objGiftCard = new GiftCard();
                    // The counter is stored per user; when no user row matches, SystemTrace stays
                    // 0 for the record and response.
                    var currentUser = (from x in context.User where x.UserId == objTransactionRequest.UserID select x).FirstOrDefault();
                    int SystemTrace = 0;
                    if (currentUser != null)
                    {
                        // The counter runs from 1 to 1000000. A stored 999999 becomes 1000000, and
                        // the next call resets it to 0 and then makes it 1.
                        if (currentUser.SystemTrace > 999999)
                            currentUser.SystemTrace = 0;

                        currentUser.SystemTrace = currentUser.SystemTrace + 1;
                        // Saved right away, so the counter advances even when the card is missing
                        // or the redeem later fails.
                        context.SaveChanges();
                        SystemTrace = currentUser.SystemTrace;
                    }

                    // QR code redemptions match on card number alone, without the PIN.
                    if (objTransactionRequest.IsQRCode)
                    {
                        objGiftCard = (from x in context.GiftCard
                                       where x.GiftCardNumber == objTransactionRequest.CardNumber
                                       select x).FirstOrDefault();
                    }
                    else
                    {
                        objGiftCard = (from x in context.GiftCard
                                       where (x.GiftCardNumber == objTransactionRequest.CardNumber && x.GiftCardPin == objTransactionRequest.CardCVV)
                                       select x).FirstOrDefault();
                        // A CVV of 0 falls back to a number-only match when the number-plus-PIN
                        // match found nothing.
                        if (Equals(objGiftCard, null) && objTransactionRequest.CardCVV == 0)
                            objGiftCard = (from x in context.GiftCard
                                           where x.GiftCardNumber == objTransactionRequest.CardNumber
                                           select x).FirstOrDefault();
                    }

                    // With no card found, objResponse stays null and the method returns null.
                    if (!Equals(objGiftCard, null))
                    {
                        // The merchant is linked to the card when any of the merchant's account
                        // ids equals the card's account id.
                        List<int> listMerchantAccountId = (context.GiftCardMerchants
                    .Where(x => x.MerchantId == objTransactionRequest.MID).Select(x => x.AccountId)).ToList();

                        int? cardAccountId = objGiftCard.AccountId;
                        // Account numbers of the card's account; only the first is stored on the
                        // transaction record.
                        List<string> listCardAccountNumber = (context.GiftCardMerchantAccount
                            .Where(x => x.AccountId == cardAccountId).Select(x => x.AccountNumber)).ToList();
                        bool flag = listMerchantAccountId.Any(x => x.Equals(cardAccountId));

                        if (!flag)
                        {
                            // A second association check through DLTransaction can still allow the
                            // merchant when the account ids do not match.
                            if (new DLTransaction().IsValidMerchantForGiftCard(objTransactionRequest.CardNumber, objTransactionRequest.MID))
                                flag = true;
                        }
                        // These three decline messages from the request are echoed back before the
                        // merchant and card checks, so they are returned even for a merchant not
                        // linked to the card.
                        if (objTransactionRequest.ApprovedOrDeclinedMessage == "Offer has Already Redeemed."
                            || objTransactionRequest.ApprovedOrDeclinedMessage == "Offer is Not Available."
                            || objTransactionRequest.ApprovedOrDeclinedMessage == "Invalid Gift Card.")
                        {
                            objResponse = CreateErrorResponseGiftCard(objTransactionRequest.ApprovedOrDeclinedMessage);
                        }
                        else if (flag)
                        {
                            // Card state is checked in order: rejected, then inactive, then a
                            // missing transaction type. The first that applies gives the error.
                            if (Convert.ToBoolean(objGiftCard.IsRejected))
                            {
                                objResponse = CreateErrorResponseGiftCard(GiftCardResource.CardRejectedMsg);
                            }
                            else if (!Convert.ToBoolean(objGiftCard.IsActive))
                            {
                                objResponse = CreateErrorResponseGiftCard(GiftCardResource.CardNotActiveMsg);
                            }
                            else if (Equals(objGiftCard.TransactionType, null))
                            {
                                objResponse = CreateErrorResponseGiftCard(GiftCardResource.CardResetMessage);
                            }
                            else
                            {
                                // The debit covers the purchase plus the tip, e.g. 45 + 5 = 50.
                                objTransactionRequest.TotalAmount = Convert.ToDecimal(objTransactionRequest.TransactionAmount) + objTransactionRequest.TipAmount;

                                if (objTransactionRequest.TotalAmount < 0)
                                {
                                    // A negative total returns at once with the current balance
                                    // appended to the message, before anything is debited.
                                    return CreateErrorResponseGiftCard(GiftCardResource.InsufficientBalanceAvailable + objGiftCard.AssignedAmount);
                                }
                                // Short balance example: balance 30 and total 50 give
                                // RemainingPaidAmount 20, TransactionAmount 30 and a card balance
                                // of 0.
                                if ((objGiftCard.AssignedAmount < objTransactionRequest.TotalAmount) || (objTransactionRequest.TotalAmount < 0))
                                {
                                    LeftBalance = 0;
                                    objResultResponse.RemainingPaidAmount = Convert.ToDecimal(objTransactionRequest.TotalAmount) - Convert.ToDecimal(objGiftCard.AssignedAmount);
                                    objTransactionRequest.TransactionAmount = Convert.ToDouble(objGiftCard.AssignedAmount);
                                    // The card entity is tracked by the context, so this new
                                    // balance is written by the SaveChanges that inserts the
                                    // transaction.
                                    objGiftCard.AssignedAmount = LeftBalance;
                                }
                                else
                                {
                                    // Full cover example: balance 100 and total 50 leave 50 on the
                                    // card, with nothing remaining to pay.
                                    LeftBalance = Convert.ToDecimal(objGiftCard.AssignedAmount) - Convert.ToDecimal(objTransactionRequest.TotalAmount);
                                    objResultResponse.RemainingPaidAmount = 0;
                                    objGiftCard.AssignedAmount = LeftBalance;
                                }

                                #region calculate taxes

                                decimal calSaleTax = Convert.ToDecimal(0.00);
                                decimal calMunicipalTax = Convert.ToDecimal(0.00);
                                decimal calServiceTax = Convert.ToDecimal(0.00);
                                decimal serviceTaxPercent = Convert.ToDecimal(0.000);
                                decimal reducedStateTax = Convert.ToDecimal(0.00);
                                decimal taxValue = Convert.ToDecimal(0.00);

                                // by default the transaction amount is same
                                // which entered by user
                                decimal transactionamount = Convert.ToDecimal(objTransactionRequest.TransactionAmount);
                                // if taxes are enables for merchant
                                // request is from middleware with TotalAmount
                                if (Convert.ToBoolean(null == objUser.IsTaxAutoCalculate ? false : objUser.IsTaxAutoCalculate)
                                && objTransactionRequest.IsTaxesEnabled)
                                {
                                    // TotalAmount is reset to TransactionAmount, which is already
                                    // capped at the balance and excludes the tip.
                                    objTransactionRequest.TotalAmount = Convert.ToDecimal(objTransactionRequest.TransactionAmount);
                                    serviceTaxPercent = Convert.ToDecimal(objUser.ServiceTax);
                                    // Backs municipal and service tax out of the gross, e.g. 110
                                    // with 1% municipal and 9% service gives 110 / 1.10 = 100.
                                    // This Math.Round on double uses the default to-even rounding
                                    // at midpoints.
                                    transactionamount = Convert.ToDecimal(Math.Round(Convert.ToDouble(objTransactionRequest.TotalAmount) / (((Convert.ToDouble(objUser.MunicipalTaxs) + Convert.ToDouble(serviceTaxPercent)) / 100) + 1), 2));

                                    // Both taxes apply to the net base: 1% and 9% of 100 give 1.00
                                    // and 9.00, rounded to even at midpoints.
                                    calMunicipalTax = Math.Round(Convert.ToDecimal(objUser.MunicipalTaxs) * transactionamount / 100, 2);
                                    calServiceTax = Math.Round(Convert.ToDecimal(serviceTaxPercent) * transactionamount / 100, 2);

                                    // omit the food transaction amount from calculation
                                    var newFoodTransactionAmount = Math.Round(objTransactionRequest.FoodTransactionAmount / ((objUser.ReducedStateTax / 100) + 1), 2, MidpointRounding.AwayFromZero);
                                    // The food amount is replaced by its net of reduced state tax,
                                    // e.g. 10.50 at 5% becomes 10.00. The ReturnTax calls below
                                    // read this updated value from the request.
                                    objTransactionRequest.FoodTransactionAmount = newFoodTransactionAmount;

                                    // The state sales tax is computed from the request, the user's
                                    // rates and the net base, then rounded away from zero to two
                                    // places.
                                    calSaleTax = Convert.ToDecimal(Math.Round(ReturnTax.GetStateTax(objTransactionRequest, objUser, (double)transactionamount).salesTaxAmount, 2, MidpointRounding.AwayFromZero));
                                    ReduceTaxModel reduceTax = ReturnTax.GetReduceTax(objTransactionRequest, objUser);
                                    // calculate gift card reduced state tax
                                    objTransactionRequest.ReducedStateTax = Math.Round(Convert.ToDecimal(reduceTax.reducedTaxAmount), 2, MidpointRounding.AwayFromZero);
                                    // Kept locally because the request field is overwritten again
                                    // below with this value.
                                    reducedStateTax = objTransactionRequest.ReducedStateTax;

                                    // Sales and reduced state tax come out of the net base.
                                    // Continuing the example with a sales tax of 5, 100 becomes
                                    // 95.
                                    transactionamount = (Convert.ToDecimal(transactionamount) - (calSaleTax + reducedStateTax));

                                    // taxValue is every tax taken from the gross, here 110 - 95 =
                                    // 15; it is stored as the invoice payment's tax amount.
                                    taxValue = objTransactionRequest.TotalAmount - transactionamount;
                                }
                                // With the tax split off, transactionamount still equals the
                                // incoming TransactionAmount, so this write leaves it unchanged.
                                objTransactionRequest.TransactionAmount = Convert.ToDouble(transactionamount);
                                #endregion

                                objTransactionRequest.CalculatedServiceTax = calServiceTax;
                                objTransactionRequest.CalculatedMunicipalTax = calMunicipalTax;
                                objTransactionRequest.CalculatedSaleTax = calSaleTax;
                                // With the tax split off, this writes 0, replacing any reduced
                                // state tax sent with the request.
                                objTransactionRequest.ReducedStateTax = reducedStateTax;
                                // Indexing the first account number throws when the card's account
                                // has no numbers. The catch below then returns the
                                // not-associated-merchant error without saving this record.
                                var objGiftCardTransactionInfo = new GiftCardTransactionInfo()
                                {
                                    TransactionAmount = Convert.ToDouble(objTransactionRequest.TransactionAmount),
                                    // record the belviria MerchantID - additional transaction isssue
                                    MerchantID = objTransactionRequest.MID,
                                    CardNumber = objTransactionRequest.CardNumber,
                                    TransactionDateTime = DateTime.Now,
                                    GiftCardMerchantAccNumber = listCardAccountNumber[0],
                                    TransactionType = TransactionType.Debit.ToString(),
                                    TerminalID = objTransactionRequest.TID,
                                    LeftBalance = Convert.ToDouble(LeftBalance),
                                    MerchantType = objTransactionRequest.MerchantType,
                                    ServiceTax = Convert.ToDouble(objTransactionRequest.CalculatedServiceTax),
                                    MunicipalTax = Convert.ToDouble(objTransactionRequest.CalculatedMunicipalTax),
                                    SaleTax = Convert.ToDouble(objTransactionRequest.CalculatedSaleTax),
                                    Total = Convert.ToDouble(objTransactionRequest.TotalAmount),
                                    TaxCalculationType = objTransactionRequest.ManualTaxType,
                                    MunicipalTaxPercent = objTransactionRequest.MunicipalTaxPercent,
                                    StateTaxPercent = objTransactionRequest.StateTaxPercent,
                                    ServiceTaxPercent = objTransactionRequest.ServiceTaxPercent,
                                    GiftCardTransactionType = objGiftCard.TransactionType,
                                    TipAmount = Convert.ToDouble(objTransactionRequest.TipAmount),
                                    ServerId = objTransactionRequest.ServerId,
                                    Controlnumber = objTransactionRequest.IVULottoNumber,
                                    UserId = objTransactionRequest.UserID,
                                    EmployeeId = !objTransactionRequest.EmployeeId.HasValue ? 0 : objTransactionRequest.EmployeeId.Value,
                                    FoodTransactionAmount = objTransactionRequest.FoodTransactionAmount,
                                    ReducedStateTax = objTransactionRequest.ReducedStateTax,
                                    SystemTrace = SystemTrace,
                                    DeviceType = objTransactionRequest.DeviceType,
                                    UTCTransactionDateTime = DateTime.UtcNow
                                };

                                context.GiftCardTransactionInfo.Add(objGiftCardTransactionInfo);
                                // One save inserts the transaction row together with the card's
                                // new balance; the generated TransactionID is only available after
                                // it.
                                context.SaveChanges();

                                // The new transaction id links the invoice payment and is returned
                                // in the response.
                                int recordInserted = objGiftCardTransactionInfo.TransactionID;
                                if (!string.IsNullOrEmpty(objTransactionRequest.InvoiceNumber))
                                {
                                    // When no invoice row matches, the payment is still saved,
                                    // with a null InvoiceDetailsId and no paid amount update.
                                    var invoiceDetail = (from x in context.InvoiceDetails
                                                         where x.InvoiceNumber == objTransactionRequest.InvoiceNumber
                                                         select x).FirstOrDefault();
                                    MobilePaymentDetail objMob = new MobilePaymentDetail();
                                    objMob.OrderNumber = objTransactionRequest.InvoiceNumber;
                                    objMob.GiftCardTransactionInfoId = recordInserted;
                                    objMob.TenderType = "GiftCard";
                                    // PaidAmount is the net amount after the tax split, while
                                    // AmountTender records the gross total.
                                    objMob.PaidAmount = Convert.ToDecimal(objTransactionRequest.TransactionAmount);
                                    objMob.CreatedDate = DateTime.Now;
                                    objMob.CreatedOn = objTransactionRequest.UserID;
                                    objMob.InvoiceDetailsId = invoiceDetail?.Id;
                                    objMob.AmountTender = Convert.ToDouble(objTransactionRequest.TotalAmount);
                                    objMob.AmountChanges = Convert.ToDouble(objTransactionRequest.TransactionAmount);
                                    /* Populating details as per the requirement (Download Excel and Display Payment Details Card)*/
                                    objMob.PaymentMode = "GiftCard";
                                    objMob.PaymentStatus = "Sucess";
                                    // Added for Tax Calculation
                                    objMob.TaxAmount = Convert.ToDouble(taxValue);
                                    objMob.TipAmount = Convert.ToDouble(objTransactionRequest.TipAmount);
                                    context.MobilePaymentDetail.Add(objMob);
                                    // Update the InvoiceDetails table for the Paid Amount
                                    if (invoiceDetail != null)
                                        invoiceDetail.PaidAmount = invoiceDetail.PaidAmount + objMob.PaidAmount;
                                    // A second save writes the payment row and the invoice's
                                    // increased paid amount.
                                    context.SaveChanges();
                                }

                                // The response reports the card balance after the debit, along
                                // with the net amount, gross total and split taxes.
                                objResultResponse.AmountToPaid = Convert.ToDecimal(objTransactionRequest.AmountAfterDiscount);
                                objResultResponse.AssignedAmount = Convert.ToDecimal(objGiftCard.AssignedAmount);
                                objResultResponse.TransactionAmount = Convert.ToDecimal(objTransactionRequest.TransactionAmount);
                                objResultResponse.TotalAmount = (objTransactionRequest.TotalAmount);
                                objResultResponse.Type = 2;
                                objResultResponse.MunicipalTax = objTransactionRequest.CalculatedMunicipalTax;
                                objResultResponse.StateTax = objTransactionRequest.CalculatedSaleTax;
                                objResultResponse.ServiceTax = objTransactionRequest.CalculatedServiceTax;
                                objResultResponse.MerchantType = objTransactionRequest.MerchantType;

                                objResultResponse.Transactiontype = objGiftCard.TransactionType;
                                objResultResponse.TipAmount = objTransactionRequest.TipAmount;
                                objResultResponse.IsTip = objTransactionRequest.IsTip;
                                objResultResponse.ServerId = objTransactionRequest.ServerId;
                                objResultResponse.IVULottoNumber = objTransactionRequest.IVULottoNumber;

                                //populate system trace
                                objResultResponse.Systemtrace = SystemTrace;
                                objResultResponse.ReducedStateTax = objTransactionRequest.ReducedStateTax;

                                objResultResponse.FoodTransactionAmount = objTransactionRequest.FoodTransactionAmount;
                                objResultResponse.TransactionId = recordInserted;

                                // Only this branch produces a success response; every earlier exit
                                // is an error or null.
                                objResponse = CreateSuccessResponseGiftCard(objResultResponse);

                            }
                        }
                    }
                }
                // Null here means no card matched, or the merchant was not linked and no listed
                // decline message applied.
                return objResponse;
            }
            catch (Exception ex)
            {
                // Any exception, including a failed save, is logged and reported as the
                // not-associated-merchant error.
                WriteLog("Error In RedeemGiftCardBalancePartially Method" + ex);
                return CreateErrorResponseGiftCard(GiftCardResource.NotAssociatedMerchant);
            }
        }
    }
}
