/*
 * Turns a delimited request string into a request object chosen by functionCode:
 * TransactionRequest for most actions, TransactionDetails for the report. The string is split into
 * positional fields, each starting with a tag of ParadigmStaticValue.TagLength characters that is
 * cut off before the rest is converted. Missing, empty or tag-only fields fall back to defaults
 * such as 0, empty text, false or null dates. Most cases then resolve the merchant user from a
 * numeric id or a GiftCardUser merchant name, and a User row matched on MID and TID overrides it.
 */
using System;
using System.Linq;
using System.Text;
using GiftCardTransaction.Utility;
using PelbeTo.Utility.XmlSchema;
using PelbeTo.Utility;
using System.Reflection;
using GiftCardTransaction.Entities;
using GiftCardTransaction.TransactionEntities.Request_Response;

namespace GiftCardTransaction.Business
{
    public partial class ParseXmlNAction
    {
        /// <summary>
        /// Returns null when Request lacks the ParadigmStaticValue.splitand separator, whatever
        /// functionCode is. A null Request is logged with length 0 by the start trace and then
        /// throws NullReferenceException at the Contains check. The result is typed as object, so
        /// callers cast it to TransactionRequest or TransactionDetails according to the
        /// functionCode they passed.
        /// </summary>
        private static object FillData1(string Request, int functionCode)
        {
            string _methodName = MethodBase.GetCurrentMethod().Name;
            // The start trace records only the request length and the function code, not the
            // request text, so track data and the encrypted PIN do not enter this trace. A
            // 250-character request for code 5 gives the two lines "Request length : 250" and
            // "functionCode : 5".
            StringBuilder sbMethodParameter = new StringBuilder();
            sbMethodParameter.Append("Request length : ");
            sbMethodParameter.Append(string.IsNullOrEmpty(Request) ? 0 : Request.Length);
            sbMethodParameter.Append(Environment.NewLine);
            sbMethodParameter.Append("functionCode : ");
            sbMethodParameter.Append(functionCode);
            sbMethodParameter.Append(Environment.NewLine);
            GenericHandler.CreateFunctionStartTrace(_methodName, sbMethodParameter.ToString());

            // Stays null unless a case below assigns it, and that null is what the method returns
            // for a request without the separator.
            object returnObject = null;

