/*
 * Takes a raw transaction request string, reads its function code and sends it to one of seven
 * branches: load/refund/promotional credit, balance enquiry, redeem, reset, offer balance enquiry,
 * offer redeem and gift card report. Most branches follow the same path: FillData1 turns the
 * string into a request object, the User row can swap in a PFAC merchant id,
 * usp_AddBelviriaMerchantInsertIntoGiftCardUser and checkUserExist resolve the merchant,
 * GetCardNumber resolves card number, CVV and QR flag, and a handler method builds the response.
 * The two offer branches instead read the GiftCard and GiftCardOfferAd tables directly and return
 * from their own try/catch. Unknown codes and exceptions thrown elsewhere are turned into an
 * ErrorFormatResponse with code "05" instead of being passed to the caller.
 */
using System;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using GiftCardTransaction;
using GiftCardTransaction.Entities;
using System.Security.Cryptography;
using log4net;
using WCFParadigmGateway.Utility;
using System.Dynamic;
using TwilioMessageServices;
using PelbeTo.Utility;
using GiftCardTransaction.Utility;
using GiftCardTransaction.DataAccess;
using System.Security.Cryptography.X509Certificates;
using GiftCardTransaction.Model;
using Newtonsoft.Json;
using System.Data.Entity;
using GiftCardTransaction.TransactionEntities.Request_Response;
using System.Web;
using DigitalGiftCard;
using System.Drawing.Imaging;
using GiftCardTransaction.Services;

namespace GiftCardTransaction.Business
{
    public partial class ParseXmlNAction
    {
		
