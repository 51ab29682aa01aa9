/*
 * Routes one raw gift card request to the handler for its function code. GetFunctionCode reads the
 * code, FillData1 turns the request into a request object, and a switch runs the matching case.
 * Most cases follow the same order: look up the user, swap in the user's merchant ID for PFAC
 * users, run the merchant insert procedure, resolve the user model with checkUserExist, then
 * decode the card through GetCardNumber and call a handler. After load and redeem calls, the
 * result text is parsed as '&'-separated key=value pairs to send wallet updates and save order
 * details. Exceptions raised inside the outer try are logged and returned as an "05" error
 * response.
 */
using System;
using System.Linq;
using System.Text;
using GiftCardTransaction.Utility;

namespace GiftCardTransaction.Business
{
    public partial class ParseXmlNAction
    {
        /// <summary>
        /// Returns the handler's result as an object, an error from FormatErrorMessageData when
        /// checkUserExist finds no user, an "05" error response when an exception reaches a catch,
        /// or null when a case breaks out without returning (null request object, empty MID, or no
        /// matching card or offer in the offer cases). Only one switch case runs per call, so the
        /// locals below are never carried over from one case to another.
        /// </summary>
        public object ParseNSendRequest(string Requestdata)
        {
            object objRes = null;
            // cvvnumber and isqrcode are passed by ref to GetCardNumber, which fills them. They
            // are then copied into CardCVV and IsQRCode on the request. Both keep 0 and false if
            // GetCardNumber leaves them unchanged.
            int cvvnumber = 0;
            bool isqrcode = false;
            // Stays empty unless usp_UserLoginByEmailId returns a row for the user's email. An
            // empty value is what goes to the load, refund, promotional and balance enquiry
            // handlers in that case.
            string userLang = string.Empty;
            // Set only by the RedeemGiftCard case, from the Base64-decoded Track2Data. It is then
            // used to find the GiftCard row and to call the offer redeem procedure.
            string cardNumber = string.Empty;