            try
            {
                // Only a request that contains the separator is parsed; otherwise the whole
                // switch, including the default that rejects unknown codes, is skipped.
                if (Request.Contains(ParadigmStaticValue.splitand))
                {
                    string regexExpression = GenericHandler.GetResourceValue("Regex_RequestResponseTag");
                    // The separator and a tag pattern read from the Regex_RequestResponseTag
                    // resource both go to GenericHandler.SplitTagOnSeperator. Every index used
                    // below assumes the fields come back in one fixed order, so adding or dropping
                    // a field on the sending side shifts every later value into the wrong
                    // property.
                    string[] dataFromXml = GenericHandler.SplitTagOnSeperator(Request, ParadigmStaticValue.splitand, regexExpression);

                    // The switch keys on the functionCode argument; the code carried in field 0 is
                    // parsed into FunctionCode separately and is never compared with it.
                    switch (functionCode)
                    {
                        // Credit layout: 0 function code, 1 user id or merchant name, 2 amount, 3
                        // track 2 data, 4 MID, 5 TID, 6 gift load request type, 7 merchant type, 8
                        // encrypted PIN, 9 order id, 10 device type, 11 employee id. Each field is
                        // read only when the array is long enough and the entry is not empty, so a
                        // short request leaves its later properties at their defaults instead of
                        // failing.
                        case (int)ActionType.CreditBalance:
                            TransactionRequest objTransactionRequest = new TransactionRequest();
                            if (dataFromXml.Length > 0 && !string.IsNullOrEmpty(dataFromXml[0]))
                            {
                                string functionCodeParameter = Convert.ToString(dataFromXml[0]).Trim();
                                // Tag stripping: a trimmed field of 9 characters with a TagLength
                                // of 4 keeps its last 5 characters, which are trimmed again and
                                // converted; a field no longer than TagLength counts as absent and
                                // gives 0. Convert.ToInt32 throws FormatException on non-numeric
                                // text and OverflowException beyond the Int32 range, and the outer
                                // catch passes both on.
                                objTransactionRequest.FunctionCode = functionCodeParameter.Length > ParadigmStaticValue.TagLength ? Convert.ToInt32(functionCodeParameter.Substring(ParadigmStaticValue.TagLength).Trim()) : 0;

                            }
                            else
                                objTransactionRequest.FunctionCode = 0;
                            if (dataFromXml.Length > 1 && !string.IsNullOrEmpty(dataFromXml[1]))
                            {
                                string userIdParameter = Convert.ToString(dataFromXml[1]).Trim();
                                string userid = userIdParameter.Length > ParadigmStaticValue.TagLength ? userIdParameter.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;
                                // The text after the tag decides how the user is found: all digits
                                // means a numeric id, anything else is taken as a merchant name.
                                // An empty value also passes, since All is true for an empty
                                // sequence, and the length test that follows then yields 0.
                                if (userid.All(Char.IsDigit))
                                {
                                    objTransactionRequest.UserID = userIdParameter.Length > ParadigmStaticValue.TagLength ? Convert.ToInt32(userid) : 0;
                                }
                                else
                                {
                                    using (GiftCardDataContextEntities giftCardDataContextEntities = new GiftCardDataContextEntities())
                                    {
                                        // The name lookup compares the lower-cased Merchantname
                                        // with the lower-cased value, so "Cafe" matches "CAFE".
                                        // The first matching GiftCardUser row supplies userid, and
                                        // no match gives 0. A context is opened for this one query
                                        // and disposed straight after it.
                                        GiftCardUser giftCardUser = giftCardDataContextEntities.GiftCardUser.Where(uid => uid.Merchantname.ToLower().Equals(userid.ToLower())).FirstOrDefault();
                                        objTransactionRequest.UserID = Object.Equals(giftCardUser, null) ? 0 : giftCardUser.userid;
                                    }
                                }
                            }
                            else
                            {
                                // With no user field the id starts at 0; it can still be replaced
                                // by the MID/TID lookup near the end of this case.
                                objTransactionRequest.UserID = 0;
                            }
                            if (dataFromXml.Length > 2 && !string.IsNullOrEmpty(dataFromXml[2]))
                            {
                                string paraTransactionAmount = Convert.ToString(dataFromXml[2]).Trim();
                                objTransactionRequest.TransactionAmount = paraTransactionAmount.Length > ParadigmStaticValue.TagLength ? Convert.ToDouble(paraTransactionAmount.Substring(ParadigmStaticValue.TagLength).Trim()) : Convert.ToDouble(0);
                            }
                            else
                                objTransactionRequest.TransactionAmount = Convert.ToDouble(0);
                            if (dataFromXml.Length > 3 && !string.IsNullOrEmpty(dataFromXml[3]))
                            {
                                string paraTrack2Data = Convert.ToString(dataFromXml[3]).Trim();
                                // Track 2 data is stored exactly as it follows the tag; it is not
                                // checked or split here.
                                objTransactionRequest.Track2Data = paraTrack2Data.Length > ParadigmStaticValue.TagLength ? paraTrack2Data.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;
                            }
                            else
                                objTransactionRequest.Track2Data = string.Empty;

                            // Track 2 data never reaches the log: only "****" shows that a value
                            // was present, and an absent value logs an empty suffix.
                            WriteLog("Track2Data =" + (string.IsNullOrEmpty(objTransactionRequest.Track2Data) ? string.Empty : "****"));

                            if (dataFromXml.Length > 4 && !string.IsNullOrEmpty(dataFromXml[4]))
                            {
                                string paraMID = Convert.ToString(dataFromXml[4]).Trim();
                                // MID and TID are kept as text, and only when both end up
                                // non-empty do they drive the user lookup below.
                                objTransactionRequest.MID = paraMID.Length > ParadigmStaticValue.TagLength ? paraMID.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;
                            }
                            else
                                objTransactionRequest.MID = string.Empty;
                            if (dataFromXml.Length > 5 && !string.IsNullOrEmpty(dataFromXml[5]))
                            {
                                string paraTID = Convert.ToString(dataFromXml[5]).Trim();
                                objTransactionRequest.TID = paraTID.Length > ParadigmStaticValue.TagLength ? paraTID.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;
                            }
                            else
                                objTransactionRequest.TID = string.Empty;

                            if (dataFromXml.Length > 6 && !string.IsNullOrEmpty(dataFromXml[6]))
                            {
                                string paraGiftLoadRequestType = Convert.ToString(dataFromXml[6]).Trim();
                                // The gift load request type is kept as raw text and is not
                                // checked against any list here.
                                objTransactionRequest.GiftLoadRequestType = paraGiftLoadRequestType.Length > ParadigmStaticValue.TagLength ? paraGiftLoadRequestType.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;
                            }
                            else
                                objTransactionRequest.GiftLoadRequestType = string.Empty;
                            if (dataFromXml.Length > 7 && !string.IsNullOrEmpty(dataFromXml[7]))
                            {
                                string paraMerchantType = Convert.ToString(dataFromXml[7]).Trim();
                                objTransactionRequest.MerchantType = paraMerchantType.Length > ParadigmStaticValue.TagLength ? paraMerchantType.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;
                            }
                            else
                                objTransactionRequest.MerchantType = string.Empty;

                            // MerchantType cannot be null at this point because both branches
                            // above assign a string. Only "banktech" and "restaurant", in any
                            // letter case and with surrounding spaces ignored, set
                            // IsBanktechMerchant: " Restaurant " gives true, "bank tech" gives
                            // false.
                            if (objTransactionRequest.MerchantType.Trim().ToLower().Equals("banktech") || objTransactionRequest.MerchantType.Trim().ToLower().Equals("restaurant"))
                                objTransactionRequest.IsBanktechMerchant = true;
                            else
                                objTransactionRequest.IsBanktechMerchant = false;
                            // Unlike most fields, the PIN entry must hold text beyond its tag
                            // before it is read, so a tag-only entry leaves EncryptedPIN empty.
                            if (dataFromXml.Length > 8 && dataFromXml[8].Trim().Length > ParadigmStaticValue.TagLength)
                            {
                                string paraEncryptedPin = Convert.ToString(dataFromXml[8]).Trim();
                                objTransactionRequest.EncryptedPIN = paraEncryptedPin.Length > ParadigmStaticValue.TagLength ? paraEncryptedPin.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;
                            }
                            else
                            {
                                objTransactionRequest.EncryptedPIN = string.Empty;
                            }

                            // The PIN is masked in the log the same way as the track data, so only
                            // its presence is recorded.
                            WriteLog("EncryptedPIN " + (string.IsNullOrEmpty(objTransactionRequest.EncryptedPIN) ? string.Empty : "****"));

                            if (dataFromXml.Length > 9 && !string.IsNullOrEmpty(dataFromXml[9]))
                            {
                                string paraOrderId = Convert.ToString(dataFromXml[9]).Trim();
                                // The order id is plain text after the tag and, unlike the card
                                // data, is written to the log unmasked.
                                objTransactionRequest.OrderId = paraOrderId.Length > ParadigmStaticValue.TagLength ? paraOrderId.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;
                            }
                            else
                                objTransactionRequest.OrderId = string.Empty;

                            WriteLog("OrderID " + objTransactionRequest.OrderId);

                            if (dataFromXml.Length > 10 && !string.IsNullOrEmpty(dataFromXml[10]))
                            {
                                string paraDeviceType = Convert.ToString(dataFromXml[10]).Trim();
                                // DeviceType falls back to "VeriFone" both when the field is
                                // missing and when it holds only its tag, so in this case the
                                // property is never left empty.
                                objTransactionRequest.DeviceType = paraDeviceType.Length > ParadigmStaticValue.TagLength ? paraDeviceType.Substring(ParadigmStaticValue.TagLength).Trim() : "VeriFone";
                            }
                            else
                            {
                                objTransactionRequest.DeviceType = "VeriFone";
                            }
                            WriteLog("DeviceType " + objTransactionRequest.DeviceType);
                            // The employee id is read only when a user field was sent in position
                            // 1; without one EmployeeId is 0 even if position 11 is filled.
                            if (dataFromXml.Length > 1 && !string.IsNullOrEmpty(dataFromXml[1]))
                            {
                                if (dataFromXml.Length > 11 && !string.IsNullOrEmpty(dataFromXml[11]))
                                {
                                    string paraEmployeeId = Convert.ToString(dataFromXml[11]).Trim();
                                    string employeeId = paraEmployeeId.Length > ParadigmStaticValue.TagLength ? paraEmployeeId.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;

                                    // A value that is not all digits gives 0 instead of failing:
                                    // "12a" yields 0, while "0042" passes the test and converts to
                                    // 42.
                                    if (employeeId.All(Char.IsDigit))
                                    {
                                        objTransactionRequest.EmployeeId = paraEmployeeId.Length > ParadigmStaticValue.TagLength ? Convert.ToInt32(employeeId) : 0;
                                    }
                                    else
                                    {
                                        objTransactionRequest.EmployeeId = 0;
                                    }
                                }
                                else
                                    objTransactionRequest.EmployeeId = 0;
                            }
                            else
                                objTransactionRequest.EmployeeId = 0;

                            WriteLog("EmployeeID " + objTransactionRequest.EmployeeId);

                            // When both MID and TID are present they take priority over the id
                            // from position 1. The credit merchant and terminal pair is tried
                            // first, then the debit pair, and the first matching User row's UserId
                            // replaces UserID; with no match the earlier value stays. Example:
                            // position 1 resolves to 12 but the MID/TID match a row's debit pair
                            // with UserId 40, so the request ends with UserID 40.
                            if (!string.IsNullOrEmpty(objTransactionRequest.MID) && !string.IsNullOrEmpty(objTransactionRequest.TID))
                            {
                                using (GiftCardDataContextEntities GiftCardDataContextEntities = new GiftCardDataContextEntities())
                                {
                                    // Because the credit pair is tried first, a terminal stored as
                                    // both a credit and a debit pair on different rows resolves to
                                    // the row matched on its credit pair.
                                    GiftCardTransaction.Entities.User UserResponse = GiftCardDataContextEntities.User.Where(x => x.CreditMerchantID == objTransactionRequest.MID && x.CreditTerminalID == objTransactionRequest.TID).FirstOrDefault();
                                    if (!Object.Equals(UserResponse, null))
                                    {
                                        objTransactionRequest.UserID = UserResponse.UserId;
                                    }
                                    else
                                    {
                                        UserResponse = GiftCardDataContextEntities.User.Where(x => x.DebitMerchantID == objTransactionRequest.MID && x.DebitTerminalID == objTransactionRequest.TID).FirstOrDefault();
                                        if (!Object.Equals(UserResponse, null))
                                        {
                                            objTransactionRequest.UserID = UserResponse.UserId;
                                        }
                                        if (UserResponse == null)
                                        {
                                            objTransactionRequest.UserID = objTransactionRequest.UserID;
                                        }
                                    }
                                }
                            }
                            // The filled request leaves through returnObject, typed as object.
                            returnObject = objTransactionRequest;
                            break;

                        // Balance enquiry reuses positions 0 to 5 of the credit layout, but
                        // merchant type moves to 6 and the encrypted PIN to 7. There is no gift
                        // load type, order id, device type or employee id, and nothing in this
                        // case is written to the log.
                        case (int)ActionType.BalanceEnquiry:
                            TransactionRequest objBalanceEnquiryRequest = new TransactionRequest();
                            if (dataFromXml.Length > 0 && !string.IsNullOrEmpty(dataFromXml[0]))
                            {
                                string paraFunctionCode = Convert.ToString(dataFromXml[0]).Trim();
                                objBalanceEnquiryRequest.FunctionCode = paraFunctionCode.Length > ParadigmStaticValue.TagLength ? Convert.ToInt32(paraFunctionCode.Substring(ParadigmStaticValue.TagLength).Trim()) : 0;
                            }
                            else
                                objBalanceEnquiryRequest.FunctionCode = 0;
                            if (dataFromXml.Length > 1 && !string.IsNullOrEmpty(dataFromXml[1]))
                            {
                                string paraUserID = Convert.ToString(dataFromXml[1]).Trim();
                                string userIdParameter = paraUserID.Length > ParadigmStaticValue.TagLength ? paraUserID.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;
                                // Same digits-or-merchant-name rule as the credit case; an
                                // all-digit value too large for Int32 makes Convert.ToInt32 throw.
                                if (userIdParameter.All(Char.IsDigit))
                                {
                                    objBalanceEnquiryRequest.UserID = paraUserID.Length > ParadigmStaticValue.TagLength ? Convert.ToInt32(userIdParameter) : 0;
                                }
                                else
                                {
                                    using (GiftCardDataContextEntities giftCardDataContextEntities = new GiftCardDataContextEntities())
                                    {
                                        GiftCardUser giftCardUser = giftCardDataContextEntities.GiftCardUser.Where(uid => uid.Merchantname.ToLower().Equals(userIdParameter.ToLower())).FirstOrDefault();
                                        objBalanceEnquiryRequest.UserID = Object.Equals(giftCardUser, null) ? 0 : giftCardUser.userid;
                                    }
                                }
                            }
                            else
                            {
                                objBalanceEnquiryRequest.UserID = 0;
                            }
                            if (dataFromXml.Length > 2 && !string.IsNullOrEmpty(dataFromXml[2]))
                            {
                                string paraTransactionAmount = Convert.ToString(dataFromXml[2]).Trim();
                                // A transaction amount is still parsed for a balance enquiry when
                                // one is sent; otherwise it stays 0.
                                objBalanceEnquiryRequest.TransactionAmount = paraTransactionAmount.Length > ParadigmStaticValue.TagLength ? Convert.ToDouble(paraTransactionAmount.Substring(ParadigmStaticValue.TagLength).Trim()) : Convert.ToDouble(0);
                            }
                            else
                                objBalanceEnquiryRequest.TransactionAmount = Convert.ToDouble(0);
                            if (dataFromXml.Length > 3 && !string.IsNullOrEmpty(dataFromXml[3]))
                            {
                                string paraTrack2Data = Convert.ToString(dataFromXml[3]).Trim();
                                objBalanceEnquiryRequest.Track2Data = paraTrack2Data.Length > ParadigmStaticValue.TagLength ? paraTrack2Data.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;
                            }
                            else
                                objBalanceEnquiryRequest.Track2Data = string.Empty;
                            if (dataFromXml.Length > 4 && !string.IsNullOrEmpty(dataFromXml[4]))
                            {
                                string paraMID = Convert.ToString(dataFromXml[4]).Trim();
                                objBalanceEnquiryRequest.MID = paraMID.Length > ParadigmStaticValue.TagLength ? paraMID.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;
                            }
                            else
                                objBalanceEnquiryRequest.MID = string.Empty;
                            if (dataFromXml.Length > 5 && !string.IsNullOrEmpty(dataFromXml[5]))
                            {
                                string paraTID = Convert.ToString(dataFromXml[5]).Trim();
                                objBalanceEnquiryRequest.TID = paraTID.Length > ParadigmStaticValue.TagLength ? paraTID.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;
                            }
                            else
                                objBalanceEnquiryRequest.TID = string.Empty;
                            if (dataFromXml.Length > 6 && !string.IsNullOrEmpty(dataFromXml[6]))
                            {
                                string paraMerchantType = Convert.ToString(dataFromXml[6]).Trim();
                                // The merchant type position differs between actions (7 for
                                // credit, 6 here, 8 in the report), so each case reads its own
                                // index.
                                objBalanceEnquiryRequest.MerchantType = paraMerchantType.Length > ParadigmStaticValue.TagLength ? paraMerchantType.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;
                            }
                            else
                                objBalanceEnquiryRequest.MerchantType = string.Empty;
                            if (objBalanceEnquiryRequest.MerchantType.Trim().ToLower().Equals("banktech") || objBalanceEnquiryRequest.MerchantType.Trim().ToLower().Equals("restaurant"))
                                objBalanceEnquiryRequest.IsBanktechMerchant = true;
                            else
                                objBalanceEnquiryRequest.IsBanktechMerchant = false;
                            // The PIN here sits at position 7 and, as in the credit case, must
                            // hold text beyond its tag to be kept.
                            if (dataFromXml.Length > 7 && dataFromXml[7].Trim().Length > ParadigmStaticValue.TagLength)
                            {
                                string paraEncryptedPin = Convert.ToString(dataFromXml[7]).Trim();
                                objBalanceEnquiryRequest.EncryptedPIN = paraEncryptedPin.Length > ParadigmStaticValue.TagLength ? paraEncryptedPin.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;
                            }
                            else
                            {
                                objBalanceEnquiryRequest.EncryptedPIN = string.Empty;
                            }
                            // The MID/TID override works as in the credit case, so a matched User
                            // row replaces any id or merchant name sent in position 1.
                            if (!string.IsNullOrEmpty(objBalanceEnquiryRequest.MID) && !string.IsNullOrEmpty(objBalanceEnquiryRequest.TID))
                            {
                                using (GiftCardDataContextEntities GiftCardDataContextEntities = new GiftCardDataContextEntities())
                                {
                                    GiftCardTransaction.Entities.User UserResponse = GiftCardDataContextEntities.User.Where(x => x.CreditMerchantID == objBalanceEnquiryRequest.MID && x.CreditTerminalID == objBalanceEnquiryRequest.TID).FirstOrDefault();
                                    if (!Object.Equals(UserResponse, null))
                                    {
                                        objBalanceEnquiryRequest.UserID = UserResponse.UserId;
                                    }
                                    else
                                    {
                                        UserResponse = GiftCardDataContextEntities.User.Where(x => x.DebitMerchantID == objBalanceEnquiryRequest.MID && x.DebitTerminalID == objBalanceEnquiryRequest.TID).FirstOrDefault();
                                        if (!Object.Equals(UserResponse, null))
                                        {
                                            objBalanceEnquiryRequest.UserID = UserResponse.UserId;
                                        }
                                        if (UserResponse == null)
                                        {
                                            objBalanceEnquiryRequest.UserID = objBalanceEnquiryRequest.UserID;
                                        }
                                    }
                                }
                            }
                            returnObject = objBalanceEnquiryRequest;
                            break;
                        // Redeem shares the balance-enquiry layout for positions 0 to 7 and adds
                        // tax, tip, server, invoice, device and employee fields from position 8
                        // on. Position 8 is the service-tax flag here, while in the credit case it
                        // holds the PIN.
                        case (int)ActionType.RedeemGiftCard:
                            TransactionRequest objGiftSaleRequest = new TransactionRequest();
                            if (dataFromXml.Length > 0 && !string.IsNullOrEmpty(dataFromXml[0]))
                            {
                                string paraFunctionCode = Convert.ToString(dataFromXml[0]).Trim();
                                objGiftSaleRequest.FunctionCode = paraFunctionCode.Length > ParadigmStaticValue.TagLength ? Convert.ToInt32(paraFunctionCode.Substring(ParadigmStaticValue.TagLength).Trim()) : 0;
                            }
                            else
                                objGiftSaleRequest.FunctionCode = 0;
                            if (dataFromXml.Length > 1 && !string.IsNullOrEmpty(dataFromXml[1]))
                            {
                                string paraUserID = Convert.ToString(dataFromXml[1]).Trim();
                                string userIdParameter = paraUserID.Length > ParadigmStaticValue.TagLength ? paraUserID.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;
                                if (userIdParameter.All(Char.IsDigit))
                                {
                                    objGiftSaleRequest.UserID = paraUserID.Length > ParadigmStaticValue.TagLength ? Convert.ToInt32(userIdParameter) : 0;
                                }
                                else
                                {
                                    using (GiftCardDataContextEntities giftCardDataContextEntities = new GiftCardDataContextEntities())
                                    {
                                        GiftCardUser giftCardUser = giftCardDataContextEntities.GiftCardUser.Where(uid => uid.Merchantname.ToLower().Equals(userIdParameter.ToLower())).FirstOrDefault();
                                        objGiftSaleRequest.UserID = Object.Equals(giftCardUser, null) ? 0 : giftCardUser.userid;
                                    }
                                }
                            }
                            else
                            {
                                objGiftSaleRequest.UserID = 0;
                            }
                            if (dataFromXml.Length > 2 && !string.IsNullOrEmpty(dataFromXml[2]))
                            {
                                string paraTransactionAmount = Convert.ToString(dataFromXml[2]).Trim();
                                objGiftSaleRequest.TransactionAmount = paraTransactionAmount.Length > ParadigmStaticValue.TagLength ? Convert.ToDouble(paraTransactionAmount.Substring(ParadigmStaticValue.TagLength).Trim()) : Convert.ToDouble(0);
                            }
                            else
                                objGiftSaleRequest.TransactionAmount = Convert.ToDouble(0);
                            if (dataFromXml.Length > 3 && !string.IsNullOrEmpty(dataFromXml[3]))
                            {
                                string paraTrack2Data = Convert.ToString(dataFromXml[3]).Trim();
                                objGiftSaleRequest.Track2Data = paraTrack2Data.Length > ParadigmStaticValue.TagLength ? paraTrack2Data.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;
                            }
                            else
                                objGiftSaleRequest.Track2Data = string.Empty;
                            if (dataFromXml.Length > 4 && !string.IsNullOrEmpty(dataFromXml[4]))
                            {
                                string paraMID = Convert.ToString(dataFromXml[4]).Trim();
                                objGiftSaleRequest.MID = paraMID.Length > ParadigmStaticValue.TagLength ? paraMID.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;
                            }
                            else
                                objGiftSaleRequest.MID = string.Empty;

                            if (dataFromXml.Length > 5 && !string.IsNullOrEmpty(dataFromXml[5]))
                            {
                                string paraTID = Convert.ToString(dataFromXml[5]).Trim();
                                objGiftSaleRequest.TID = paraTID.Length > ParadigmStaticValue.TagLength ? paraTID.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;
                            }
                            else
                                objGiftSaleRequest.TID = string.Empty;
                            if (dataFromXml.Length > 6 && !string.IsNullOrEmpty(dataFromXml[6]))
                            {
                                string paraMerchantType = Convert.ToString(dataFromXml[6]).Trim();
                                objGiftSaleRequest.MerchantType = paraMerchantType.Length > ParadigmStaticValue.TagLength ? paraMerchantType.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;
                            }
                            else
                                objGiftSaleRequest.MerchantType = string.Empty;

                            if (objGiftSaleRequest.MerchantType.Trim().ToLower().Equals("banktech") || objGiftSaleRequest.MerchantType.Trim().ToLower().Equals("restaurant"))
                                objGiftSaleRequest.IsBanktechMerchant = true;
                            else
                                objGiftSaleRequest.IsBanktechMerchant = false;
                            // The PIN is read whenever its entry is not empty; a tag-only entry
                            // still ends up empty through the inner length test.
                            if (dataFromXml.Length > 7 && !string.IsNullOrEmpty(dataFromXml[7]))
                            {
                                string paraEncryptedPin = Convert.ToString(dataFromXml[7]).Trim();
                                objGiftSaleRequest.EncryptedPIN = paraEncryptedPin.Length > ParadigmStaticValue.TagLength ? paraEncryptedPin.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;
                            }
                            else
                            {
                                objGiftSaleRequest.EncryptedPIN = string.Empty;
                            }
                            if (dataFromXml.Length > 8 && !string.IsNullOrEmpty(dataFromXml[8]))
                            {
                                string paraAllowServiceTax = Convert.ToString(dataFromXml[8]).Trim();
                                // Flag fields like this one are true only when the text after the
                                // tag is exactly "1"; "0", "true", "01" or a tag-only field all
                                // give false. The nested conditionals map to 1 or 0 first and then
                                // to bool.
                                objGiftSaleRequest.AllowServiceTax = (paraAllowServiceTax.Length > ParadigmStaticValue.TagLength ? paraAllowServiceTax.Substring(ParadigmStaticValue.TagLength).Trim() == "1" ? 1 : 0 : 0) == 1 ? true : false;
                            }
                            else
                            {
                                objGiftSaleRequest.AllowServiceTax = false;
                            }
                            if (dataFromXml.Length > 9 && !string.IsNullOrEmpty(dataFromXml[9]))
                            {
                                string paraServiceTax = Convert.ToString(dataFromXml[9]).Trim();
                                // Tax, tip and food amounts are parsed as decimal, while
                                // TransactionAmount above is a double. Parsing follows the current
                                // culture, a tag-only field gives 0, and non-numeric text throws
                                // FormatException.
                                objGiftSaleRequest.ServiceTax = paraServiceTax.Length > ParadigmStaticValue.TagLength ? Convert.ToDecimal(paraServiceTax.Substring(ParadigmStaticValue.TagLength).Trim()) : Convert.ToDecimal(0);
                            }
                            else
                            {
                                objGiftSaleRequest.ServiceTax = Convert.ToDecimal(0);
                            }
                            if (dataFromXml.Length > 10 && !string.IsNullOrEmpty(dataFromXml[10]))
                            {
                                string paraTaxesEnabled = Convert.ToString(dataFromXml[10]).Trim();
                                // IsTaxesEnabled is read independently of AllowServiceTax; each
                                // flag follows the exact-"1" rule on its own field.
                                objGiftSaleRequest.IsTaxesEnabled = (paraTaxesEnabled.Length > ParadigmStaticValue.TagLength ? paraTaxesEnabled.Substring(ParadigmStaticValue.TagLength).Trim() == "1" ? 1 : 0 : 0) == 1 ? true : false;
                            }
                            else
                            {
                                objGiftSaleRequest.IsTaxesEnabled = false;
                            }
                            if (dataFromXml.Length > 11 && !string.IsNullOrEmpty(dataFromXml[11]))
                            {
                                string paraMunicipalTax = Convert.ToString(dataFromXml[11]).Trim();
                                // Municipal and state tax values are taken as sent; no range or
                                // sign is checked here.
                                objGiftSaleRequest.MunicipalTax = paraMunicipalTax.Length > ParadigmStaticValue.TagLength ? Convert.ToDecimal(paraMunicipalTax.Substring(ParadigmStaticValue.TagLength).Trim()) : Convert.ToDecimal(0);
                            }
                            else
                            {
                                objGiftSaleRequest.MunicipalTax = Convert.ToDecimal(0);
                            }
                            if (dataFromXml.Length > 12 && !string.IsNullOrEmpty(dataFromXml[12]))
                            {
                                string paraStateTax = Convert.ToString(dataFromXml[12]).Trim();
                                objGiftSaleRequest.StateTax = paraStateTax.Length > ParadigmStaticValue.TagLength ? Convert.ToDecimal(paraStateTax.Substring(ParadigmStaticValue.TagLength).Trim()) : Convert.ToDecimal(0);
                            }
                            else
                            {
                                objGiftSaleRequest.StateTax = Convert.ToDecimal(0);
                            }
                            if (dataFromXml.Length > 13 && !string.IsNullOrEmpty(dataFromXml[13]))
                            {
                                string paraManualTaxType = Convert.ToString(dataFromXml[13]).Trim();
                                // ManualTaxType stays as raw text, and an absent field gives an
                                // empty string.
                                objGiftSaleRequest.ManualTaxType = paraManualTaxType.Length > ParadigmStaticValue.TagLength ? paraManualTaxType.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;
                            }
                            else
                            {
                                objGiftSaleRequest.ManualTaxType = string.Empty;
                            }
                            if (dataFromXml.Length > 14 && !string.IsNullOrEmpty(dataFromXml[14]))
                            {
                                string paraIsTip = Convert.ToString(dataFromXml[14]).Trim();
                                // IsTip and TipAmount are separate fields, so a tip amount is
                                // parsed even when the tip flag is false.
                                objGiftSaleRequest.IsTip = (paraIsTip.Length > ParadigmStaticValue.TagLength ? paraIsTip.Substring(ParadigmStaticValue.TagLength).Trim() == "1" ? 1 : 0 : 0) == 1 ? true : false;
                            }
                            else
                                objGiftSaleRequest.IsTip = false;
                            if (dataFromXml.Length > 15 && !string.IsNullOrEmpty(dataFromXml[15]))
                            {
                                string paraTipAmount = Convert.ToString(dataFromXml[15]).Trim();
                                objGiftSaleRequest.TipAmount = paraTipAmount.Length > ParadigmStaticValue.TagLength ? Convert.ToDecimal(paraTipAmount.Substring(ParadigmStaticValue.TagLength).Trim()) : Convert.ToDecimal(0);
                            }
                            else
                                objGiftSaleRequest.TipAmount = Convert.ToDecimal(0);
                            if (dataFromXml.Length > 16 && !string.IsNullOrEmpty(dataFromXml[16]))
                            {
                                string paraServerId = Convert.ToString(dataFromXml[16]).Trim();
                                // ServerId goes straight to Convert.ToInt32 with no digit test, so
                                // non-numeric text throws here, whereas the employee id falls back
                                // to 0.
                                objGiftSaleRequest.ServerId = paraServerId.Length > ParadigmStaticValue.TagLength ? Convert.ToInt32(paraServerId.Substring(ParadigmStaticValue.TagLength).Trim()) : Convert.ToInt32(0);
                            }
                            else
                                objGiftSaleRequest.ServerId = Convert.ToInt32(0);
                            if (dataFromXml.Length > 17 && !string.IsNullOrEmpty(dataFromXml[17]))
                            {
                                string paraReducedStateTax = Convert.ToString(dataFromXml[17]).Trim();
                                // Reduced state tax and food amount follow the same decimal rule
                                // as the other tax fields, defaulting to 0.
                                objGiftSaleRequest.ReducedStateTax = paraReducedStateTax.Length > ParadigmStaticValue.TagLength ? Convert.ToDecimal(paraReducedStateTax.Substring(ParadigmStaticValue.TagLength).Trim()) : Convert.ToDecimal(0);
                            }
                            else
                                objGiftSaleRequest.ReducedStateTax = Convert.ToDecimal(0);
                            if (dataFromXml.Length > 18 && !string.IsNullOrEmpty(dataFromXml[18]))
                            {
                                string paraFoodTransactionAmount = Convert.ToString(dataFromXml[18]).Trim();
                                objGiftSaleRequest.FoodTransactionAmount = paraFoodTransactionAmount.Length > ParadigmStaticValue.TagLength ? Convert.ToDecimal(paraFoodTransactionAmount.Substring(ParadigmStaticValue.TagLength).Trim()) : Convert.ToDecimal(0);
                            }
                            else
                                objGiftSaleRequest.FoodTransactionAmount = Convert.ToDecimal(0);
                            if (dataFromXml.Length > 19 && !string.IsNullOrEmpty(dataFromXml[19]))
                            {
                                string paraIsTipPartialAdjusted = Convert.ToString(dataFromXml[19]).Trim();
                                // The partial-tip flag follows the exact-"1" rule, so any other
                                // text leaves it false.
                                objGiftSaleRequest.IsTipPartialAdjusted = (paraIsTipPartialAdjusted.Length > ParadigmStaticValue.TagLength ? (paraIsTipPartialAdjusted.Substring(ParadigmStaticValue.TagLength).Trim() == "1" ? 1 : 0) : 0) == 1 ? true : false;
                            }
                            else
                                objGiftSaleRequest.IsTipPartialAdjusted = false;
                            if (dataFromXml.Length > 20 && !string.IsNullOrEmpty(dataFromXml[20]))
                            {
                                string paraIsVeriFoneRequest = Convert.ToString(dataFromXml[20]).Trim();
                                // IsVeriFoneRequest comes from its own field and is separate from
                                // IsVeriFone, which is set from the device type field below.
                                objGiftSaleRequest.IsVeriFoneRequest = (paraIsVeriFoneRequest.Length > ParadigmStaticValue.TagLength ? (paraIsVeriFoneRequest.Substring(ParadigmStaticValue.TagLength).Trim() == "1" ? 1 : 0) : 0) == 1 ? true : false;
                            }
                            else
                                objGiftSaleRequest.IsVeriFoneRequest = false;

                            if (dataFromXml.Length > 21 && !string.IsNullOrEmpty(dataFromXml[21]))
                            {
                                string paraInvoiceNumber = Convert.ToString(dataFromXml[21]).Trim();
                                // The invoice number is kept as text after the tag and is empty
                                // when missing.
                                objGiftSaleRequest.InvoiceNumber = paraInvoiceNumber.Length > ParadigmStaticValue.TagLength ? paraInvoiceNumber.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;
                            }
                            else
                            {
                                objGiftSaleRequest.InvoiceNumber = string.Empty;
                            }
                            // IsSplitGiftCard is always false for requests built here.
                            objGiftSaleRequest.IsSplitGiftCard = false;
                            // Device type is read from position 23 in this case. When that entry
                            // is present IsVeriFone becomes true whatever it says, and a tag-only
                            // entry leaves DeviceType empty; when absent DeviceType is "VeriFone"
                            // and IsVeriFone is not set here.
                            if (dataFromXml.Length > 23 && !string.IsNullOrEmpty(dataFromXml[23]))
                            {
                                objGiftSaleRequest.IsVeriFone = true;
                                string paraDeviceType = Convert.ToString(dataFromXml[23]).Trim();
                                objGiftSaleRequest.DeviceType = paraDeviceType.Length > ParadigmStaticValue.TagLength ? paraDeviceType.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;
                            }
                            else
                                objGiftSaleRequest.DeviceType = "VeriFone";
                            // The employee id sits at position 24 here and follows the credit
                            // rule: it is read only if position 1 was sent and gives 0 for
                            // non-digits.
                            if (dataFromXml.Length > 1 && !string.IsNullOrEmpty(dataFromXml[1]))
                            {
                                if (dataFromXml.Length > 24 && !string.IsNullOrEmpty(dataFromXml[24]))
                                {
                                    string paraEmployeeId = Convert.ToString(dataFromXml[24]).Trim();
                                    string employeeId = paraEmployeeId.Length > ParadigmStaticValue.TagLength ? paraEmployeeId.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;
                                    if (employeeId.All(Char.IsDigit))
                                    {
                                        objGiftSaleRequest.EmployeeId = paraEmployeeId.Length > ParadigmStaticValue.TagLength ? Convert.ToInt32(employeeId) : 0;
                                    }
                                    else
                                    {
                                        objGiftSaleRequest.EmployeeId = 0;
                                    }
                                }
                                else
                                    objGiftSaleRequest.EmployeeId = 0;
                            }
                            else
                                objGiftSaleRequest.EmployeeId = 0;

                            // Only the employee id is logged in this case; tax, tip and card
                            // values are not written to the log.
                            WriteLog("EmployeeID " + objGiftSaleRequest.EmployeeId);

                            // The same credit-then-debit MID/TID lookup replaces the redeem
                            // request's user when a User row matches.
                            if (!string.IsNullOrEmpty(objGiftSaleRequest.MID) && !string.IsNullOrEmpty(objGiftSaleRequest.TID))
                            {
                                using (GiftCardDataContextEntities GiftCardDataContextEntities = new GiftCardDataContextEntities())
                                {
                                    GiftCardTransaction.Entities.User UserResponse = GiftCardDataContextEntities.User.Where(x => x.CreditMerchantID == objGiftSaleRequest.MID && x.CreditTerminalID == objGiftSaleRequest.TID).FirstOrDefault();
                                    if (!Object.Equals(UserResponse, null))
                                    {
                                        objGiftSaleRequest.UserID = UserResponse.UserId;
                                    }
                                    else
                                    {
                                        UserResponse = GiftCardDataContextEntities.User.Where(x => x.DebitMerchantID == objGiftSaleRequest.MID && x.DebitTerminalID == objGiftSaleRequest.TID).FirstOrDefault();
                                        if (!Object.Equals(UserResponse, null))
                                        {
                                            objGiftSaleRequest.UserID = UserResponse.UserId;
                                        }
                                        if (UserResponse == null)
                                        {
                                            objGiftSaleRequest.UserID = objGiftSaleRequest.UserID;
                                        }
                                    }
                                }
                            }


                            returnObject = objGiftSaleRequest;
                            break;

                        // The report builds a TransactionDetails, whose user property is spelled
                        // UserId. Layout: 0 function code, 1 user, 2 start date, 3 end date, 4
                        // MID, 5 TID, 6 row count, 7 packet count, 8 merchant type.
                        case (int)ActionType.GiftcardReport:
                            TransactionDetails objGetTransactionRequest = new TransactionDetails();
                            if (dataFromXml.Length > 0 && !string.IsNullOrEmpty(dataFromXml[0]))
                            {
                                string paraFunctionCode = Convert.ToString(dataFromXml[0]).Trim();
                                objGetTransactionRequest.FunctionCode = paraFunctionCode.Length > ParadigmStaticValue.TagLength ? Convert.ToInt32(paraFunctionCode.Substring(ParadigmStaticValue.TagLength).Trim()) : 0;
                            }
                            else
                                objGetTransactionRequest.FunctionCode = 0;
                            if (dataFromXml.Length > 1 && !string.IsNullOrEmpty(dataFromXml[1]))
                            {
                                string paraUserID = Convert.ToString(dataFromXml[1]).Trim();
                                string userIdParameter = paraUserID.Length > ParadigmStaticValue.TagLength ? paraUserID.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;
                                // User resolution matches the other cases but writes to UserId on
                                // the details object.
                                if (userIdParameter.All(Char.IsDigit))
                                {
                                    objGetTransactionRequest.UserId = paraUserID.Length > ParadigmStaticValue.TagLength ? Convert.ToInt32(userIdParameter) : 0;
                                }
                                else
                                {
                                    using (GiftCardDataContextEntities giftCardDataContextEntities = new GiftCardDataContextEntities())
                                    {
                                        GiftCardUser giftCardUser = giftCardDataContextEntities.GiftCardUser.Where(uid => uid.Merchantname.ToLower().Equals(userIdParameter.ToLower())).FirstOrDefault();
                                        objGetTransactionRequest.UserId = Object.Equals(giftCardUser, null) ? 0 : giftCardUser.userid;
                                    }
                                }
                            }
                            else
                            {
                                objGetTransactionRequest.UserId = 0;
                            }
                            // A date that is missing or tag-only stays null, leaving that end of
                            // the range unset. Otherwise Convert.ToDateTime parses it with the
                            // current culture, so the sender's day and month order must match the
                            // server's, and unreadable text throws FormatException.
                            if (dataFromXml.Length > 2 && !string.IsNullOrEmpty(dataFromXml[2]) && Convert.ToString(dataFromXml[2]).Trim().Length > ParadigmStaticValue.TagLength)
                                objGetTransactionRequest.StartDateTime = Convert.ToDateTime(Convert.ToString(dataFromXml[2]).Trim().Substring(ParadigmStaticValue.TagLength).Trim());
                            else
                                objGetTransactionRequest.StartDateTime = null;
                            if (dataFromXml.Length > 3 && !string.IsNullOrEmpty(dataFromXml[3]) && Convert.ToString(dataFromXml[3]).Trim().Length > ParadigmStaticValue.TagLength)
                                objGetTransactionRequest.EndDateTime = Convert.ToDateTime(Convert.ToString(dataFromXml[3]).Trim().Substring(ParadigmStaticValue.TagLength).Trim());
                            else
                                objGetTransactionRequest.EndDateTime = null;
                            if (dataFromXml.Length > 4 && !string.IsNullOrEmpty(dataFromXml[4]))
                            {
                                string paraMID = Convert.ToString(dataFromXml[4]).Trim();
                                objGetTransactionRequest.MID = paraMID.Length > ParadigmStaticValue.TagLength ? paraMID.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;
                            }
                            else
                                objGetTransactionRequest.MID = string.Empty;
                            if (dataFromXml.Length > 5 && !string.IsNullOrEmpty(dataFromXml[5]))
                            {
                                string paraTID = Convert.ToString(dataFromXml[5]).Trim();
                                objGetTransactionRequest.TID = paraTID.Length > ParadigmStaticValue.TagLength ? paraTID.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;
                            }
                            else
                                objGetTransactionRequest.TID = string.Empty;
                            if (dataFromXml.Length > 6 && !string.IsNullOrEmpty(dataFromXml[6]))
                            {
                                string paraRowCount = Convert.ToString(dataFromXml[6]).Trim();
                                // Row count and packet count are kept as strings; no number
                                // conversion or range check happens here.
                                objGetTransactionRequest.RowCount = paraRowCount.Length > ParadigmStaticValue.TagLength ? paraRowCount.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;
                            }
                            else
                                objGetTransactionRequest.RowCount = string.Empty;
                            if (dataFromXml.Length > 7 && !string.IsNullOrEmpty(dataFromXml[7]))
                            {
                                string paraPacketCount = Convert.ToString(dataFromXml[7]).Trim();
                                objGetTransactionRequest.PacketCount = paraPacketCount.Length > ParadigmStaticValue.TagLength ? paraPacketCount.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;
                            }
                            else
                                objGetTransactionRequest.PacketCount = string.Empty;
                            if (dataFromXml.Length > 8 && !string.IsNullOrEmpty(dataFromXml[8]))
                            {
                                string paraMerchantType = Convert.ToString(dataFromXml[8]).Trim();
                                objGetTransactionRequest.MerchantType = paraMerchantType.Length > ParadigmStaticValue.TagLength ? paraMerchantType.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;
                            }
                            else
                                objGetTransactionRequest.MerchantType = string.Empty;
                            if (objGetTransactionRequest.MerchantType.Trim().ToLower().Equals("banktech") || objGetTransactionRequest.MerchantType.Trim().ToLower().Equals("restaurant"))
                                objGetTransactionRequest.IsBanktechMerchant = true;
                            else
                                objGetTransactionRequest.IsBanktechMerchant = false;
                            // The MID/TID lookup can override UserId here just as it does UserID
                            // in the transaction cases.
                            if (!string.IsNullOrEmpty(objGetTransactionRequest.MID) && !string.IsNullOrEmpty(objGetTransactionRequest.TID))
                            {
                                using (GiftCardDataContextEntities GiftCardDataContextEntities = new GiftCardDataContextEntities())
                                {
                                    GiftCardTransaction.Entities.User UserResponse = GiftCardDataContextEntities.User.Where(x => x.CreditMerchantID == objGetTransactionRequest.MID && x.CreditTerminalID == objGetTransactionRequest.TID).FirstOrDefault();
                                    if (!Object.Equals(UserResponse, null))
                                    {
                                        objGetTransactionRequest.UserId = UserResponse.UserId;
                                    }
                                    else
                                    {
                                        UserResponse = GiftCardDataContextEntities.User.Where(x => x.DebitMerchantID == objGetTransactionRequest.MID && x.DebitTerminalID == objGetTransactionRequest.TID).FirstOrDefault();
                                        if (!Object.Equals(UserResponse, null))
                                        {
                                            objGetTransactionRequest.UserId = UserResponse.UserId;
                                        }
                                        if (UserResponse == null)
                                        {
                                            objGetTransactionRequest.UserId = objGetTransactionRequest.UserId;
                                        }
                                    }
                                }
                            }
                            returnObject = objGetTransactionRequest;
                            break;

                        // The offer balance enquiry reads only positions 3 (track 2), 4 (MID), 7
                        // (PIN), 12 (purchase amount), 13 (DBA name) and 14 (gift card number).
                        // Function code, user id and TID keep their defaults, and no database
                        // lookup runs.
                        case (int)ActionType.IssuanceOfferBalanceEnquiry:
                            TransactionRequest objOfferBalanceEnquiryRequest = new TransactionRequest();
                            if (dataFromXml.Length > 3 && !string.IsNullOrEmpty(dataFromXml[3]))
                            {
                                string paraTrack2Data = Convert.ToString(dataFromXml[3]).Trim();
                                objOfferBalanceEnquiryRequest.Track2Data = paraTrack2Data.Length > ParadigmStaticValue.TagLength ? paraTrack2Data.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;
                            }
                            else
                                objOfferBalanceEnquiryRequest.Track2Data = string.Empty;
                            if (dataFromXml.Length > 4 && !string.IsNullOrEmpty(dataFromXml[4]))
                            {
                                string paraMID = Convert.ToString(dataFromXml[4]).Trim();
                                objOfferBalanceEnquiryRequest.MID = paraMID.Length > ParadigmStaticValue.TagLength ? paraMID.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;
                            }
                            else
                                objOfferBalanceEnquiryRequest.MID = string.Empty;
                            // The PIN must hold text beyond its tag, the same test the credit and
                            // balance cases use.
                            if (dataFromXml.Length > 7 && dataFromXml[7].Trim().Length > ParadigmStaticValue.TagLength)
                            {
                                string paraEncryptedPin = Convert.ToString(dataFromXml[7]).Trim();
                                objOfferBalanceEnquiryRequest.EncryptedPIN = paraEncryptedPin.Length > ParadigmStaticValue.TagLength ? paraEncryptedPin.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;
                            }
                            else
                            {
                                objOfferBalanceEnquiryRequest.EncryptedPIN = string.Empty;
                            }
                            if (dataFromXml.Length > 12 && !string.IsNullOrEmpty(dataFromXml[12]))
                            {
                                string paraPurchaseAmount = Convert.ToString(dataFromXml[12]).Trim();
                                // PurchaseAmount is parsed as a double with the current culture
                                // and is 0 when missing or tag-only.
                                objOfferBalanceEnquiryRequest.PurchaseAmount = paraPurchaseAmount.Length > ParadigmStaticValue.TagLength ? Convert.ToDouble(paraPurchaseAmount.Substring(ParadigmStaticValue.TagLength).Trim()) : Convert.ToDouble(0);
                            }
                            else
                                objOfferBalanceEnquiryRequest.PurchaseAmount = Convert.ToDouble(0);
                            if (dataFromXml.Length > 13 && !string.IsNullOrEmpty(dataFromXml[13]))
                            {
                                string paraDBAName = Convert.ToString(dataFromXml[13]).Trim();
                                objOfferBalanceEnquiryRequest.DBAName = paraDBAName.Length > ParadigmStaticValue.TagLength ? paraDBAName.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;
                            }
                            else
                                objOfferBalanceEnquiryRequest.DBAName = string.Empty;
                            if (dataFromXml.Length > 14 && !string.IsNullOrEmpty(dataFromXml[14]))
                            {
                                string paraGiftCardNumber = Convert.ToString(dataFromXml[14]).Trim();
                                // The gift card number is carried separately from the track 2
                                // data, and either may be empty.
                                objOfferBalanceEnquiryRequest.GiftCardNumber = paraGiftCardNumber.Length > ParadigmStaticValue.TagLength ? paraGiftCardNumber.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;
                            }
                            else
                                objOfferBalanceEnquiryRequest.GiftCardNumber = string.Empty;
                            returnObject = objOfferBalanceEnquiryRequest;
                            break;

                        // The offer redemption reads the same fields as the offer balance enquiry
                        // plus a device type at position 10, and no user lookup runs.
                        case (int)ActionType.IssueanceOfferRedeemgiftcard:
                            TransactionRequest objOfferRedeemRequest = new TransactionRequest();
                            if (dataFromXml.Length > 3 && !string.IsNullOrEmpty(dataFromXml[3]))
                            {
                                string paraTrack2Data = Convert.ToString(dataFromXml[3]).Trim();
                                objOfferRedeemRequest.Track2Data = paraTrack2Data.Length > ParadigmStaticValue.TagLength ? paraTrack2Data.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;
                            }
                            else
                                objOfferRedeemRequest.Track2Data = string.Empty;
                            if (dataFromXml.Length > 4 && !string.IsNullOrEmpty(dataFromXml[4]))
                            {
                                string paraMID = Convert.ToString(dataFromXml[4]).Trim();
                                objOfferRedeemRequest.MID = paraMID.Length > ParadigmStaticValue.TagLength ? paraMID.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;
                            }
                            else
                                objOfferRedeemRequest.MID = string.Empty;
                            if (dataFromXml.Length > 7 && dataFromXml[7].Trim().Length > ParadigmStaticValue.TagLength)
                            {
                                string paraEncryptedPin = Convert.ToString(dataFromXml[7]).Trim();
                                objOfferRedeemRequest.EncryptedPIN = paraEncryptedPin.Length > ParadigmStaticValue.TagLength ? paraEncryptedPin.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;

                            }
                            else
                            {
                                objOfferRedeemRequest.EncryptedPIN = string.Empty;
                            }
                            if (dataFromXml.Length > 10 && !string.IsNullOrEmpty(dataFromXml[10]))
                            {
                                string paraDeviceType = Convert.ToString(dataFromXml[10]).Trim();
                                // Here a missing or tag-only device type gives an empty string
                                // rather than the "VeriFone" default used by the credit and redeem
                                // cases.
                                objOfferRedeemRequest.DeviceType = paraDeviceType.Length > ParadigmStaticValue.TagLength ? paraDeviceType.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;
                            }
                            else
                                objOfferRedeemRequest.DeviceType = string.Empty;
                            if (dataFromXml.Length > 12 && !string.IsNullOrEmpty(dataFromXml[12]))
                            {
                                string paraPurchaseAmount = Convert.ToString(dataFromXml[12]).Trim();
                                objOfferRedeemRequest.PurchaseAmount = paraPurchaseAmount.Length > ParadigmStaticValue.TagLength ? Convert.ToDouble(paraPurchaseAmount.Substring(ParadigmStaticValue.TagLength).Trim()) : Convert.ToDouble(0);
                            }
                            else
                                objOfferRedeemRequest.PurchaseAmount = Convert.ToDouble(0);
                            if (dataFromXml.Length > 13 && !string.IsNullOrEmpty(dataFromXml[13]))
                            {
                                string paraDBAName = Convert.ToString(dataFromXml[13]).Trim();
                                objOfferRedeemRequest.DBAName = paraDBAName.Length > ParadigmStaticValue.TagLength ? paraDBAName.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;
                            }
                            else
                                objOfferRedeemRequest.DBAName = string.Empty;
                            if (dataFromXml.Length > 14 && !string.IsNullOrEmpty(dataFromXml[14]))
                            {
                                string paraGiftCardNumber = Convert.ToString(dataFromXml[14]).Trim();
                                objOfferRedeemRequest.GiftCardNumber = paraGiftCardNumber.Length > ParadigmStaticValue.TagLength ? paraGiftCardNumber.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;
                            }
                            else
                                objOfferRedeemRequest.GiftCardNumber = string.Empty;
                            returnObject = objOfferRedeemRequest;
                            break;
                        // Reset uses the balance-enquiry layout (merchant type at 6, PIN at 7) and
                        // the same user resolution, but keeps the PIN whenever its entry is not
                        // empty.
                        case (int)ActionType.ResetGiftCard:
                            TransactionRequest objResetGiftCardRequest = new TransactionRequest();
                            if (dataFromXml.Length > 0 && !string.IsNullOrEmpty(dataFromXml[0]))
                            {
                                string paraFunctionCode = Convert.ToString(dataFromXml[0]).Trim();
                                objResetGiftCardRequest.FunctionCode = paraFunctionCode.Length > ParadigmStaticValue.TagLength ? Convert.ToInt32(paraFunctionCode.Substring(ParadigmStaticValue.TagLength).Trim()) : 0;
                            }
                            else
                                objResetGiftCardRequest.FunctionCode = 0;
                            if (dataFromXml.Length > 1 && !string.IsNullOrEmpty(dataFromXml[1]))
                            {
                                string paraUserID = Convert.ToString(dataFromXml[1]).Trim();
                                string userIdParameter = paraUserID.Length > ParadigmStaticValue.TagLength ? paraUserID.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;
                                if (userIdParameter.All(Char.IsDigit))
                                {
                                    objResetGiftCardRequest.UserID = paraUserID.Length > ParadigmStaticValue.TagLength ? Convert.ToInt32(userIdParameter) : 0;
                                }
                                else
                                {
                                    using (GiftCardDataContextEntities giftCardDataContextEntities = new GiftCardDataContextEntities())
                                    {
                                        GiftCardUser giftCardUser = giftCardDataContextEntities.GiftCardUser.Where(uid => uid.Merchantname.ToLower().Equals(userIdParameter.ToLower())).FirstOrDefault();
                                        objResetGiftCardRequest.UserID = Object.Equals(giftCardUser, null) ? 0 : giftCardUser.userid;
                                    }
                                }
                            }
                            else
                            {
                                objResetGiftCardRequest.UserID = 0;
                            }
                            if (dataFromXml.Length > 2 && !string.IsNullOrEmpty(dataFromXml[2]))
                            {
                                string paraTransactionAmount = Convert.ToString(dataFromXml[2]).Trim();
                                // The amount follows the same culture-based double parsing as the
                                // other cases and is 0 when absent.
                                objResetGiftCardRequest.TransactionAmount = paraTransactionAmount.Length > ParadigmStaticValue.TagLength ? Convert.ToDouble(paraTransactionAmount.Substring(ParadigmStaticValue.TagLength).Trim()) : Convert.ToDouble(0);
                            }
                            else
                                objResetGiftCardRequest.TransactionAmount = Convert.ToDouble(0);
                            if (dataFromXml.Length > 3 && !string.IsNullOrEmpty(dataFromXml[3]))
                            {
                                string paraTrack2Data = Convert.ToString(dataFromXml[3]).Trim();
                                objResetGiftCardRequest.Track2Data = paraTrack2Data.Length > ParadigmStaticValue.TagLength ? paraTrack2Data.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;
                            }
                            else
                                objResetGiftCardRequest.Track2Data = string.Empty;
                            if (dataFromXml.Length > 4 && !string.IsNullOrEmpty(dataFromXml[4]))
                            {
                                string paraMID = Convert.ToString(dataFromXml[4]).Trim();
                                objResetGiftCardRequest.MID = paraMID.Length > ParadigmStaticValue.TagLength ? paraMID.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;
                            }
                            else
                                objResetGiftCardRequest.MID = string.Empty;
                            if (dataFromXml.Length > 5 && !string.IsNullOrEmpty(dataFromXml[5]))
                            {
                                string paraTID = Convert.ToString(dataFromXml[5]).Trim();
                                objResetGiftCardRequest.TID = paraTID.Length > ParadigmStaticValue.TagLength ? paraTID.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;
                            }
                            else
                                objResetGiftCardRequest.TID = string.Empty;
                            if (dataFromXml.Length > 6 && !string.IsNullOrEmpty(dataFromXml[6]))
                            {
                                string paraMerchantType = Convert.ToString(dataFromXml[6]).Trim();
                                objResetGiftCardRequest.MerchantType = paraMerchantType.Length > ParadigmStaticValue.TagLength ? paraMerchantType.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;
                            }
                            else
                                objResetGiftCardRequest.MerchantType = string.Empty;
                            if (objResetGiftCardRequest.MerchantType.Trim().ToLower().Equals("banktech") || objResetGiftCardRequest.MerchantType.Trim().ToLower().Equals("restaurant"))
                                objResetGiftCardRequest.IsBanktechMerchant = true;
                            else
                                objResetGiftCardRequest.IsBanktechMerchant = false;
                            if (dataFromXml.Length > 7 && !string.IsNullOrEmpty(dataFromXml[7]))
                            {
                                string paraEncryptedPin = Convert.ToString(dataFromXml[7]).Trim();
                                objResetGiftCardRequest.EncryptedPIN = paraEncryptedPin.Length > ParadigmStaticValue.TagLength ? paraEncryptedPin.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;
                            }
                            else
                            {
                                objResetGiftCardRequest.EncryptedPIN = string.Empty;
                            }
                            // A User row matched on the credit or debit MID/TID pair replaces the
                            // reset request's user, as in the other transaction cases.
                            if (!string.IsNullOrEmpty(objResetGiftCardRequest.MID) && !string.IsNullOrEmpty(objResetGiftCardRequest.TID))
                            {
                                using (GiftCardDataContextEntities GiftCardDataContextEntities = new GiftCardDataContextEntities())
                                {
                                    GiftCardTransaction.Entities.User UserResponse = GiftCardDataContextEntities.User.Where(x => x.CreditMerchantID == objResetGiftCardRequest.MID && x.CreditTerminalID == objResetGiftCardRequest.TID).FirstOrDefault();
                                    if (!Object.Equals(UserResponse, null))
                                    {
                                        objResetGiftCardRequest.UserID = UserResponse.UserId;
                                    }
                                    else
                                    {
                                        UserResponse = GiftCardDataContextEntities.User.Where(x => x.DebitMerchantID == objResetGiftCardRequest.MID && x.DebitTerminalID == objResetGiftCardRequest.TID).FirstOrDefault();
                                        if (!Object.Equals(UserResponse, null))
                                        {
                                            objResetGiftCardRequest.UserID = UserResponse.UserId;
                                        }
                                        if (UserResponse == null)
                                        {
                                            objResetGiftCardRequest.UserID = objResetGiftCardRequest.UserID;
                                        }
                                    }
                                }
                            }
                            returnObject = objResetGiftCardRequest;
                            break;
                        // Any other code is rejected with the InvalidFunctionCode resource
                        // message; this is reached only when the separator was found.
                        default: throw new Exception(GenericHandler.GetResourceValue(GiftCardResource.InvalidFunctionCode));
                    }
                }
                // The end trace is written only when parsing completes; an exception skips it.
                GenericHandler.CreateFunctionEndTrace(_methodName);
            }
            catch
            {
                // The bare throw passes the original exception on with its stack trace, so
                // conversion and lookup errors reach the caller unchanged.
                throw;
            }

            return returnObject;
        }
    }
}