                        /// <summary>
                        /// Returns the handler's response object, FormatErrorMessageData("Invalid
                        /// User") when checkUserExist finds no merchant, or an error response from
                        /// a catch. It returns null when a branch's guard fails (null request
                        /// object, empty MID, no card or offer row), because strxmlResponse is
                        /// never assigned before the break or return.
                        /// </summary>
                        public object ParseNSendRequest1(string Requestdata)
        {
            // Holds the branch result; credit and redeem also parse its ToString() after the
            // handler returns, to decide on wallet updates and sale-detail saving.
            object strxmlResponse = null;
            // cvv and isQRCode are only outputs of GetCardNumber (passed by ref) and are copied
            // onto the request right after each call. Only one switch case runs per call, so the
            // values never leak from one branch into another.
            int cvv = 0; bool isQRCode = false;
            // Stays empty unless usp_UserLoginByEmailId finds a row; only the CreditBalance and
            // BalanceEnquiry branches look it up and pass it on to their handlers.
            string userlanguage = string.Empty;
            try
            {
                // Only the length is logged, and a null request logs as 0, so the request content
                // does not reach the log here.
                WriteLog("Request Data received, length: " + (Requestdata == null ? 0 : Requestdata.Length));//log written for transcation request data  
                // The function code picks the branch; a value that is not greater than
                // ActionType.ZERO goes to the else at the end and becomes the "05" error response.
                int actionType = GetFunctionCode(Requestdata);
                WriteLog("Request Data : " + actionType);
                if (actionType > (int)ActionType.ZERO)
                {
                	                    // Each case calls FillData1 again with the same string and
                	                    // code, so the object it returns depends on the code:
                	                    // TransactionRequest for six cases, TransactionDetails for
                	                    // GiftcardReport. A direct cast is used, so a mismatched
                	                    // type throws InvalidCastException and ends in the outer
                	                    // catch.
                	                    switch (actionType)
                    {
                        //function code for all CreditBalance Request type 700
                        case (int)ActionType.CreditBalance:
                            // Covers three credit kinds, chosen later by GiftLoadRequestType:
                            // plain load, return/refund, and promotional.
                            TransactionRequest objTransactionRequest = (TransactionRequest)FillData1(Requestdata, actionType);

                            WriteLog("Passed to CreditBalance");
                            // An empty MID skips the whole branch and leaves strxmlResponse null,
                            // which is returned at the end.
                            if (objTransactionRequest != null && !string.IsNullOrEmpty(objTransactionRequest.MID))
                            {
                                WriteLog("Enter to CreditBalance");
                                //Formation of client Request Into back for load balance Action 
                                using (var dc = new GiftCardDataContextEntities())
                                {
                                    // FirstOrDefault gives null when no User row has this UserID;
                                    // the MID and ISPFAC then stay as FillData1 set them.
                                    var UsersDetails = dc.User.Where(x => x.UserId == objTransactionRequest.UserID).FirstOrDefault();
                                    if (!object.Equals(UsersDetails, null))
                                    {
                                        // For a PFAC user the merchant id stored on the User row
                                        // replaces the request's MID, and every later call in this
                                        // branch uses that value.
                                        if (UsersDetails.IsPFACId)
                                        {
                                            objTransactionRequest.MID = UsersDetails.UserMerchantID;
                                            objTransactionRequest.ISPFAC = true;
                                        }
                                        else
                                        {
                                            objTransactionRequest.ISPFAC = false;
                                        }
                                    }
                                    WriteLog("Execute usp_AddBelviriaMerchantInsertIntoGiftCardUser " + objTransactionRequest.MID);
                                    // Runs with the MID and ISPFAC as adjusted above, and before
                                    // checkUserExist, which receives the same two values together
                                    // with the Belviria flag, merchant type and UserID.
                                    dc.usp_AddBelviriaMerchantInsertIntoGiftCardUser(objTransactionRequest.MID, objTransactionRequest.ISPFAC);
                                    WriteLog("Executed usp_AddBelviriaMerchantInsertIntoGiftCardUser ");
                                    UserDetailsModel userDetails = new UserDetailsModel();
                                    // The empty UserDetailsModel created on the line above is
                                    // replaced by this result, so only the null check below
                                    // decides whether the user is valid.
                                    userDetails = checkUserExist(objTransactionRequest.IsBelviriaMerchant, objTransactionRequest.MID, objTransactionRequest.MerchantType, objTransactionRequest.UserID, objTransactionRequest.ISPFAC);
                
                                    // The language lookup needs the User row's EmailId, so it is
                                    // skipped when no User row was found; the stored procedure's
                                    // first row supplies the user id and sub-user flag for
                                    // GetUserLanguage.
                                    var checkUserLanguage = object.Equals(UsersDetails, null) ? null : dc.usp_UserLoginByEmailId(UsersDetails.EmailId).FirstOrDefault();
                                    if (!object.Equals(checkUserLanguage, null))
                                    {
                                        userlanguage = GetUserLanguage(Convert.ToInt32(checkUserLanguage.UserId), Convert.ToBoolean(checkUserLanguage.IsSubUser));
                                    }

                                    WriteLog("User information : " + userDetails);
                                    // The language is fetched before this check, so a failed
                                    // lookup here still ends with the "Invalid User" message and
                                    // no handler is called.
                                    if (object.Equals(userDetails, null))
                                    {
                                        WriteLog("user not here");
                                        return FormatErrorMessageData("Invalid User");
                                    }
                                    WriteLog("Restore balance");
                                    // Both arms differ only in the second argument: the
                                    // EncryptedPIN when one was sent, otherwise string.Empty. Both
                                    // pass userDetails.MID rather than the request MID.
                                    if (objTransactionRequest.EncryptedPIN.Length > 0)
                                    {

                                        objTransactionRequest.CardNumber = GetCardNumber(objTransactionRequest.Track2Data, objTransactionRequest.EncryptedPIN, objTransactionRequest.IsBelviriaMerchant, userDetails.MID, objTransactionRequest.MerchantType, ref cvv, ref isQRCode,objTransactionRequest.ISPFAC);
                                        // The length is checked before trimming, so "1234" becomes
                                        // "", while " 12345 " (7 chars) becomes "12345"; a 5-char
                                        // value such as "  12 " passes the check and trims to
                                        // "12".
                                        objTransactionRequest.CardNumber = objTransactionRequest.CardNumber.Length > 4 ? objTransactionRequest.CardNumber.Trim() : string.Empty;
                                        objTransactionRequest.CardCVV = cvv;
                                        objTransactionRequest.IsQRCode = isQRCode;
                                    }
                                    else
                                    {
                                        objTransactionRequest.CardNumber = GetCardNumber(objTransactionRequest.Track2Data, string.Empty, objTransactionRequest.IsBelviriaMerchant, userDetails.MID, objTransactionRequest.MerchantType, ref cvv, ref isQRCode,objTransactionRequest.ISPFAC);
                                        objTransactionRequest.CardNumber = objTransactionRequest.CardNumber.Length > 4 ? objTransactionRequest.CardNumber.Trim() : string.Empty;
                                        objTransactionRequest.CardCVV = cvv;
                                        objTransactionRequest.IsQRCode = isQRCode;
                                    }
                                    
                                    // The card type is derived from the card number only when the
                                    // request did not send one and a card number was resolved.
                                    if (String.IsNullOrEmpty(objTransactionRequest.GiftLoadRequestType) && !string.IsNullOrEmpty(objTransactionRequest.CardNumber))
                                    {
                                        objTransactionRequest.GiftLoadRequestType = GetGiftCardType(objTransactionRequest.CardNumber);

                                    }
                                    // Convert.ToInt32 turns a null string into 0, so a missing
                                    // type skips the switch; a non-numeric string throws
                                    // FormatException and ends in the outer catch.
                                    if (Convert.ToInt32(objTransactionRequest.GiftLoadRequestType) > 0)
                                    {
                                        // Positive values that match none of the three cases leave
                                        // strxmlResponse null, so the post-processing below is
                                        // skipped and null is returned.
                                        switch (Convert.ToInt32(objTransactionRequest.GiftLoadRequestType))
                                        {
                                            case ((int)GiftCardType.GiftCard):
                                                WriteLog("Enter in  GiftCardLoadBalance: "+userDetails);
                                                // Each of the three handlers gets the same
                                                // arguments: the resolved card data, the request
                                                // amount and TID, the resolved MID and user id, the
                                                // employee id and the language.
                                                strxmlResponse = GiftCardLoadBalance(objTransactionRequest.DeviceType, objTransactionRequest.CardNumber, objTransactionRequest.CardCVV, objTransactionRequest.TransactionAmount, objTransactionRequest.TID, userDetails.MID, objTransactionRequest.MerchantType, objTransactionRequest.IsQRCode, userDetails.userid, objTransactionRequest.EmployeeId, userlanguage);
                                                break;

                                            case ((int)GiftCardType.ReturnGift):
                                                strxmlResponse = GiftCardRefundBalance(objTransactionRequest.DeviceType, objTransactionRequest.CardNumber, objTransactionRequest.CardCVV, objTransactionRequest.TransactionAmount, objTransactionRequest.TID, userDetails.MID, objTransactionRequest.MerchantType, objTransactionRequest.IsQRCode, userDetails.userid, objTransactionRequest.EmployeeId, userlanguage);
                                                break;

                                            case ((int)GiftCardType.PromotionalGift):
                                                strxmlResponse = GiftCardPromotionalBalance(objTransactionRequest.DeviceType, objTransactionRequest.CardNumber, objTransactionRequest.CardCVV, objTransactionRequest.TransactionAmount, objTransactionRequest.TID, userDetails.MID, objTransactionRequest.MerchantType, objTransactionRequest.IsQRCode, userDetails.userid, objTransactionRequest.EmployeeId, userlanguage);
                                                break;
                                        }
                                    }
                                    // The response text is read as '&'-separated "key=value"
                                    // fields. Example: "a=00&b=x&c=y&d=z&e=42" gives a first field
                                    // "a=00", whose value "00" is checked below, and a fifth field
                                    // "e=42", from which 42 is taken as the transaction id.
                                    if (strxmlResponse != null)
                                    {
                                        string strArray = strxmlResponse.ToString();
                                        if (!string.IsNullOrEmpty(strArray))
                                        {
                                            string[] GetArrayResponseCode = strArray.Split('&');
                                            string[] getApproveCode = GetArrayResponseCode[0].Split('=');
                                            int mobiledigitalGiftCardtransactionId = 0;
                                            if (GetArrayResponseCode != null && GetArrayResponseCode.Length > 0)
                                            {                                                
                                                // Wallet updates and sale-detail saving happen only
                                                // when the value of the first field is exactly "00";
                                                // any other value returns the response unchanged.
                                                if (getApproveCode != null && getApproveCode.Length > 0 && getApproveCode[1].Equals("00"))
                                                {                                                    
                                                    // Track2Data is Base64-decoded as UTF-8 text. For a
                                                    // QR-code request that text is the QR code itself;
                                                    // otherwise it is treated as a gift card number and
                                                    // the QRCode column of the matching
                                                    // MobileDigitalGiftCardDetails row is used.
                                                    if (!string.IsNullOrEmpty(objTransactionRequest.Track2Data)) {
                                                        var giftCardQRCode = Convert.FromBase64String(objTransactionRequest.Track2Data);
                                                        var decodedGiftCardNumber = System.Text.Encoding.UTF8.GetString(giftCardQRCode);
                                                        if (!objTransactionRequest.IsQRCode){
                                                            decodedGiftCardNumber = dc.MobileDigitalGiftCardDetails.Where(x => x.GiftCardNumber == decodedGiftCardNumber).Select(x => x.QRCode).FirstOrDefault();                                                            
                                                        }
                                                        // No matching row, or an empty QR code, skips both
                                                        // wallet calls; the approved response is still
                                                        // returned.
                                                        if(!string.IsNullOrEmpty(decodedGiftCardNumber)){
                                                            GiftCardHandler giftCardHandlerObj = new GiftCardHandler();
                                                            // Both calls receive the QR code, not the card
                                                            // number; the balance update is made before the
                                                            // device notification.
                                                            giftCardHandlerObj.UpdateGiftCardBalanceOnGPay(decodedGiftCardNumber);
                                                            giftCardHandlerObj.NotifyAppleDevices(decodedGiftCardNumber);
                                                        }
                                                    }
                                                    
                                                    // The transaction id is read only for requests that
                                                    // carry an OrderId; int.TryParse leaves 0 on text it
                                                    // cannot parse, and 0 skips the save.
                                                    if (!string.IsNullOrEmpty(objTransactionRequest.OrderId))
                                                    {
                                                        string[] gettransactionId = GetArrayResponseCode[4].Split('=');
                                                        if (gettransactionId != null && gettransactionId.Length > 0)
                                                        {
                                                            int.TryParse(gettransactionId[1], out mobiledigitalGiftCardtransactionId);
                                                        }
                                                        if (mobiledigitalGiftCardtransactionId != 0)
                                                        {
                                                            // Links the parsed transaction id to the request's
                                                            // OrderId through
                                                            // dLTransaction.SaveGiftCardSaleDetails.
                                                            dLTransaction.SaveGiftCardSaleDetails(mobiledigitalGiftCardtransactionId, objTransactionRequest.OrderId);
                                                        }
                                                    }           
                                                }
                                            }
                                        }
                                    }

                                }
                            }
                            break;
                        // Same merchant and card resolution as CreditBalance, without the progress
                        // log lines and without any post-processing of the response.
                        case (int)ActionType.BalanceEnquiry:
                            TransactionRequest objTransactionRequest1 = (TransactionRequest)FillData1(Requestdata, actionType);

                            if (objTransactionRequest1 != null && !string.IsNullOrEmpty(objTransactionRequest1.MID))
                            {
                                using (var dc = new GiftCardDataContextEntities())
                                {
                                    // As in CreditBalance, a PFAC user's UserMerchantID replaces
                                    // the MID before the stored procedure and checkUserExist see
                                    // it.
                                    var UsersDetails1 = dc.User.Where(x => x.UserId == objTransactionRequest1.UserID).FirstOrDefault();
                                    if (!object.Equals(UsersDetails1, null))
                                    {
                                        if (UsersDetails1.IsPFACId)
                                        {
                                            objTransactionRequest1.MID = UsersDetails1.UserMerchantID;
                                            objTransactionRequest1.ISPFAC = true;
                                        }
                                        else
                                        {
                                            objTransactionRequest1.ISPFAC = false;
                                        }
                                    }
                                    dc.usp_AddBelviriaMerchantInsertIntoGiftCardUser(objTransactionRequest1.MID, objTransactionRequest1.ISPFAC);
                                    
                                    UserDetailsModel userDetails = new UserDetailsModel();
                                    userDetails = checkUserExist(objTransactionRequest1.IsBelviriaMerchant, objTransactionRequest1.MID, objTransactionRequest1.MerchantType, objTransactionRequest1.UserID, objTransactionRequest1.ISPFAC);
                                    // The language is resolved before the null check of
                                    // userDetails, so it is looked up even when the request then
                                    // ends as "Invalid User".
                                    var checkUserLanguage = object.Equals(UsersDetails1, null) ? null : dc.usp_UserLoginByEmailId(UsersDetails1.EmailId).FirstOrDefault();
                                    if (!object.Equals(checkUserLanguage, null))
                                    {
                                        userlanguage = GetUserLanguage(Convert.ToInt32(checkUserLanguage.UserId), Convert.ToBoolean(checkUserLanguage.IsSubUser));
                                    }
                                    if (object.Equals(userDetails, null))
                                    {
                                        return FormatErrorMessageData("Invalid User");
                                    }


                                    // The card number is resolved with the same PIN/no-PIN split
                                    // and the same rule that 4 characters or fewer become empty.
                                    if (objTransactionRequest1.EncryptedPIN.Length > 0)
                                    {

                                        objTransactionRequest1.CardNumber = GetCardNumber(objTransactionRequest1.Track2Data, objTransactionRequest1.EncryptedPIN, objTransactionRequest1.IsBelviriaMerchant, userDetails.MID, objTransactionRequest1.MerchantType, ref cvv, ref isQRCode,objTransactionRequest1.ISPFAC);
                                        objTransactionRequest1.CardNumber = objTransactionRequest1.CardNumber.Length > 4 ? objTransactionRequest1.CardNumber.Trim() : string.Empty;
                                        objTransactionRequest1.CardCVV = cvv;
                                        objTransactionRequest1.IsQRCode = isQRCode;
                                    }
                                    else
                                    {
                                        objTransactionRequest1.CardNumber = GetCardNumber(objTransactionRequest1.Track2Data, string.Empty, objTransactionRequest1.IsBelviriaMerchant, userDetails.MID, objTransactionRequest1.MerchantType, ref cvv, ref isQRCode,objTransactionRequest1.ISPFAC);
                                        objTransactionRequest1.CardNumber = objTransactionRequest1.CardNumber.Length > 4 ? objTransactionRequest1.CardNumber.Trim() : string.Empty;
                                        objTransactionRequest1.CardCVV = cvv;
                                        objTransactionRequest1.IsQRCode = isQRCode;
                                    }
                                    // The enquiry gets only the card number, the resolved MID, the
                                    // merchant type and the language; CVV and QR flag are set on
                                    // the request but not passed.
                                    strxmlResponse = GiftCardBalanceEnquiry(objTransactionRequest1.CardNumber, userDetails.MID, objTransactionRequest1.MerchantType, userlanguage);
                                }
                            }
                            break;
                        // Works out the taxes and totals, resolves the card, then calls the split
                        // or full redeem handler, and finally runs the same approval
                        // post-processing as CreditBalance.
                        case (int)ActionType.RedeemGiftCard:
                            TransactionRequest objTransactionRequest2 = (TransactionRequest)FillData1(Requestdata, actionType);
                            // Unlike the other branches, the MID check sits inside, so a request
                            // with an empty MID reaches the break below and returns null.
                            if (objTransactionRequest2 != null )
                            {
                                // These locals start at zero and are copied onto the request only
                                // for non-VeriFone, non-split requests. With no Belviria and no
                                // auto-tax path, an amount of 10.00 keeps zero taxes and gives
                                // TotalAmount 10.00.
                                decimal taxAmount = 0.00M;
                                decimal municipalTax = 0.00M;
                                decimal serviceTaxAmount = 0.00M;
                                decimal stateTaxPercent = 0.000M;
                                decimal serviceTaxPercent = 0.000M;
                                decimal municipalTaxPercent = 0.000M;
                                decimal updateTransAmount = 0.00M;
                                decimal reducedTax = 0.00M;

                                if (String.IsNullOrEmpty(objTransactionRequest2.MID))
                                {
                                    break;
                                }
                                else
                                {

                                    using (var dc = new GiftCardDataContextEntities())
                                    {
                                        // Same PFAC lookup as the other branches; the MID set here
                                        // is later overwritten with userDetails.MID before the
                                        // card is resolved.
                                        var UsersDetails = dc.User.Where(x => x.UserId == objTransactionRequest2.UserID).FirstOrDefault();
                                        if (!object.Equals(UsersDetails, null))
                                        {
                                            if (UsersDetails.IsPFACId)
                                            {
                                                objTransactionRequest2.MID = UsersDetails.UserMerchantID;
                                                objTransactionRequest2.ISPFAC = true;
                                            }
                                            else
                                            {
                                                objTransactionRequest2.ISPFAC = false;
                                            }
                                        }
                                        dc.usp_AddBelviriaMerchantInsertIntoGiftCardUser(objTransactionRequest2.MID, objTransactionRequest2.ISPFAC);
                                        UserDetailsModel userDetails = new UserDetailsModel();
                                        userDetails = checkUserExist(objTransactionRequest2.IsBelviriaMerchant, objTransactionRequest2.MID, objTransactionRequest2.MerchantType, objTransactionRequest2.UserID, objTransactionRequest2.ISPFAC);

                                        if (object.Equals(userDetails, null))
                                        {
                                            return FormatErrorMessageData("Invalid User");
                                        }

                                        // For a VeriFone request that is not split, the tax
                                        // amounts sent by the device are used as they are.
                                        // Example: 10.00 + state 0.70 + municipal 0.10 + service 0
                                        // + reduced 0 gives 10.80, rounded to two places away from
                                        // zero, and a tip of 2.00 makes it 12.80.
                                        if (objTransactionRequest2.IsVeriFoneRequest && !objTransactionRequest2.IsSplitGiftCard)
                                        {
                                            objTransactionRequest2.CalculatedServiceTax = objTransactionRequest2.ServiceTax;
                                            objTransactionRequest2.CalculatedSaleTax = objTransactionRequest2.StateTax;
                                            objTransactionRequest2.CalculatedMunicipalTax = Convert.ToDecimal(objTransactionRequest2.MunicipalTax);
                                            objTransactionRequest2.TotalAmount = Math.Round(Convert.ToDecimal(objTransactionRequest2.TransactionAmount) + objTransactionRequest2.StateTax + Convert.ToDecimal(objTransactionRequest2.MunicipalTax) + objTransactionRequest2.ServiceTax  + objTransactionRequest2.ReducedStateTax, 2, MidpointRounding.AwayFromZero);
                                            if (objTransactionRequest2.IsTip)
                                            {
                                                objTransactionRequest2.TotalAmount = objTransactionRequest2.TotalAmount + objTransactionRequest2.TipAmount;
                                            }
                                        }
                                        else
                                        {
                                            // Split requests skip all tax work; their tax fields
                                            // are passed to RedeemGiftCardBalancePartially as
                                            // FillData1 set them.
                                            if (!objTransactionRequest2.IsSplitGiftCard)
                                            {
                                                // Starts as the gross amount; it stays that way
                                                // unless the auto-tax block below takes the taxes
                                                // out of it.
                                                updateTransAmount = Convert.ToDecimal(objTransactionRequest2.TransactionAmount);
                                                if (objTransactionRequest2.IsBelviriaMerchant)
                                                {
                                                    // The request's IsTaxesEnabled flag gates the state,
                                                    // municipal, reduced and lotto steps; the service
                                                    // tax step below depends only on AllowServiceTax.
                                                    if (objTransactionRequest2.IsTaxesEnabled)
                                                    {
                                                        /* Sales Tax calculation start*/

                                                        WCFParadigmGateway.Utility.StateTaxModel getSaleTaxDetails = WCFParadigmGateway.Utility.ReturnTax.GetStateTax(objTransactionRequest2,userDetails, objTransactionRequest2.TransactionAmount);
                                                        // GetStateTax receives the request, the resolved
                                                        // user and the amount, and returns both the tax
                                                        // amount and the percent used.
                                                        taxAmount = Convert.ToDecimal(getSaleTaxDetails.salesTaxAmount);
                                                        stateTaxPercent = getSaleTaxDetails.stateTaxPercent;

                                                        // A municipal value sent in the request wins over
                                                        // the user's setting. With ManualTaxType "A" it is
                                                        // taken as an amount; otherwise it is treated as a
                                                        // percent of the transaction amount and also kept as
                                                        // municipalTaxPercent.
                                                        if (objTransactionRequest2.MunicipalTax > 0.00M)
                                                        {
                                                            if (objTransactionRequest2.ManualTaxType.Equals("A"))
                                                            {
                                                                municipalTax = objTransactionRequest2.MunicipalTax;
                                                            }
                                                            else
                                                            {
                                                                municipalTax = CalculateTaxes(Convert.ToDecimal(objTransactionRequest2.TransactionAmount), objTransactionRequest2.MunicipalTax);
                                                                municipalTaxPercent = Convert.ToDecimal(objTransactionRequest2.MunicipalTax);
                                                            }

                                                        }
                                                        else
                                                        {
                                                            // With no municipal value in the request, the user's
                                                            // MunicipalTaxs is applied as a percent, and
                                                            // ManualTaxType is set to "P" so later readers of
                                                            // the request see which mode was used.
                                                            if (userDetails.IsTaxesEnables)
                                                            {
                                                                objTransactionRequest2.ManualTaxType = "P";
                                                                municipalTax = CalculateTaxes(Convert.ToDecimal(objTransactionRequest2.TransactionAmount), Convert.ToDecimal(userDetails.MunicipalTaxs));
                                                                municipalTaxPercent = Convert.ToDecimal(userDetails.MunicipalTaxs);

                                                            }
                                                        }


                                                        /* Sales Tax calculation end*/

                                                        /* Reduce Tax calculation start*/

                                                        WCFParadigmGateway.Utility.ReduceTaxModel getReduceTaxDetails = WCFParadigmGateway.Utility.ReturnTax.GetReduceTax(objTransactionRequest2, userDetails);
                                                        // Rounded to two places away from zero and written
                                                        // to both the local and the request, so that
                                                        // UpdateTransactionNAssignLotto sees it; 0.125
                                                        // becomes 0.13.
                                                        reducedTax = objTransactionRequest2.ReducedStateTax= Math.Round(Convert.ToDecimal(getReduceTaxDetails.reducedTaxAmount), 2, MidpointRounding.AwayFromZero);

                                                        objTransactionRequest2.AllowLotoGeneration = true;
                                                        if (!object.Equals(objTransactionRequest2.AllowLotoGeneration, null) && !objTransactionRequest2.AllowLotoGeneration)
                                                        {
                                                            objTransactionRequest2.AllowLotoGeneration = false;
                                                        }
                                                        GenerateLotoUpdateTransaction generateLoto = new GenerateLotoUpdateTransaction();
                                                        // The returned request replaces
                                                        // objTransactionRequest2, so every later step reads
                                                        // the fields as UpdateTransactionNAssignLotto left
                                                        // them.
                                                        objTransactionRequest2 = generateLoto.UpdateTransactionNAssignLotto(objTransactionRequest2);

                                                    }
                                                    // A service tax percent in the request wins;
                                                    // otherwise the user's ServiceTax is used, and only
                                                    // when the user has IsServiceTax set.
                                                    if (objTransactionRequest2.AllowServiceTax)
                                                    {
                                                        if (objTransactionRequest2.ServiceTax > 0.00M)
                                                        {
                                                            serviceTaxAmount = CalculateTaxes(Convert.ToDecimal(objTransactionRequest2.TransactionAmount), objTransactionRequest2.ServiceTax);
                                                            serviceTaxPercent = Convert.ToDecimal(objTransactionRequest2.ServiceTax);
                                                        }
                                                        else
                                                        {
                                                            if (userDetails.IsServiceTax)
                                                            {
                                                                serviceTaxAmount = CalculateTaxes(Convert.ToDecimal(objTransactionRequest2.TransactionAmount), Convert.ToDecimal(userDetails.ServiceTax));
                                                                serviceTaxPercent = Convert.ToDecimal(userDetails.ServiceTax);
                                                            }
                                                        }
                                                    }

                                                }
                                                // A null IsTaxAutoCalculate counts as false. When
                                                // this block runs it applies to any non-VeriFone,
                                                // non-split request, Belviria or not, and its
                                                // results replace any tax amounts worked out above.
                                                if (Convert.ToBoolean(userDetails.IsTaxAutoCalculate.HasValue ? userDetails.IsTaxAutoCalculate : false) && (objTransactionRequest2.IsTaxesEnabled))
                                                {
                                                    // In this mode the sent amount is treated as
                                                    // tax-inclusive, so it becomes the total and the
                                                    // taxes are taken back out of it.
                                                    objTransactionRequest2.TotalAmount = Convert.ToDecimal((objTransactionRequest2.TransactionAmount)); ;
                                                    // Only the first four slots are read below: sales
                                                    // tax, municipal tax, service tax and reduced tax,
                                                    // in that order.
                                                    double[] taxAmountArray = new double[6];
                                                        // When the user has service tax off, 0.00 is passed
                                                        // as the service rate. The function is chosen by the
                                                        // food share: no food amount, all food, or a mix of
                                                        // both.
                                                        if (!userDetails.IsServiceTax)
                                                        {
                                                            if (objTransactionRequest2.FoodTransactionAmount == 0)
                                                            {
                                                                // No food amount: only the user's SaleTax rate
                                                                // applies, to the full amount.
                                                                taxAmountArray = WCFParadigmGateway.Utility.CalculateTaxes.calculateTaxServiceTaxDisabledForNonFoodAmount(0.00, Convert.ToDouble(userDetails.MunicipalTaxs), Convert.ToDouble(userDetails.SaleTax), objTransactionRequest2.TransactionAmount);
                                                            }
                                                            else if ((objTransactionRequest2.TransactionAmount - Convert.ToDouble(objTransactionRequest2.FoodTransactionAmount) == 0))
                                                            {
                                                                // The whole amount is food: ReducedStateTax takes
                                                                // the place of SaleTax. The exact double comparison
                                                                // picks this case only when the two amounts are
                                                                // equal.
                                                                taxAmountArray = WCFParadigmGateway.Utility.CalculateTaxes.calculateTaxIsServiceTaxDisabledForFoodAmount(0.00, Convert.ToDouble(userDetails.MunicipalTaxs), Convert.ToDouble(userDetails.ReducedStateTax), Convert.ToDouble(objTransactionRequest2.FoodTransactionAmount));
                                                            }
                                                            else
                                                            {
                                                                // Mixed amounts: both rates and both amounts are
                                                                // passed, so the sale and reduced taxes are worked
                                                                // out separately.
                                                                taxAmountArray = WCFParadigmGateway.Utility.CalculateTaxes.calculateTaxIsServiceTaxDisabledForNonFoodAndFoodAmountI(0.00, Convert.ToDouble(userDetails.MunicipalTaxs), Convert.ToDouble(userDetails.SaleTax), objTransactionRequest2.TransactionAmount, Convert.ToDouble(userDetails.ReducedStateTax), Convert.ToDouble(objTransactionRequest2.FoodTransactionAmount));
                                                            }
                                                        }
                                                        else
                                                        {
                                                            if (objTransactionRequest2.FoodTransactionAmount == 0)
                                                            {
                                                                taxAmountArray = WCFParadigmGateway.Utility.CalculateTaxes.calculateTaxForNonFoodAmount(Convert.ToDouble(userDetails.ServiceTax), Convert.ToDouble(userDetails.MunicipalTaxs), Convert.ToDouble(userDetails.SaleTax), objTransactionRequest2.TransactionAmount);
                                                            }
                                                            else if ((objTransactionRequest2.TransactionAmount - Convert.ToDouble(objTransactionRequest2.FoodTransactionAmount) == 0))
                                                            {
                                                                taxAmountArray = WCFParadigmGateway.Utility.CalculateTaxes.calculateTaxForFoodAmount(Convert.ToDouble(userDetails.ServiceTax), Convert.ToDouble(userDetails.MunicipalTaxs), Convert.ToDouble(userDetails.ReducedStateTax), Convert.ToDouble(objTransactionRequest2.FoodTransactionAmount));
                                                            }
                                                            else
                                                            {
                                                                taxAmountArray = WCFParadigmGateway.Utility.CalculateTaxes.calculateTaxForNonFoodAndFoodAmount(Convert.ToDouble(userDetails.ServiceTax), Convert.ToDouble(userDetails.MunicipalTaxs), Convert.ToDouble(userDetails.SaleTax), objTransactionRequest2.TransactionAmount, Convert.ToDouble(userDetails.ReducedStateTax), Convert.ToDouble(objTransactionRequest2.FoodTransactionAmount));
                                                            }
                                                        }
                                                        taxAmount = Convert.ToDecimal(taxAmountArray[0]);
                                                        municipalTax = Convert.ToDecimal(taxAmountArray[1]);
                                                        serviceTaxAmount = Convert.ToDecimal(taxAmountArray[2]);
                                                        // A reduced tax of exactly 0 becomes 0.00M; any
                                                        // other value is converted as it is.
                                                        reducedTax = ((taxAmountArray[3] == 0) ? 0.00M: Convert.ToDecimal(taxAmountArray[3]));
                                                        // Net amount = total minus all four taxes, rounded
                                                        // to two places. Example: total 10.80 with sales
                                                        // 0.70, municipal 0.10, service 0 and reduced 0
                                                        // gives 10.00.
                                                        updateTransAmount = Math.Round(objTransactionRequest2.TotalAmount - (taxAmount + municipalTax + serviceTaxAmount + reducedTax), 2, MidpointRounding.AwayFromZero);

                                                }
                                            }
                                        }
                                        // Without the tip flag any tip amount and server id sent
                                        // in the request are cleared, so none of them reach the
                                        // handler.
                                        if (!objTransactionRequest2.IsTip)
                                        {
                                            objTransactionRequest2.TipAmount = 0.00M;
                                            objTransactionRequest2.ServerId = 0;

                                        }
                                        // For non-VeriFone, non-split requests the locals become
                                        // the request's tax fields, and TransactionAmount becomes
                                        // the net amount. Example: gross 10.00 with a sales tax of
                                        // 0.70 gives TotalAmount 10.70, and a 1.50 tip makes it
                                        // 12.20.
                                        if ((!objTransactionRequest2.IsVeriFoneRequest) && !objTransactionRequest2.IsSplitGiftCard)
                                        {
                                            objTransactionRequest2.CalculatedServiceTax = serviceTaxAmount;
                                            objTransactionRequest2.CalculatedSaleTax = taxAmount;
                                            objTransactionRequest2.CalculatedMunicipalTax = municipalTax;
                                            objTransactionRequest2.ReducedStateTax = reducedTax;
                                            objTransactionRequest2.ServiceTaxPercent = serviceTaxPercent;
                                            objTransactionRequest2.StateTaxPercent = stateTaxPercent;
                                            objTransactionRequest2.MunicipalTaxPercent = municipalTaxPercent;
                                            // TransactionAmount is a double on the request, so the
                                            // decimal net amount is converted back.
                                            objTransactionRequest2.TransactionAmount = Convert.ToDouble(updateTransAmount);
                                            objTransactionRequest2.TotalAmount = Math.Round(Convert.ToDecimal(updateTransAmount) + taxAmount + municipalTax + serviceTaxAmount + reducedTax, 2, MidpointRounding.AwayFromZero);
                                            if (objTransactionRequest2.IsTip)
                                            {
                                                objTransactionRequest2.TotalAmount = objTransactionRequest2.TotalAmount + objTransactionRequest2.TipAmount;
                                            }
                                        }
                                        // The resolved MID is written onto the request, because
                                        // RedeemGiftCardBalance gets only the request object.
                                        objTransactionRequest2.MID = userDetails.MID;
                                        // In this branch the card is resolved after the tax work,
                                        // using the same PIN/no-PIN split and the same 4-character
                                        // rule as the other branches.
                                        if (objTransactionRequest2.EncryptedPIN.Length > 0)
                                        {
                                            objTransactionRequest2.CardNumber = GetCardNumber(objTransactionRequest2.Track2Data, objTransactionRequest2.EncryptedPIN, objTransactionRequest2.IsBelviriaMerchant, userDetails.MID, objTransactionRequest2.MerchantType, ref cvv, ref isQRCode,objTransactionRequest2.ISPFAC);
                                            objTransactionRequest2.CardNumber = objTransactionRequest2.CardNumber.Length > 4 ? objTransactionRequest2.CardNumber.Trim() : string.Empty;
                                            objTransactionRequest2.CardCVV = cvv;
                                            objTransactionRequest2.IsQRCode = isQRCode;
                                        }
                                        else
                                        {
                                            objTransactionRequest2.CardNumber = GetCardNumber(objTransactionRequest2.Track2Data, string.Empty, objTransactionRequest2.IsBelviriaMerchant, userDetails.MID, objTransactionRequest2.MerchantType, ref cvv, ref isQRCode,objTransactionRequest2.ISPFAC);
                                            objTransactionRequest2.CardNumber = objTransactionRequest2.CardNumber.Length > 4 ? objTransactionRequest2.CardNumber.Trim() : string.Empty;
                                            objTransactionRequest2.CardCVV = cvv;
                                            objTransactionRequest2.IsQRCode = isQRCode;
                                        }
                                        // A request sent without a UserID (0) takes the resolved
                                        // user's id; a non-zero UserID is kept.
                                        if (objTransactionRequest2.UserID == 0) { objTransactionRequest2.UserID = userDetails.userid; }
                                        // Split redemptions also get userDetails; full redemptions
                                        // get only the prepared request.
                                        if (objTransactionRequest2.IsSplitGiftCard)
                                        {
                                            strxmlResponse = RedeemGiftCardBalancePartially(objTransactionRequest2, userDetails);
                                        }
                                        else
                                        {
                                            strxmlResponse = RedeemGiftCardBalance(objTransactionRequest2);
                                        }

                                        // The same approval handling as CreditBalance: a
                                        // first-field value of "00" triggers the wallet updates
                                        // through the QR code, and an OrderId triggers saving the
                                        // fifth field's transaction id.
                                        if (strxmlResponse != null)
                                        {
                                            string strArray = strxmlResponse.ToString();
                                            if (!string.IsNullOrEmpty(strArray))
                                            {
                                                string[] GetArrayResponseCode = strArray.Split('&');
                                                string[] getApproveCode = GetArrayResponseCode[0].Split('=');
                                                int mobiledigitalGiftCardtransactionId = 0;
                                                if (GetArrayResponseCode != null && GetArrayResponseCode.Length > 0)
                                                {                                                    
                                                    if (getApproveCode != null && getApproveCode.Length > 0 && getApproveCode[1].Equals("00"))
                                                    {
                                                        if (!string.IsNullOrEmpty(objTransactionRequest2.Track2Data))
                                                        {
                                                            // A non-QR request's decoded text is looked up as a
                                                            // gift card number to find its QR code; a QR request
                                                            // uses the decoded text directly.
                                                            var giftCardQRCode = Convert.FromBase64String(objTransactionRequest2.Track2Data);
                                                            var decodedGiftCardNumber = System.Text.Encoding.UTF8.GetString(giftCardQRCode);
                                                            if (!objTransactionRequest2.IsQRCode)
                                                            {
                                                                decodedGiftCardNumber = dc.MobileDigitalGiftCardDetails.Where(x => x.GiftCardNumber == decodedGiftCardNumber).Select(x => x.QRCode).FirstOrDefault();
                                                            }
                                                            if (!string.IsNullOrEmpty(decodedGiftCardNumber))
                                                            {
                                                                GiftCardHandler giftCardHandlerObj = new GiftCardHandler();
                                                                giftCardHandlerObj.UpdateGiftCardBalanceOnGPay(decodedGiftCardNumber);
                                                                giftCardHandlerObj.NotifyAppleDevices(decodedGiftCardNumber);
                                                            }
                                                        }
                                                        
                                                        if (!string.IsNullOrEmpty(objTransactionRequest2.OrderId))
                                                        {
                                                            // The fifth field's value is parsed as the
                                                            // transaction id; 0 after TryParse means nothing is
                                                            // saved.
                                                            string[] gettransactionId = GetArrayResponseCode[4].Split('=');
                                                            if (gettransactionId != null && gettransactionId.Length > 0)
                                                            {
                                                                int.TryParse(gettransactionId[1], out mobiledigitalGiftCardtransactionId);
                                                            }
                                                            if (mobiledigitalGiftCardtransactionId != 0)
                                                            {
                                                                dLTransaction.SaveGiftCardSaleDetails(mobiledigitalGiftCardtransactionId, objTransactionRequest2.OrderId);
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            break;
                        // Unlike the enquiry branches, the resolved user id and MID are written
                        // onto the request here, because ResetGiftCard gets only the request
                        // object.
                        case (int)ActionType.ResetGiftCard://Request Function code=704
                            TransactionRequest objTransactionRequest3 = (TransactionRequest)FillData1(Requestdata, actionType);
                            if (objTransactionRequest3 != null && !string.IsNullOrEmpty(objTransactionRequest3.MID))
                            {
                                using (var dc = new GiftCardDataContextEntities())
                                {
                                    var UsersDetails3 = dc.User.Where(x => x.UserId == objTransactionRequest3.UserID).FirstOrDefault();
                                    if (!object.Equals(UsersDetails3, null))
                                    {
                                        if (UsersDetails3.IsPFACId)
                                        {
                                            objTransactionRequest3.MID = UsersDetails3.UserMerchantID;
                                            objTransactionRequest3.ISPFAC = true;
                                        }
                                        else
                                        {
                                            objTransactionRequest3.ISPFAC = false;
                                        }
                                    }
                                    // Called with the MID and ISPFAC after the PFAC swap, in the
                                    // same order as the other branches.
                                    dc.usp_AddBelviriaMerchantInsertIntoGiftCardUser(objTransactionRequest3.MID, objTransactionRequest3.ISPFAC);
                                    UserDetailsModel userDetails = new UserDetailsModel();
                                    userDetails = checkUserExist(objTransactionRequest3.IsBelviriaMerchant, objTransactionRequest3.MID, objTransactionRequest3.MerchantType, objTransactionRequest3.UserID, objTransactionRequest3.ISPFAC);
                                    if (object.Equals(userDetails, null))
                                    {
                                        return FormatErrorMessageData("Invalid User");
                                    }
                                    objTransactionRequest3.UserID = userDetails.userid;
                                    objTransactionRequest3.MID = userDetails.MID;
                                    // Card resolution follows the same PIN/no-PIN split; the CVV
                                    // and QR flag land on the request that ResetGiftCard reads.
                                    if (objTransactionRequest3.EncryptedPIN.Length > 0)
                                    {

                                        objTransactionRequest3.CardNumber = GetCardNumber(objTransactionRequest3.Track2Data, objTransactionRequest3.EncryptedPIN, objTransactionRequest3.IsBelviriaMerchant, userDetails.MID, objTransactionRequest3.MerchantType, ref cvv, ref isQRCode,objTransactionRequest3.ISPFAC);
                                        objTransactionRequest3.CardNumber = objTransactionRequest3.CardNumber.Length > 4 ? objTransactionRequest3.CardNumber.Trim() : string.Empty;
                                        objTransactionRequest3.CardCVV = cvv;
                                        objTransactionRequest3.IsQRCode = isQRCode;
                                    }
                                    else
                                    {
                                        objTransactionRequest3.CardNumber = GetCardNumber(objTransactionRequest3.Track2Data, string.Empty, objTransactionRequest3.IsBelviriaMerchant, userDetails.MID, objTransactionRequest3.MerchantType, ref cvv, ref isQRCode,objTransactionRequest3.ISPFAC);
                                        objTransactionRequest3.CardNumber = objTransactionRequest3.CardNumber.Length > 4 ? objTransactionRequest3.CardNumber.Trim() : string.Empty;
                                        objTransactionRequest3.CardCVV = cvv;
                                        objTransactionRequest3.IsQRCode = isQRCode;
                                    }
                                    strxmlResponse = ResetGiftCard(objTransactionRequest3);
                                }
                            }
                            break;

                        // Needs no merchant resolution: the card is found by GiftCardNumber, its
                        // OfferId leads to a GiftCardOfferAd row, and the offer terms are copied
                        // onto the request.
                        case (int)ActionType.IssuanceOfferBalanceEnquiry:
                            //Function Code=705 For offer Balance Enquiry

                            WriteLog(GiftCardResource.PassedToOfferBalanceEnquiryMethod);
                            TransactionRequest objTransactionRequest4 = (TransactionRequest)FillData1(Requestdata, actionType);
                            // Used only for the used-card and unknown-card replies; a successful
                            // enquiry response comes from GiftCardBalanceEnquiry1.
                            SuccessResponseClass successmsg = new SuccessResponseClass();

                            // This try returns on every path, so errors here get their own "05"
                            // response and the case never reaches a break.
                            try
                            {
                                // Without a card number, or with a purchase amount of 0 or less,
                                // nothing is looked up and null is returned.
                                if (objTransactionRequest4 != null && !string.IsNullOrEmpty(objTransactionRequest4.GiftCardNumber) && objTransactionRequest4.PurchaseAmount > 0)
                                {
                                    using (var dc = new GiftCardDataContextEntities())
                                    {
                                        var find = dc.GiftCard.Where(x => x.GiftCardNumber == objTransactionRequest4.GiftCardNumber).FirstOrDefault();

                                        if (find != null)
                                        {

                                            // A matched row with an empty card number also leaves
                                            // strxmlResponse null.
                                            if (!String.IsNullOrEmpty(find.GiftCardNumber))
                                            {
                                                objTransactionRequest4.GiftCardNumber = find.GiftCardNumber;
                                                objTransactionRequest4.OfferId = Convert.ToInt32(find.OfferId);
                                                objTransactionRequest4.IsUsedCard = find.IsUsedCard;
                                                var findoffer = dc.GiftCardOfferAd.Where(x => x.ID == objTransactionRequest4.OfferId).FirstOrDefault();

                                                objTransactionRequest4.AssignedAmount = Convert.ToDouble(findoffer.AssignedAmount);
                                                objTransactionRequest4.OrderAmount = Convert.ToDouble(findoffer.OrderAmount);
                                                objTransactionRequest4.IsPercentage = findoffer.IsPercentage;

                                                // The offer's TotalAmountSpent column is used as the
                                                // discount cap (MaxDiscount).
                                                objTransactionRequest4.MaxDiscount = Convert.ToDouble(findoffer.TotalAmountSpent);
                                                objTransactionRequest4.StartDate = Convert.ToDateTime(findoffer.StartDate);
                                                objTransactionRequest4.EndDate = Convert.ToDateTime(findoffer.EndDate);
                                                objTransactionRequest4.IsRedeemed = findoffer.IsRedeemed;
                                                // An unused card is evaluated from the offer terms
                                                // and the purchase amount; a used card gets the
                                                // IsUsedCard message with type
                                                // Offer_NoBalanceEvaluate and no evaluation.
                                                if (!objTransactionRequest4.IsUsedCard)
                                                {
                                                    // The cap is passed as the last argument, along with
                                                    // the order threshold, purchase amount, percentage
                                                    // flag, assigned amount and offer id.
                                                    strxmlResponse = GiftCardBalanceEnquiry1(objTransactionRequest4.OrderAmount, objTransactionRequest4.PurchaseAmount, objTransactionRequest4.IsPercentage, Convert.ToDouble(findoffer.AssignedAmount), Convert.ToInt32(objTransactionRequest4.OfferId), objTransactionRequest4.MaxDiscount);
                                                }
                                                else
                                                {
                                                    successmsg.StrgMsg = GiftCardResource.IsUsedCard;
                                                    successmsg.Type = (int)enumDataType.Offer_NoBalanceEvaluate;
                                                    strxmlResponse = CreateSuccessResponseGiftCard1(successmsg);

                                                }



                                            }
                                        }
                                        else
                                        {
                                            // No card row: the reply carries InvalidCardDetails
                                            // with the same Offer_NoBalanceEvaluate type.
                                            successmsg.StrgMsg = GiftCardResource.InvalidCardDetails;
                                            successmsg.Type = (int)enumDataType.Offer_NoBalanceEvaluate;
                                            strxmlResponse = CreateSuccessResponseGiftCard1(successmsg);
                                        }

                                    }

                                }
                                return strxmlResponse;
                            }
                            catch (Exception ee)
                            {
                                // Any error in this branch is logged and answered with "05" here;
                                // it never reaches the outer catch.
                                WriteLog("Error into gift card Offer balance enquiry: " + ee);
                                ErrorLogging.LogError(ee);
                                strxmlResponse = ErrorFormatResponse("05", GenericHandler.GetResourceValue(GiftCardResource.ErrorResponseMsg));
                                return strxmlResponse;
                            }
                        // Works out the discount and the amount left to pay, checks the offer with
                        // GiftCardBalanceEnquiry2, and records the redemption through
                        // Ups_GiftCardOfferRedeemrequest only when that check returns more than 0.
                        case (int)ActionType.IssueanceOfferRedeemgiftcard:
                            //Function Code=706 For offer Redeem
                            WriteLog(GiftCardResource.PassedToOfferRedeemGiftcardMethod);
                            TransactionRequest objTransactionRequest5 = (TransactionRequest)FillData1(Requestdata, actionType);

                            SuccessResponseClass successmsg1 = new SuccessResponseClass();

                            try
                            {
                                if (objTransactionRequest5 != null && !string.IsNullOrEmpty(objTransactionRequest5.GiftCardNumber) && objTransactionRequest5.PurchaseAmount > 0)
                                {
                                    using (var dc = new GiftCardDataContextEntities())
                                    {
                                        // These stay 0.00 until the discount is worked out; they
                                        // are sent back only on the success path.
                                        double UpdatePurchaseAmount = 0.00;
                                        double discountedAmount = 0.00;
                                        double maxAmountAllow = 0.00;
                                        var find = dc.GiftCard.Where(x => x.GiftCardNumber == objTransactionRequest5.GiftCardNumber).FirstOrDefault();

                                        if (find != null)
                                        {

                                            if (!String.IsNullOrEmpty(find.GiftCardNumber))
                                            {
                                                objTransactionRequest5.GiftCardNumber = find.GiftCardNumber;
                                                objTransactionRequest5.OfferId = Convert.ToInt32(find.OfferId);
                                                objTransactionRequest5.IsUsedCard = find.IsUsedCard;
                                                var findoffer = dc.GiftCardOfferAd.Where(x => x.ID == objTransactionRequest5.OfferId).FirstOrDefault();

                                                objTransactionRequest5.AssignedAmount = Convert.ToDouble(findoffer.AssignedAmount);
                                                objTransactionRequest5.OrderAmount = Convert.ToDouble(findoffer.OrderAmount);
                                                objTransactionRequest5.IsPercentage = findoffer.IsPercentage;

                                                objTransactionRequest5.MaxDiscount = Convert.ToDouble(findoffer.TotalAmountSpent);
                                                objTransactionRequest5.StartDate = Convert.ToDateTime(findoffer.StartDate);
                                                objTransactionRequest5.EndDate = Convert.ToDateTime(findoffer.EndDate);
                                                objTransactionRequest5.IsRedeemed = findoffer.IsRedeemed;
                                                // The merchant id recorded with the redemption comes
                                                // from the offer row, not from the request.
                                                objTransactionRequest5.MerchantID = findoffer.MerchantId;

                                                // The offer's TotalAmountSpent caps percentage
                                                // discounts and is also returned as MaxDiscount.
                                                maxAmountAllow = objTransactionRequest5.MaxDiscount;

                                                // A used card is rejected before any discount is
                                                // worked out or recorded.
                                                if (objTransactionRequest5.IsUsedCard)
                                                {
                                                    successmsg1.StrgMsg = GiftCardResource.IsUsedCard;
                                                    successmsg1.Type = (int)enumDataType.Offer_NoBalanceEvaluate;
                                                    strxmlResponse = CreateSuccessResponseGiftCard1(successmsg1);

                                                }
                                                else
                                                {
                                                    // Fixed-amount offer with the purchase at or above
                                                    // the order threshold: the assigned amount is taken
                                                    // off. Example: purchase 50, threshold 40, assigned
                                                    // 5 gives discount 5 and amount to pay 45.
                                                    if (objTransactionRequest5.PurchaseAmount >= objTransactionRequest5.OrderAmount && objTransactionRequest5.IsPercentage == false)
                                                    {
                                                        UpdatePurchaseAmount = Convert.ToDouble(objTransactionRequest5.PurchaseAmount) - Convert.ToDouble(objTransactionRequest5.AssignedAmount);
                                                        discountedAmount = Convert.ToDouble(objTransactionRequest5.AssignedAmount);
                                                    }
                                                    else
                                                    {
                                                        // Otherwise the assigned amount is read as a percent
                                                        // and capped. Example: purchase 80 at 10 gives 8;
                                                        // with a cap of 5 the discount is 5 and the amount
                                                        // to pay is 75.
                                                        discountedAmount = (Convert.ToDouble(objTransactionRequest5.PurchaseAmount) * Convert.ToDouble(objTransactionRequest5.AssignedAmount)) / 100;
                                                        if (discountedAmount > maxAmountAllow)
                                                        {
                                                            discountedAmount = maxAmountAllow;
                                                        }
                                                        UpdatePurchaseAmount = Convert.ToDouble(objTransactionRequest5.PurchaseAmount) - discountedAmount;
                                                    }
                                                    // The discount above is worked out before this
                                                    // check, but it is stored and returned only when
                                                    // GiftCardBalanceEnquiry2 reports more than 0 for
                                                    // these terms.
                                                    if (GiftCardBalanceEnquiry2(objTransactionRequest5.OrderAmount, objTransactionRequest5.PurchaseAmount, objTransactionRequest5.IsPercentage, Convert.ToDouble(findoffer.AssignedAmount), Convert.ToInt32(objTransactionRequest5.OfferId)) > 0)
                                                    {

                                                        // FirstOrDefault makes the stored procedure call
                                                        // run; its result is not used, and the reply is
                                                        // built from the local values.
                                                        dc.Ups_GiftCardOfferRedeemrequest(objTransactionRequest5.OfferId, find.GiftCardNumber, objTransactionRequest5.MerchantID, discountedAmount, objTransactionRequest5.DeviceType).FirstOrDefault();

                                                        // The reply carries the amount to pay, the discount
                                                        // and the cap as decimals, with type
                                                        // Offer_HasBalance.
                                                        successmsg1.AmountToPaid = Convert.ToDecimal(UpdatePurchaseAmount);
                                                        successmsg1.DiscountAmount = Convert.ToDecimal(discountedAmount);
                                                        successmsg1.MaxDiscount = Convert.ToDecimal(maxAmountAllow);
                                                        successmsg1.Type = (int)enumDataType.Offer_HasBalance;
                                                        strxmlResponse = CreateSuccessResponseGiftCard1(successmsg1);
                                                    }
                                                    else
                                                    {
                                                        // When the check returns 0 or less, nothing is
                                                        // recorded and the reply carries NoOffer.
                                                        successmsg1.Type = (int)enumDataType.Offer_NoBalanceEvaluate;
                                                        successmsg1.StrgMsg = GiftCardResource.NoOffer;
                                                        strxmlResponse = CreateSuccessResponseGiftCard1(successmsg1);
                                                    }
                                                }


                                            }
                                        }
                                        else
                                        {
                                            // An unknown card here gets InvalidGiftCard, while the
                                            // enquiry branch sends InvalidCardDetails.
                                            successmsg1.StrgMsg = GiftCardResource.InvalidGiftCard;
                                            successmsg1.Type = (int)enumDataType.Offer_NoBalanceEvaluate;
                                            strxmlResponse = CreateSuccessResponseGiftCard1(successmsg1);
                                        }

                                    }

                                }
                                return strxmlResponse;
                            }
                            catch (Exception ee)
                            {
                                // Logged with this branch's own message, then answered with the
                                // same "05" error shape as the outer catch.
                                WriteLog("Error into gift card Offer Redeem enquiry: " + ee);
                                ErrorLogging.LogError(ee);
                                strxmlResponse = ErrorFormatResponse("05", GenericHandler.GetResourceValue(GiftCardResource.ErrorResponseMsg));
                                return strxmlResponse;
                            }
                        
                        case   (int)ActionType.GiftcardReport:

                            //Function Code=703 For Gift card report
                            WriteLog(GiftCardResource.PassedToGiftcardMethodMsg);
                            // This branch's object is a TransactionDetails, with UserId instead of
                            // UserID; the guard checks that it is non-null and that UserId
                            // converts to non-empty text.
                            TransactionDetails objTransactionRequest6 = (TransactionDetails)FillData1(Requestdata, actionType);

                            if (objTransactionRequest6 != null && !string.IsNullOrEmpty(Convert.ToString(objTransactionRequest6.UserId)))
                            {
                                WriteLog(GiftCardResource.EnterGiftcardMethodMsg);

                                using (var dc = new GiftCardDataContextEntities())
                                {
                                    // Same PFAC swap as the other branches, keyed on this object's
                                    // UserId.
                                    var UsersDetails5 = dc.User.Where(x => x.UserId == objTransactionRequest6.UserId).FirstOrDefault();
                                    if (!object.Equals(UsersDetails5, null))
                                    {
                                        if (UsersDetails5.IsPFACId)
                                        {
                                            objTransactionRequest6.MID = UsersDetails5.UserMerchantID;
                                            objTransactionRequest6.ISPFAC = true;
                                        }
                                        else
                                        {
                                            objTransactionRequest6.ISPFAC = false;
                                        }
                                    }
                                    dc.usp_AddBelviriaMerchantInsertIntoGiftCardUser(objTransactionRequest6.MID, objTransactionRequest6.ISPFAC);
                                    UserDetailsModel userDetails = new UserDetailsModel();
                                    // checkUserExist receives the same five kinds of values as in
                                    // the other branches, taken from the report object.
                                    userDetails = checkUserExist(objTransactionRequest6.IsBelviriaMerchant, objTransactionRequest6.MID, objTransactionRequest6.MerchantType, objTransactionRequest6.UserId, objTransactionRequest6.ISPFAC);
                                    if (object.Equals(userDetails, null))
                                    {
                                        return FormatErrorMessageData("Invalid User");
                                    }
                                    // The resolved user id and MID replace the sent ones before
                                    // GiftCardReport reads the object.
                                    objTransactionRequest6.UserId = userDetails.userid;
                                    objTransactionRequest6.MID = userDetails.MID;
                                     strxmlResponse =GiftCardReport(objTransactionRequest6);

                                }
                            }
                            break;
                        default://any random function code 
                            // The exception is caught by the outer catch, so an unknown code
                            // returns the "05" error response instead of throwing to the caller.
                            throw new Exception(GenericHandler.GetResourceValue(GiftCardResource.InvalidFunctionCode));
                      }
                }
                else
                {
                    // Codes of zero or below take the same path to the "05" error response as
                    // unknown codes.
                    throw new Exception(GenericHandler.GetResourceValue(GiftCardResource.InvalidFunctionCode));
                }
                // Reached by the credit, balance, redeem, reset and report branches after their
                // break; the two offer branches have already returned.
                return strxmlResponse; //response of request
            }
            catch (Exception ee)
            {
                // Catches anything thrown outside the offer branches' own try blocks, including
                // the invalid-code exceptions and cast or parse failures. It logs the exception
                // and returns the "05" error response, which has a different form from the
                // FormatErrorMessageData reply used for "Invalid User".
                WriteLog("Error into gift card load balance: " + ee);
                ErrorLogging.LogError(ee);
                strxmlResponse = ErrorFormatResponse("05", GenericHandler.GetResourceValue(GiftCardResource.ErrorResponseMsg));
                return strxmlResponse;
            }
        }
    }
}
