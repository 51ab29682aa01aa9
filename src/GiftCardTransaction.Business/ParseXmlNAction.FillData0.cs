/*
 * Turns one delimited request string into a typed request object, choosing the object's layout
 * from the numeric function code the caller passes in. The string is split on a shared separator
 * into tagged elements. Each element is read by its position, and its first TagLength characters
 * are stripped as the tag; what remains is converted to the field's type, or a default is used
 * when the element is missing or too short. Four of the cases build a TransactionRequest, and the
 * report case builds a TransactionDetails. Every case can replace the user id with one looked up
 * from the database. Start and end traces frame the work.
 */
#region Project Directives
using System;
using System.Linq;
using System.Text;
using GiftCardTransaction.Entities;
using PelbeTo.Utility;
#endregion

#region Namespace Directives
namespace GiftCardTransaction.Business
{
    /// <summary>
    /// Parser
    /// </summary>
    public partial class ParseXmlNAction
    {
        /// <summary>
        /// Returns a TransactionRequest for the initial, balance, adjust and balance-for-redeem
        /// codes and a TransactionDetails for the report code, typed as Object, so the caller must
        /// cast to the type that matches the code it passed. It returns null when the request holds
        /// no separator. It throws when a separator is present but the code matches no case.
        /// Conversion errors from malformed numbers or dates propagate to the caller unchanged.
        /// </summary>
        private static Object FillData0(string Request, Int32 functionCode)
        {
            String functionName = System.Reflection.MethodBase.GetCurrentMethod().Name;
            // Builds the text for the start trace. Only the request's length and the function code
            // go into it, so the request content itself, which carries card and PIN fields, is
            // never written to the start trace.
            StringBuilder functionString = new StringBuilder();
            functionString.Append("Request length : ");
            // Reports 0 for a null or empty request so the trace can be built without touching
            // Length on null. The Contains check below still dereferences Request, so a null
            // request throws there, inside the try.
            functionString.Append(string.IsNullOrEmpty(Request) ? 0 : Request.Length);
            functionString.Append(Environment.NewLine);
            functionString.Append("functionCode : ");
            functionString.Append(functionCode);
            functionString.Append(Environment.NewLine);

            // Logged before any parsing. The matching end trace is inside the try, so a request
            // that throws during parsing leaves a start trace with no end trace.
            GenericHandler.CreateFunctionStartTrace(functionName, functionString.ToString());
            // Stays null when the request has no separator. In that case no branch assigns it and
            // the method returns null, even for a function code that no case handles.
            Object returnValue = null;

            try
            {
                // A request without the separator is not split or switched on at all. This also
                // means the default branch's invalid-code exception is raised only for requests
                // that contain the separator.
                if (Request.Contains(ParadigmStaticValue.splitand))
                {
                    // The regular expression used to recognise tags comes from resources, so the
                    // split behaviour can change without a code change. A missing or changed
                    // resource changes what SplitTagOnSeperator returns for every case below.
                    String pattern = GenericHandler.GetResourceValue("Regex_RequestResponseTag");
                    // Every case below reads this array strictly by index. Adding, removing or
                    // reordering an element in the incoming format shifts every later field, and
                    // nothing here checks a field's tag name. Every access is therefore guarded by
                    // a Length check, so a short array yields defaults rather than
                    // IndexOutOfRangeException.
                    String[] transactionTaggedValue = GenericHandler.SplitTagOnSeperator(Request, ParadigmStaticValue.splitand, pattern);

                    // The switch uses the functionCode argument, not the code carried in element
                    // 0. Element 0 is only copied into FunctionCode, so a request whose own code
                    // disagrees with the argument is still parsed with the argument's layout.
                    switch (functionCode)
                    {
                        #region CaseNo: 700
                        // Initial transaction layout: 0 function code, 1 login, 2 amount, 3 track
                        // 2 data, 4 MID, 5 TID, 6 gift load request type, 7 merchant type, 8
                        // encrypted PIN, 9 order id, 10 device type, 11 employee id.
                        case (int)FunctionName.InitialGCTransaction:

                            TransactionRequest objTransactionRequest = new TransactionRequest();

                            // Every field below follows the same pattern: trim the element; if it
                            // is longer than TagLength, take the rest after the tag and trim
                            // again, otherwise use the field's default. For example, with a
                            // TagLength of 4, the element "abcd 250.75" yields "250.75", while an
                            // element of exactly 4 characters yields the default.
                            if (transactionTaggedValue.Length > 0 && !string.IsNullOrEmpty(transactionTaggedValue[0]))
                            {
                                var functionCodeParameter = Convert.ToString(transactionTaggedValue[0]).Trim();
                                // Convert.ToInt32 on the stripped text throws FormatException for
                                // non-numeric text, and OverflowException for a value beyond Int32
                                // range. Either exception propagates out of the method rather than
                                // falling back to 0.
                                objTransactionRequest.FunctionCode = functionCodeParameter.Length > ParadigmStaticValue.TagLength ? Convert.ToInt32(functionCodeParameter.Substring(ParadigmStaticValue.TagLength).Trim()) : 0;
                            }
                            else
                            {
                                objTransactionRequest.FunctionCode = 0;
                            }

                            // Element 1 carries the login. It may be a numeric user id or a
                            // merchant name, and the two are told apart by the digit test below.
                            if (transactionTaggedValue.Length > 1 && !string.IsNullOrEmpty(transactionTaggedValue[1]))
                            {
                                var login = Convert.ToString(transactionTaggedValue[1]).Trim();
                                // When the login element is no longer than the tag, the payload
                                // becomes the empty string instead of throwing from Substring.
                                var userIdParameter = login.Length > ParadigmStaticValue.TagLength ? login.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;

                                // All(char.IsDigit) is true for an empty string, so an empty
                                // payload takes this numeric branch. The length test in the next
                                // line is what turns that case into 0 instead of calling
                                // Convert.ToInt32 on an empty string.
                                if (userIdParameter.All(char.IsDigit))
                                {
                                    // Digits only, but too many of them, for example
                                    // "99999999999", still throws OverflowException here.
                                    // char.IsDigit also accepts Unicode decimal digits from other
                                    // scripts, which then reach Convert.ToInt32.
                                    objTransactionRequest.UserID = login.Length > ParadigmStaticValue.TagLength ? Convert.ToInt32(userIdParameter) : 0;//userId
                                }
                                else
                                {
                                    // A non-numeric login is treated as a merchant name. A fresh
                                    // context is created for this single lookup and disposed at
                                    // the end of the using block.
                                    using (GiftCardDataContextEntities objGiftCardDataContextEntities = new GiftCardDataContextEntities())
                                    {
                                        // Matches the merchant name without regard to case by
                                        // lower-casing both sides. If several rows match,
                                        // FirstOrDefault takes whichever row the query returns
                                        // first, since no ordering is applied.
                                        var objGiftCardUser = objGiftCardDataContextEntities.GiftCardUser.Where(uid => uid.Merchantname.ToLower().Equals(userIdParameter.ToLower())).FirstOrDefault();
                                        // An unknown merchant name resolves to user id 0 rather
                                        // than failing. The MID/TID lookup further down can still
                                        // replace this value.
                                        objTransactionRequest.UserID = Object.Equals(objGiftCardUser, null) ? 0 : objGiftCardUser.userid;//userId

                                    }
                                }
                            }
                            else
                            {
                                objTransactionRequest.UserID = 0;
                            }

                            if (transactionTaggedValue.Length > 2 && !string.IsNullOrEmpty(transactionTaggedValue[2]))
                            {
                                var transactionAmount = Convert.ToString(transactionTaggedValue[2]).Trim();
                                objTransactionRequest.TransactionAmount = transactionAmount.Length > ParadigmStaticValue.TagLength ? Convert.ToDouble(transactionAmount.Substring(ParadigmStaticValue.TagLength).Trim()) : Convert.ToDouble(0);
                            }
                            else
                            {
                                objTransactionRequest.TransactionAmount = Convert.ToDouble(0);
                            }

                            if (transactionTaggedValue.Length > 3 && !string.IsNullOrEmpty(transactionTaggedValue[3]))
                            {
                                var track2Data = Convert.ToString(transactionTaggedValue[3]).Trim();
                                // Track 2 data is kept as text after the tag is removed. An absent
                                // or too-short element becomes the empty string, never null.
                                objTransactionRequest.Track2Data = track2Data.Length > ParadigmStaticValue.TagLength ? track2Data.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;
                            }
                            else
                            {
                                objTransactionRequest.Track2Data = string.Empty;
                            }

                            // Only a fixed mask is logged when track data is present, and nothing
                            // when it is absent. The log therefore shows whether the field arrived
                            // without containing its value.
                            WriteLog("Track2Data =" + (string.IsNullOrEmpty(objTransactionRequest.Track2Data) ? string.Empty : "****"));

                            if (transactionTaggedValue.Length > 4 && !string.IsNullOrEmpty(transactionTaggedValue[4]))
                            {
                                var mid = Convert.ToString(transactionTaggedValue[4]).Trim();
                                objTransactionRequest.MID = mid.Length > ParadigmStaticValue.TagLength ? mid.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;
                            }
                            else
                            {
                                objTransactionRequest.MID = string.Empty;
                            }

                            if (transactionTaggedValue.Length > 5 && !string.IsNullOrEmpty(transactionTaggedValue[5]))
                            {
                                var tid = Convert.ToString(transactionTaggedValue[5]).Trim();
                                objTransactionRequest.TID = tid.Length > ParadigmStaticValue.TagLength ? tid.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;
                            }
                            else
                            {
                                objTransactionRequest.TID = string.Empty;
                            }

                            if (transactionTaggedValue.Length > 6 && !string.IsNullOrEmpty(transactionTaggedValue[6]))
                            {
                                var giftLoadRequestType = Convert.ToString(transactionTaggedValue[6]).Trim();
                                // The gift load request type appears only in this layout. Its
                                // presence at index 6 is why merchant type sits at 7 here but at 6
                                // in the balance and adjust layouts.
                                objTransactionRequest.GiftLoadRequestType = giftLoadRequestType.Length > ParadigmStaticValue.TagLength ? giftLoadRequestType.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;
                            }
                            else
                            {
                                objTransactionRequest.GiftLoadRequestType = string.Empty;
                            }

                            if (transactionTaggedValue.Length > 7 && !string.IsNullOrEmpty(transactionTaggedValue[7]))
                            {
                                var merchantType = Convert.ToString(transactionTaggedValue[7]).Trim();
                                objTransactionRequest.MerchantType = merchantType.Length > ParadigmStaticValue.TagLength ? merchantType.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;
                            }
                            else
                            {
                                objTransactionRequest.MerchantType = string.Empty;
                            }

                            // Merchant type is compared after trimming and lower-casing, so
                            // "BankTech", " banktech " and "Restaurant" all set the flag. Any
                            // other value, including empty, clears it.
                            if (objTransactionRequest.MerchantType.Trim().ToLower().Equals("banktech") || objTransactionRequest.MerchantType.Trim().ToLower().Equals("restaurant"))
                            {
                                objTransactionRequest.IsBanktechMerchant = true;
                            }
                            else
                            {
                                objTransactionRequest.IsBanktechMerchant = false;
                            }



                            // The PIN test checks the trimmed length against TagLength rather than
                            // using IsNullOrEmpty. This means a bare tag with no payload falls
                            // straight to the empty default.
                            if (transactionTaggedValue.Length > 8 && transactionTaggedValue[8].Trim().Length > ParadigmStaticValue.TagLength)
                            {
                                var encryptedPIN = Convert.ToString(transactionTaggedValue[8]).Trim();
                                objTransactionRequest.EncryptedPIN = encryptedPIN.Length > ParadigmStaticValue.TagLength ? encryptedPIN.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;
                            }
                            else
                            {
                                objTransactionRequest.EncryptedPIN = string.Empty;
                            }

                            // The PIN is logged only as a mask, or as nothing when it is empty, so
                            // its value is not written.
                            WriteLog("EncryptedPIN " + (string.IsNullOrEmpty(objTransactionRequest.EncryptedPIN) ? string.Empty : "****"));

                            if (transactionTaggedValue.Length > 9 && !string.IsNullOrEmpty(transactionTaggedValue[9]))
                            {
                                var orderId = Convert.ToString(transactionTaggedValue[9]).Trim();
                                // The order id is kept as raw text with no numeric conversion. Any
                                // content after the tag is accepted.
                                objTransactionRequest.OrderId = orderId.Length > ParadigmStaticValue.TagLength ? orderId.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;
                            }
                            else
                            {
                                objTransactionRequest.OrderId = string.Empty;
                            }

                            // Unlike track data and PIN, the order id is written to the log in
                            // full.
                            WriteLog("OrderID " + objTransactionRequest.OrderId);

                            if (transactionTaggedValue.Length > 10 && !string.IsNullOrEmpty(transactionTaggedValue[10]))
                            {
                                var deviceType = Convert.ToString(transactionTaggedValue[10]).Trim();
                                // Device type falls back to "VeriFone" both when element 10 is
                                // missing and when it holds only a tag. Every initial-transaction
                                // request therefore carries a non-empty device type.
                                objTransactionRequest.DeviceType = deviceType.Length > ParadigmStaticValue.TagLength ? deviceType.Substring(ParadigmStaticValue.TagLength).Trim() : "VeriFone";
                            }
                            else
                            {
                                objTransactionRequest.DeviceType = "VeriFone";
                            }

                            WriteLog("DeviceType " + objTransactionRequest.DeviceType);

                            // The employee id is read only when a login element is present. The
                            // test is on the raw element, not on the resolved UserID, so a login
                            // that resolved to 0 still lets the employee id through.
                            if (transactionTaggedValue.Length > 1 && !string.IsNullOrEmpty(transactionTaggedValue[1]))//checking employee id
                            {
                                if (transactionTaggedValue.Length > 11 && !string.IsNullOrEmpty(transactionTaggedValue[11]))
                                {
                                    var employeeId = Convert.ToString(transactionTaggedValue[11]).Trim();
                                    // A too-short element gives an empty payload. As with the
                                    // login, the digit test passes for an empty string, and the
                                    // length check in the numeric branch then produces 0.
                                    var employeeIdParameter = employeeId.Length > ParadigmStaticValue.TagLength ? employeeId.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;

                                    // A non-numeric employee id becomes 0 and is not looked up
                                    // anywhere, unlike a non-numeric login.
                                    if (employeeIdParameter.All(char.IsDigit))
                                    {
                                        objTransactionRequest.EmployeeId = employeeId.Length > ParadigmStaticValue.TagLength ? Convert.ToInt32(employeeIdParameter) : 0;
                                    }
                                    else
                                    {
                                        objTransactionRequest.EmployeeId = 0;
                                    }
                                }
                                else
                                {
                                    objTransactionRequest.EmployeeId = 0;
                                }
                            }
                            else
                            {
                                objTransactionRequest.EmployeeId = 0;
                            }
                            // The resolved employee id, including a default of 0, is always logged
                            // for this case.
                            WriteLog("EmployeeID " + objTransactionRequest.EmployeeId);


                            // When both MID and TID are present, the terminal's registered owner
                            // takes precedence over the user id from the login element. With
                            // either one empty, the login result stands.
                            if (!string.IsNullOrEmpty(objTransactionRequest.MID) && !string.IsNullOrEmpty(objTransactionRequest.TID))
                            {
                                using (GiftCardDataContextEntities objGiftCardDataContextEntities = new GiftCardDataContextEntities())
                                {
                                    // Credit merchant and terminal ids are tried first. A terminal
                                    // registered on the credit side is matched here before the
                                    // debit columns are consulted.
                                    var objUser = objGiftCardDataContextEntities.User.Where(x => x.CreditMerchantID == objTransactionRequest.MID && x.CreditTerminalID == objTransactionRequest.TID).FirstOrDefault();
                                    if (!Object.Equals(objUser, null))
                                    {
                                        objTransactionRequest.UserID = objUser.UserId;//userId
                                    }
                                    else
                                    {
                                        // Reached only when no user matched the credit pair. The
                                        // same MID and TID are compared against the debit merchant
                                        // and terminal columns.
                                        objUser = objGiftCardDataContextEntities.User.Where(x => x.DebitMerchantID == objTransactionRequest.MID && x.DebitTerminalID == objTransactionRequest.TID).FirstOrDefault();
                                        if (!Object.Equals(objUser, null))
                                        {
                                            objTransactionRequest.UserID = objUser.UserId;//userId
                                        }
                                        if (objUser == null)
                                        {
                                            // When neither pair matches, UserID keeps the value
                                            // resolved from the login element, which may be 0.
                                            objTransactionRequest.UserID = objTransactionRequest.UserID;//userId
                                        }
                                    }
                                }
                            }

                            // The request is fully populated at this point. The caller receives it
                            // typed as Object.
                            returnValue = objTransactionRequest;
                            break;
                        #endregion
                        #region CaseNo: 701
                        // Balance layout: 0 function code, 1 login, 2 amount, 3 track 2 data, 4
                        // MID, 5 TID, 6 merchant type, 7 encrypted PIN. There is no order id,
                        // device type or employee id in this layout.
                        case (int)FunctionName.GetGCBalance:

                            TransactionRequest objGetGCBalanceRequest = new TransactionRequest();
                            if (transactionTaggedValue.Length > 0 && !string.IsNullOrEmpty(transactionTaggedValue[0]))
                            {
                                var functionCodeParameter = Convert.ToString(transactionTaggedValue[0]).Trim();
                                // Same conversion as in the initial case. A non-numeric code
                                // throws, and a missing or bare tag gives 0.
                                objGetGCBalanceRequest.FunctionCode = functionCodeParameter.Length > ParadigmStaticValue.TagLength ? Convert.ToInt32(functionCodeParameter.Substring(ParadigmStaticValue.TagLength).Trim()) : 0;
                            }
                            else
                            {
                                objGetGCBalanceRequest.FunctionCode = 0;
                            }

                            if (transactionTaggedValue.Length > 1 && !string.IsNullOrEmpty(transactionTaggedValue[1]))
                            {
                                var login = Convert.ToString(transactionTaggedValue[1]).Trim();
                                var userIdParameter = login.Length > ParadigmStaticValue.TagLength ? login.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;

                                // Same login resolution as the initial case. Digit-only text
                                // becomes the id, an empty payload becomes 0, and anything else is
                                // looked up as a merchant name.
                                if (userIdParameter.All(char.IsDigit))
                                {
                                    objGetGCBalanceRequest.UserID = login.Length > ParadigmStaticValue.TagLength ? Convert.ToInt32(userIdParameter) : 0;//userId
                                }
                                else
                                {
                                    using (GiftCardDataContextEntities objGiftCardDataContextEntities = new GiftCardDataContextEntities())
                                    {
                                        var objGiftCardUser = objGiftCardDataContextEntities.GiftCardUser.Where(uid => uid.Merchantname.ToLower().Equals(userIdParameter.ToLower())).FirstOrDefault();
                                        // An unmatched merchant name gives 0, which the MID/TID
                                        // lookup below may still replace.
                                        objGetGCBalanceRequest.UserID = Object.Equals(objGiftCardUser, null) ? 0 : objGiftCardUser.userid;//userId

                                    }
                                }
                            }
                            else
                            {
                                objGetGCBalanceRequest.UserID = 0;
                            }

                            if (transactionTaggedValue.Length > 2 && !string.IsNullOrEmpty(transactionTaggedValue[2]))
                            {
                                var transactionAmount = Convert.ToString(transactionTaggedValue[2]).Trim();
                                // An amount is still parsed here, and a non-numeric amount throws
                                // FormatException just as it does for a transaction.
                                objGetGCBalanceRequest.TransactionAmount = transactionAmount.Length > ParadigmStaticValue.TagLength ? Convert.ToDouble(transactionAmount.Substring(ParadigmStaticValue.TagLength).Trim()) : Convert.ToDouble(0);
                            }
                            else
                            {
                                objGetGCBalanceRequest.TransactionAmount = Convert.ToDouble(0);
                            }


                            if (transactionTaggedValue.Length > 3 && !string.IsNullOrEmpty(transactionTaggedValue[3]))
                            {
                                var track2Data = Convert.ToString(transactionTaggedValue[3]).Trim();
                                // Unlike the initial case, this track data is not logged at all,
                                // not even masked.
                                objGetGCBalanceRequest.Track2Data = track2Data.Length > ParadigmStaticValue.TagLength ? track2Data.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;
                            }
                            else
                            {
                                objGetGCBalanceRequest.Track2Data = string.Empty;
                            }

                            if (transactionTaggedValue.Length > 4 && !string.IsNullOrEmpty(transactionTaggedValue[4]))
                            {
                                var mid = Convert.ToString(transactionTaggedValue[4]).Trim();
                                objGetGCBalanceRequest.MID = mid.Length > ParadigmStaticValue.TagLength ? mid.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;
                            }
                            else
                            {
                                objGetGCBalanceRequest.MID = string.Empty;
                            }

                            if (transactionTaggedValue.Length > 5 && !string.IsNullOrEmpty(transactionTaggedValue[5]))
                            {
                                var tid = Convert.ToString(transactionTaggedValue[5]).Trim();
                                objGetGCBalanceRequest.TID = tid.Length > ParadigmStaticValue.TagLength ? tid.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;
                            }
                            else
                            {
                                objGetGCBalanceRequest.TID = string.Empty;
                            }

                            if (transactionTaggedValue.Length > 6 && !string.IsNullOrEmpty(transactionTaggedValue[6]))
                            {
                                var merchantType = Convert.ToString(transactionTaggedValue[6]).Trim();
                                // Merchant type sits at index 6 here because this layout has no
                                // gift load request type.
                                objGetGCBalanceRequest.MerchantType = merchantType.Length > ParadigmStaticValue.TagLength ? merchantType.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;
                            }
                            else
                            {
                                objGetGCBalanceRequest.MerchantType = string.Empty;
                            }


                            if (objGetGCBalanceRequest.MerchantType.Trim().ToLower().Equals("banktech") || objGetGCBalanceRequest.MerchantType.Trim().ToLower().Equals("restaurant"))
                            {
                                objGetGCBalanceRequest.IsBanktechMerchant = true;
                            }
                            else
                            {
                                objGetGCBalanceRequest.IsBanktechMerchant = false;
                            }

                            // This case uses the same length-based PIN test as the initial case,
                            // here against index 7.
                            if (transactionTaggedValue.Length > 7 && transactionTaggedValue[7].Trim().Length > ParadigmStaticValue.TagLength)
                            {
                                var encryptedPIN = Convert.ToString(transactionTaggedValue[7]).Trim();
                                objGetGCBalanceRequest.EncryptedPIN = encryptedPIN.Length > ParadigmStaticValue.TagLength ? encryptedPIN.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;
                            }
                            else
                            {
                                objGetGCBalanceRequest.EncryptedPIN = string.Empty;
                            }


                            // The same credit-then-debit terminal lookup as the initial case
                            // overrides the login-derived user id when both MID and TID are
                            // present.
                            if (!string.IsNullOrEmpty(objGetGCBalanceRequest.MID) && !string.IsNullOrEmpty(objGetGCBalanceRequest.TID))
                            {
                                using (GiftCardDataContextEntities objGiftCardDataContextEntities = new GiftCardDataContextEntities())
                                {
                                    var objUser = objGiftCardDataContextEntities.User.Where(x => x.CreditMerchantID == objGetGCBalanceRequest.MID && x.CreditTerminalID == objGetGCBalanceRequest.TID).FirstOrDefault();
                                    if (!Object.Equals(objUser, null))
                                    {
                                        objGetGCBalanceRequest.UserID = objUser.UserId;//userId
                                    }
                                    else
                                    {
                                        // Debit columns are consulted only when the credit pair
                                        // found no user.
                                        objUser = objGiftCardDataContextEntities.User.Where(x => x.DebitMerchantID == objGetGCBalanceRequest.MID && x.DebitTerminalID == objGetGCBalanceRequest.TID).FirstOrDefault();
                                        if (!Object.Equals(objUser, null))
                                        {
                                            objGetGCBalanceRequest.UserID = objUser.UserId;//userId
                                        }
                                        if (objUser == null)
                                        {
                                            // With no terminal match, the user id from the login
                                            // element is kept.
                                            objGetGCBalanceRequest.UserID = objGetGCBalanceRequest.UserID;//userId
                                        }
                                    }
                                }
                            }


                            // Returned as a TransactionRequest, the same type the initial and
                            // adjust cases produce.
                            returnValue = objGetGCBalanceRequest;
                            break;
                        #endregion
                        #region CaseNo: 702
                        // Adjust layout: 0 to 5 as in the balance case, 6 merchant type, 7 PIN, 8
                        // allow service tax, 9 service tax, 10 taxes enabled, 11 municipal tax, 12
                        // state tax, 13 manual tax type, 14 is tip, 15 tip amount, 16 server id,
                        // 17 reduced state tax, 18 food amount, 19 partial tip flag, 20 VeriFone
                        // request flag, 21 invoice number, 23 device type, 24 employee id.
                        case (int)FunctionName.AdjustGCTransaction:

                            TransactionRequest objAdjustGCRequest = new TransactionRequest();
                            if (transactionTaggedValue.Length > 0 && !string.IsNullOrEmpty(transactionTaggedValue[0]))
                            {
                                var functionCodeParameter = Convert.ToString(transactionTaggedValue[0]).Trim();
                                // The function code from element 0 is stored as data only. The
                                // switch above has already chosen this layout from the argument.
                                objAdjustGCRequest.FunctionCode = functionCodeParameter.Length > ParadigmStaticValue.TagLength ? Convert.ToInt32(functionCodeParameter.Substring(ParadigmStaticValue.TagLength).Trim()) : 0;
                            }
                            else
                            {
                                objAdjustGCRequest.FunctionCode = 0;
                            }

                            if (transactionTaggedValue.Length > 1 && !string.IsNullOrEmpty(transactionTaggedValue[1]))
                            {
                                var login = Convert.ToString(transactionTaggedValue[1]).Trim();
                                var userIdParameter = login.Length > ParadigmStaticValue.TagLength ? login.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;

                                if (userIdParameter.All(char.IsDigit))
                                {
                                    // Login handling matches the other cases, with the same
                                    // empty-payload rule and the same overflow exception for
                                    // oversized digit strings.
                                    objAdjustGCRequest.UserID = login.Length > ParadigmStaticValue.TagLength ? Convert.ToInt32(userIdParameter) : 0;//userId
                                }
                                else
                                {
                                    using (GiftCardDataContextEntities objGiftCardDataContextEntities = new GiftCardDataContextEntities())
                                    {
                                        var objGiftCardUser = objGiftCardDataContextEntities.GiftCardUser.Where(uid => uid.Merchantname.ToLower().Equals(userIdParameter.ToLower())).FirstOrDefault();
                                        objAdjustGCRequest.UserID = Object.Equals(objGiftCardUser, null) ? 0 : objGiftCardUser.userid;//userId

                                    }
                                }
                            }
                            else
                            {
                                objAdjustGCRequest.UserID = 0;
                            }

                            if (transactionTaggedValue.Length > 2 && !string.IsNullOrEmpty(transactionTaggedValue[2]))
                            {
                                var transactionAmount = Convert.ToString(transactionTaggedValue[2]).Trim();
                                // The transaction amount stays a double, while the tax and tip
                                // amounts below are parsed as decimal.
                                objAdjustGCRequest.TransactionAmount = transactionAmount.Length > ParadigmStaticValue.TagLength ? Convert.ToDouble(transactionAmount.Substring(ParadigmStaticValue.TagLength).Trim()) : Convert.ToDouble(0);
                            }
                            else
                            {
                                objAdjustGCRequest.TransactionAmount = Convert.ToDouble(0);
                            }

                            if (transactionTaggedValue.Length > 3 && !string.IsNullOrEmpty(transactionTaggedValue[3]))
                            {
                                var track2Data = Convert.ToString(transactionTaggedValue[3]).Trim();
                                objAdjustGCRequest.Track2Data = track2Data.Length > ParadigmStaticValue.TagLength ? track2Data.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;
                            }
                            else
                            {
                                objAdjustGCRequest.Track2Data = string.Empty;
                            }

                            if (transactionTaggedValue.Length > 4 && !string.IsNullOrEmpty(transactionTaggedValue[4]))
                            {
                                var mid = Convert.ToString(transactionTaggedValue[4]).Trim();
                                objAdjustGCRequest.MID = mid.Length > ParadigmStaticValue.TagLength ? mid.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;
                            }
                            else
                            {
                                objAdjustGCRequest.MID = string.Empty;
                            }

                            if (transactionTaggedValue.Length > 5 && !string.IsNullOrEmpty(transactionTaggedValue[5]))
                            {
                                var tid = Convert.ToString(transactionTaggedValue[5]).Trim();
                                objAdjustGCRequest.TID = tid.Length > ParadigmStaticValue.TagLength ? tid.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;
                            }
                            else
                            {
                                objAdjustGCRequest.TID = string.Empty;
                            }

                            if (transactionTaggedValue.Length > 6 && !string.IsNullOrEmpty(transactionTaggedValue[6]))
                            {
                                var merchantType = Convert.ToString(transactionTaggedValue[6]).Trim();
                                objAdjustGCRequest.MerchantType = merchantType.Length > ParadigmStaticValue.TagLength ? merchantType.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;
                            }
                            else
                            {
                                objAdjustGCRequest.MerchantType = string.Empty;
                            }


                            if (objAdjustGCRequest.MerchantType.Trim().ToLower().Equals("banktech") || objAdjustGCRequest.MerchantType.Trim().ToLower().Equals("restaurant"))
                            {
                                objAdjustGCRequest.IsBanktechMerchant = true;
                            }
                            else
                            {
                                objAdjustGCRequest.IsBanktechMerchant = false;
                            }

                            // This case tests the PIN element with IsNullOrEmpty, so a bare tag
                            // reaches the length check in the next line and ends up empty just the
                            // same.
                            if (transactionTaggedValue.Length > 7 && !string.IsNullOrEmpty(transactionTaggedValue[7]))
                            {
                                var encryptedPIN = Convert.ToString(transactionTaggedValue[7]).Trim();
                                objAdjustGCRequest.EncryptedPIN = encryptedPIN.Length > ParadigmStaticValue.TagLength ? encryptedPIN.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;
                            }
                            else
                            {
                                objAdjustGCRequest.EncryptedPIN = string.Empty;
                            }

                            if (transactionTaggedValue.Length > 8 && !string.IsNullOrEmpty(transactionTaggedValue[8]))
                            {
                                var allowServiceTax = Convert.ToString(transactionTaggedValue[8]).Trim();
                                // A flag is true only when its payload is exactly "1" after
                                // trimming. Values such as "0", "true", "yes" or " 1 0" all give
                                // false, as does a missing or bare tag.
                                objAdjustGCRequest.AllowServiceTax = allowServiceTax.Length > ParadigmStaticValue.TagLength ? Convert.ToBoolean((allowServiceTax.Substring(ParadigmStaticValue.TagLength).Trim() == "1" ? 1 : 0)) : false;
                            }
                            else
                            {
                                objAdjustGCRequest.AllowServiceTax = false;
                            }

                            if (transactionTaggedValue.Length > 9 && !string.IsNullOrEmpty(transactionTaggedValue[9]))
                            {
                                var serviceTax = Convert.ToString(transactionTaggedValue[9]).Trim();
                                // Tax amounts use Convert.ToDecimal with the current culture.
                                // Non-numeric text throws FormatException, and a missing element
                                // gives 0.
                                objAdjustGCRequest.ServiceTax = serviceTax.Length > ParadigmStaticValue.TagLength ? Convert.ToDecimal(serviceTax.Substring(ParadigmStaticValue.TagLength).Trim()) : Convert.ToDecimal(0);
                            }
                            else
                            {
                                objAdjustGCRequest.ServiceTax = Convert.ToDecimal(0);
                            }

                            if (transactionTaggedValue.Length > 10 && !string.IsNullOrEmpty(transactionTaggedValue[10]))
                            {
                                var isTaxesEnabled = Convert.ToString(transactionTaggedValue[10]).Trim();
                                // Same "1"-only rule as AllowServiceTax, applied to element 10.
                                objAdjustGCRequest.IsTaxesEnabled = isTaxesEnabled.Length > ParadigmStaticValue.TagLength ? Convert.ToBoolean((isTaxesEnabled.Substring(ParadigmStaticValue.TagLength).Trim() == "1" ? 1 : 0)) : false;
                            }
                            else
                            {
                                objAdjustGCRequest.IsTaxesEnabled = false;
                            }

                            if (transactionTaggedValue.Length > 11 && !string.IsNullOrEmpty(transactionTaggedValue[11]))
                            {
                                var municipalTax = Convert.ToString(transactionTaggedValue[11]).Trim();
                                // Municipal tax is parsed as decimal from element 11. A missing or
                                // bare tag gives 0, and non-numeric text throws.
                                objAdjustGCRequest.MunicipalTax = municipalTax.Length > ParadigmStaticValue.TagLength ? Convert.ToDecimal(municipalTax.Substring(ParadigmStaticValue.TagLength).Trim()) : Convert.ToDecimal(0);
                            }
                            else
                            {
                                objAdjustGCRequest.MunicipalTax = Convert.ToDecimal(0);
                            }

                            if (transactionTaggedValue.Length > 12 && !string.IsNullOrEmpty(transactionTaggedValue[12]))
                            {
                                var stateTax = Convert.ToString(transactionTaggedValue[12]).Trim();
                                // State tax is parsed the same way from element 12.
                                objAdjustGCRequest.StateTax = stateTax.Length > ParadigmStaticValue.TagLength ? Convert.ToDecimal(stateTax.Substring(ParadigmStaticValue.TagLength).Trim()) : Convert.ToDecimal(0);
                            }
                            else
                            {
                                objAdjustGCRequest.StateTax = Convert.ToDecimal(0);
                            }

                            if (transactionTaggedValue.Length > 13 && !string.IsNullOrEmpty(transactionTaggedValue[13]))
                            {
                                var manualTaxType = Convert.ToString(transactionTaggedValue[13]).Trim();
                                // The manual tax type is kept as text, with no check against a set
                                // of allowed values.
                                objAdjustGCRequest.ManualTaxType = manualTaxType.Length > ParadigmStaticValue.TagLength ? manualTaxType.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;
                            }
                            else
                            {
                                objAdjustGCRequest.ManualTaxType = string.Empty;
                            }

                            if (transactionTaggedValue.Length > 14 && !string.IsNullOrEmpty(transactionTaggedValue[14]))
                            {
                                var isTip = Convert.ToString(transactionTaggedValue[14]).Trim();
                                // The tip flag follows the same exact-"1" rule as the other flags.
                                objAdjustGCRequest.IsTip = isTip.Length > ParadigmStaticValue.TagLength ? Convert.ToBoolean((isTip.Substring(ParadigmStaticValue.TagLength).Trim() == "1" ? 1 : 0)) : false;
                            }
                            else
                            {
                                objAdjustGCRequest.IsTip = false;
                            }

                            if (transactionTaggedValue.Length > 15 && !string.IsNullOrEmpty(transactionTaggedValue[15]))
                            {
                                var tipAmount = Convert.ToString(transactionTaggedValue[15]).Trim();
                                // The tip amount is read and defaulted independently of IsTip. A
                                // request can therefore carry a tip amount while IsTip is false,
                                // or the reverse.
                                objAdjustGCRequest.TipAmount = tipAmount.Length > ParadigmStaticValue.TagLength ? Convert.ToDecimal(tipAmount.Substring(ParadigmStaticValue.TagLength).Trim()) : Convert.ToDecimal(0);
                            }
                            else
                            {
                                objAdjustGCRequest.TipAmount = Convert.ToDecimal(0);
                            }

                            if (transactionTaggedValue.Length > 16 && !string.IsNullOrEmpty(transactionTaggedValue[16]))
                            {
                                var serverId = Convert.ToString(transactionTaggedValue[16]).Trim();
                                // The server id is parsed as an Int32. Non-numeric text throws
                                // FormatException, and an oversized value throws
                                // OverflowException.
                                objAdjustGCRequest.ServerId = serverId.Length > ParadigmStaticValue.TagLength ? Convert.ToInt32(serverId.Substring(ParadigmStaticValue.TagLength).Trim()) : Convert.ToInt32(0);
                            }
                            else
                            {
                                objAdjustGCRequest.ServerId = Convert.ToInt32(0);
                            }

                            if (transactionTaggedValue.Length > 17 && !string.IsNullOrEmpty(transactionTaggedValue[17]))
                            {
                                var reducedStateTax = Convert.ToString(transactionTaggedValue[17]).Trim();
                                // Reduced state tax is parsed as decimal from element 17,
                                // defaulting to 0 when absent.
                                objAdjustGCRequest.ReducedStateTax = reducedStateTax.Length > ParadigmStaticValue.TagLength ? Convert.ToDecimal(reducedStateTax.Substring(ParadigmStaticValue.TagLength).Trim()) : Convert.ToDecimal(0);
                            }
                            else
                            {
                                objAdjustGCRequest.ReducedStateTax = Convert.ToDecimal(0);
                            }

                            if (transactionTaggedValue.Length > 18 && !string.IsNullOrEmpty(transactionTaggedValue[18]))
                            {
                                var foodTransactionAmount = Convert.ToString(transactionTaggedValue[18]).Trim();
                                // The food transaction amount is parsed as decimal, separately
                                // from the double TransactionAmount at element 2.
                                objAdjustGCRequest.FoodTransactionAmount = foodTransactionAmount.Length > ParadigmStaticValue.TagLength ? Convert.ToDecimal(foodTransactionAmount.Substring(ParadigmStaticValue.TagLength).Trim()) : Convert.ToDecimal(0);
                            }
                            else
                            {
                                objAdjustGCRequest.FoodTransactionAmount = Convert.ToDecimal(0);
                            }

                            if (transactionTaggedValue.Length > 19 && !string.IsNullOrEmpty(transactionTaggedValue[19]))
                            {
                                var isTipPartialAdjusted = Convert.ToString(transactionTaggedValue[19]).Trim();
                                // This expression reaches the same result as the other flags by a
                                // different route: "1" maps to 1, anything else to 0, and only 1
                                // becomes true.
                                objAdjustGCRequest.IsTipPartialAdjusted = (isTipPartialAdjusted.Length > ParadigmStaticValue.TagLength ? (isTipPartialAdjusted.Substring(ParadigmStaticValue.TagLength).Trim() == "1" ? 1 : 0) : 0) == 1 ? true : false;
                            }
                            else
                            {
                                objAdjustGCRequest.IsTipPartialAdjusted = false;
                            }

                            if (transactionTaggedValue.Length > 20 && !string.IsNullOrEmpty(transactionTaggedValue[20]))
                            {
                                var isVeriFoneRequest = Convert.ToString(transactionTaggedValue[20]).Trim();
                                // The VeriFone request flag comes from element 20. It is
                                // independent of the IsVeriFone value set from element 23 below.
                                objAdjustGCRequest.IsVeriFoneRequest = (isVeriFoneRequest.Length > ParadigmStaticValue.TagLength ? (isVeriFoneRequest.Substring(ParadigmStaticValue.TagLength).Trim() == "1" ? 1 : 0) : 0) == 1 ? true : false;
                            }
                            else
                            {
                                objAdjustGCRequest.IsVeriFoneRequest = false;
                            }

                            if (transactionTaggedValue.Length > 21 && !string.IsNullOrEmpty(transactionTaggedValue[21]))
                            {
                                var invoiceNumber = Convert.ToString(transactionTaggedValue[21]).Trim();
                                // The invoice number is kept as text after the tag is removed.
                                objAdjustGCRequest.InvoiceNumber = invoiceNumber.Length > ParadigmStaticValue.TagLength ? invoiceNumber.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;
                            }
                            else
                            {
                                objAdjustGCRequest.InvoiceNumber = string.Empty;
                            }

                            // Split gift card is always false for requests parsed here, whatever
                            // the request contains.
                            objAdjustGCRequest.IsSplitGiftCard = false;
                            // Element 22 is not read; device type comes from element 23 in this
                            // layout.
                            if (transactionTaggedValue.Length > 23 && !string.IsNullOrEmpty(transactionTaggedValue[23]))
                            {
                                // IsVeriFone is set true whenever element 23 is present and
                                // non-empty, even when the device type it names is something else.
                                // In the else branch it is not assigned here.
                                objAdjustGCRequest.IsVeriFone = true;
                                var deviceType = Convert.ToString(transactionTaggedValue[23]).Trim();
                                // Unlike the initial case, a bare device-type tag yields the empty
                                // string here, not "VeriFone".
                                objAdjustGCRequest.DeviceType = deviceType.Length > ParadigmStaticValue.TagLength ? deviceType.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;
                            }
                            else
                            {
                                // The "VeriFone" default applies only when element 23 is missing
                                // or empty.
                                objAdjustGCRequest.DeviceType = "VeriFone";
                            }


                            // As in the initial case, the employee id is read only when a login
                            // element is present, here from element 24.
                            if (transactionTaggedValue.Length > 1 && !string.IsNullOrEmpty(transactionTaggedValue[1]))//checking employee id
                            {
                                if (transactionTaggedValue.Length > 24 && !string.IsNullOrEmpty(transactionTaggedValue[24]))
                                {
                                    var employeeId = Convert.ToString(transactionTaggedValue[24]).Trim();
                                    var employeeIdParameter = employeeId.Length > ParadigmStaticValue.TagLength ? employeeId.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;

                                    // A non-numeric employee id becomes 0. Digits only give an
                                    // Int32, or OverflowException for values that are too large.
                                    if (employeeIdParameter.All(char.IsDigit))
                                    {
                                        objAdjustGCRequest.EmployeeId = employeeId.Length > ParadigmStaticValue.TagLength ? Convert.ToInt32(employeeIdParameter) : 0;
                                    }
                                    else
                                    {
                                        objAdjustGCRequest.EmployeeId = 0;
                                    }
                                }
                                else
                                {
                                    objAdjustGCRequest.EmployeeId = 0;
                                }
                            }
                            else
                            {
                                objAdjustGCRequest.EmployeeId = 0;
                            }

                            // The resolved employee id is logged for the adjust case as well.
                            WriteLog("EmployeeID " + objAdjustGCRequest.EmployeeId);

                            // MID and TID override the login-derived user id by the same
                            // credit-then-debit search used in the other cases.
                            if (!string.IsNullOrEmpty(objAdjustGCRequest.MID) && !string.IsNullOrEmpty(objAdjustGCRequest.TID))
                            {
                                using (GiftCardDataContextEntities objGiftCardDataContextEntities = new GiftCardDataContextEntities())
                                {
                                    var objUser = objGiftCardDataContextEntities.User.Where(x => x.CreditMerchantID == objAdjustGCRequest.MID && x.CreditTerminalID == objAdjustGCRequest.TID).FirstOrDefault();
                                    if (!Object.Equals(objUser, null))
                                    {
                                        objAdjustGCRequest.UserID = objUser.UserId;//userId
                                    }
                                    else
                                    {
                                        objUser = objGiftCardDataContextEntities.User.Where(x => x.DebitMerchantID == objAdjustGCRequest.MID && x.DebitTerminalID == objAdjustGCRequest.TID).FirstOrDefault();
                                        if (!Object.Equals(objUser, null))
                                        {
                                            objAdjustGCRequest.UserID = objUser.UserId;//userId
                                        }
                                        if (objUser == null)
                                        {
                                            objAdjustGCRequest.UserID = objAdjustGCRequest.UserID;//userId
                                        }
                                    }
                                }
                            }

                            // The adjust request is returned as a TransactionRequest.
                            returnValue = objAdjustGCRequest;
                            break;
                        #endregion
                        #region CaseNo: 703
                        // Report layout: 0 function code, 1 login, 2 start date, 3 end date, 4
                        // MID, 5 TID, 6 row count, 7 packet count, 8 merchant type. There is no
                        // amount, track data or PIN.
                        case (int)FunctionName.GetGCReport:

                            // The report builds a TransactionDetails rather than a
                            // TransactionRequest, so its callers must cast to this type. Its user
                            // id property is spelled UserId.
                            var objReportRequest = new TransactionEntities.Request_Response.TransactionDetails();
                            if (transactionTaggedValue.Length > 0 && !string.IsNullOrEmpty(transactionTaggedValue[0]))
                            {
                                var functionCodeParameter = Convert.ToString(transactionTaggedValue[0]).Trim();
                                objReportRequest.FunctionCode = functionCodeParameter.Length > ParadigmStaticValue.TagLength ? Convert.ToInt32(functionCodeParameter.Substring(ParadigmStaticValue.TagLength).Trim()) : 0;
                            }
                            else
                            {
                                objReportRequest.FunctionCode = 0;
                            }

                            if (transactionTaggedValue.Length > 1 && !string.IsNullOrEmpty(transactionTaggedValue[1]))
                            {
                                var login = Convert.ToString(transactionTaggedValue[1]).Trim();
                                var userIdParameter = login.Length > ParadigmStaticValue.TagLength ? login.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;

                                if (userIdParameter.All(char.IsDigit))
                                {
                                    // The login-to-user-id rules are the same as in the
                                    // transaction cases, written to UserId.
                                    objReportRequest.UserId = login.Length > ParadigmStaticValue.TagLength ? Convert.ToInt32(userIdParameter) : 0;//userId
                                }
                                else
                                {
                                    using (GiftCardDataContextEntities objGiftCardDataContextEntities = new GiftCardDataContextEntities())
                                    {
                                        var objGiftCardUser = objGiftCardDataContextEntities.GiftCardUser.Where(uid => uid.Merchantname.ToLower().Equals(userIdParameter.ToLower())).FirstOrDefault();
                                        objReportRequest.UserId = Object.Equals(objGiftCardUser, null) ? 0 : objGiftCardUser.userid;//userId

                                    }
                                }
                            }
                            else
                            {
                                objReportRequest.UserId = 0;
                            }

                            // The length test is folded into the condition here, so a bare date
                            // tag takes the else branch and gives null instead of calling
                            // Substring.
                            if (transactionTaggedValue.Length > 2 && !string.IsNullOrEmpty(transactionTaggedValue[2]) && Convert.ToString(transactionTaggedValue[2]).Trim().Length > ParadigmStaticValue.TagLength)
                            {
                                var startDate = Convert.ToString(transactionTaggedValue[2]).Trim();
                                // Convert.ToDateTime parses with the current culture, so the
                                // accepted date order and separators follow the server's settings.
                                // Text that is not a date throws FormatException.
                                objReportRequest.StartDateTime = Convert.ToDateTime(startDate.Substring(ParadigmStaticValue.TagLength).Trim());
                            }
                            else
                            {
                                // A missing start date is stored as null, not as a minimum date,
                                // so the report request can tell "no bound" apart from a real
                                // date.
                                objReportRequest.StartDateTime = null;
                            }

                            if (transactionTaggedValue.Length > 3 && !string.IsNullOrEmpty(transactionTaggedValue[3]) && Convert.ToString(transactionTaggedValue[3]).Trim().Length > ParadigmStaticValue.TagLength)
                            {
                                var endDate = Convert.ToString(transactionTaggedValue[3]).Trim();
                                objReportRequest.EndDateTime = Convert.ToDateTime(endDate.Substring(ParadigmStaticValue.TagLength).Trim());
                            }
                            else
                            {
                                // The end date follows the same rule: absent or bare gives null.
                                objReportRequest.EndDateTime = null;
                            }

                            if (transactionTaggedValue.Length > 4 && !string.IsNullOrEmpty(transactionTaggedValue[4]))
                            {
                                var mid = Convert.ToString(transactionTaggedValue[4]).Trim();
                                objReportRequest.MID = mid.Length > ParadigmStaticValue.TagLength ? mid.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;
                            }
                            else
                            {
                                objReportRequest.MID = string.Empty;
                            }

                            if (transactionTaggedValue.Length > 5 && !string.IsNullOrEmpty(transactionTaggedValue[5]))
                            {
                                var tid = Convert.ToString(transactionTaggedValue[5]).Trim();
                                objReportRequest.TID = tid.Length > ParadigmStaticValue.TagLength ? tid.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;
                            }
                            else
                            {
                                objReportRequest.TID = string.Empty;
                            }

                            if (transactionTaggedValue.Length > 6 && !string.IsNullOrEmpty(transactionTaggedValue[6]))
                            {
                                var rowCount = Convert.ToString(transactionTaggedValue[6]).Trim();
                                // Row count stays a string with no numeric check, and a missing
                                // value gives the empty string.
                                objReportRequest.RowCount = rowCount.Length > ParadigmStaticValue.TagLength ? rowCount.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;
                            }
                            else
                            {
                                objReportRequest.RowCount = string.Empty;
                            }

                            if (transactionTaggedValue.Length > 7 && !string.IsNullOrEmpty(transactionTaggedValue[7]))//pkt count
                            {
                                var packetCount = Convert.ToString(transactionTaggedValue[7]).Trim();
                                // Packet count is likewise kept as unparsed text.
                                objReportRequest.PacketCount = packetCount.Length > ParadigmStaticValue.TagLength ? packetCount.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;
                            }
                            else
                            {
                                objReportRequest.PacketCount = string.Empty;
                            }

                            if (transactionTaggedValue.Length > 8 && !string.IsNullOrEmpty(transactionTaggedValue[8]))
                            {
                                var merchantType = Convert.ToString(transactionTaggedValue[8]).Trim();
                                objReportRequest.MerchantType = merchantType.Length > ParadigmStaticValue.TagLength ? merchantType.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;
                            }
                            else
                            {
                                objReportRequest.MerchantType = string.Empty;
                            }

                            // The merchant-type flag is set by the same case-insensitive
                            // "banktech" or "restaurant" comparison as in the transaction cases.
                            if (objReportRequest.MerchantType.Trim().ToLower().Equals("banktech") || objReportRequest.MerchantType.Trim().ToLower().Equals("restaurant"))
                            {
                                objReportRequest.IsBanktechMerchant = true;
                            }
                            else
                            {
                                objReportRequest.IsBanktechMerchant = false;
                            }

                            // The report request also takes its user id from the terminal's
                            // registered owner when both MID and TID are present.
                            if (!string.IsNullOrEmpty(objReportRequest.MID) && !string.IsNullOrEmpty(objReportRequest.TID))
                            {
                                using (GiftCardDataContextEntities objGiftCardDataContextEntities = new GiftCardDataContextEntities())
                                {
                                    var objUser = objGiftCardDataContextEntities.User.Where(x => x.CreditMerchantID == objReportRequest.MID && x.CreditTerminalID == objReportRequest.TID).FirstOrDefault();
                                    if (!Object.Equals(objUser, null))
                                    {
                                        objReportRequest.UserId = objUser.UserId;//userId
                                    }
                                    else
                                    {
                                        // The debit pair is tried only after the credit pair found
                                        // no user.
                                        objUser = objGiftCardDataContextEntities.User.Where(x => x.DebitMerchantID == objReportRequest.MID && x.DebitTerminalID == objReportRequest.TID).FirstOrDefault();
                                        if (!Object.Equals(objUser, null))
                                        {
                                            objReportRequest.UserId = objUser.UserId;//userId
                                        }
                                        if (objUser == null)
                                        {
                                            objReportRequest.UserId = objReportRequest.UserId;//userId
                                        }
                                    }
                                }
                            }
                            // The report request is returned typed as Object.
                            returnValue = objReportRequest;

                            break;
                        #endregion
                        #region CaseNo:704
                        // Balance-for-redeem layout is identical to the balance layout: 0 function
                        // code, 1 login, 2 amount, 3 track 2 data, 4 MID, 5 TID, 6 merchant type,
                        // 7 PIN.
                        case (int)FunctionName.GetGCBalanceForRedeem:

                            TransactionRequest objGetGCBalanceForRedeemRequest = new TransactionRequest();
                            if (transactionTaggedValue.Length > 0 && !string.IsNullOrEmpty(transactionTaggedValue[0]))
                            {
                                var functionCodeParameter = Convert.ToString(transactionTaggedValue[0]).Trim();
                                objGetGCBalanceForRedeemRequest.FunctionCode = functionCodeParameter.Length > ParadigmStaticValue.TagLength ? Convert.ToInt32(functionCodeParameter.Substring(ParadigmStaticValue.TagLength).Trim()) : 0;
                            }
                            else
                            {
                                objGetGCBalanceForRedeemRequest.FunctionCode = 0;
                            }

                            if (transactionTaggedValue.Length > 1 && !string.IsNullOrEmpty(transactionTaggedValue[1]))
                            {
                                var login = Convert.ToString(transactionTaggedValue[1]).Trim();
                                var userIdParameter = login.Length > ParadigmStaticValue.TagLength ? login.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;

                                if (userIdParameter.All(char.IsDigit))
                                {
                                    // An empty login payload passes the digit test and is turned
                                    // into 0 by the length check, exactly as in the other cases.
                                    objGetGCBalanceForRedeemRequest.UserID = login.Length > ParadigmStaticValue.TagLength ? Convert.ToInt32(userIdParameter) : 0;//userId
                                }
                                else
                                {
                                    using (GiftCardDataContextEntities objGiftCardDataContextEntities = new GiftCardDataContextEntities())
                                    {
                                        var objGiftCardUser = objGiftCardDataContextEntities.GiftCardUser.Where(uid => uid.Merchantname.ToLower().Equals(userIdParameter.ToLower())).FirstOrDefault();
                                        // An unmatched merchant name again resolves to 0 before
                                        // the terminal lookup.
                                        objGetGCBalanceForRedeemRequest.UserID = Object.Equals(objGiftCardUser, null) ? 0 : objGiftCardUser.userid;//userId

                                    }
                                }
                            }
                            else
                            {
                                objGetGCBalanceForRedeemRequest.UserID = 0;
                            }

                            if (transactionTaggedValue.Length > 2 && !string.IsNullOrEmpty(transactionTaggedValue[2]))
                            {
                                var transactionAmount = Convert.ToString(transactionTaggedValue[2]).Trim();
                                // The amount is parsed as a double with the current culture, and a
                                // missing element gives 0.
                                objGetGCBalanceForRedeemRequest.TransactionAmount = transactionAmount.Length > ParadigmStaticValue.TagLength ? Convert.ToDouble(transactionAmount.Substring(ParadigmStaticValue.TagLength).Trim()) : Convert.ToDouble(0);
                            }
                            else
                            {
                                objGetGCBalanceForRedeemRequest.TransactionAmount = Convert.ToDouble(0);
                            }


                            if (transactionTaggedValue.Length > 3 && !string.IsNullOrEmpty(transactionTaggedValue[3]))
                            {
                                var track2Data = Convert.ToString(transactionTaggedValue[3]).Trim();
                                objGetGCBalanceForRedeemRequest.Track2Data = track2Data.Length > ParadigmStaticValue.TagLength ? track2Data.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;
                            }
                            else
                            {
                                objGetGCBalanceForRedeemRequest.Track2Data = string.Empty;
                            }

                            if (transactionTaggedValue.Length > 4 && !string.IsNullOrEmpty(transactionTaggedValue[4]))
                            {
                                var mid = Convert.ToString(transactionTaggedValue[4]).Trim();
                                objGetGCBalanceForRedeemRequest.MID = mid.Length > ParadigmStaticValue.TagLength ? mid.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;
                            }
                            else
                            {
                                objGetGCBalanceForRedeemRequest.MID = string.Empty;
                            }

                            if (transactionTaggedValue.Length > 5 && !string.IsNullOrEmpty(transactionTaggedValue[5]))
                            {
                                var tid = Convert.ToString(transactionTaggedValue[5]).Trim();
                                objGetGCBalanceForRedeemRequest.TID = tid.Length > ParadigmStaticValue.TagLength ? tid.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;
                            }
                            else
                            {
                                objGetGCBalanceForRedeemRequest.TID = string.Empty;
                            }

                            if (transactionTaggedValue.Length > 6 && !string.IsNullOrEmpty(transactionTaggedValue[6]))
                            {
                                var merchantType = Convert.ToString(transactionTaggedValue[6]).Trim();
                                objGetGCBalanceForRedeemRequest.MerchantType = merchantType.Length > ParadigmStaticValue.TagLength ? merchantType.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;
                            }
                            else
                            {
                                objGetGCBalanceForRedeemRequest.MerchantType = string.Empty;
                            }


                            if (objGetGCBalanceForRedeemRequest.MerchantType.Trim().ToLower().Equals("banktech") || objGetGCBalanceForRedeemRequest.MerchantType.Trim().ToLower().Equals("restaurant"))
                            {
                                objGetGCBalanceForRedeemRequest.IsBanktechMerchant = true;
                            }
                            else
                            {
                                objGetGCBalanceForRedeemRequest.IsBanktechMerchant = false;
                            }

                            // The PIN element is tested with IsNullOrEmpty here, like the adjust
                            // case and unlike the plain balance case. A bare tag still yields the
                            // empty string.
                            if (transactionTaggedValue.Length > 7 && !string.IsNullOrEmpty(transactionTaggedValue[7]))
                            {
                                var encryptedPIN = Convert.ToString(transactionTaggedValue[7]).Trim();
                                objGetGCBalanceForRedeemRequest.EncryptedPIN = encryptedPIN.Length > ParadigmStaticValue.TagLength ? encryptedPIN.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;
                            }
                            else
                            {
                                objGetGCBalanceForRedeemRequest.EncryptedPIN = string.Empty;
                            }


                            // The credit-then-debit terminal lookup overrides the login-derived
                            // user id when both MID and TID are present.
                            if (!string.IsNullOrEmpty(objGetGCBalanceForRedeemRequest.MID) && !string.IsNullOrEmpty(objGetGCBalanceForRedeemRequest.TID))
                            {
                                using (GiftCardDataContextEntities objGiftCardDataContextEntities = new GiftCardDataContextEntities())
                                {
                                    var objUser = objGiftCardDataContextEntities.User.Where(x => x.CreditMerchantID == objGetGCBalanceForRedeemRequest.MID && x.CreditTerminalID == objGetGCBalanceForRedeemRequest.TID).FirstOrDefault();
                                    if (!Object.Equals(objUser, null))
                                    {
                                        objGetGCBalanceForRedeemRequest.UserID = objUser.UserId;//userId
                                    }
                                    else
                                    {
                                        objUser = objGiftCardDataContextEntities.User.Where(x => x.DebitMerchantID == objGetGCBalanceForRedeemRequest.MID && x.DebitTerminalID == objGetGCBalanceForRedeemRequest.TID).FirstOrDefault();
                                        if (!Object.Equals(objUser, null))
                                        {
                                            objGetGCBalanceForRedeemRequest.UserID = objUser.UserId;//userId
                                        }
                                        if (objUser == null)
                                        {
                                            // With no terminal match, the login-derived user id is
                                            // kept.
                                            objGetGCBalanceForRedeemRequest.UserID = objGetGCBalanceForRedeemRequest.UserID;//userId
                                        }
                                    }
                                }
                            }


                            // The request is returned as a TransactionRequest.
                            returnValue = objGetGCBalanceForRedeemRequest;
                            break;
                        #endregion
                        // Any function code other than the five handled cases throws, but only for
                        // requests that contain the separator.
                        default:
                            // The message is loaded from resources by the InvalidFunctionCode key.
                            // A plain Exception is raised, so callers cannot catch this case by a
                            // more specific type.
                            throw new Exception(GenericHandler.GetResourceValue(GiftCardResource.InvalidFunctionCode));
                    }
                }
                // Reached only when no exception was thrown. It runs both after a successful case
                // and when the request had no separator.
                GenericHandler.CreateFunctionEndTrace(functionName);
            }
            catch
            {
                // Rethrows with the original stack trace preserved. No logging or cleanup happens
                // here, and the end trace is skipped on this path.
                throw;
            }

            // Returns null when the request had no separator; otherwise returns the object built
            // by the matching case.
            return returnValue;

        }
    }
}
#endregion
