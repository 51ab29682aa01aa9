/*
 * Routes one raw gift-card request string to a handler picked by its function code: credit or
 * load, balance enquiry, redemption, reset or report. Each case first parses the request with
 * FillData1 and resolves the merchant through the User table, swapping in the user's merchant ID
 * when IsPFACId is set. It then calls usp_AddBelviriaMerchantInsertIntoGiftCardUser and
 * checkUserExist, and a null user detail becomes an "Invalid User" reply. Card-based cases get the
 * card number, CVV and QR flag from GetCardNumber before calling the operation. A successful load
 * or redemption triggers wallet updates and order linking, and any exception becomes a "05" error
 * response.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Text;
using PelbeTo.Utility;
using TwilioMessageServices;
using GiftCardTransaction.Entities;
using GiftCardTransaction.Model;
using GiftCardTransaction.Utility;
namespace GiftCardTransaction.Business
{
    public partial class ParseXmlNAction
    {
        /// <summary>
        /// Parses the request and processes it
        /// </summary>
        public object ParseNSendRequest0(string Requestdata)
        {
            // Stays null unless a case assigns it. A case that skips its work, such as one with a
            // missing MID or an unmatched gift load type, therefore returns null rather than an
            // error message.
            object response = null;
            // cardCVV and isQRCode receive GetCardNumber's results through ref parameters. They
            // are declared once for the whole method, but only one switch case runs per call, so
            // each call starts from 0 and false.
            int cardCVV = 0;
            bool isQRCode = false;
            // Stays empty unless a case finds the user and looks up the language. Handlers called
            // with it then get an empty string.
            string language=string.Empty;
            try
            {
                // Only the length is logged, not the content. A null request logs 0 here, because
                // the null is replaced by an empty string first.
                WriteLog("Request Data length: " + (Requestdata ?? string.Empty).Length);
                int FunctionCode;
                // The function code alone selects the switch case. A code of zero or below skips
                // the switch and throws, which the catch block turns into the "05" error response.
                FunctionCode = GetFunctionCode(Requestdata);
                WriteLog("Request Data : " + FunctionCode);
                if (FunctionCode > 0)
                {
                    switch (FunctionCode)
                    {
                        case (int)ActionType.CreditBalance:
                            // FillData1 returns object, and this cast assumes a TransactionRequest
                            // for this function code. A different runtime type throws
                            // InvalidCastException, which the catch block handles. A null result
                            // passes the cast and is rejected by the check that follows.
                            var objTransactionRequest0 = (TransactionRequest)FillData1(Requestdata, FunctionCode);
                            WriteLog("Passed to CreditBalance");
                            // Without a parsed request and a non-empty MID, the case does nothing
                            // and the method returns null.
                            if (objTransactionRequest0!=null && !string.IsNullOrEmpty(objTransactionRequest0.MID))
                            {
                                WriteLog("Enter to CreditBalance");
                                using (GiftCardDataContextEntities entity = new GiftCardDataContextEntities())
                                {
                                    // Looks up the user by the UserID from the request.
                                    // FirstOrDefault yields null when there is no match, and then
                                    // MID and ISPFAC keep whatever FillData1 produced.
                                    var objUser = entity.User.Where(x => x.UserId == objTransactionRequest0.UserID).FirstOrDefault();
                                    if (!object.Equals(objUser, null))
                                    {
                                        // For a user with IsPFACId set, the request's MID is
                                        // replaced by the user's UserMerchantID. All later steps
                                        // in this case, including the procedure call and
                                        // checkUserExist, then use that merchant ID.
                                        if (objUser.IsPFACId)
                                        {
                                            objTransactionRequest0.MID = objUser.UserMerchantID;
                                            objTransactionRequest0.ISPFAC = true;
                                        }
                                        else
                                        {
                                            objTransactionRequest0.ISPFAC = false;
                                        }
                                    }
                                    WriteLog("Execute usp_AddBelviriaMerchantInsertIntoGiftCardUser " + objTransactionRequest0.MID);
                                    // Runs before checkUserExist, so the merchant row this call
                                    // may add exists by the time user details are looked up. It
                                    // receives the MID and ISPFAC values as adjusted above.
                                    entity.usp_AddBelviriaMerchantInsertIntoGiftCardUser(objTransactionRequest0.MID, objTransactionRequest0.ISPFAC);
                                    WriteLog("Executed usp_AddBelviriaMerchantInsertIntoGiftCardUser ");
                                    UserDetailsModel userDetails = new UserDetailsModel();
                                    // The fresh UserDetailsModel is overwritten at once. Only
                                    // checkUserExist's result, possibly null, matters for the rest
                                    // of the case.
                                    userDetails = checkUserExist(objTransactionRequest0.IsBelviriaMerchant, objTransactionRequest0.MID, objTransactionRequest0.MerchantType, objTransactionRequest0.UserID, objTransactionRequest0.ISPFAC);
                                    
                                    // The login lookup by email runs only when the User row was
                                    // found. Otherwise lstUserData is null and language stays
                                    // empty.
                                    var lstUserData = object.Equals(objUser, null) ? null : entity.usp_UserLoginByEmailId(objUser.EmailId).FirstOrDefault();

                                    if (!object.Equals(lstUserData, null))
                                        language = GetUserLanguage(Convert.ToInt32(lstUserData.UserId), Convert.ToBoolean(lstUserData.IsSubUser));
                                    
                                    WriteLog("User information : " + userDetails);
                                    // Returning here leaves the using block, which disposes the
                                    // context. This happens before any card lookup or balance
                                    // change.
                                    if (object.Equals(userDetails, null))
                                    {
                                        WriteLog("user not here");
                                        return FormatErrorMessageData("Invalid User");
                                    }
                                    else
                                    {
                                        WriteLog("Restore balance");
                                        // Both branches call GetCardNumber the same way and differ
                                        // only in passing EncryptedPIN or an empty string. The
                                        // three assignments after each call are identical.
                                        if (objTransactionRequest0.EncryptedPIN.Length > 0)
                                        {
                                            string CardNumber = GetCardNumber(objTransactionRequest0.Track2Data, objTransactionRequest0.EncryptedPIN, objTransactionRequest0.IsBelviriaMerchant, userDetails.MID, objTransactionRequest0.MerchantType, ref cardCVV, ref isQRCode, objTransactionRequest0.ISPFAC);
                                            // A card number of four characters or fewer counts as
                                            // no card, so "1234" becomes empty. The length is
                                            // checked before trimming: " 12 " (length 4) becomes
                                            // empty, while "  12 " (length 5) passes and is
                                            // trimmed to "12".
                                            objTransactionRequest0.CardNumber = (CardNumber.Length > 4) ? CardNumber.Trim() : string.Empty;
                                            objTransactionRequest0.CardCVV = cardCVV;
                                            objTransactionRequest0.IsQRCode = isQRCode;
                                        }
                                        else
                                        {
                                            string CardNumber = GetCardNumber(objTransactionRequest0.Track2Data, string.Empty, objTransactionRequest0.IsBelviriaMerchant, userDetails.MID, objTransactionRequest0.MerchantType, ref cardCVV, ref isQRCode, objTransactionRequest0.ISPFAC);
                                            objTransactionRequest0.CardNumber = (CardNumber.Length > 4) ? CardNumber.Trim() : string.Empty;
                                            objTransactionRequest0.CardCVV = cardCVV;
                                            objTransactionRequest0.IsQRCode = isQRCode;
                                        }
                                        // When the request does not state a load type but a card
                                        // number was found, the type is derived from the card
                                        // number by GetGiftCardType.
                                        if (string.IsNullOrEmpty(objTransactionRequest0.GiftLoadRequestType) && !string.IsNullOrEmpty(objTransactionRequest0.CardNumber))
                                        {
                                            objTransactionRequest0.GiftLoadRequestType = GetGiftCardType(objTransactionRequest0.CardNumber);
                                        }
                                        // Convert.ToInt32 returns 0 for a null string, so a
                                        // missing type skips the switch and leaves response null.
                                        // A non-numeric string throws FormatException, which ends
                                        // in the catch block's "05" response.
                                        if (Convert.ToInt32(objTransactionRequest0.GiftLoadRequestType) > 0)
                                        {
                                            // Only the three GiftCardType values below produce a
                                            // response. Any other positive value matches no case
                                            // and leaves response null.
                                            switch (Convert.ToInt32(objTransactionRequest0.GiftLoadRequestType))
                                            {
                                                //For Gift Card
                                                case (int)GiftCardType.GiftCard:
                                                    {
                                                        WriteLog("Enter in  GiftCardLoadBalance: " + userDetails);
                                                        // Each of the three handlers gets the same
                                                        // arguments: the resolved userDetails MID and
                                                        // userid, the card data from GetCardNumber, and the
                                                        // user's language.
                                                        response = GiftCardLoadBalance(objTransactionRequest0.DeviceType, objTransactionRequest0.CardNumber, objTransactionRequest0.CardCVV, objTransactionRequest0.TransactionAmount, objTransactionRequest0.TID, userDetails.MID, objTransactionRequest0.MerchantType, objTransactionRequest0.IsQRCode, userDetails.userid,objTransactionRequest0.EmployeeId,language);
                                                        break;
                                                    }
                                                case (int)GiftCardType.ReturnGift:
                                                    {
                                                        // A return gift is handled by GiftCardRefundBalance
                                                        // with the same argument list as a load.
                                                        response = GiftCardRefundBalance(objTransactionRequest0.DeviceType, objTransactionRequest0.CardNumber, objTransactionRequest0.CardCVV, objTransactionRequest0.TransactionAmount, objTransactionRequest0.TID, userDetails.MID, objTransactionRequest0.MerchantType, objTransactionRequest0.IsQRCode, userDetails.userid,objTransactionRequest0.EmployeeId,language);
                                                        break;
                                                    }
                                                case (int)GiftCardType.PromotionalGift:
                                                    {
                                                        // A promotional gift is handled by
                                                        // GiftCardPromotionalBalance, again with the same
                                                        // argument list.
                                                        response = GiftCardPromotionalBalance(objTransactionRequest0.DeviceType, objTransactionRequest0.CardNumber, objTransactionRequest0.CardCVV, objTransactionRequest0.TransactionAmount, objTransactionRequest0.TID, userDetails.MID, objTransactionRequest0.MerchantType, objTransactionRequest0.IsQRCode, userDetails.userid,objTransactionRequest0.EmployeeId,language);
                                                        break;
                                                    }
                                            }
                                        }

                                    }

                                    // After-processing for the credit case. It runs only when a
                                    // handler produced a response; an invalid user has already
                                    // returned above.
                                    if (response != null)
                                    {
                                        string responseData = response.ToString();
                                        if (!string.IsNullOrEmpty(responseData))
                                        {
                                            // The response is read as '&'-separated key=value
                                            // pairs. For "a=00&b=x&c=y&d=z&e=57", arrResponse
                                            // holds five pairs and parResultCode is ["a","00"].
                                            string[] arrResponse = responseData.Split('&');
                                            string[] parResultCode = arrResponse[0].Split('=');
                                            int giftCardSaleId = 0;
                                            if (arrResponse != null && arrResponse.Length > 0 && parResultCode != null && parResultCode.Length > 0)
                                            {
                                                // A value of "00" in the first pair means success,
                                                // and only then are wallets updated and the order
                                                // linked. A first pair with no '=' makes index 1
                                                // throw, and the catch block returns "05".
                                                if (parResultCode[1].Equals("00"))
                                                {
                                                    if (!string.IsNullOrEmpty(objTransactionRequest0.Track2Data))
                                                    {
                                                        var decodedGiftCardNumber = string.Empty;
                                                        // Track2Data is decoded from Base64 and read as
                                                        // UTF-8 text. A value that is not valid Base64
                                                        // throws, and the catch block turns it into the "05"
                                                        // response.
                                                        var base64EncodedBytes = Convert.FromBase64String(objTransactionRequest0.Track2Data);
                                                        decodedGiftCardNumber = Encoding.UTF8.GetString(base64EncodedBytes);
                                                        // When the card did not come from a QR code, the
                                                        // decoded text is used as a gift card number to
                                                        // fetch that card's QRCode from
                                                        // MobileDigitalGiftCardDetails. With no matching row
                                                        // the result is null, and the wallet step is
                                                        // skipped.
                                                        if(!objTransactionRequest0.IsQRCode)
                                                        decodedGiftCardNumber = entity.MobileDigitalGiftCardDetails.Where(x => x.GiftCardNumber == decodedGiftCardNumber).Select(x=>x.QRCode).FirstOrDefault();
                                                        if(!string.IsNullOrEmpty(decodedGiftCardNumber))
                                                        {
                                                        DigitalGiftCard.GiftCardHandler obj = new DigitalGiftCard.GiftCardHandler();
                                                        // The same QR value is passed first to
                                                        // UpdateGiftCardBalanceOnGPay and then to
                                                        // NotifyAppleDevices. The handler is created fresh
                                                        // for each success.
                                                        obj.UpdateGiftCardBalanceOnGPay(decodedGiftCardNumber);
                                                        obj.NotifyAppleDevices(decodedGiftCardNumber);
                                                        }
                                                    }
                                                    // Order linking happens only when the request
                                                    // carries an OrderId. The sale ID is read from the
                                                    // fifth '&' pair, so a response with fewer pairs
                                                    // throws and ends in the catch block.
                                                    if (!string.IsNullOrEmpty(objTransactionRequest0.OrderId))
                                                    {
                                                        var transactionId = arrResponse[4].Split('=');
                                                        if (transactionId != null && transactionId.Length > 0)
                                                        {
                                                            // If the value after '=' is not an integer, TryParse
                                                            // leaves giftCardSaleId at 0. The save below is then
                                                            // skipped. For "e=57" it becomes 57.
                                                            int.TryParse(transactionId[1], out giftCardSaleId);
                                                        }
                                                       

                                                        if (giftCardSaleId != 0)
                                                        {
                                                            // Passes the parsed sale ID and the request's
                                                            // OrderId to dLTransaction.SaveGiftCardSaleDetails.
                                                            dLTransaction.SaveGiftCardSaleDetails(giftCardSaleId, objTransactionRequest0.OrderId);
                                                        }
                                                    }
                                                }
                                            }
                                        }

                                    }
                                }
                            }
                            // A credit request that was skipped or matched no gift type returns
                            // the still-null response through the return statement after the
                            // switch.
                            break;
                        case (int)ActionType.BalanceEnquiry:
                            // Balance enquiry repeats the credit case's steps: the merchant swap,
                            // the procedure call, checkUserExist and the language lookup. It has
                            // no after-processing step.
                            var objTransactionRequest1 = (TransactionRequest)FillData1(Requestdata, FunctionCode);
                            if (objTransactionRequest1 != null && !string.IsNullOrEmpty(objTransactionRequest1.MID))
                            {
                                using (GiftCardDataContextEntities entity = new GiftCardDataContextEntities())
                                {
                                    var objUser = entity.User.Where(x => x.UserId == objTransactionRequest1.UserID).FirstOrDefault();
                                    if (!object.Equals(objUser, null))
                                    {
                                        if (objUser.IsPFACId)
                                        {
                                            objTransactionRequest1.MID = objUser.UserMerchantID;
                                            objTransactionRequest1.ISPFAC = true;
                                        }
                                        else
                                        {
                                            objTransactionRequest1.ISPFAC = false;
                                        }
                                    }

                                    entity.usp_AddBelviriaMerchantInsertIntoGiftCardUser(objTransactionRequest1.MID, objTransactionRequest1.ISPFAC);

                                    UserDetailsModel userDetails = new UserDetailsModel();
                                    userDetails = checkUserExist(objTransactionRequest1.IsBelviriaMerchant, objTransactionRequest1.MID, objTransactionRequest1.MerchantType, objTransactionRequest1.UserID, objTransactionRequest1.ISPFAC);
                                   
                                    // As in the credit case, the language is fetched only when the
                                    // User row exists.
                                    var lstUserData = object.Equals(objUser, null) ? null : entity.usp_UserLoginByEmailId(objUser.EmailId).FirstOrDefault();

                                    if (!object.Equals(lstUserData, null))
                                        language = GetUserLanguage(Convert.ToInt32(lstUserData.UserId), Convert.ToBoolean(lstUserData.IsSubUser));


                                    if (object.Equals(userDetails, null))
                                    {
                                        // Returns at once with the error message, and the using
                                        // block disposes the context.
                                        return FormatErrorMessageData("Invalid User");
                                    }
                                    else
                                    {
                                        // The card number, CVV and QR flag are set on the request
                                        // the same way as in the credit case. Only the card number
                                        // is passed to the enquiry below.
                                        if (objTransactionRequest1.EncryptedPIN.Length > 0)
                                        {

                                            string CardNumber = GetCardNumber(objTransactionRequest1.Track2Data, objTransactionRequest1.EncryptedPIN, objTransactionRequest1.IsBelviriaMerchant, userDetails.MID, objTransactionRequest1.MerchantType, ref cardCVV, ref isQRCode, objTransactionRequest1.ISPFAC);
                                            objTransactionRequest1.CardNumber = (CardNumber.Length > 4) ? CardNumber.Trim() : string.Empty;
                                            objTransactionRequest1.CardCVV = cardCVV;
                                            objTransactionRequest1.IsQRCode = isQRCode;
                                        }
                                        else
                                        {
                                            string CardNumber = GetCardNumber(objTransactionRequest1.Track2Data, string.Empty, objTransactionRequest1.IsBelviriaMerchant, userDetails.MID, objTransactionRequest1.MerchantType, ref cardCVV, ref isQRCode, objTransactionRequest1.ISPFAC);
                                            objTransactionRequest1.CardNumber = (CardNumber.Length > 4) ? CardNumber.Trim() : string.Empty;
                                            objTransactionRequest1.CardCVV = cardCVV;
                                            objTransactionRequest1.IsQRCode = isQRCode;
                                        }
                                        // The enquiry uses the resolved userDetails MID rather
                                        // than the request's MID, along with the merchant type and
                                        // language.
                                        response = GiftCardBalanceEnquiry(objTransactionRequest1.CardNumber, userDetails.MID, objTransactionRequest1.MerchantType,language);
                                    }
                                }
                            }
                            break;
                        case (int)ActionType.RedeemGiftCard:
                            {
                                // This case is wrapped in its own block so its many tax locals
                                // stay scoped to the redemption. A null parse result skips
                                // everything and returns null.
                                var objCTransactionRequest = (TransactionRequest)FillData1(Requestdata, FunctionCode);
                                if (objCTransactionRequest != null)
                                {
                                    // Tax accumulators start at zero, with amounts at two decimals
                                    // and percentages at three. Branches that do not run leave
                                    // them at zero, and the interface block below still copies
                                    // those zeros onto the request.
                                    decimal saleTax = 0.00M;
                                    decimal municipaltax = 0.00M;
                                    decimal StateTaxPercent = 0.000M;
                                    decimal municipalTaxPercent = 0.000M;
                                    decimal ServiceTaxAmount = 0.00M;
                                    decimal ServiceTaxPercent = 0.000m;
                                    decimal transactionAmountAfterTax = 0.00M;
                                    decimal ReducedStateTaxAmount = 0.00M;
                                    // Unlike the other cases, the empty-MID check comes after the
                                    // null check. An empty MID still skips the case and returns
                                    // null.
                                    if (!string.IsNullOrEmpty(objCTransactionRequest.MID))
                                    {
                                        using (GiftCardDataContextEntities entity = new GiftCardDataContextEntities())
                                        {

                                            var objUser = entity.User.Where(x => x.UserId == objCTransactionRequest.UserID).FirstOrDefault();
                                            if (!object.Equals(objUser, null))
                                            {
                                                if (objUser.IsPFACId)
                                                {
                                                    objCTransactionRequest.MID = objUser.UserMerchantID;
                                                    objCTransactionRequest.ISPFAC = true;
                                                }
                                                else
                                                {
                                                    objCTransactionRequest.ISPFAC = false;
                                                }
                                            }

                                            entity.usp_AddBelviriaMerchantInsertIntoGiftCardUser(objCTransactionRequest.MID, objCTransactionRequest.ISPFAC);

                                            UserDetailsModel userDetails = new UserDetailsModel();
                                            userDetails = checkUserExist(objCTransactionRequest.IsBelviriaMerchant, objCTransactionRequest.MID, objCTransactionRequest.MerchantType, objCTransactionRequest.UserID, objCTransactionRequest.ISPFAC);

                                            // Here the "Invalid User" message is stored in
                                            // response instead of returned. The method still
                                            // returns it through the return after the switch.
                                            if (object.Equals(userDetails, null))
                                            {
                                                string resMessage = "Invalid User";
                                                response = FormatErrorMessageData(resMessage);
                                            }
                                            else
                                            {
                                                // For a VeriFone request that is not a split
                                                // payment, the taxes sent by the device are taken as
                                                // they are. The total is built from them, and
                                                // nothing is calculated on the server.
                                                if (objCTransactionRequest.IsVeriFoneRequest && !objCTransactionRequest.IsSplitGiftCard)
                                                {
                                                    objCTransactionRequest.CalculatedServiceTax = objCTransactionRequest.ServiceTax;
                                                    objCTransactionRequest.CalculatedSaleTax = objCTransactionRequest.StateTax;
                                                    objCTransactionRequest.CalculatedMunicipalTax = Convert.ToDecimal(objCTransactionRequest.MunicipalTax);
                                                    // The total is the sum of amount, state, municipal,
                                                    // service and reduced state tax, rounded to two
                                                    // places away from zero. For 10.00 + 0.70 + 0.10 +
                                                    // 0.05 + 0.00 the total is 10.85; a raw sum of
                                                    // 10.005 would become 10.01.
                                                    objCTransactionRequest.TotalAmount = Math.Round(Convert.ToDecimal(objCTransactionRequest.TransactionAmount) + objCTransactionRequest.StateTax + Convert.ToDecimal(objCTransactionRequest.MunicipalTax) + (objCTransactionRequest.ServiceTax) + objCTransactionRequest.ReducedStateTax,2,MidpointRounding.AwayFromZero);
                                                    if (objCTransactionRequest.IsTip)
                                                    {
                                                        objCTransactionRequest.TotalAmount = objCTransactionRequest.TotalAmount + objCTransactionRequest.TipAmount;
                                                    }
                                                }
                                                #region Calculation fot Taxes
                                                else if (!objCTransactionRequest.IsSplitGiftCard)
                                                {
                                                    // Starts with the full amount as the net amount.
                                                    // Only the auto-calculate block below changes it, so
                                                    // without that block tax is added on top of the
                                                    // whole amount.
                                                    transactionAmountAfterTax = Convert.ToDecimal(objCTransactionRequest.TransactionAmount);
                                                    // Server-side state, municipal and service taxes are
                                                    // worked out only for Belviria merchants. The
                                                    // auto-calculate block that follows runs whether or
                                                    // not the merchant is Belviria.
                                                    if (objCTransactionRequest.IsBelviriaMerchant)
                                                    {
                                                        if (objCTransactionRequest.IsTaxesEnabled)
                                                        {
                                                            // GetStateTax returns the sales tax amount and the
                                                            // state tax percent used for the request's
                                                            // TransactionAmount.
                                                            var stateTax = WCFParadigmGateway.Utility.ReturnTax.GetStateTax(objCTransactionRequest, userDetails, objCTransactionRequest.TransactionAmount);
                                                            saleTax = Convert.ToDecimal(stateTax.salesTaxAmount);
                                                            StateTaxPercent = stateTax.stateTaxPercent;
                                                            if (objCTransactionRequest.MunicipalTax > 0)
                                                            {
                                                                // When the request supplies a municipal tax, "A"
                                                                // means the value is taken directly as the amount.
                                                                // Any other ManualTaxType passes it to
                                                                // CalculateTaxes and records it as
                                                                // municipalTaxPercent.
                                                                if (objCTransactionRequest.ManualTaxType.Equals("A"))
                                                                {
                                                                    municipaltax = objCTransactionRequest.MunicipalTax;
                                                                }
                                                                else
                                                                {
                                                                    municipaltax = CalculateTaxes(Convert.ToDecimal(objCTransactionRequest.TransactionAmount), objCTransactionRequest.MunicipalTax);
                                                                    municipalTaxPercent = Convert.ToDecimal(objCTransactionRequest.MunicipalTax);
                                                                }
                                                            }
                                                            else
                                                            {
                                                                // With no municipal tax in the request, the user's
                                                                // own rate is used if their taxes are enabled.
                                                                // ManualTaxType is set to "P" on the request to
                                                                // match.
                                                                if (userDetails.IsTaxesEnables)
                                                                {
                                                                    objCTransactionRequest.ManualTaxType = "P";
                                                                    municipaltax = CalculateTaxes(Convert.ToDecimal(objCTransactionRequest.TransactionAmount), Convert.ToDecimal(userDetails.MunicipalTaxs));
                                                                    municipalTaxPercent = Convert.ToDecimal(userDetails.MunicipalTaxs);
                                                                }
                                                            }
                                                            var reduceTax = WCFParadigmGateway.Utility.ReturnTax.GetReduceTax(objCTransactionRequest, userDetails);
                                                            // The reduced tax is rounded to two places away from
                                                            // zero. It is stored both in the local used for
                                                            // totals and on the request itself, before the lotto
                                                            // update reads the request.
                                                            ReducedStateTaxAmount = objCTransactionRequest.ReducedStateTax = Math.Round(Convert.ToDecimal(reduceTax.reducedTaxAmount), 2, MidpointRounding.AwayFromZero);
                                                            objCTransactionRequest.AllowLotoGeneration = true;
                                                            if (objCTransactionRequest.AllowLotoGeneration != null && !objCTransactionRequest.AllowLotoGeneration)
                                                            {
                                                                objCTransactionRequest.AllowLotoGeneration = false;
                                                            }
                                                            var obj = new GenerateLotoUpdateTransaction();
                                                            // The request is replaced by the object
                                                            // UpdateTransactionNAssignLotto returns. Every later
                                                            // step, including the redeem call, uses that
                                                            // returned object.
                                                            objCTransactionRequest = obj.UpdateTransactionNAssignLotto(objCTransactionRequest);
                                                        }
                                                        // Service tax is added only when AllowServiceTax is
                                                        // set. A positive rate in the request wins;
                                                        // otherwise the user's rate applies, but only if the
                                                        // user has IsServiceTax enabled.
                                                        if (objCTransactionRequest.AllowServiceTax)
                                                        {
                                                            if (objCTransactionRequest.ServiceTax > 0.00m)
                                                            {

                                                                ServiceTaxAmount = CalculateTaxes(Convert.ToDecimal(objCTransactionRequest.TransactionAmount), objCTransactionRequest.ServiceTax);
                                                                ServiceTaxPercent = Convert.ToDecimal(objCTransactionRequest.ServiceTax);
                                                            }
                                                            else
                                                            {
                                                                if (userDetails.IsServiceTax)
                                                                {
                                                                    ServiceTaxAmount = CalculateTaxes(Convert.ToDecimal(objCTransactionRequest.TransactionAmount), Convert.ToDecimal(userDetails.ServiceTax));
                                                                    ServiceTaxPercent = Convert.ToDecimal(userDetails.ServiceTax);
                                                                }
                                                            }
                                                        }
                                                    }
                                                    // A null IsTaxAutoCalculate counts as false. When
                                                    // on, TransactionAmount is treated as including all
                                                    // taxes, and the calculator results below replace
                                                    // the sale, municipal, service and reduced amounts
                                                    // set earlier. The percentages set earlier are left
                                                    // unchanged.
                                                    if (Convert.ToBoolean(userDetails.IsTaxAutoCalculate ?? false) && objCTransactionRequest.IsTaxesEnabled)
                                                    {
                                                        // The gross total is set to the entered amount
                                                        // first, because the net amount is later taken as
                                                        // this total minus the calculated taxes.
                                                        objCTransactionRequest.TotalAmount = Convert.ToDecimal(objCTransactionRequest.TransactionAmount);
                                                        double[] arrTaxes = new double[6];
                                                        // One of six calculators is chosen by two questions:
                                                        // whether the user has service tax, and how the
                                                        // amount splits between food and non-food. With
                                                        // service tax off, 0.00 is passed as the service
                                                        // rate.
                                                        if (!userDetails.IsServiceTax)
                                                        {
                                                            // A food amount of zero means all-non-food, and the
                                                            // sales tax rate applies to the whole amount.
                                                            if (objCTransactionRequest.FoodTransactionAmount == 0)
                                                            {
                                                                arrTaxes = WCFParadigmGateway.Utility.CalculateTaxes.calculateTaxServiceTaxDisabledForNonFoodAmount(0.00, Convert.ToDouble(userDetails.MunicipalTaxs), Convert.ToDouble(userDetails.SaleTax), objCTransactionRequest.TransactionAmount);
                                                            }
                                                            else if ((objCTransactionRequest.TransactionAmount - Convert.ToDouble(objCTransactionRequest.FoodTransactionAmount)) == 0)
                                                            {
                                                                // When the whole amount is food, the reduced state
                                                                // tax rate applies to the food amount instead of the
                                                                // sales tax rate.
                                                                arrTaxes = WCFParadigmGateway.Utility.CalculateTaxes.calculateTaxIsServiceTaxDisabledForFoodAmount(0.00, Convert.ToDouble(userDetails.MunicipalTaxs), Convert.ToDouble(userDetails.ReducedStateTax), Convert.ToDouble(objCTransactionRequest.FoodTransactionAmount));
                                                            }
                                                            else
                                                            {
                                                                // For mixed amounts, both the sales tax rate and the
                                                                // reduced rate are passed, along with the total
                                                                // amount and the food portion.
                                                                arrTaxes = WCFParadigmGateway.Utility.CalculateTaxes.calculateTaxIsServiceTaxDisabledForNonFoodAndFoodAmountI(0.00, Convert.ToDouble(userDetails.MunicipalTaxs), Convert.ToDouble(userDetails.SaleTax), objCTransactionRequest.TransactionAmount, Convert.ToDouble(userDetails.ReducedStateTax), Convert.ToDouble(objCTransactionRequest.FoodTransactionAmount));
                                                            }
                                                        }
                                                        else
                                                        {
                                                            // The same three-way split as above, but the user's
                                                            // service tax rate is passed to each calculator.
                                                            if (objCTransactionRequest.FoodTransactionAmount == 0)
                                                            {
                                                                arrTaxes = WCFParadigmGateway.Utility.CalculateTaxes.calculateTaxForNonFoodAmount(Convert.ToDouble(userDetails.ServiceTax), Convert.ToDouble(userDetails.MunicipalTaxs), Convert.ToDouble(userDetails.SaleTax), objCTransactionRequest.TransactionAmount);
                                                            }
                                                            else if ((objCTransactionRequest.TransactionAmount - Convert.ToDouble(objCTransactionRequest.FoodTransactionAmount)) == 0)
                                                            {
                                                                arrTaxes = WCFParadigmGateway.Utility.CalculateTaxes.calculateTaxForFoodAmount(Convert.ToDouble(userDetails.ServiceTax), Convert.ToDouble(userDetails.MunicipalTaxs), Convert.ToDouble(userDetails.ReducedStateTax), Convert.ToDouble(objCTransactionRequest.FoodTransactionAmount));
                                                            }
                                                            else
                                                            {
                                                                arrTaxes = WCFParadigmGateway.Utility.CalculateTaxes.calculateTaxForNonFoodAndFoodAmount(Convert.ToDouble(userDetails.ServiceTax), Convert.ToDouble(userDetails.MunicipalTaxs), Convert.ToDouble(userDetails.SaleTax), objCTransactionRequest.TransactionAmount, Convert.ToDouble(userDetails.ReducedStateTax), Convert.ToDouble(objCTransactionRequest.FoodTransactionAmount));
                                                            }
                                                        }

                                                        // The result array is read by position: 0 sales tax,
                                                        // 1 municipal, 2 service, 3 reduced state tax.
                                                        // Positions 4 and 5 are not used here.
                                                        saleTax = Convert.ToDecimal(arrTaxes[0]);
                                                        municipaltax = Convert.ToDecimal(arrTaxes[1]);
                                                        ServiceTaxAmount = Convert.ToDecimal(arrTaxes[2]);
                                                        ReducedStateTaxAmount = (arrTaxes[3] == 0) ? 0 : Convert.ToDecimal(arrTaxes[3]);
                                                        // The net amount is the gross total minus all four
                                                        // taxes, rounded to two places. A total of 10.85
                                                        // with taxes 0.70 + 0.10 + 0.05 + 0.00 gives 10.00.
                                                        transactionAmountAfterTax = Math.Round(objCTransactionRequest.TotalAmount - (saleTax + municipaltax + ServiceTaxAmount + ReducedStateTaxAmount), 2, MidpointRounding.AwayFromZero);

                                                    }
                                                }
                                                #endregion

                                                // Runs for every redemption, including VeriFone and
                                                // split ones. It clears the tip and server ID when
                                                // no tip is flagged, so the redeem call sees
                                                // neither.
                                                if (!objCTransactionRequest.IsTip)
                                                {
                                                    objCTransactionRequest.TipAmount = 0.00M;
                                                    objCTransactionRequest.ServerId = 0;
                                                }

                                                //For Interface
                                                if (!objCTransactionRequest.IsVeriFoneRequest && !objCTransactionRequest.IsSplitGiftCard)
                                                {
                                                    objCTransactionRequest.CalculatedServiceTax = ServiceTaxAmount;
                                                    objCTransactionRequest.CalculatedSaleTax = saleTax;
                                                    objCTransactionRequest.CalculatedMunicipalTax = municipaltax;
                                                    objCTransactionRequest.ReducedStateTax = ReducedStateTaxAmount;
                                                    objCTransactionRequest.ServiceTaxPercent = ServiceTaxPercent;
                                                    objCTransactionRequest.StateTaxPercent = StateTaxPercent;
                                                    objCTransactionRequest.MunicipalTaxPercent = municipalTaxPercent;
                                                    // The request's amount becomes the net amount.
                                                    // Without auto-calculation that is the original
                                                    // amount; with it, the amount minus the calculated
                                                    // taxes.
                                                    objCTransactionRequest.TransactionAmount = Convert.ToDouble(transactionAmountAfterTax);
                                                    // The total is rebuilt as net amount plus the four
                                                    // taxes, rounded to two places, plus any tip.
                                                    // Without auto-calculation, an amount of 10.00 with
                                                    // 0.85 tax gives 10.85. With auto-calculation, net
                                                    // 10.00 plus 0.85 tax gives back the entered 10.85.
                                                    objCTransactionRequest.TotalAmount = Math.Round(Convert.ToDecimal(transactionAmountAfterTax) + saleTax + municipaltax + ServiceTaxAmount + ReducedStateTaxAmount, 2, MidpointRounding.AwayFromZero);
                                                    if (objCTransactionRequest.IsTip)
                                                    {
                                                        objCTransactionRequest.TotalAmount = objCTransactionRequest.TotalAmount + objCTransactionRequest.TipAmount;
                                                    }
                                                }
                                                // The resolved merchant ID is set on the request
                                                // because RedeemGiftCardBalance receives only the
                                                // request object.
                                                objCTransactionRequest.MID = userDetails.MID;
                                                if (objCTransactionRequest.EncryptedPIN.Length > 0)
                                                {
                                                    string CardNumber = GetCardNumber(objCTransactionRequest.Track2Data, objCTransactionRequest.EncryptedPIN, objCTransactionRequest.IsBelviriaMerchant, userDetails.MID, objCTransactionRequest.MerchantType, ref cardCVV, ref isQRCode, objCTransactionRequest.ISPFAC);
                                                    objCTransactionRequest.CardNumber = (CardNumber.Length > 4) ? CardNumber.Trim() : string.Empty;
                                                    objCTransactionRequest.CardCVV = cardCVV;
                                                    objCTransactionRequest.IsQRCode = isQRCode;
                                                }
                                                else
                                                {
                                                    string CardNumber = GetCardNumber(objCTransactionRequest.Track2Data, string.Empty, objCTransactionRequest.IsBelviriaMerchant, userDetails.MID, objCTransactionRequest.MerchantType, ref cardCVV, ref isQRCode, objCTransactionRequest.ISPFAC);
                                                    objCTransactionRequest.CardNumber = (CardNumber.Length > 4) ? CardNumber.Trim() : string.Empty;
                                                    objCTransactionRequest.CardCVV = cardCVV;
                                                    objCTransactionRequest.IsQRCode = isQRCode;
                                                }
                                                // A request UserID of 0 is filled from the resolved
                                                // user details. Any other UserID is kept as sent.
                                                if (objCTransactionRequest.UserID == 0)
                                                {
                                                    objCTransactionRequest.UserID = userDetails.userid;
                                                }
                                                // A split payment goes to
                                                // RedeemGiftCardBalancePartially, which also
                                                // receives userDetails. No server-side tax figures
                                                // have been written for it here.
                                                if (objCTransactionRequest.IsSplitGiftCard)
                                                {
                                                    response = RedeemGiftCardBalancePartially(objCTransactionRequest, userDetails);
                                                }
                                                else
                                                {
                                                    // A non-split redemption passes only the request,
                                                    // now carrying the taxes, totals, card data, MID and
                                                    // UserID set above.
                                                    response = RedeemGiftCardBalance(objCTransactionRequest);
                                                }
                                                // Same after-processing as the credit case: "00" in
                                                // the first pair triggers the wallet updates and
                                                // order linking.
                                                if (response != null)
                                                {
                                                    string responseData = response.ToString();
                                                    if (!string.IsNullOrEmpty(responseData))
                                                    {
                                                        string[] arrResponse = responseData.Split('&');
                                                        string[] parResultCode = arrResponse[0].Split('=');
                                                        int giftCardSaleId = 0;
                                                        if (arrResponse != null && arrResponse.Length > 0 && parResultCode != null && parResultCode.Length > 0)
                                                        {
                                                            // Any result code other than "00" returns the
                                                            // response unchanged, with no wallet or order
                                                            // updates.
                                                            if (parResultCode[1].Equals("00"))
                                                            {
                                                                if (!string.IsNullOrEmpty(objCTransactionRequest.Track2Data))
                                                                {
                                                                    var decodedGiftCardNumber = string.Empty;
                                                                    var base64EncodedBytes = Convert.FromBase64String(objCTransactionRequest.Track2Data);
                                                                    decodedGiftCardNumber = Encoding.UTF8.GetString(base64EncodedBytes);
                                                                    // As in the credit case, a non-QR card's decoded
                                                                    // number is turned into its stored QRCode before the
                                                                    // wallets are updated.
                                                                    if (!objCTransactionRequest.IsQRCode)
                                                                        decodedGiftCardNumber = entity.MobileDigitalGiftCardDetails.Where(x => x.GiftCardNumber == decodedGiftCardNumber).Select(x => x.QRCode).FirstOrDefault();
                                                                    if (!string.IsNullOrEmpty(decodedGiftCardNumber))
                                                                    {
                                                                    DigitalGiftCard.GiftCardHandler obj1 = new DigitalGiftCard.GiftCardHandler();
                                                                    obj1.UpdateGiftCardBalanceOnGPay(decodedGiftCardNumber);
                                                                    obj1.NotifyAppleDevices(decodedGiftCardNumber);
                                                                    }
                                                                }
                                                                if (!string.IsNullOrEmpty(objCTransactionRequest.OrderId))
                                                                {
                                                                    // The sale ID again comes from the fifth '&' pair,
                                                                    // and 0 means none was found.
                                                                    var transactionId = arrResponse[4].Split('=');
                                                                    if (transactionId != null && transactionId.Length > 0)
                                                                    {
                                                                        int.TryParse(transactionId[1], out giftCardSaleId);
                                                                    }
                                                               
                                                                    if (giftCardSaleId != 0)
                                                                    {
                                                                        dLTransaction.SaveGiftCardSaleDetails(giftCardSaleId, objCTransactionRequest.OrderId);
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }

                                                }
                                            }
                                        }
                                    }
                                }

                                // The redemption response, whether success, error message or null,
                                // is returned through the return after the switch.
                                break;
                            }
                        case (int)ActionType.ResetGiftCard:
                            // Reset uses the same merchant and user resolution as the other cases
                            // before calling ResetGiftCard.
                            var objRTransactionRequest = (TransactionRequest)FillData1(Requestdata, FunctionCode);
                            if (objRTransactionRequest != null && !string.IsNullOrEmpty(objRTransactionRequest.MID))
                            {
                                using (GiftCardDataContextEntities entity = new GiftCardDataContextEntities())
                                {
                                    var objUser = entity.User.Where(x => x.UserId == objRTransactionRequest.UserID).FirstOrDefault();
                                    if (!object.Equals(objUser, null))
                                    {
                                        if (objUser.IsPFACId)
                                        {
                                            objRTransactionRequest.MID = objUser.UserMerchantID;
                                            objRTransactionRequest.ISPFAC = true;
                                        }
                                        else
                                        {
                                            objRTransactionRequest.ISPFAC = false;
                                        }
                                    }
                                    entity.usp_AddBelviriaMerchantInsertIntoGiftCardUser(objRTransactionRequest.MID, objRTransactionRequest.ISPFAC);

                                    UserDetailsModel userDetails = new UserDetailsModel();
                                    userDetails = checkUserExist(objRTransactionRequest.IsBelviriaMerchant, objRTransactionRequest.MID, objRTransactionRequest.MerchantType, objRTransactionRequest.UserID, objRTransactionRequest.ISPFAC);

                                    if (object.Equals(userDetails, null))
                                    {
                                        string resMessage = "Invalid User";
                                        response = FormatErrorMessageData(resMessage);
                                    }
                                    else
                                    {
                                        // Unlike redemption, reset always replaces both UserID and
                                        // MID with the resolved user details, whatever the request
                                        // sent.
                                        objRTransactionRequest.UserID = userDetails.userid;
                                        objRTransactionRequest.MID = userDetails.MID;
                                        if (objRTransactionRequest.EncryptedPIN.Length > 0)
                                        {
                                            string CardNumber = GetCardNumber(objRTransactionRequest.Track2Data, objRTransactionRequest.EncryptedPIN, objRTransactionRequest.IsBelviriaMerchant, userDetails.MID, objRTransactionRequest.MerchantType, ref cardCVV, ref isQRCode, objRTransactionRequest.ISPFAC);
                                            objRTransactionRequest.CardNumber = (CardNumber.Length > 4) ? CardNumber.Trim() : string.Empty;
                                            objRTransactionRequest.CardCVV = cardCVV;
                                            objRTransactionRequest.IsQRCode = isQRCode;
                                        }
                                        else
                                        {
                                            string CardNumber = GetCardNumber(objRTransactionRequest.Track2Data, string.Empty, objRTransactionRequest.IsBelviriaMerchant, userDetails.MID, objRTransactionRequest.MerchantType, ref cardCVV, ref isQRCode, objRTransactionRequest.ISPFAC);
                                            objRTransactionRequest.CardNumber = (CardNumber.Length > 4) ? CardNumber.Trim() : string.Empty;
                                            objRTransactionRequest.CardCVV = cardCVV;
                                            objRTransactionRequest.IsQRCode = isQRCode;
                                        }
                                        // ResetGiftCard receives only the request, so the user,
                                        // merchant and card fields have to be set on it first.
                                        response = ResetGiftCard(objRTransactionRequest);
                                    }
                                }
                            }
                            break;
                        case (int)ActionType.GiftcardReport:
                            WriteLog(GiftCardResource.PassedToGiftcardMethodMsg);
                            // The report case parses into a TransactionDetails object instead of a
                            // TransactionRequest. Its UserId field is spelled differently from the
                            // request's UserID.
                            var ObjGiftCardReportDetails = (GiftCardTransaction.TransactionEntities.Request_Response.TransactionDetails)FillData1(Requestdata, FunctionCode);
                            // The report proceeds only when UserId converts to a non-empty string;
                            // MID is not checked here.
                            if (ObjGiftCardReportDetails != null && !string.IsNullOrEmpty(Convert.ToString(ObjGiftCardReportDetails.UserId)))
                            {
                                WriteLog(GiftCardResource.EnterGiftcardMethodMsg);
                                using (GiftCardDataContextEntities entity = new GiftCardDataContextEntities())
                                {
                                    var objUser = entity.User.Where(x => x.UserId == ObjGiftCardReportDetails.UserId).FirstOrDefault();
                                    if (!object.Equals(objUser, null))
                                    {
                                        if (objUser.IsPFACId)
                                        {
                                            ObjGiftCardReportDetails.MID = objUser.UserMerchantID;
                                            ObjGiftCardReportDetails.ISPFAC = true;
                                        }
                                        else
                                        {
                                            ObjGiftCardReportDetails.ISPFAC = false;
                                        }
                                    }

                                    entity.usp_AddBelviriaMerchantInsertIntoGiftCardUser(ObjGiftCardReportDetails.MID, ObjGiftCardReportDetails.ISPFAC);

                                    UserDetailsModel userDetails = new UserDetailsModel();
                                    userDetails = checkUserExist(ObjGiftCardReportDetails.IsBelviriaMerchant, ObjGiftCardReportDetails.MID, ObjGiftCardReportDetails.MerchantType, ObjGiftCardReportDetails.UserId, ObjGiftCardReportDetails.ISPFAC);

                                    if (object.Equals(userDetails, null))
                                    {
                                        string resMessage = "Invalid User";
                                        response = FormatErrorMessageData(resMessage);
                                    }
                                    else
                                    {
                                        // As in reset, the resolved user ID and MID overwrite the
                                        // parsed ones before the report is built.
                                        ObjGiftCardReportDetails.UserId = userDetails.userid;
                                        ObjGiftCardReportDetails.MID = userDetails.MID;
                                        // No card lookup is done for reports; GiftCardReport works
                                        // from the details object alone.
                                        response = GiftCardReport(ObjGiftCardReportDetails);
                                    }
                                }
                            }
                            break;
                        default:
                            // An unknown positive function code throws here. The catch block below
                            // turns it into the "05" error response, so callers never see the
                            // exception.
                            throw new Exception(GenericHandler.GetResourceValue(ResourceName: GiftCardResource.InvalidFunctionCode));
                    }
                }
                else
                {
                    // Codes of zero or below get the same invalid-function-code exception, and so
                    // the same "05" response.
                    throw new Exception(GenericHandler.GetResourceValue(ResourceName: GiftCardResource.InvalidFunctionCode));
                }
                // Reached by every case that breaks out of the switch, returning whatever response
                // it set, possibly null.
                return response;
            }
            catch (Exception ex)
            {
                // Every exception raised in the method ends here, from parsing, the database, card
                // decoding or an invalid code. It is logged twice, once by WriteLog and once by
                // ErrorLogging.
                WriteLog("Error into gift card load balance: " + ex);
                ErrorLogging.LogError(ex);
                // The caller gets result code "05" with the resource error message in place of any
                // partial response.
                response = ErrorFormatResponse("05", GenericHandler.GetResourceValue(ResourceName: GiftCardResource.ErrorResponseMsg));
                return response;
            }
        }

        
    }
}