            try
            {
                // Logs only the request length, never its content. A null request logs 0 and then
                // goes on to GetFunctionCode.
                WriteLog("Request Data length: " + (Requestdata == null ? 0 : Requestdata.Length));
                int functioncode = GetFunctionCode(Requestdata);
                WriteLog("Request Data : " + functioncode);
                // A code of zero or less skips the switch and throws an invalid function code
                // exception. The outer catch turns it into the "05" error response, so the caller
                // gets an error object rather than an exception.
                if (functioncode > 0)
                {
                    switch (functioncode)
                    {
                        case (int)ActionType.CreditBalance:
                            {
                                // FillData1 returns object, so the cast throws
                                // InvalidCastException if the parsed result is some other type,
                                // and the outer catch then answers with "05". A null result passes
                                // the cast and makes the case break out, so the method returns
                                // null.
                                GiftCardTransaction.Entities.TransactionRequest objTransactionRequest = (GiftCardTransaction.Entities.TransactionRequest)FillData1(Requestdata, functioncode);
                                WriteLog("Passed to CreditBalance");
                                if (objTransactionRequest != null)
                                {
                                    if (!string.IsNullOrEmpty(objTransactionRequest.MID))
                                    {
                                        WriteLog("Enter to CreditBalance");
                                        using (var context = new GiftCardTransaction.Entities.GiftCardDataContextEntities())
                                        {
                                            // Looks up the user by the request's UserID. When a
                                            // row is found and IsPFACId is set, the request's MID
                                            // is replaced by the user's UserMerchantID and ISPFAC
                                            // becomes true. Otherwise ISPFAC is set false. When no
                                            // row is found, MID and ISPFAC keep whatever FillData1
                                            // gave them.
                                            var userRecord = context.User.Where(x => x.UserId == objTransactionRequest.UserID).FirstOrDefault();
                                            if (!object.Equals(userRecord, null))
                                            {
                                                if (userRecord.IsPFACId)
                                                {
                                                    objTransactionRequest.MID = userRecord.UserMerchantID;
                                                    objTransactionRequest.ISPFAC = true;
                                                }
                                                else
                                                {
                                                    objTransactionRequest.ISPFAC = false;
                                                }
                                            }
                                            WriteLog("Execute usp_AddBelviriaMerchantInsertIntoGiftCardUser " + objTransactionRequest.MID);
                                            // Runs with the MID and ISPFAC just settled, before
                                            // checkUserExist. It runs even when no user row was
                                            // found. Its result is not read here.
                                            context.usp_AddBelviriaMerchantInsertIntoGiftCardUser(objTransactionRequest.MID, objTransactionRequest.ISPFAC);
                                            WriteLog("Executed usp_AddBelviriaMerchantInsertIntoGiftCardUser ");
                                            GiftCardTransaction.Model.UserDetailsModel objModel = new GiftCardTransaction.Model.UserDetailsModel();
                                            // checkUserExist gets the possibly swapped MID. From
                                            // here on, card decoding and the handlers use
                                            // objModel.MID and objModel.userid instead of the
                                            // request's own values, so the model decides which
                                            // merchant and user the transaction is booked under.
                                            objModel = checkUserExist(objTransactionRequest.IsBanktechMerchant, objTransactionRequest.MID, objTransactionRequest.MerchantType, objTransactionRequest.UserID, objTransactionRequest.ISPFAC);
                                            // The language lookup goes by the found user's EmailId
                                            // and reads only the first row. With no user record or
                                            // no row, userLang stays empty.
                                            var userlanguageData = userRecord != null ? context.usp_UserLoginByEmailId(userRecord.EmailId)?.FirstOrDefault() : null;
                                            if (!object.Equals(userlanguageData, null))
                                            {
                                                userLang = GetUserLanguage(Convert.ToInt32(userlanguageData.UserId), Convert.ToBoolean(userlanguageData.IsSubUser));
                                            }
                                            // String concatenation logs the model's ToString
                                            // result. A null objModel logs nothing after the label
                                            // and then falls to the "Invalid User" response below.
                                            WriteLog("User information : " + objModel);
                                            if (!object.Equals(objModel, null))
                                            {
                                                WriteLog("Restore balance");
                                                // Passes the encrypted PIN to GetCardNumber when one
                                                // is present, and an empty string otherwise. The
                                                // result is kept only if it is longer than four
                                                // characters, and that check runs before Trim. For
                                                // example, "  1234  " has length 8, so it is kept
                                                // and trimmed to "1234", while "1234" has length 4
                                                // and becomes an empty card number.
                                                if (objTransactionRequest.EncryptedPIN.Length > 0)
                                                {
                                                    string cardNumberPin = GetCardNumber(objTransactionRequest.Track2Data, objTransactionRequest.EncryptedPIN, objTransactionRequest.IsBanktechMerchant, objModel.MID, objTransactionRequest.MerchantType, ref cvvnumber, ref isqrcode, objTransactionRequest.ISPFAC);// track2Section = card number,track1Section = cvv number
                                                    objTransactionRequest.CardNumber = (cardNumberPin.Length > 4) ? cardNumberPin.Trim() : string.Empty;
                                                    objTransactionRequest.CardCVV = cvvnumber;
                                                    objTransactionRequest.IsQRCode = isqrcode;
                                                }
                                                else
                                                {
                                                    string cardNumberTrack = GetCardNumber(objTransactionRequest.Track2Data, string.Empty, objTransactionRequest.IsBanktechMerchant, objModel.MID, objTransactionRequest.MerchantType, ref cvvnumber, ref isqrcode, objTransactionRequest.ISPFAC);
                                                    objTransactionRequest.CardNumber = (cardNumberTrack.Length > 4) ? cardNumberTrack.Trim() : string.Empty;
                                                    objTransactionRequest.CardCVV = cvvnumber;
                                                    objTransactionRequest.IsQRCode = isqrcode;
                                                }

                                                // When the request names no load type but a card
                                                // number was decoded, GetGiftCardType supplies the
                                                // type from the card number. If the card number is
                                                // empty, the type stays empty.
                                                if (string.IsNullOrEmpty(objTransactionRequest.GiftLoadRequestType) && !string.IsNullOrEmpty(objTransactionRequest.CardNumber))
                                                {
                                                    //get card type and set it on Gift load and refund transaction
                                                    objTransactionRequest.GiftLoadRequestType = GetGiftCardType(objTransactionRequest.CardNumber);
                                                }

                                                // GiftLoadRequestType is a string. A null value
                                                // converts to 0 and skips the switch, leaving objRes
                                                // null. A non-numeric or empty value makes
                                                // Convert.ToInt32 throw FormatException, which the
                                                // outer catch turns into the "05" response. A number
                                                // that matches none of the three cases also leaves
                                                // objRes null.
                                                if (Convert.ToInt32(objTransactionRequest.GiftLoadRequestType) > 0)
                                                {
                                                    switch (Convert.ToInt32(objTransactionRequest.GiftLoadRequestType))
                                                    {
                                                        case (int)GiftCardType.GiftCard:
                                                            WriteLog("Enter in  GiftCardLoadBalance: " + objModel);
                                                            // Load, refund and promotional calls take the same
                                                            // arguments in the same order. MID and user come
                                                            // from objModel, and card number, CVV and QR flag
                                                            // come from GetCardNumber's output.
                                                            objRes = GiftCardLoadBalance(objTransactionRequest.DeviceType, objTransactionRequest.CardNumber, objTransactionRequest.CardCVV, objTransactionRequest.TransactionAmount, objTransactionRequest.TID, objModel.MID, objTransactionRequest.MerchantType, objTransactionRequest.IsQRCode, objModel.userid, objTransactionRequest.EmployeeId, userLang);
                                                            break;

                                                        case (int)GiftCardType.ReturnGift:
                                                            objRes = GiftCardRefundBalance(objTransactionRequest.DeviceType, objTransactionRequest.CardNumber, objTransactionRequest.CardCVV, objTransactionRequest.TransactionAmount, objTransactionRequest.TID, objModel.MID, objTransactionRequest.MerchantType, objTransactionRequest.IsQRCode, objModel.userid, objTransactionRequest.EmployeeId, userLang);
                                                            break;

                                                        case (int)GiftCardType.PromotionalGift:
                                                            objRes = GiftCardPromotionalBalance(objTransactionRequest.DeviceType, objTransactionRequest.CardNumber, objTransactionRequest.CardCVV, objTransactionRequest.TransactionAmount, objTransactionRequest.TID, objModel.MID, objTransactionRequest.MerchantType, objTransactionRequest.IsQRCode, objModel.userid, objTransactionRequest.EmployeeId, userLang);
                                                            break;

                                                        default:
                                                            break;
                                                    }
                                                }
                                                if (objRes != null)
                                                {
                                                    // The handler result is read as text. Example: a
                                                    // result whose first segment is "x=00" passes the
                                                    // check below. The code reads index 1 of the split
                                                    // first segment, so it expects an '=' in that
                                                    // segment.
                                                    var resData = objRes.ToString();
                                                    if (!string.IsNullOrEmpty(resData))
                                                    {
                                                        var spliteResData = resData.Split('&');
                                                        var splitedResponseCode = spliteResData[0].Split('=');
                                                        int saleId = 0;
                                                        // The follow-up work runs only when the first
                                                        // segment's value is exactly "00". Any other value
                                                        // returns the handler result unchanged, without
                                                        // wallet updates or saved order details.
                                                        if (spliteResData != null && spliteResData.Length > 0 && splitedResponseCode != null && splitedResponseCode.Length > 0 && splitedResponseCode[1].Equals("00"))
                                                        {
                                                            if (!string.IsNullOrEmpty(objTransactionRequest.Track2Data))
                                                            {
                                                                // Send notification for Gift card update
                                                                string decodedGiftCardNumber = string.Empty;

                                                                // Decodes Track2Data from Base64 as UTF-8 again,
                                                                // because CardNumber holds GetCardNumber's output
                                                                // rather than the raw decoded value. Invalid Base64
                                                                // throws FormatException, which the outer catch
                                                                // turns into "05" even though the load already ran.
                                                                decodedGiftCardNumber = Encoding.UTF8.GetString(Convert.FromBase64String(objTransactionRequest.Track2Data)); // Get Decoded Gift card number

                                                                // For a QR request, the decoded text is used as is.
                                                                // Otherwise the QRCode of the matching
                                                                // MobileDigitalGiftCardDetails row is used instead.
                                                                // If no row exists, the value becomes null and both
                                                                // handler calls are skipped.
                                                                if (!objTransactionRequest.IsQRCode) { decodedGiftCardNumber = context.MobileDigitalGiftCardDetails.Where(x => x.GiftCardNumber == decodedGiftCardNumber).Select(x => x.QRCode).FirstOrDefault(); }

                                                                if (!string.IsNullOrEmpty(decodedGiftCardNumber))
                                                                {
                                                                    var giftCardHandler = new DigitalGiftCard.GiftCardHandler();
                                                                    giftCardHandler.UpdateGiftCardBalanceOnGPay(decodedGiftCardNumber);
                                                                    giftCardHandler.NotifyAppleDevices(decodedGiftCardNumber);
                                                                }
                                                            }
                                                            if (!string.IsNullOrEmpty(objTransactionRequest.OrderId))
                                                            {
                                                                // The sale ID is read from the fifth '&' segment.
                                                                // For example, a fifth segment "k=57" gives saleId
                                                                // 57. If TryParse fails, saleId stays 0 and no sale
                                                                // detail is saved.
                                                                var splitsaleId = spliteResData[4].Split('=');
                                                                if (splitsaleId != null && splitsaleId.Length > 0)
                                                                {
                                                                    int.TryParse(splitsaleId[1], out saleId);
                                                                }

                                                                if (saleId != 0)
                                                                {
                                                                    // Links the parsed sale ID to the order ID from the
                                                                    // request. This runs only when the request carried
                                                                    // an OrderId and the parse produced a nonzero ID.
                                                                    dLTransaction.SaveGiftCardSaleDetails(saleId, objTransactionRequest.OrderId);
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                                // Returns the handler result whether or not the
                                                // response check passed. objRes is null when the
                                                // load type matched no case.
                                                return objRes;

                                            }
                                            else
                                            {
                                                WriteLog("user not here");
                                                return FormatErrorMessageData("Invalid User");
                                            }
                                        }
                                    }
                                }
                            }
                            // Reached only when the request object is null or MID is empty. The
                            // method then returns null from the final return.
                            break;

                        // Balance enquiry uses the same user, PFAC, merchant insert and card
                        // decoding steps as the load case. It then calls GiftCardBalanceEnquiry
                        // once and returns its result without parsing it, so no wallet update or
                        // sale save happens here.
                        case (int)ActionType.BalanceEnquiry:
                            {
                                GiftCardTransaction.Entities.TransactionRequest objTransactionRequest = (GiftCardTransaction.Entities.TransactionRequest)FillData1(Requestdata, functioncode);
                                if (objTransactionRequest != null)
                                {
                                    if (!string.IsNullOrEmpty(objTransactionRequest.MID))
                                    {
                                        using (var context = new GiftCardTransaction.Entities.GiftCardDataContextEntities())
                                        {
                                            var userRecord = context.User.Where(x => x.UserId == objTransactionRequest.UserID).FirstOrDefault();
                                            if (!object.Equals(userRecord, null))
                                            {
                                                if (userRecord.IsPFACId)
                                                {
                                                    objTransactionRequest.MID = userRecord.UserMerchantID;
                                                    objTransactionRequest.ISPFAC = true;
                                                }
                                                else
                                                {
                                                    objTransactionRequest.ISPFAC = false;
                                                }
                                            }
                                            context.usp_AddBelviriaMerchantInsertIntoGiftCardUser(objTransactionRequest.MID, objTransactionRequest.ISPFAC);
                                            GiftCardTransaction.Model.UserDetailsModel objModel = new GiftCardTransaction.Model.UserDetailsModel();
                                            objModel = checkUserExist(objTransactionRequest.IsBanktechMerchant, objTransactionRequest.MID, objTransactionRequest.MerchantType, objTransactionRequest.UserID, objTransactionRequest.ISPFAC);
                                            // As in the load case, the language is found only
                                            // through a user record. Without one, userLang stays
                                            // empty.
                                            var userlanguageData = userRecord != null ? context.usp_UserLoginByEmailId(userRecord.EmailId)?.FirstOrDefault() : null;
                                            if (!object.Equals(userlanguageData, null))
                                            {
                                                userLang = GetUserLanguage(Convert.ToInt32(userlanguageData.UserId), Convert.ToBoolean(userlanguageData.IsSubUser));
                                            }
                                            if (!object.Equals(objModel, null))
                                            {
                                                if (objTransactionRequest.EncryptedPIN.Length > 0)
                                                {
                                                    string cardNumberPin = GetCardNumber(objTransactionRequest.Track2Data, objTransactionRequest.EncryptedPIN, objTransactionRequest.IsBanktechMerchant, objModel.MID, objTransactionRequest.MerchantType, ref cvvnumber, ref isqrcode, objTransactionRequest.ISPFAC);
                                                    objTransactionRequest.CardNumber = (cardNumberPin.Length > 4) ? cardNumberPin.Trim() : string.Empty;
                                                    objTransactionRequest.CardCVV = cvvnumber;
                                                    objTransactionRequest.IsQRCode = isqrcode;
                                                }
                                                else
                                                {
                                                    string cardNumberTrack = GetCardNumber(objTransactionRequest.Track2Data, string.Empty, objTransactionRequest.IsBanktechMerchant, objModel.MID, objTransactionRequest.MerchantType, ref cvvnumber, ref isqrcode, objTransactionRequest.ISPFAC);
                                                    objTransactionRequest.CardNumber = (cardNumberTrack.Length > 4) ? cardNumberTrack.Trim() : string.Empty;
                                                    objTransactionRequest.CardCVV = cvvnumber;
                                                    objTransactionRequest.IsQRCode = isqrcode;
                                                }
                                                // The enquiry gets the decoded card number, which
                                                // may be empty if GetCardNumber returned four or
                                                // fewer characters, along with the model's MID, the
                                                // merchant type and the language.
                                                objRes = GiftCardBalanceEnquiry(objTransactionRequest.CardNumber, objModel.MID, objTransactionRequest.MerchantType, userLang);
                                                return objRes;
                                            }
                                            else
                                            {
                                                return FormatErrorMessageData("Invalid User");
                                            }
                                        }
                                    }
                                }
                            }
                            // Reached when the request object is null or MID is empty, so the
                            // method returns null.
                            break;

                        case (int)ActionType.RedeemGiftCard:
                            {
                                // The RedeemGiftCard case first checks whether the card carries an
                                // offer and, if so, applies the discount and returns. Only when
                                // there is no offer does it compute taxes and redeem the card
                                // balance.
                                GiftCardTransaction.Entities.TransactionRequest objTransactionRequest = (GiftCardTransaction.Entities.TransactionRequest)FillData1(Requestdata, functioncode);
                                Model.SuccessResponseClass UserResponses = new Model.SuccessResponseClass();
                                // The amount, discount and maximum-discount values are used only
                                // by the offer branch. offerFind is set to 1 there.
                                double amountAfterDiscount = 0; double totalDiscounts = 0; double maxDiscounts = 0; int offerFind = 0;
                                if (objTransactionRequest != null)
                                {

                                    try
                                    {
                                        // Track2Data is taken as Base64 text of the card number. A
                                        // decoding error is rethrown to the outer catch, which
                                        // answers "05". A null Track2Data throws
                                        // ArgumentNullException the same way.
                                        cardNumber = Encoding.UTF8.GetString(Convert.FromBase64String(objTransactionRequest.Track2Data)); //Get Card Number 
                                    }
                                    catch (Exception ex)
                                    {

                                        throw ex;
                                    }

                                    if (!string.IsNullOrEmpty(cardNumber))
                                    {
                                        using (var context = new GiftCardTransaction.Entities.GiftCardDataContextEntities())
                                        {
                                            // Clears the message so the offer branch starts with
                                            // none before it sets a decline text.
                                            objTransactionRequest.ApprovedOrDeclinedMessage = string.Empty;
                                            // Only a GiftCard row with the exact decoded number
                                            // and an OfferId above zero enters the offer branch. A
                                            // missing card or an OfferId of zero or less falls
                                            // through to the normal tax-and-redeem path below.
                                            var cardData = context.GiftCard.Where(x => x.GiftCardNumber == cardNumber).FirstOrDefault();
                                            if (!object.Equals(cardData, null))
                                            {
                                                if (cardData.OfferId > 0)
                                                {
                                                    offerFind = 1;
                                                    objTransactionRequest.OfferId = Convert.ToInt32(cardData.OfferId);
                                                    objTransactionRequest.IsUsedCard = cardData.IsUsedCard;
                                                    objTransactionRequest.GiftCardNumber = cardNumber;
                                                    // Copies the offer's amounts, dates, redeemed flag
                                                    // and merchant onto the request. TotalAmountSpent
                                                    // becomes MaxDiscount, the cap used below.
                                                    var offerData = context.GiftCardOfferAd.Where(x => x.ID == objTransactionRequest.OfferId).FirstOrDefault();
                                                    objTransactionRequest.AssignedAmount = Convert.ToDouble(offerData.AssignedAmount);
                                                    objTransactionRequest.OrderAmount = Convert.ToDouble(offerData.OrderAmount);
                                                    objTransactionRequest.IsPercentage = offerData.IsPercentage;
                                                    objTransactionRequest.MaxDiscount = Convert.ToDouble(offerData.TotalAmountSpent);
                                                    objTransactionRequest.StartDate = Convert.ToDateTime(offerData.StartDate);
                                                    objTransactionRequest.EndDate = Convert.ToDateTime(offerData.EndDate);
                                                    objTransactionRequest.IsRedeemed = offerData.IsRedeemed;
                                                    objTransactionRequest.MerchantID = offerData.MerchantId;
                                                    maxDiscounts = objTransactionRequest.MaxDiscount;
                                                    if (!objTransactionRequest.IsUsedCard)
                                                    {
                                                        // The discount applies only when the transaction
                                                        // reaches the offer's OrderAmount. Otherwise the
                                                        // caller gets "Transaction Amount is low." through
                                                        // CreateErrorResponseGiftCard.
                                                        if (objTransactionRequest.TransactionAmount >= objTransactionRequest.OrderAmount)
                                                        {
                                                            if (!objTransactionRequest.IsPercentage)
                                                            {
                                                                // A fixed offer gives AssignedAmount as the
                                                                // discount. A percentage offer gives
                                                                // TransactionAmount times AssignedAmount divided by
                                                                // 100. Both are then capped at MaxDiscount, and the
                                                                // payable amount is recomputed after the cap.
                                                                // Example: amount 80 at 15% gives 12, capped to 10
                                                                // when MaxDiscount is 10, leaving 70. A fixed 10
                                                                // with MaxDiscount 8 gives 8, leaving 42.
                                                                amountAfterDiscount = (Convert.ToDouble(objTransactionRequest.TransactionAmount) - Convert.ToDouble(objTransactionRequest.AssignedAmount));
                                                                totalDiscounts = Convert.ToDouble(objTransactionRequest.AssignedAmount);
                                                            }
                                                            else
                                                            {
                                                                totalDiscounts = (Convert.ToDouble(objTransactionRequest.TransactionAmount) * Convert.ToDouble(objTransactionRequest.AssignedAmount)) / 100;
                                                            }
                                                            if (totalDiscounts > maxDiscounts)
                                                            {
                                                                totalDiscounts = maxDiscounts;
                                                            }
                                                            amountAfterDiscount = Convert.ToDouble(objTransactionRequest.TransactionAmount) - totalDiscounts;
                                                            // The discount is worked out before
                                                            // Ups_GiftCardOfferCheckdemo2 runs. Only a first
                                                            // result equal to "1" leads to the redeem procedure.
                                                            // Any other value, or no rows at all (null), returns
                                                            // "Offer is not Valid." and no redeem is recorded.
                                                            if (context.Ups_GiftCardOfferCheckdemo2(Convert.ToInt32(objTransactionRequest.OfferId)).FirstOrDefault() == "1")
                                                            {
                                                                // Records the redemption with the capped discount.
                                                                // The first result row is read and discarded.
                                                                context.Ups_GiftCardOfferRedeemrequest(objTransactionRequest.OfferId, cardNumber, objTransactionRequest.MerchantID, totalDiscounts, objTransactionRequest.DeviceType).FirstOrDefault();
                                                                objTransactionRequest.AmountAfterDiscount = amountAfterDiscount;
                                                                UserResponses.RemainingPaidAmount = Convert.ToDecimal(amountAfterDiscount);
                                                                // decimal.Round without a mode rounds a midpoint to
                                                                // even, so 42.345 becomes 42.34 and 42.355 becomes
                                                                // 42.36. This differs from the AwayFromZero rounding
                                                                // used in the tax totals below.
                                                                UserResponses.RemainingPaidAmount = decimal.Round(UserResponses.RemainingPaidAmount, 2);
                                                                UserResponses.Type = (int)GiftCardTransaction.enumDataType.Offer_Apply;
                                                                objRes = CreateSuccessResponseGiftCard(UserResponses);
                                                                return objRes;
                                                            }
                                                            else
                                                            {
                                                                objTransactionRequest.ApprovedOrDeclinedMessage = "Offer is not Valid.";
                                                                objRes = CreateErrorResponseGiftCard(objTransactionRequest.ApprovedOrDeclinedMessage);
                                                                return objRes;
                                                            }
                                                        }
                                                        else
                                                        {
                                                            objTransactionRequest.ApprovedOrDeclinedMessage = "Transaction Amount is low.";
                                                            objRes = CreateErrorResponseGiftCard(objTransactionRequest.ApprovedOrDeclinedMessage);
                                                            return objRes;
                                                        }

                                                    }
                                                    else
                                                    {
                                                        objTransactionRequest.ApprovedOrDeclinedMessage = "Offer has Already Redeemed.";
                                                        // The response text comes from the IsUsedCard
                                                        // resource, while ApprovedOrDeclinedMessage holds a
                                                        // separate literal.
                                                        objRes = CreateErrorResponseGiftCard(GiftCardResource.IsUsedCard);
                                                        return objRes;
                                                    }
                                                }


                                            }
                                        }
                                    }
                                    // Every path inside the offer branch returns, so execution
                                    // gets here only when no card with an offer was found. The
                                    // first data context has already been disposed at this point.
                                    if (offerFind == 0)
                                    {
                                        decimal saleTax = 0.00M;
                                        decimal municipalTax = 0.00M;
                                        decimal reducedTax = 0.00M;
                                        decimal serviceTax = 0.00M;
                                        // The percent locals are only set when the
                                        // IsBanktechMerchant path computes taxes. Otherwise zero
                                        // is what gets written back to the request below.
                                        decimal stateTaxPercent = 0.000M;
                                        decimal municipalTaxPercent = 0.000M;
                                        decimal serviceTaxPercent = 0.000M;
                                        decimal transactionAmountAfterTax = 0.00M;

                                        // An empty MID skips everything below, including card
                                        // decoding and redeeming. The method then returns null
                                        // after the break.
                                        if (!string.IsNullOrEmpty(objTransactionRequest.MID))
                                        {
                                            using (var Context = new GiftCardTransaction.Entities.GiftCardDataContextEntities())
                                            {
                                                var userRecord = Context.User.Where(x => x.UserId == objTransactionRequest.UserID).FirstOrDefault();
                                                if (!object.Equals(userRecord, null))
                                                {
                                                    if (userRecord.IsPFACId)
                                                    {
                                                        objTransactionRequest.MID = userRecord.UserMerchantID;
                                                        objTransactionRequest.ISPFAC = true;
                                                    }
                                                    else
                                                    {
                                                        objTransactionRequest.ISPFAC = false;
                                                    }
                                                }
                                                Context.usp_AddBelviriaMerchantInsertIntoGiftCardUser(objTransactionRequest.MID, objTransactionRequest.ISPFAC);
                                                GiftCardTransaction.Model.UserDetailsModel objModel = new GiftCardTransaction.Model.UserDetailsModel();
                                                objModel = checkUserExist(objTransactionRequest.IsBanktechMerchant, objTransactionRequest.MID, objTransactionRequest.MerchantType, objTransactionRequest.UserID, objTransactionRequest.ISPFAC);
                                                if (object.Equals(objModel, null))
                                                {
                                                    return FormatErrorMessageData("Invalid User");
                                                }
                                                else
                                                {
                                                    // For a non-split request with the IsVeriFoneRequest
                                                    // flag, the tax amounts in the request are taken as
                                                    // already computed. TotalAmount is their sum with
                                                    // the amount, rounded to two places away from zero,
                                                    // and any tip is added after rounding. Example:
                                                    // 10.00 + 0.725 state tax with no other taxes gives
                                                    // 10.73.
                                                    if (objTransactionRequest.IsVeriFoneRequest && !objTransactionRequest.IsSplitGiftCard)
                                                    {
                                                        objTransactionRequest.CalculatedServiceTax = objTransactionRequest.ServiceTax;
                                                        objTransactionRequest.CalculatedSaleTax = objTransactionRequest.StateTax;
                                                        objTransactionRequest.CalculatedMunicipalTax = Convert.ToDecimal(objTransactionRequest.MunicipalTax);

                                                        objTransactionRequest.TotalAmount = Math.Round((Convert.ToDecimal(objTransactionRequest.TransactionAmount) + objTransactionRequest.StateTax + Convert.ToDecimal(objTransactionRequest.MunicipalTax) + objTransactionRequest.ServiceTax + objTransactionRequest.ReducedStateTax), 2, MidpointRounding.AwayFromZero);
                                                        if (objTransactionRequest.IsTip)
                                                        {
                                                            objTransactionRequest.TotalAmount = objTransactionRequest.TotalAmount + objTransactionRequest.TipAmount;
                                                        }
                                                    }
                                                    else  if (!objTransactionRequest.IsSplitGiftCard)
                                                    {
                                                        // Outside the auto-calculate branch, the amount
                                                        // stays as sent and the taxes are added on top
                                                        // later. Example: 100 with 7 sale tax and 1
                                                        // municipal tax ends with TransactionAmount 100 and
                                                        // TotalAmount 108.
                                                        transactionAmountAfterTax = Convert.ToDecimal(objTransactionRequest.TransactionAmount);
                                                        if (objTransactionRequest.IsBanktechMerchant)
                                                        {
                                                            if (objTransactionRequest.IsTaxesEnabled)
                                                            {
                                                                // Under the IsBanktechMerchant flag with taxes
                                                                // enabled, state tax comes from GetStateTax, which
                                                                // returns both the amount and the rate kept for the
                                                                // request.
                                                                var getStateTax = WCFParadigmGateway.Utility.ReturnTax.GetStateTax(objTransactionRequest, objModel, objTransactionRequest.TransactionAmount);
                                                                saleTax = Convert.ToDecimal(getStateTax.salesTaxAmount);
                                                                stateTaxPercent = getStateTax.stateTaxPercent;
                                                                if (objTransactionRequest.MunicipalTax > 0)
                                                                {
                                                                    // A positive municipal tax in the request is used
                                                                    // directly as an amount when ManualTaxType is "A".
                                                                    // Otherwise it is passed as a rate, together with
                                                                    // the transaction amount, to CalculateTaxes, and the
                                                                    // rate is recorded. With no request value, the
                                                                    // model's municipal rate is used when the model has
                                                                    // taxes enabled, and ManualTaxType is set to "P".
                                                                    if (objTransactionRequest.ManualTaxType.Equals("A"))
                                                                    {
                                                                        municipalTax = objTransactionRequest.MunicipalTax;
                                                                    }
                                                                    else
                                                                    {
                                                                        municipalTax = CalculateTaxes(Convert.ToDecimal(objTransactionRequest.TransactionAmount), (Convert.ToDecimal(objTransactionRequest.MunicipalTax)));
                                                                        municipalTaxPercent = Convert.ToDecimal(objTransactionRequest.MunicipalTax);
                                                                    }
                                                                }
                                                                else if (objModel.IsTaxesEnables)
                                                                {
                                                                    objTransactionRequest.ManualTaxType = "P";
                                                                    municipalTax = CalculateTaxes(Convert.ToDecimal(objTransactionRequest.TransactionAmount), Convert.ToDecimal(objModel.MunicipalTaxs));
                                                                    municipalTaxPercent = Convert.ToDecimal(objModel.MunicipalTaxs);
                                                                }

                                                                var obj = WCFParadigmGateway.Utility.ReturnTax.GetReduceTax(objTransactionRequest, objModel);
                                                                // The reduced tax is rounded to two places away from
                                                                // zero and stored both on the request and in the
                                                                // local, so 0.125 becomes 0.13.
                                                                reducedTax = objTransactionRequest.ReducedStateTax = Math.Round(Convert.ToDecimal(obj.reducedTaxAmount), 2, MidpointRounding.AwayFromZero);


                                                                objTransactionRequest.AllowLotoGeneration = true;
                                                                if (!object.Equals(objTransactionRequest.AllowLotoGeneration, null))
                                                                {
                                                                    if (!objTransactionRequest.AllowLotoGeneration)
                                                                    {
                                                                        objTransactionRequest.AllowLotoGeneration = false;
                                                                    }
                                                                }
                                                                var generateLotoUpdate = new GenerateLotoUpdateTransaction();
                                                                // UpdateTransactionNAssignLotto returns a request
                                                                // object that replaces objTransactionRequest. Every
                                                                // later read and write, including card decoding and
                                                                // the redeem call, uses the returned object.
                                                                objTransactionRequest = generateLotoUpdate.UpdateTransactionNAssignLotto(objTransactionRequest);
                                                            }

                                                            // Service tax is worked out only under the
                                                            // IsBanktechMerchant flag and AllowServiceTax, even
                                                            // when state taxes are off. A positive rate in the
                                                            // request takes priority over the model's rate, and
                                                            // the model's rate is used only when its
                                                            // IsServiceTax is set.
                                                            if (objTransactionRequest.AllowServiceTax)
                                                            {
                                                                if (objTransactionRequest.ServiceTax > 0)
                                                                {
                                                                    serviceTax = CalculateTaxes(Convert.ToDecimal(objTransactionRequest.TransactionAmount), objTransactionRequest.ServiceTax);
                                                                    serviceTaxPercent = Convert.ToDecimal(objTransactionRequest.ServiceTax);
                                                                }
                                                                else if (objModel.IsServiceTax)
                                                                {
                                                                    serviceTax = CalculateTaxes(Convert.ToDecimal(objTransactionRequest.TransactionAmount), Convert.ToDecimal(objModel.ServiceTax));
                                                                    serviceTaxPercent = Convert.ToDecimal(objModel.ServiceTax);
                                                                }
                                                            }
                                                        }

                                                        // A null IsTaxAutoCalculate counts as false. When
                                                        // both it and IsTaxesEnabled are true, this branch
                                                        // runs whatever the IsBanktechMerchant flag says. It
                                                        // treats the incoming amount as tax-inclusive and
                                                        // overwrites the four tax amounts computed above,
                                                        // while the recorded percents stay as they were.
                                                        if (Convert.ToBoolean(!object.Equals(objModel.IsTaxAutoCalculate, null) ? objModel.IsTaxAutoCalculate : false) && objTransactionRequest.IsTaxesEnabled)
                                                        {
                                                            objTransactionRequest.TotalAmount = Convert.ToDecimal(objTransactionRequest.TransactionAmount);
                                                            // Each calculator fills an array whose slots 0 to 3
                                                            // are read below as sale, municipal, service and
                                                            // reduced tax. The other two slots are not read
                                                            // here.
                                                            double[] amounts = new double[6];
                                                            // Without model service tax, the calculators receive
                                                            // 0 as the service rate. The choice is by food
                                                            // share: no food amount means non-food only, an
                                                            // amount equal to the food amount means food only
                                                            // (using the reduced state rate instead of the sale
                                                            // rate), and anything else means a mixed calculation
                                                            // that takes both rates and both amounts.
                                                            if (!objModel.IsServiceTax)
                                                            {
                                                                if (objTransactionRequest.FoodTransactionAmount == 0)
                                                                {
                                                                    amounts = WCFParadigmGateway.Utility.CalculateTaxes.calculateTaxServiceTaxDisabledForNonFoodAmount(Convert.ToDouble(0), Convert.ToDouble(objModel.MunicipalTaxs), Convert.ToDouble(objModel.SaleTax), Convert.ToDouble(objTransactionRequest.TransactionAmount));
                                                                }
                                                                else
                                                                {
                                                                    if ((objTransactionRequest.TransactionAmount - Convert.ToDouble(objTransactionRequest.FoodTransactionAmount)) == 0)
                                                                    {
                                                                        amounts = WCFParadigmGateway.Utility.CalculateTaxes.calculateTaxIsServiceTaxDisabledForFoodAmount(Convert.ToDouble(0), Convert.ToDouble(objModel.MunicipalTaxs), Convert.ToDouble(objModel.ReducedStateTax), Convert.ToDouble(objTransactionRequest.FoodTransactionAmount));
                                                                    }
                                                                    else
                                                                    {
                                                                        amounts = WCFParadigmGateway.Utility.CalculateTaxes.calculateTaxIsServiceTaxDisabledForNonFoodAndFoodAmountI(Convert.ToDouble(0), Convert.ToDouble(objModel.MunicipalTaxs), Convert.ToDouble(objModel.SaleTax), Convert.ToDouble(objTransactionRequest.TransactionAmount), Convert.ToDouble(objModel.ReducedStateTax), Convert.ToDouble(objTransactionRequest.FoodTransactionAmount));
                                                                    }
                                                                }
                                                            }
                                                            else
                                                            {
                                                                if (objTransactionRequest.FoodTransactionAmount == 0)
                                                                {
                                                                    amounts = WCFParadigmGateway.Utility.CalculateTaxes.calculateTaxForNonFoodAmount(Convert.ToDouble(objModel.ServiceTax), Convert.ToDouble(objModel.MunicipalTaxs), Convert.ToDouble(objModel.SaleTax), Convert.ToDouble(objTransactionRequest.TransactionAmount));
                                                                }
                                                                else
                                                                {
                                                                    if ((objTransactionRequest.TransactionAmount - Convert.ToDouble(objTransactionRequest.FoodTransactionAmount)) == 0)
                                                                    {
                                                                        amounts = WCFParadigmGateway.Utility.CalculateTaxes.calculateTaxForFoodAmount(Convert.ToDouble(objModel.ServiceTax), Convert.ToDouble(objModel.MunicipalTaxs), Convert.ToDouble(objModel.ReducedStateTax), Convert.ToDouble(objTransactionRequest.FoodTransactionAmount));
                                                                    }
                                                                    else
                                                                    {
                                                                        amounts = WCFParadigmGateway.Utility.CalculateTaxes.calculateTaxForNonFoodAndFoodAmount(Convert.ToDouble(objModel.ServiceTax), Convert.ToDouble(objModel.MunicipalTaxs), Convert.ToDouble(objModel.SaleTax), Convert.ToDouble(objTransactionRequest.TransactionAmount), Convert.ToDouble(objModel.ReducedStateTax), Convert.ToDouble(objTransactionRequest.FoodTransactionAmount));
                                                                    }
                                                                }
                                                            }

                                                            saleTax = Convert.ToDecimal(amounts[0]);
                                                            municipalTax = Convert.ToDecimal(amounts[1]);
                                                            serviceTax = Convert.ToDecimal(amounts[2]);
                                                            reducedTax = (amounts[3] == 0) ? 0 : Convert.ToDecimal(amounts[3]);
                                                            // Subtracts the computed taxes from the
                                                            // tax-inclusive total to get the net amount, rounded
                                                            // away from zero. Example: a total of 110.00 with
                                                            // taxes summing to 10.00 gives 100.00. The
                                                            // write-back below then stores 100 as the amount and
                                                            // 110 as the total again.
                                                            transactionAmountAfterTax = Math.Round(objTransactionRequest.TotalAmount - (saleTax + municipalTax + serviceTax + reducedTax), 2, MidpointRounding.AwayFromZero);
                                                        }
                                                    }

                                                    // When the request has no tip, the tip amount and
                                                    // server are zeroed before any totals are built, so
                                                    // a stray tip value is not added.
                                                    if (!objTransactionRequest.IsTip)
                                                    {
                                                        objTransactionRequest.TipAmount = 0; objTransactionRequest.ServerId = 0;
                                                    }

                                                    // Writes the computed taxes, rates and net amount
                                                    // back only for non-split requests without the
                                                    // IsVeriFoneRequest flag, because that flagged path
                                                    // already set its own values. TotalAmount is the net
                                                    // amount plus all four taxes, rounded to two places
                                                    // away from zero, plus any tip.
                                                    if (!objTransactionRequest.IsVeriFoneRequest && !objTransactionRequest.IsSplitGiftCard)
                                                    {
                                                        objTransactionRequest.CalculatedServiceTax = serviceTax;
                                                        objTransactionRequest.CalculatedSaleTax = saleTax;
                                                        objTransactionRequest.CalculatedMunicipalTax = municipalTax;

                                                        objTransactionRequest.ReducedStateTax = reducedTax;

                                                        objTransactionRequest.ServiceTaxPercent = serviceTaxPercent;
                                                        objTransactionRequest.StateTaxPercent = stateTaxPercent;
                                                        objTransactionRequest.MunicipalTaxPercent = municipalTaxPercent;
                                                        

                                                        objTransactionRequest.TransactionAmount = Convert.ToDouble(transactionAmountAfterTax);
                                                        objTransactionRequest.TotalAmount = Math.Round((Convert.ToDecimal(transactionAmountAfterTax) + saleTax + municipalTax + serviceTax + reducedTax), 2, MidpointRounding.AwayFromZero);
                                                        if (objTransactionRequest.IsTip)
                                                        {
                                                            objTransactionRequest.TotalAmount = objTransactionRequest.TotalAmount + objTransactionRequest.TipAmount;
                                                        }
                                                    }
                                                }

                                                // The model's MID replaces the request's MID only
                                                // now, after the tax steps ran with the earlier
                                                // value. Card decoding follows with the same
                                                // length-over-four rule as the other cases.
                                                objTransactionRequest.MID = objModel.MID;
                                                if (objTransactionRequest.EncryptedPIN.Length > 0)
                                                {
                                                    string cardNumberPin = GetCardNumber(objTransactionRequest.Track2Data, objTransactionRequest.EncryptedPIN, objTransactionRequest.IsBanktechMerchant, objModel.MID, objTransactionRequest.MerchantType, ref cvvnumber, ref isqrcode, objTransactionRequest.ISPFAC);// track2Section = card number,track1Section = cvv number
                                                    objTransactionRequest.CardNumber = (cardNumberPin.Length > 4) ? cardNumberPin.Trim() : string.Empty;
                                                    objTransactionRequest.CardCVV = cvvnumber;
                                                    objTransactionRequest.IsQRCode = isqrcode;
                                                }
                                                else
                                                {
                                                    string cardNumberTrack = GetCardNumber(objTransactionRequest.Track2Data, string.Empty, objTransactionRequest.IsBanktechMerchant, objModel.MID, objTransactionRequest.MerchantType, ref cvvnumber, ref isqrcode, objTransactionRequest.ISPFAC);
                                                    objTransactionRequest.CardNumber = (cardNumberTrack.Length > 4) ? cardNumberTrack.Trim() : string.Empty;
                                                    objTransactionRequest.CardCVV = cvvnumber;
                                                    objTransactionRequest.IsQRCode = isqrcode;
                                                }

                                                // A request UserID of 0 takes the model's user ID,
                                                // while a nonzero one is kept. The reset and report
                                                // cases instead always overwrite it.
                                                if (objTransactionRequest.UserID == 0)
                                                {
                                                    objTransactionRequest.UserID = objModel.userid;
                                                }
                                                // Split requests skip the tax calculation and go to
                                                // RedeemGiftCardBalancePartially together with the
                                                // user model. All others go to RedeemGiftCardBalance
                                                // with the request alone.
                                                if (objTransactionRequest.IsSplitGiftCard)
                                                {
                                                    objRes = RedeemGiftCardBalancePartially(objTransactionRequest, objModel);
                                                }
                                                else
                                                {
                                                    objRes = RedeemGiftCardBalance(objTransactionRequest);
                                                }

                                                if (objRes != null)
                                                {
                                                    // Uses the same response parsing as the load case: a
                                                    // first-segment value of "00" triggers the wallet
                                                    // handler calls and, when an OrderId is present,
                                                    // saves the sale ID read from the fifth segment.
                                                    var resData = objRes.ToString();
                                                    if (!string.IsNullOrEmpty(resData))
                                                    {
                                                        var spliteResData = resData.Split('&');
                                                        var splitedResponseCode = spliteResData[0].Split('=');
                                                        int saleId = 0;
                                                        if (spliteResData != null && spliteResData.Length > 0 && splitedResponseCode != null && splitedResponseCode.Length > 0 && splitedResponseCode[1].Equals("00"))
                                                        {
                                                            if (!string.IsNullOrEmpty(objTransactionRequest.Track2Data))
                                                            {
                                                                // Send notification for Gift card update
                                                                string decodedGiftCardNumber = string.Empty;

                                                                decodedGiftCardNumber = Encoding.UTF8.GetString(Convert.FromBase64String(objTransactionRequest.Track2Data)); // Get Decoded Gift card number

                                                                // The lookup runs on the second data context, which
                                                                // is still open inside this using block.
                                                                if (!objTransactionRequest.IsQRCode) { decodedGiftCardNumber = Context.MobileDigitalGiftCardDetails.Where(x => x.GiftCardNumber == decodedGiftCardNumber).Select(x => x.QRCode).FirstOrDefault(); }

                                                                if (!string.IsNullOrEmpty(decodedGiftCardNumber))
                                                                {
                                                                    var giftCardHandler = new DigitalGiftCard.GiftCardHandler();
                                                                    giftCardHandler.UpdateGiftCardBalanceOnGPay(decodedGiftCardNumber);
                                                                    giftCardHandler.NotifyAppleDevices(decodedGiftCardNumber);
                                                                }
                                                            }

                                                            if (!string.IsNullOrEmpty(objTransactionRequest.OrderId))
                                                            {
                                                                var splitsaleId = spliteResData[4].Split('=');
                                                                if (splitsaleId != null && splitsaleId.Length > 0)
                                                                {
                                                                    int.TryParse(splitsaleId[1], out saleId);
                                                                }

                                                                if (saleId != 0)
                                                                {
                                                                    dLTransaction.SaveGiftCardSaleDetails(saleId, objTransactionRequest.OrderId);
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                                // Returns the redeem result whether or not the
                                                // response check passed.
                                                return objRes;

                                            }
                                        }
                                    }
                                }
                            }
                            break;

                        // The reset case resolves the user the same way as the others, then always
                        // replaces UserID and MID with the model's values before decoding the card
                        // and calling ResetGiftCard.
                        case (int)ActionType.ResetGiftCard:
                            {
                                GiftCardTransaction.Entities.TransactionRequest objTransactionRequest = (GiftCardTransaction.Entities.TransactionRequest)FillData1(Requestdata, functioncode);
                                if (objTransactionRequest != null)
                                {
                                    if (!string.IsNullOrEmpty(objTransactionRequest.MID))
                                    {
                                        using (var Context = new GiftCardTransaction.Entities.GiftCardDataContextEntities())
                                        {
                                            var userRecord = Context.User.Where(x => x.UserId == objTransactionRequest.UserID).FirstOrDefault();
                                            if (!object.Equals(userRecord, null))
                                            {
                                                if (userRecord.IsPFACId)
                                                {
                                                    objTransactionRequest.MID = userRecord.UserMerchantID;
                                                    objTransactionRequest.ISPFAC = true;
                                                }
                                                else
                                                {
                                                    objTransactionRequest.ISPFAC = false;
                                                }
                                            }
                                            Context.usp_AddBelviriaMerchantInsertIntoGiftCardUser(objTransactionRequest.MID, objTransactionRequest.ISPFAC);
                                            GiftCardTransaction.Model.UserDetailsModel objModel = new GiftCardTransaction.Model.UserDetailsModel();
                                            objModel = checkUserExist(objTransactionRequest.IsBanktechMerchant, objTransactionRequest.MID, objTransactionRequest.MerchantType, objTransactionRequest.UserID, objTransactionRequest.ISPFAC);
                                            if (object.Equals(objModel, null))
                                            {
                                                return FormatErrorMessageData("Invalid User");
                                            }
                                            else
                                            {
                                                objTransactionRequest.UserID = objModel.userid;
                                                objTransactionRequest.MID = objModel.MID;
                                                if (objTransactionRequest.EncryptedPIN.Length > 0)
                                                {
                                                    string cardNumberPin = GetCardNumber(objTransactionRequest.Track2Data, objTransactionRequest.EncryptedPIN, objTransactionRequest.IsBanktechMerchant, objModel.MID, objTransactionRequest.MerchantType, ref cvvnumber, ref isqrcode, objTransactionRequest.ISPFAC);// track2Section = card number,track1Section = cvv number
                                                    objTransactionRequest.CardNumber = (cardNumberPin.Length > 4) ? cardNumberPin.Trim() : string.Empty;
                                                    objTransactionRequest.CardCVV = cvvnumber;
                                                    objTransactionRequest.IsQRCode = isqrcode;
                                                }
                                                else
                                                {
                                                    string cardNumberTrack = GetCardNumber(objTransactionRequest.Track2Data, string.Empty, objTransactionRequest.IsBanktechMerchant, objModel.MID, objTransactionRequest.MerchantType, ref cvvnumber, ref isqrcode, objTransactionRequest.ISPFAC);
                                                    objTransactionRequest.CardNumber = (cardNumberTrack.Length > 4) ? cardNumberTrack.Trim() : string.Empty;
                                                    objTransactionRequest.CardCVV = cvvnumber;
                                                    objTransactionRequest.IsQRCode = isqrcode;
                                                }
                                                objRes = ResetGiftCard(objTransactionRequest);
                                                return objRes;
                                            }

                                        }
                                    }
                                }
                            }
                            // Reached only when the request object is null or MID is empty, so the
                            // method returns null.
                            break;

                        // The offer balance enquiry works from GiftCardNumber and PurchaseAmount
                        // in the request, not from Track2Data, and needs no user lookup. It has
                        // its own catch, so errors here are logged under a separate message but
                        // still return "05". Every path returns, so no break is needed.
                        case (int)ActionType.IssuanceOfferBalanceEnquiry:
                            {
                                GiftCardTransaction.Entities.TransactionRequest objTransactionRequest = (GiftCardTransaction.Entities.TransactionRequest)FillData1(Requestdata, functioncode);
                                Model.SuccessResponseClass UserResponses = new Model.SuccessResponseClass();
                                WriteLog(GiftCardResource.PassedToOfferBalanceEnquiryMethod);
                                try
                                {
                                    if (objTransactionRequest != null)
                                    {
                                        if (!string.IsNullOrEmpty(objTransactionRequest.GiftCardNumber))
                                        {
                                            // A purchase amount of zero or less, or an empty card
                                            // number, skips the lookup and returns null.
                                            if (objTransactionRequest.PurchaseAmount > 0)
                                            {
                                                using (var context = new GiftCardTransaction.Entities.GiftCardDataContextEntities())
                                                {
                                                    var cardData = context.GiftCard.Where(x => x.GiftCardNumber == objTransactionRequest.GiftCardNumber).FirstOrDefault();
                                                    if (cardData != null)
                                                    {
                                                        // A card row whose stored number is empty leaves
                                                        // objRes null. A missing row returns the
                                                        // InvalidCardDetails message through the success
                                                        // builder with type Offer_NoBalanceEvaluate.
                                                        if (!string.IsNullOrEmpty(cardData.GiftCardNumber))
                                                        {
                                                            objTransactionRequest.GiftCardNumber = cardData.GiftCardNumber;
                                                            objTransactionRequest.OfferId = Convert.ToInt32(cardData.OfferId);
                                                            objTransactionRequest.IsUsedCard = cardData.IsUsedCard;
                                                            // The offer row is read without checking OfferId, so
                                                            // an OfferId of 0 is looked up as is. If no offer
                                                            // row is found, reading its fields throws, and this
                                                            // case's catch returns "05".
                                                            var offerData = context.GiftCardOfferAd.Where(x => x.ID == objTransactionRequest.OfferId).FirstOrDefault();
                                                            objTransactionRequest.AssignedAmount = Convert.ToDouble(offerData.AssignedAmount);
                                                            objTransactionRequest.OrderAmount = Convert.ToDouble(offerData.OrderAmount);
                                                            objTransactionRequest.IsPercentage = offerData.IsPercentage;
                                                            objTransactionRequest.MaxDiscount = Convert.ToDouble(offerData.TotalAmountSpent);
                                                            objTransactionRequest.StartDate = Convert.ToDateTime(offerData.StartDate);
                                                            objTransactionRequest.EndDate = Convert.ToDateTime(offerData.EndDate);
                                                            objTransactionRequest.IsRedeemed = offerData.IsRedeemed;
                                                            if (!objTransactionRequest.IsUsedCard)
                                                            {
                                                                // For an unused card, GiftCardBalanceEnquiry1 gets
                                                                // the order threshold, purchase amount, percentage
                                                                // flag, offer amount, offer ID and cap, and its
                                                                // result is returned unchanged. A used card returns
                                                                // the IsUsedCard message with type
                                                                // Offer_NoBalanceEvaluate.
                                                                objRes = GiftCardBalanceEnquiry1(objTransactionRequest.OrderAmount, objTransactionRequest.PurchaseAmount,
                                                                    objTransactionRequest.IsPercentage, Convert.ToDouble(offerData.AssignedAmount), Convert.ToInt32(objTransactionRequest.OfferId), objTransactionRequest.MaxDiscount);
                                                            }
                                                            else
                                                            {
                                                                UserResponses.StrgMsg = GiftCardResource.IsUsedCard;
                                                                UserResponses.Type = (int)GiftCardTransaction.enumDataType.Offer_NoBalanceEvaluate;
                                                                objRes = CreateSuccessResponseGiftCard1(UserResponses);
                                                            }
                                                        }
                                                    }
                                                    else
                                                    {
                                                        UserResponses.StrgMsg = GiftCardResource.InvalidCardDetails;
                                                        UserResponses.Type = (int)GiftCardTransaction.enumDataType.Offer_NoBalanceEvaluate;
                                                        objRes = CreateSuccessResponseGiftCard1(UserResponses);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    return objRes;

                                }
                                catch (System.Exception exGiftCardBalanceEnquiry)
                                {
                                    WriteLog("Error into gift card Offer balance enquiry: " + exGiftCardBalanceEnquiry);
                                    PelbeTo.Utility.ErrorLogging.LogError(exGiftCardBalanceEnquiry);
                                    objRes = ErrorFormatResponse("05", PelbeTo.Utility.GenericHandler.GetResourceValue(GiftCardResource.ErrorResponseMsg));
                                    return objRes;
                                }
                            }

                        // The offer redeem case applies an offer to PurchaseAmount and records the
                        // redemption. It reports outcomes, including a used or unknown card,
                        // through CreateSuccessResponseGiftCard1 with a type code. Only exceptions
                        // lead to the "05" error from its own catch.
                        case (int)ActionType.IssueanceOfferRedeemgiftcard:
                            {
                                GiftCardTransaction.Entities.TransactionRequest objTransactionRequest = (GiftCardTransaction.Entities.TransactionRequest)FillData1(Requestdata, functioncode);
                                Model.SuccessResponseClass UserResponses = new Model.SuccessResponseClass();
                                WriteLog(GiftCardResource.PassedToOfferRedeemGiftcardMethod);
                                try
                                {
                                    if (objTransactionRequest != null)
                                    {
                                        if (!string.IsNullOrEmpty(objTransactionRequest.GiftCardNumber))
                                        {
                                            if (objTransactionRequest.PurchaseAmount > 0)
                                            {
                                                using (var context = new GiftCardTransaction.Entities.GiftCardDataContextEntities())
                                                {
                                                    double amountAfterDiscount = 0; double totalDiscounts = 0;
                                                    double maxDiscounts = 0;
                                                    var cardData = context.GiftCard.Where(x => x.GiftCardNumber == objTransactionRequest.GiftCardNumber).FirstOrDefault();
                                                    if (cardData != null)
                                                    {
                                                        if (!string.IsNullOrEmpty(cardData.GiftCardNumber))
                                                        {
                                                            objTransactionRequest.GiftCardNumber = cardData.GiftCardNumber;
                                                            objTransactionRequest.OfferId = Convert.ToInt32(cardData.OfferId);
                                                            objTransactionRequest.IsUsedCard = cardData.IsUsedCard;
                                                            var offerData = context.GiftCardOfferAd.Where(x => x.ID == objTransactionRequest.OfferId).FirstOrDefault();
                                                            objTransactionRequest.AssignedAmount = Convert.ToDouble(offerData.AssignedAmount);
                                                            objTransactionRequest.OrderAmount = Convert.ToDouble(offerData.OrderAmount);
                                                            objTransactionRequest.IsPercentage = offerData.IsPercentage;
                                                            objTransactionRequest.MaxDiscount = Convert.ToDouble(offerData.TotalAmountSpent);
                                                            objTransactionRequest.StartDate = Convert.ToDateTime(offerData.StartDate);
                                                            objTransactionRequest.EndDate = Convert.ToDateTime(offerData.EndDate);
                                                            objTransactionRequest.IsRedeemed = offerData.IsRedeemed;
                                                            objTransactionRequest.MerchantID = offerData.MerchantId;
                                                            maxDiscounts = objTransactionRequest.MaxDiscount;
                                                            if (!objTransactionRequest.IsUsedCard)
                                                            {

                                                                // A purchase below OrderAmount returns the NoOffer
                                                                // message with type Offer_NoBalanceEvaluate, and
                                                                // nothing is recorded.
                                                                if (objTransactionRequest.PurchaseAmount >= objTransactionRequest.OrderAmount)
                                                                {
                                                                    // Here only the percentage discount is capped at
                                                                    // MaxDiscount. A fixed offer of 10 on a purchase of
                                                                    // 50 gives a discount of 10 and 40 to pay even if
                                                                    // the cap is 5. A 10% offer on 200 gives 20, which
                                                                    // is capped to 15 when MaxDiscount is 15, leaving
                                                                    // 185.
                                                                    if (!objTransactionRequest.IsPercentage)
                                                                    {

                                                                        amountAfterDiscount = (Convert.ToDouble(objTransactionRequest.PurchaseAmount) - Convert.ToDouble(objTransactionRequest.AssignedAmount));
                                                                        totalDiscounts = Convert.ToDouble(objTransactionRequest.AssignedAmount);
                                                                    }
                                                                    else
                                                                    {

                                                                        totalDiscounts = (Convert.ToDouble(objTransactionRequest.PurchaseAmount) * Convert.ToDouble(objTransactionRequest.AssignedAmount)) / 100;
                                                                        if (totalDiscounts > maxDiscounts)
                                                                        {
                                                                            totalDiscounts = maxDiscounts;
                                                                        }
                                                                        amountAfterDiscount = Convert.ToDouble(objTransactionRequest.PurchaseAmount) - totalDiscounts;
                                                                    }
                                                                    // The redemption is recorded only when
                                                                    // GiftCardBalanceEnquiry2's result converts to an
                                                                    // integer above zero. Otherwise the NoOffer message
                                                                    // is returned. A result that cannot convert throws
                                                                    // into this case's catch.
                                                                    if (Convert.ToInt32(GiftCardBalanceEnquiry2(objTransactionRequest.OrderAmount, objTransactionRequest.PurchaseAmount,
                                                                        objTransactionRequest.IsPercentage, Convert.ToDouble(offerData.AssignedAmount), Convert.ToInt32(objTransactionRequest.OfferId))) > 0)
                                                                    {
                                                                        context.Ups_GiftCardOfferRedeemrequest(objTransactionRequest.OfferId, cardData.GiftCardNumber, objTransactionRequest.MerchantID, totalDiscounts, objTransactionRequest.DeviceType).FirstOrDefault();
                                                                        // The response carries the payable amount, the
                                                                        // discount and the cap converted to decimal without
                                                                        // rounding, unlike the rounded RemainingPaidAmount
                                                                        // in the RedeemGiftCard case.
                                                                        UserResponses.AmountToPaid = Convert.ToDecimal(amountAfterDiscount);
                                                                        UserResponses.DiscountAmount = Convert.ToDecimal(totalDiscounts);
                                                                        UserResponses.MaxDiscount = Convert.ToDecimal(maxDiscounts);

                                                                        UserResponses.Type = (int)GiftCardTransaction.enumDataType.Offer_HasBalance;
                                                                        objRes = CreateSuccessResponseGiftCard1(UserResponses);
                                                                    }
                                                                    else
                                                                    {
                                                                        UserResponses.Type = (int)GiftCardTransaction.enumDataType.Offer_NoBalanceEvaluate;
                                                                        UserResponses.StrgMsg = GiftCardResource.NoOffer;
                                                                        objRes = CreateSuccessResponseGiftCard1(UserResponses);
                                                                    }
                                                                }
                                                                else
                                                                {
                                                                    UserResponses.Type = (int)GiftCardTransaction.enumDataType.Offer_NoBalanceEvaluate;
                                                                    UserResponses.StrgMsg = GiftCardResource.NoOffer;
                                                                    objRes = CreateSuccessResponseGiftCard1(UserResponses);
                                                                }
                                                            }
                                                            else
                                                            {
                                                                UserResponses.StrgMsg = GiftCardResource.IsUsedCard;
                                                                UserResponses.Type = (int)GiftCardTransaction.enumDataType.Offer_NoBalanceEvaluate;
                                                                objRes = CreateSuccessResponseGiftCard1(UserResponses);
                                                            }
                                                        }
                                                    }
                                                    else
                                                    {
                                                        UserResponses.StrgMsg = GiftCardResource.InvalidGiftCard;
                                                        UserResponses.Type = (int)GiftCardTransaction.enumDataType.Offer_NoBalanceEvaluate;
                                                        objRes = CreateSuccessResponseGiftCard1(UserResponses);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    return objRes;
                                }
                                catch (System.Exception exOfferRedeem)
                                {
                                    WriteLog("Error into gift card Offer Redeem enquiry: " + exOfferRedeem);
                                    PelbeTo.Utility.ErrorLogging.LogError(exOfferRedeem);
                                    objRes = ErrorFormatResponse("05", PelbeTo.Utility.GenericHandler.GetResourceValue(GiftCardResource.ErrorResponseMsg));
                                    return objRes;
                                }
                            }
                        // The report case parses into a TransactionDetails object rather than a
                        // TransactionRequest, and opens its data context before parsing. It
                        // follows the same user, PFAC and merchant insert steps, then overwrites
                        // UserId and MID from the model and passes the object to GiftCardReport.
                        case (int)ActionType.GiftcardReport:
                            {
                                using (var Context = new GiftCardTransaction.Entities.GiftCardDataContextEntities())
                                {
                                    GiftCardTransaction.TransactionEntities.Request_Response.TransactionDetails objTransactionRequest = (GiftCardTransaction.TransactionEntities.Request_Response.TransactionDetails)FillData1(Requestdata, functioncode);
                                    WriteLog(GiftCardResource.PassedToGiftcardMethodMsg);
                                    if (objTransactionRequest != null)
                                    {
                                        if (!string.IsNullOrEmpty(Convert.ToString(objTransactionRequest.UserId)))
                                        {
                                            WriteLog(GiftCardResource.EnterGiftcardMethodMsg);
                                            var userRecord = Context.User.Where(x => x.UserId == objTransactionRequest.UserId).FirstOrDefault();
                                            if (!object.Equals(userRecord, null))
                                            {
                                                if (userRecord.IsPFACId)
                                                {
                                                    objTransactionRequest.MID = userRecord.UserMerchantID;
                                                    objTransactionRequest.ISPFAC = true;
                                                }
                                                else
                                                {
                                                    objTransactionRequest.ISPFAC = false;
                                                }
                                            }
                                            Context.usp_AddBelviriaMerchantInsertIntoGiftCardUser(objTransactionRequest.MID, objTransactionRequest.ISPFAC);
                                            GiftCardTransaction.Model.UserDetailsModel objModel = new GiftCardTransaction.Model.UserDetailsModel();
                                            objModel = checkUserExist(objTransactionRequest.IsBanktechMerchant, objTransactionRequest.MID, objTransactionRequest.MerchantType, objTransactionRequest.UserId, objTransactionRequest.ISPFAC);
                                            if (object.Equals(objModel, null))
                                            {
                                                return FormatErrorMessageData("Invalid User");
                                            }
                                            else
                                            {
                                                objTransactionRequest.UserId = objModel.userid;
                                                objTransactionRequest.MID = objModel.MID;
                                                objRes = GiftCardReport(objTransactionRequest);
                                                return objRes;
                                            }
                                        }
                                    }
                                }
                            }
                            // Reached when the parsed object is null or the UserId check fails, so
                            // the method returns null.
                            break;

                        default:
                            // An unknown function code throws here, and the outer catch turns it
                            // into the same "05" response as a nonpositive code.
                            throw new Exception(PelbeTo.Utility.GenericHandler.GetResourceValue(GiftCardResource.InvalidFunctionCode));
                    }
                }
                else
                {
                    throw new Exception(PelbeTo.Utility.GenericHandler.GetResourceValue(GiftCardResource.InvalidFunctionCode));
                }
                // Reached only by cases that break without returning, so objRes is still null
                // here.
                return objRes;
            }
            catch (Exception ex)
            {
                // Exceptions that reach this catch, including those rethrown from card decoding
                // and those thrown for bad function codes, are written to the local log and the
                // shared error logger. The caller then gets an "05" response with the
                // ErrorResponseMsg resource text.
                WriteLog("Error into gift card load balance: " + ex);
                PelbeTo.Utility.ErrorLogging.LogError(ex);
                objRes = ErrorFormatResponse("05", PelbeTo.Utility.GenericHandler.GetResourceValue(GiftCardResource.ErrorResponseMsg));
                return objRes;
            }
        }
    }
}
