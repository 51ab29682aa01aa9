/*
 * Turns one raw, separator-delimited gift card request into a TransactionRequest for a set of EMV
 * function codes, and returns it as object. The text is split on ParadigmStaticValue.splitand with
 * a resource-supplied regex, and each field is found by its position in the array, not by its tag.
 * For every field the first TagLength characters are cut off as the tag and the rest is trimmed.
 * The functionCode argument picks the positional layout, and the layouts differ from index 6
 * onward. After the fields are read, a MID/TID pair that matches a User row replaces the user ID
 * taken from the request, and a request without the separator comes back as null.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using GiftCardTransaction.Entities;
using System.Reflection;
using PelbeTo.Utility;
using GiftCardTransaction.Log;
using GiftCardTransaction.GCOracleDataTypes;
using SyrarioOracleDataTypes;
using GiftCardTransaction.DAL.Security;
using GiftCardTransaction.Business.Handlers;
using GiftCardTransaction.TransactionEntities.EnumClasses;
using DigitalGiftCard;
using DigitalGiftCard.Entities;
using System.Web;
using GiftCardTransaction.DAL;

namespace GiftCardTransaction.Business
{
    public partial class ParseXmlNAction
    {

        /// <summary>
        /// To Fill data for gift card request
        /// </summary>

        private static object FillData(string Request, int functionCode)
        {
            // The method name is read once through reflection. The same string labels both the
            // start trace and the end trace that GenericHandler writes at the bottom, so the two
            // entries can be paired.
            string methodName = MethodBase.GetCurrentMethod().Name;
            StringBuilder input = new StringBuilder();
            // Only the length of the request goes into the trace, never its content. A null
            // Request is logged as length 0 here, but past the trace Request must be non-null,
            // because Contains is called on it.
            input.Append("Request length : " + (string.IsNullOrEmpty(Request) ? 0 : Request.Length));
            input.Append(Environment.NewLine);
            input.Append("functionCode : " + functionCode);
            input.Append(Environment.NewLine);
            // The start trace is written before any parsing. A request that later fails with a
            // conversion or database exception still leaves a start entry, but it gets no matching
            // end entry, since the exception leaves the try block before CreateFunctionEndTrace.
            GenericHandler.CreateFunctionStartTrace(methodName, input.ToString());
            // Holds the result and stays null unless a switch case assigns it. A request without
            // the separator therefore returns null to the caller instead of throwing, and the
            // caller must handle that null.
            object data = null;
            try
            {

                // Only requests containing the separator are parsed at all. String.Contains with a
                // string argument is an ordinal, case-sensitive substring test. When it fails,
                // control skips the whole switch, writes the end trace and returns null.
                if (Request.Contains(ParadigmStaticValue.splitand))
                {
                    // The pattern comes from the resource key Regex_RequestResponseTag and is
                    // passed to SplitTagOnSeperator together with the separator. The field order
                    // that every case below relies on is whatever that helper returns for this
                    // pattern.
                    string regEx = GenericHandler.GetResourceValue("Regex_RequestResponseTag");
                    // Each array element is one tagged field. Every case reads fields by fixed
                    // index and strips the first TagLength characters as the tag. Before each read
                    // (other than the PIN field) the code checks that the array is long enough and
                    // the element is non-empty, so a missing trailing field falls back to 0, 0.0
                    // or an empty string instead of throwing IndexOutOfRangeException.
                    string[] requestToParse = GenericHandler.SplitTagOnSeperator(Request, ParadigmStaticValue.splitand, regEx);
                    // The branch is chosen by the functionCode argument, not by the function code
                    // text inside the request. Field 0 is parsed into FunctionCode separately and
                    // is never compared with the argument here, so the two can disagree. Any code
                    // that is not listed reaches the default branch and throws.
                    switch (functionCode)
                    {
                        // Check-balance layout: 0 function code, 1 user, 2 amount, 3 Track2Data, 4
                        // MID, 5 TID, 6 GiftLoadRequestType, 7 MerchantType, 8 encrypted PIN, 11
                        // employee ID. Indexes 9 and 10 are not read. It is the only case that
                        // assigns EmployeeId.
                        case (int)FunctionCode.CheckBalanceEmvRequest:
                            // The order of steps matters. MerchantType must be set before the
                            // IsBelviriaMerchant test reads it, and MID and TID must be set before
                            // the User lookup at the end of the case, which can overwrite the
                            // UserID parsed from field 1.
                            var transactionRequestForCheckBalance = new TransactionRequest();
                            // Index 0 carries the request's own function code. The text after the
                            // tag goes through Convert.ToInt32, so a non-numeric value throws
                            // FormatException and aborts the whole parse rather than defaulting to
                            // 0.
                            if (requestToParse != null && requestToParse.Length > 0 && !string.IsNullOrEmpty(requestToParse[0]))
                            {
                                //To get FunctionCode
                                string functionCodeRequest = Convert.ToString(requestToParse[0]).Trim();
                                // For example, a field made of the tag followed by " 12 " becomes
                                // "12" after Substring and Trim, so FunctionCode is 12. A field of
                                // exactly TagLength characters fails the length test and gives 0.
                                transactionRequestForCheckBalance.FunctionCode = functionCodeRequest.Length > ParadigmStaticValue.TagLength ? Convert.ToInt32(functionCodeRequest.Substring(ParadigmStaticValue.TagLength).Trim()) : 0;
                            }
                            else
                            {
                                // A missing or empty field 0 sets FunctionCode to 0 instead of
                                // failing, so the object is still built.
                                transactionRequestForCheckBalance.FunctionCode = 0;
                            }
                            // Index 1 identifies the merchant user, either as a numeric user ID or
                            // as a merchant name that is looked up in GiftCardUser.
                            if (requestToParse.Length > 1 && !string.IsNullOrEmpty(requestToParse[1]))
                            {
                                //To get UserID
                                string userID = Convert.ToString(requestToParse[1]).Trim();
                                // The tag is removed first. When the field is no longer than the
                                // tag, userIdParameter is the empty string.
                                string userIdParameter = userID.Length > ParadigmStaticValue.TagLength ? userID.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;
                                // Enumerable.All returns true for an empty sequence. A field
                                // holding only the tag therefore takes this numeric branch and
                                // ends as 0, rather than looking up a merchant with an empty name.
                                // Any character that is not a digit, a space inside the value for
                                // example, sends the value to the name lookup.
                                if (userIdParameter.All(char.IsDigit))
                                {
                                    // For example, a tag followed by "1045" gives UserID 1045. A
                                    // run of digits too large for int makes Convert.ToInt32 throw
                                    // OverflowException, which ends the parse.
                                    transactionRequestForCheckBalance.UserID = userID.Length > ParadigmStaticValue.TagLength ? Convert.ToInt32(userIdParameter) : 0;
                                }
                                else
                                {
                                    // A non-numeric value is treated as a merchant name. It is
                                    // resolved through a short-lived data context that is disposed
                                    // when the using block ends.
                                    using (var entities = new GiftCardDataContextEntities())
                                    {
                                        // Both sides are lowercased, so "Main Store" in the
                                        // request matches a stored "main store". No ordering is
                                        // given, so if several rows share the name, FirstOrDefault
                                        // takes whichever one comes back first.
                                        GiftCardUser objResult = entities.GiftCardUser.Where(uid => uid.Merchantname.ToLower().Equals(userIdParameter.ToLower())).FirstOrDefault();
                                        // An unknown merchant name gives UserID 0 rather than an
                                        // error. The MID/TID lookup at the end of the case can
                                        // still replace that value.
                                        transactionRequestForCheckBalance.UserID = Object.Equals(objResult, null) ? 0 : objResult.userid;
                                    }
                                }
                            }
                            else
                            {
                                // No user field: UserID starts at 0, and only the MID/TID lookup
                                // below can change it.
                                transactionRequestForCheckBalance.UserID = 0;
                            }

                            // Index 2 is the transaction amount, which is parsed as a double.
                            if (requestToParse.Length > 2 && !string.IsNullOrEmpty(requestToParse[2]))
                            {
                                //to  get Trasaction Amount
                                string transactionAmount = Convert.ToString(requestToParse[2]).Trim();
                                transactionRequestForCheckBalance.TransactionAmount = transactionAmount.Length > ParadigmStaticValue.TagLength ? Convert.ToDouble(transactionAmount.Substring(ParadigmStaticValue.TagLength).Trim()) : Convert.ToDouble(0);
                            }
                            else
                            {
                                // A missing amount field defaults to 0.0.
                                transactionRequestForCheckBalance.TransactionAmount = Convert.ToDouble(0);
                            }
                            // Index 3 is the card data. In this case it is stored exactly as
                            // received after the tag. The complete and load-value cases shorten it
                            // instead.
                            if (requestToParse.Length > 3 && !string.IsNullOrEmpty(requestToParse[3]))
                            {
                                //To get Track2Data
                                string cardNumber = Convert.ToString(requestToParse[3]).Trim();
                                transactionRequestForCheckBalance.Track2Data = cardNumber.Length > ParadigmStaticValue.TagLength ? cardNumber.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;
                            }
                            else
                            {
                                transactionRequestForCheckBalance.Track2Data = string.Empty;
                            }
                            // Index 4 is the merchant ID. Together with the terminal ID at index
                            // 5, it drives the User lookup that closes the case.
                            if (requestToParse.Length > 4 && !string.IsNullOrEmpty(requestToParse[4]))
                            {
                                //To get MID
                                string MID = Convert.ToString(requestToParse[4]).Trim();
                                // Stored as text, with no format or length check. Matching against
                                // the User table is by exact string equality, so surrounding
                                // spaces are removed first by Trim.
                                transactionRequestForCheckBalance.MID = MID.Length > ParadigmStaticValue.TagLength ? MID.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;
                            }
                            else
                            {
                                transactionRequestForCheckBalance.MID = string.Empty;
                            }
                            if (requestToParse.Length > 5 && !string.IsNullOrEmpty(requestToParse[5]))
                            {
                                //To get TID
                                string TID = Convert.ToString(requestToParse[5]).Trim();
                                // An empty TID, whether the field is missing or holds only the
                                // tag, disables the MID/TID lookup. The user ID from field 1 then
                                // stands.
                                transactionRequestForCheckBalance.TID = TID.Length > ParadigmStaticValue.TagLength ? TID.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;
                            }
                            else
                            {
                                transactionRequestForCheckBalance.TID = string.Empty;
                            }
                            // Index 6 is GiftLoadRequestType only in the two check-balance
                            // layouts. The other cases read MerchantType from this position.
                            if (requestToParse.Length > 6 && !string.IsNullOrEmpty(requestToParse[6]))
                            {
                                //To get GiftLoadRequestType
                                string giftLoadRequestType = Convert.ToString(requestToParse[6]).Trim();
                                // The request type is kept as a plain string. It is not checked
                                // against any list of values here.
                                transactionRequestForCheckBalance.GiftLoadRequestType = giftLoadRequestType.Length > ParadigmStaticValue.TagLength ? giftLoadRequestType.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;
                            }
                            else
                            {
                                transactionRequestForCheckBalance.GiftLoadRequestType = string.Empty;
                            }
                            // MerchantType sits at index 7 in this layout, one place later than in
                            // the activate, load and continue layouts.
                            if (requestToParse.Length > 7 && !string.IsNullOrEmpty(requestToParse[7]))
                            {
                                //To get MerchantType
                                string merchantType = Convert.ToString(requestToParse[7]).Trim();
                                transactionRequestForCheckBalance.MerchantType = merchantType.Length > ParadigmStaticValue.TagLength ? merchantType.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;
                            }
                            else
                            {
                                // An absent merchant type becomes an empty string, not null. That
                                // keeps the Trim and ToLower calls in the test below from
                                // throwing.
                                transactionRequestForCheckBalance.MerchantType = string.Empty;
                            }
                            //Assign IsBelviriaMerchant
                            if (transactionRequestForCheckBalance.MerchantType.Trim().ToLower().Equals("belviria")
                                || (transactionRequestForCheckBalance.MerchantType.Trim().ToLower().Equals("restaurant")))
                            {
                                // The flag is set when MerchantType, trimmed and lowercased with
                                // the current culture, equals "belviria" or "restaurant". For
                                // example, " Restaurant " qualifies, while "restaurants" and the
                                // empty default do not.
                                transactionRequestForCheckBalance.IsBelviriaMerchant = true;
                            }
                            else
                            {
                                // Any other merchant type, including the empty default, clears the
                                // flag.
                                transactionRequestForCheckBalance.IsBelviriaMerchant = false;
                            }
                            // To Get EncryptedPIN
                            if (requestToParse.Length > 8 && requestToParse[8].Trim().Length > ParadigmStaticValue.TagLength)
                            {
                                // The PIN field is tested by its trimmed length rather than by
                                // emptiness. It must be longer than the tag, so a tag with nothing
                                // after it leaves EncryptedPIN empty. The value is kept as
                                // received, with no decryption in this method.
                                string encryptedPin = Convert.ToString(requestToParse[8]).Trim();
                                transactionRequestForCheckBalance.EncryptedPIN = encryptedPin.Length > ParadigmStaticValue.TagLength ? encryptedPin.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;
                            }
                            else
                            {
                                // A missing or tag-only PIN field leaves EncryptedPIN as an empty
                                // string.
                                transactionRequestForCheckBalance.EncryptedPIN = string.Empty;
                            }

                            // The employee ID is read only when field 1 is present. A request
                            // without a user field gets EmployeeId 0 even if index 11 is filled.
                            if (requestToParse != null && requestToParse.Length > 1 && !string.IsNullOrEmpty(requestToParse[1]))
                            {
                                //To get Employee ID
                                if (requestToParse.Length > 11 && !string.IsNullOrEmpty(requestToParse[11]))
                                {

                                    // Index 11 holds the employee ID, with indexes 9 and 10
                                    // skipped. A request therefore needs at least twelve fields
                                    // for this value to be read.
                                    string mEmployeeId = Convert.ToString(requestToParse[11]).Trim();
                                    string parameter = mEmployeeId.Length > ParadigmStaticValue.TagLength ? mEmployeeId.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;
                                    // As with the user field, an empty remainder passes the digit
                                    // test and gives 0. Unlike the user field, non-numeric text is
                                    // not looked up anywhere; it simply yields 0.
                                    if (parameter.All(char.IsDigit))
                                    {
                                        // For example, a tag followed by "007" gives EmployeeId 7,
                                        // since Convert.ToInt32 drops leading zeros.
                                        transactionRequestForCheckBalance.EmployeeId = mEmployeeId.Length > ParadigmStaticValue.TagLength ? Convert.ToInt32(parameter) : 0;
                                    }
                                    else
                                    {
                                        transactionRequestForCheckBalance.EmployeeId = 0;
                                    }
                                }
                                else
                                {
                                    // Fewer than twelve fields, or an empty field 11, gives
                                    // EmployeeId 0.
                                    transactionRequestForCheckBalance.EmployeeId = 0;
                                }
                            }
                            else
                            {
                                // No user field means no employee ID either, as set out above.
                                transactionRequestForCheckBalance.EmployeeId = 0;
                            }
                            // The log line carries the final EmployeeId, including the 0 produced
                            // by a missing or non-numeric value.
                            WriteLog("EmployeeID " + transactionRequestForCheckBalance.EmployeeId);

                            // The lookup runs after all fields are read, so it can override the
                            // UserID from field 1. It needs both MID and TID to be non-empty; a
                            // MID alone or a TID alone is ignored.
                            if (!string.IsNullOrEmpty(transactionRequestForCheckBalance.MID) && !string.IsNullOrEmpty(transactionRequestForCheckBalance.TID))
                            {
                                // A new data context is opened for this lookup, separate from the
                                // one used for the merchant name, and it is disposed when the
                                // block ends.
                                using (var entities = new GiftCardDataContextEntities())
                                {
                                    // The credit merchant and terminal IDs are tried first, using
                                    // exact equality on both columns. A match sets UserID to that
                                    // row's UserId, replacing the numeric or name-based value. If
                                    // several rows match, the first one returned is used.
                                    User objResult = entities.User.Where(x => x.CreditMerchantID == transactionRequestForCheckBalance.MID && x.CreditTerminalID == transactionRequestForCheckBalance.TID).FirstOrDefault();
                                    if (!Object.Equals(objResult, null))
                                    {
                                        transactionRequestForCheckBalance.UserID = objResult.UserId;
                                    }
                                    else //if Credit mid, tid , not found check debit mid tid
                                    {
                                        // The debit pair is queried only when no credit pair
                                        // matched, so the credit columns take precedence. For
                                        // example, if the MID/TID pair equals one row's credit
                                        // columns and another row's debit columns, the first row's
                                        // UserId is used.
                                        objResult = entities.User.Where(x => x.DebitMerchantID == transactionRequestForCheckBalance.MID && x.DebitTerminalID == transactionRequestForCheckBalance.TID).FirstOrDefault();
                                        if (!Object.Equals(objResult, null))
                                        {
                                            transactionRequestForCheckBalance.UserID = objResult.UserId;
                                        }
                                        if (objResult == null) //still doesnt found, then take userid recieved in request
                                        {
                                            // When neither pair matches, UserID keeps whatever
                                            // field 1 produced: a number, the result of the
                                            // merchant name lookup, or 0. This assignment leaves
                                            // the value unchanged.
                                            transactionRequestForCheckBalance.UserID = transactionRequestForCheckBalance.UserID;     //shw as it is
                                        }
                                    }
                                }
                            }
                            // The populated request is returned as object, so callers must cast it
                            // back to TransactionRequest.
                            data = transactionRequestForCheckBalance;
                            break;

                        // Activate-and-load layout: fields 0 to 5 as in the check-balance case,
                        // then MerchantType at 6 and the encrypted PIN at 7. GiftLoadRequestType
                        // and the employee ID are not read, so those properties are not assigned
                        // here.
                        case (int)FunctionCode.ActivateAndLoadEmvRequest:
                            TransactionRequest transactionRequestForActivateAndLoad = new TransactionRequest();
                            if (requestToParse != null && requestToParse.Length > 0 && !string.IsNullOrEmpty(requestToParse[0]))
                            {
                                //To get FunctionCode
                                string transactionCode = Convert.ToString(requestToParse[0]).Trim();
                                // The tag is stripped the same way as elsewhere. A non-numeric
                                // code after the tag throws FormatException from Convert.ToInt32,
                                // and a tag-only field gives 0.
                                transactionRequestForActivateAndLoad.FunctionCode = transactionCode.Length > ParadigmStaticValue.TagLength ? Convert.ToInt32(transactionCode.Substring(ParadigmStaticValue.TagLength).Trim()) : 0;
                            }
                            else
                            {
                                transactionRequestForActivateAndLoad.FunctionCode = 0;
                            }

                            if (requestToParse.Length > 1 && !string.IsNullOrEmpty(requestToParse[1]))
                            {
                                //To get UserID
                                string userID = Convert.ToString(requestToParse[1]).Trim();
                                string userIdParameter = userID.Length > ParadigmStaticValue.TagLength ? userID.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;
                                // Empty text after the tag counts as all digits and gives 0. Any
                                // other text that is not all digits goes to the merchant name
                                // lookup below.
                                if (userIdParameter.All(char.IsDigit))
                                {
                                    transactionRequestForActivateAndLoad.UserID = userID.Length > ParadigmStaticValue.TagLength ? Convert.ToInt32(userIdParameter) : 0;
                                }
                                else
                                {
                                    using (var entities = new GiftCardDataContextEntities())
                                    {
                                        // The merchant name is matched case-insensitively. If no
                                        // row matches, UserID is 0 until the MID/TID lookup runs.
                                        GiftCardUser objResult = entities.GiftCardUser.Where(uid => uid.Merchantname.ToLower().Equals(userIdParameter.ToLower())).FirstOrDefault();
                                        transactionRequestForActivateAndLoad.UserID = Object.Equals(objResult, null) ? 0 : objResult.userid;
                                    }
                                }
                            }
                            else
                            {
                                transactionRequestForActivateAndLoad.UserID = 0;
                            }
                            if (requestToParse.Length > 2 && !string.IsNullOrEmpty(requestToParse[2]))
                            {
                                //to  get Trasaction Amount
                                string mTransactionAmount = Convert.ToString(requestToParse[2]).Trim();
                                // The amount follows the current culture's number format, as in
                                // the check-balance case. Invalid text throws FormatException.
                                transactionRequestForActivateAndLoad.TransactionAmount = mTransactionAmount.Length > ParadigmStaticValue.TagLength ? Convert.ToDouble(mTransactionAmount.Substring(ParadigmStaticValue.TagLength).Trim()) : Convert.ToDouble(0);
                            }
                            else
                            {
                                transactionRequestForActivateAndLoad.TransactionAmount = Convert.ToDouble(0);
                            }
                            if (requestToParse.Length > 3 && !string.IsNullOrEmpty(requestToParse[3]))
                            {
                                //To get Track2Data
                                string mCardNumber = Convert.ToString(requestToParse[3]).Trim();
                                // Track2Data is kept as received after the tag, without the
                                // shortening done in the complete and load-value cases.
                                transactionRequestForActivateAndLoad.Track2Data = mCardNumber.Length > ParadigmStaticValue.TagLength ? mCardNumber.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;
                            }
                            else
                            {
                                transactionRequestForActivateAndLoad.Track2Data = string.Empty;
                            }
                            if (requestToParse.Length > 4 && !string.IsNullOrEmpty(requestToParse[4]))
                            {
                                //To get MID
                                string MID = Convert.ToString(requestToParse[4]).Trim();
                                // The MID comes from index 4, as in every layout in this method.
                                // Both MID and TID must be non-empty for the lookup at the end of
                                // the case to run.
                                transactionRequestForActivateAndLoad.MID = MID.Length > ParadigmStaticValue.TagLength ? MID.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;
                            }
                            else
                            {
                                transactionRequestForActivateAndLoad.MID = string.Empty;
                            }
                            if (requestToParse.Length > 5 && !string.IsNullOrEmpty(requestToParse[5]))
                            {
                                //To get TID
                                string TID = Convert.ToString(requestToParse[5]).Trim();
                                transactionRequestForActivateAndLoad.TID = TID.Length > ParadigmStaticValue.TagLength ? TID.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;
                            }
                            else
                            {
                                transactionRequestForActivateAndLoad.TID = string.Empty;
                            }
                            // MerchantType is read from index 6 here, one position earlier than in
                            // the check-balance layout.
                            if (requestToParse.Length > 6 && !string.IsNullOrEmpty(requestToParse[6]))
                            {
                                //To get MerchantType
                                string mMerchantType = Convert.ToString(requestToParse[6]).Trim();
                                transactionRequestForActivateAndLoad.MerchantType = mMerchantType.Length > ParadigmStaticValue.TagLength ? mMerchantType.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;
                            }
                            else
                            {
                                transactionRequestForActivateAndLoad.MerchantType = string.Empty;
                            }
                            //Assign IsBelviriaMerchant
                            if (transactionRequestForActivateAndLoad.MerchantType.Trim().ToLower().Equals("belviria")
                                || (transactionRequestForActivateAndLoad.MerchantType.Trim().ToLower().Equals("restaurant")))
                            {
                                // The same "belviria" or "restaurant" test as in the first case,
                                // applied to the index 6 value.
                                transactionRequestForActivateAndLoad.IsBelviriaMerchant = true;
                            }
                            else
                            {
                                transactionRequestForActivateAndLoad.IsBelviriaMerchant = false;
                            }
                            // To Get EncryptedPIN
                            if (requestToParse.Length > 7 && requestToParse[7].Trim().Length > ParadigmStaticValue.TagLength)
                            {
                                // The PIN is at index 7 in this layout. A field that is not longer
                                // than the tag after trimming leaves EncryptedPIN empty.
                                string encryptedPin = Convert.ToString(requestToParse[7]).Trim();
                                transactionRequestForActivateAndLoad.EncryptedPIN = encryptedPin.Length > ParadigmStaticValue.TagLength ? encryptedPin.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;
                            }
                            else
                            {
                                transactionRequestForActivateAndLoad.EncryptedPIN = string.Empty;
                            }
                            // The closing lookup: the credit MID/TID pair is tried first, then the
                            // debit pair, and any matching row's UserId overrides the value from
                            // field 1.
                            if (!string.IsNullOrEmpty(transactionRequestForActivateAndLoad.MID) && !string.IsNullOrEmpty(transactionRequestForActivateAndLoad.TID))
                            {
                                using (var entities = new GiftCardDataContextEntities())
                                {
                                    User objResult = entities.User.Where(x => x.CreditMerchantID == transactionRequestForActivateAndLoad.MID && x.CreditTerminalID == transactionRequestForActivateAndLoad.TID).FirstOrDefault();
                                    if (!Object.Equals(objResult, null))
                                    {
                                        transactionRequestForActivateAndLoad.UserID = objResult.UserId;
                                    }
                                    else //if Credit mid, tid , not found check debit mid tid
                                    {
                                        objResult = entities.User.Where(x => x.DebitMerchantID == transactionRequestForActivateAndLoad.MID && x.DebitTerminalID == transactionRequestForActivateAndLoad.TID).FirstOrDefault();
                                        if (!Object.Equals(objResult, null))
                                        {
                                            transactionRequestForActivateAndLoad.UserID = objResult.UserId;
                                        }
                                        if (objResult == null) //still doesnt found, then take userid recieved in request
                                        {
                                            // With no matching row, the user ID parsed from field
                                            // 1 stays in place.
                                            transactionRequestForActivateAndLoad.UserID = transactionRequestForActivateAndLoad.UserID;     //shw as it is
                                        }
                                    }
                                }
                            }
                            // Returned as object, like the other cases. EmployeeId,
                            // GiftLoadRequestType and the location and issue fields are not set in
                            // this case.
                            data = transactionRequestForActivateAndLoad;
                            break;

                        // Load layout: the same positions and rules as the activate-and-load case,
                        // with Track2Data kept as received.
                        case (int)FunctionCode.LoadRequestEmVRequest:
                            TransactionRequest transactionRequest = new TransactionRequest();
                            if (requestToParse != null && requestToParse.Length > 0 && !string.IsNullOrEmpty(requestToParse[0]))
                            {
                                //To get FunctionCode
                                string transactionCode = Convert.ToString(requestToParse[0]).Trim();
                                // Field 0 is converted with Convert.ToInt32. Non-numeric text
                                // after the tag ends the parse with FormatException.
                                transactionRequest.FunctionCode = transactionCode.Length > ParadigmStaticValue.TagLength ? Convert.ToInt32(transactionCode.Substring(ParadigmStaticValue.TagLength).Trim()) : 0;
                            }
                            else
                            {
                                transactionRequest.FunctionCode = 0;
                            }

                            if (requestToParse.Length > 1 && !string.IsNullOrEmpty(requestToParse[1]))
                            {
                                //To get UserID
                                string userID = Convert.ToString(requestToParse[1]).Trim();
                                string userIdParameter = userID.Length > ParadigmStaticValue.TagLength ? userID.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;
                                // Digit test as in the other cases: digits give a numeric user ID,
                                // an empty remainder gives 0, and other text is treated as a
                                // merchant name.
                                if (userIdParameter.All(char.IsDigit))
                                {
                                    transactionRequest.UserID = userID.Length > ParadigmStaticValue.TagLength ? Convert.ToInt32(userIdParameter) : 0;
                                }
                                else
                                {
                                    using (var entities = new GiftCardDataContextEntities())
                                    {
                                        // Case-insensitive match on Merchantname. The first
                                        // matching row's userid is used, and 0 if there is none.
                                        GiftCardUser objResult = entities.GiftCardUser.Where(uid => uid.Merchantname.ToLower().Equals(userIdParameter.ToLower())).FirstOrDefault();
                                        transactionRequest.UserID = Object.Equals(objResult, null) ? 0 : objResult.userid;
                                    }
                                }
                            }
                            else
                            {
                                transactionRequest.UserID = 0;
                            }
                            if (requestToParse.Length > 2 && !string.IsNullOrEmpty(requestToParse[2]))
                            {
                                //to  get Trasaction Amount
                                string mTransactionAmount = Convert.ToString(requestToParse[2]).Trim();
                                // Current-culture double conversion of the amount. A tag-only
                                // field gives 0.
                                transactionRequest.TransactionAmount = mTransactionAmount.Length > ParadigmStaticValue.TagLength ? Convert.ToDouble(mTransactionAmount.Substring(ParadigmStaticValue.TagLength).Trim()) : Convert.ToDouble(0);
                            }
                            else
                            {
                                transactionRequest.TransactionAmount = Convert.ToDouble(0);
                            }
                            if (requestToParse.Length > 3 && !string.IsNullOrEmpty(requestToParse[3]))
                            {
                                //To get Track2Data
                                string mCardNumber = Convert.ToString(requestToParse[3]).Trim();
                                // The card data from index 3 is stored without shortening or
                                // decoding.
                                transactionRequest.Track2Data = mCardNumber.Length > ParadigmStaticValue.TagLength ? mCardNumber.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;
                            }
                            else
                            {
                                transactionRequest.Track2Data = string.Empty;
                            }
                            if (requestToParse.Length > 4 && !string.IsNullOrEmpty(requestToParse[4]))
                            {
                                //To get MID
                                string MID = Convert.ToString(requestToParse[4]).Trim();
                                transactionRequest.MID = MID.Length > ParadigmStaticValue.TagLength ? MID.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;
                            }
                            else
                            {
                                transactionRequest.MID = string.Empty;
                            }
                            if (requestToParse.Length > 5 && !string.IsNullOrEmpty(requestToParse[5]))
                            {
                                //To get TID
                                string TID = Convert.ToString(requestToParse[5]).Trim();
                                transactionRequest.TID = TID.Length > ParadigmStaticValue.TagLength ? TID.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;
                            }
                            else
                            {
                                transactionRequest.TID = string.Empty;
                            }
                            if (requestToParse.Length > 6 && !string.IsNullOrEmpty(requestToParse[6]))
                            {
                                //To get MerchantType
                                string mMerchantType = Convert.ToString(requestToParse[6]).Trim();
                                // MerchantType at index 6 feeds the IsBelviriaMerchant test that
                                // follows.
                                transactionRequest.MerchantType = mMerchantType.Length > ParadigmStaticValue.TagLength ? mMerchantType.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;
                            }
                            else
                            {
                                transactionRequest.MerchantType = string.Empty;
                            }
                            //Assign IsBelviriaMerchant
                            if (transactionRequest.MerchantType.Trim().ToLower().Equals("belviria")
                                || (transactionRequest.MerchantType.Trim().ToLower().Equals("restaurant")))
                            {
                                transactionRequest.IsBelviriaMerchant = true;
                            }
                            else
                            {
                                transactionRequest.IsBelviriaMerchant = false;
                            }
                            // To Get EncryptedPIN
                            if (requestToParse.Length > 7 && requestToParse[7].Trim().Length > ParadigmStaticValue.TagLength)
                            {
                                // The PIN is read from index 7 once the trimmed field is longer
                                // than the tag.
                                string encryptedPin = Convert.ToString(requestToParse[7]).Trim();
                                transactionRequest.EncryptedPIN = encryptedPin.Length > ParadigmStaticValue.TagLength ? encryptedPin.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;
                            }
                            else
                            {
                                transactionRequest.EncryptedPIN = string.Empty;
                            }
                            // The MID/TID override runs last, so a matching User row decides
                            // UserID whatever field 1 held.
                            if (!string.IsNullOrEmpty(transactionRequest.MID) && !string.IsNullOrEmpty(transactionRequest.TID))
                            {
                                using (var entities = new GiftCardDataContextEntities())
                                {
                                    User objResult = entities.User.Where(x => x.CreditMerchantID == transactionRequest.MID && x.CreditTerminalID == transactionRequest.TID).FirstOrDefault();
                                    if (!Object.Equals(objResult, null))
                                    {
                                        transactionRequest.UserID = objResult.UserId;
                                    }
                                    else //if Credit mid, tid , not found check debit mid tid
                                    {
                                        objResult = entities.User.Where(x => x.DebitMerchantID == transactionRequest.MID && x.DebitTerminalID == transactionRequest.TID).FirstOrDefault();
                                        if (!Object.Equals(objResult, null))
                                        {
                                            transactionRequest.UserID = objResult.UserId;
                                        }
                                        if (objResult == null) //still doesnt found, then take userid recieved in request
                                        {
                                            transactionRequest.UserID = transactionRequest.UserID;     //shw as it is
                                        }
                                    }
                                }
                            }
                            // The load request is returned as object.
                            data = transactionRequest;
                            break;

                        // The Verifone continue layout is the same eight-field layout as the
                        // activate and load cases: 0 code, 1 user, 2 amount, 3 Track2Data, 4 MID,
                        // 5 TID, 6 MerchantType, 7 PIN.
                        case (int)FunctionCode.CBContinueVerifoneEmVRequest:
                            var objRequest = new TransactionRequest();
                            if (requestToParse != null && requestToParse.Length > 0 && !string.IsNullOrEmpty(requestToParse[0]))
                            {
                                //To get FunctionCode
                                string functionCodeRequest = Convert.ToString(requestToParse[0]).Trim();
                                // Field 0 goes to FunctionCode. The switch has already been
                                // decided by the functionCode argument, so this value is only
                                // stored.
                                objRequest.FunctionCode = functionCodeRequest.Length > ParadigmStaticValue.TagLength ? Convert.ToInt32(functionCodeRequest.Substring(ParadigmStaticValue.TagLength).Trim()) : 0;
                            }
                            else
                            {
                                objRequest.FunctionCode = 0;
                            }

                            if (requestToParse.Length > 1 && !string.IsNullOrEmpty(requestToParse[1]))
                            {
                                //To get UserID
                                string userId = Convert.ToString(requestToParse[1]).Trim();
                                string userIdParameter = userId.Length > ParadigmStaticValue.TagLength ? userId.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;
                                // Digits give the user ID directly. An empty remainder also passes
                                // this test and gives 0.
                                if (userIdParameter.All(char.IsDigit))
                                {
                                    objRequest.UserID = userId.Length > ParadigmStaticValue.TagLength ? Convert.ToInt32(userIdParameter) : 0;
                                }
                                else
                                {
                                    using (var entities = new GiftCardDataContextEntities())
                                    {
                                        // Non-numeric user text is resolved by merchant name,
                                        // ignoring case.
                                        GiftCardUser objResult = entities.GiftCardUser.Where(uid => uid.Merchantname.ToLower().Equals(userIdParameter.ToLower())).FirstOrDefault();
                                        objRequest.UserID = Object.Equals(objResult, null) ? 0 : objResult.userid;
                                    }
                                }
                            }
                            else
                            {
                                objRequest.UserID = 0;
                            }
                            if (requestToParse.Length > 2 && !string.IsNullOrEmpty(requestToParse[2]))
                            {
                                //to get Trasaction Amount 
                                string mTransactionAmount = Convert.ToString(requestToParse[2]).Trim();
                                // The amount is parsed with the current culture, and missing or
                                // tag-only fields give 0.
                                objRequest.TransactionAmount = mTransactionAmount.Length > ParadigmStaticValue.TagLength ? Convert.ToDouble(mTransactionAmount.Substring(ParadigmStaticValue.TagLength).Trim()) : Convert.ToDouble(0);
                            }
                            else
                            {
                                objRequest.TransactionAmount = Convert.ToDouble(0);
                            }
                            if (requestToParse.Length > 3 && !string.IsNullOrEmpty(requestToParse[3]))
                            {
                                //To get Track2Data 
                                string mCardNumber = Convert.ToString(requestToParse[3]).Trim();
                                // Track2Data is kept whole in this case. Only the complete and
                                // load-value cases cut it down to its trailing characters.
                                objRequest.Track2Data = mCardNumber.Length > ParadigmStaticValue.TagLength ? mCardNumber.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;
                            }
                            else
                            {
                                objRequest.Track2Data = string.Empty;
                            }
                            if (requestToParse.Length > 4 && !string.IsNullOrEmpty(requestToParse[4]))
                            {
                                //To get MID 
                                string MID = Convert.ToString(requestToParse[4]).Trim();
                                objRequest.MID = MID.Length > ParadigmStaticValue.TagLength ? MID.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;
                            }
                            else
                            {
                                objRequest.MID = string.Empty;
                            }
                            if (requestToParse.Length > 5 && !string.IsNullOrEmpty(requestToParse[5]))
                            {
                                //To get TID 
                                string TID = Convert.ToString(requestToParse[5]).Trim();
                                objRequest.TID = TID.Length > ParadigmStaticValue.TagLength ? TID.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;
                            }
                            else
                            {
                                objRequest.TID = string.Empty;
                            }
                            if (requestToParse.Length > 6 && !string.IsNullOrEmpty(requestToParse[6]))
                            {
                                //To get MerchantType 
                                string mMerchantType = Convert.ToString(requestToParse[6]).Trim();
                                objRequest.MerchantType = mMerchantType.Length > ParadigmStaticValue.TagLength ? mMerchantType.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;
                            }
                            else
                            {
                                objRequest.MerchantType = string.Empty;
                            }
                            //Assign IsBelviriaMerchant
                            if (objRequest.MerchantType.Trim().ToLower().Equals("belviria")
                                || (objRequest.MerchantType.Trim().ToLower().Equals("restaurant")))
                            {
                                objRequest.IsBelviriaMerchant = true;
                            }
                            else
                            {
                                objRequest.IsBelviriaMerchant = false;
                            }
                            // To Get EncryptedPIN
                            if (requestToParse.Length > 7 && requestToParse[7].Trim().Length > ParadigmStaticValue.TagLength)
                            {
                                // The PIN comes from index 7, and it must be longer than the tag
                                // once trimmed.
                                string encryptedPin = Convert.ToString(requestToParse[7]).Trim();
                                objRequest.EncryptedPIN = encryptedPin.Length > ParadigmStaticValue.TagLength ? encryptedPin.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;
                            }
                            else
                            {
                                objRequest.EncryptedPIN = string.Empty;
                            }
                            if (!string.IsNullOrEmpty(objRequest.MID) && !string.IsNullOrEmpty(objRequest.TID))
                            {
                                using (var entities = new GiftCardDataContextEntities())
                                {
                                    // Credit columns are checked before debit columns, and the
                                    // first match sets UserID.
                                    User objResult = entities.User.Where(x => x.CreditMerchantID == objRequest.MID && x.CreditTerminalID == objRequest.TID).FirstOrDefault();
                                    if (!Object.Equals(objResult, null))
                                    {
                                        objRequest.UserID = objResult.UserId;
                                    }
                                    else //if Credit mid, tid , not found check debit mid tid
                                    {
                                        objResult = entities.User.Where(x => x.DebitMerchantID == objRequest.MID && x.DebitTerminalID == objRequest.TID).FirstOrDefault();
                                        if (!Object.Equals(objResult, null))
                                        {
                                            objRequest.UserID = objResult.UserId;
                                        }
                                        if (objResult == null) //still doesnt found, then take userid recieved in request
                                        {
                                            objRequest.UserID = objRequest.UserID;     //shw as it is
                                        }
                                    }
                                }
                            }
                            // The Verifone continue request is returned as object.
                            data = objRequest;
                            break;
                        // The EMV continue case repeats the Verifone continue case field for
                        // field. Only the function code that selects it differs.
                        case (int)FunctionCode.CBContinueEmVRequest:
                            var objRequestCBContinueEmv = new TransactionRequest();
                            if (requestToParse != null && requestToParse.Length > 0 && !string.IsNullOrEmpty(requestToParse[0]))
                            {
                                //To get FunctionCode
                                string functionCodeRequest = Convert.ToString(requestToParse[0]).Trim();
                                // Same function code conversion: non-numeric text throws, and
                                // tag-only text gives 0.
                                objRequestCBContinueEmv.FunctionCode = functionCodeRequest.Length > ParadigmStaticValue.TagLength ? Convert.ToInt32(functionCodeRequest.Substring(ParadigmStaticValue.TagLength).Trim()) : 0;
                            }
                            else
                            {
                                objRequestCBContinueEmv.FunctionCode = 0;
                            }

                            if (requestToParse.Length > 1 && !string.IsNullOrEmpty(requestToParse[1]))
                            {
                                //To get UserID
                                string userId = Convert.ToString(requestToParse[1]).Trim();
                                string userIdParameter = userId.Length > ParadigmStaticValue.TagLength ? userId.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;
                                if (userIdParameter.All(char.IsDigit))
                                {
                                    objRequestCBContinueEmv.UserID = userId.Length > ParadigmStaticValue.TagLength ? Convert.ToInt32(userIdParameter) : 0;
                                }
                                else
                                {
                                    using (var entities = new GiftCardDataContextEntities())
                                    {
                                        GiftCardUser objResult = entities.GiftCardUser.Where(uid => uid.Merchantname.ToLower().Equals(userIdParameter.ToLower())).FirstOrDefault();
                                        // An unknown merchant name leaves UserID at 0 unless the
                                        // MID/TID lookup finds a row.
                                        objRequestCBContinueEmv.UserID = Object.Equals(objResult, null) ? 0 : objResult.userid;
                                    }
                                }
                            }
                            else
                            {
                                objRequestCBContinueEmv.UserID = 0;
                            }
                            if (requestToParse.Length > 2 && !string.IsNullOrEmpty(requestToParse[2]))
                            {
                                //to get Trasaction Amount 
                                string mTransactionAmount = Convert.ToString(requestToParse[2]).Trim();
                                objRequestCBContinueEmv.TransactionAmount = mTransactionAmount.Length > ParadigmStaticValue.TagLength ? Convert.ToDouble(mTransactionAmount.Substring(ParadigmStaticValue.TagLength).Trim()) : Convert.ToDouble(0);
                            }
                            else
                            {
                                objRequestCBContinueEmv.TransactionAmount = Convert.ToDouble(0);
                            }
                            if (requestToParse.Length > 3 && !string.IsNullOrEmpty(requestToParse[3]))
                            {
                                //To get Track2Data 
                                string mCardNumber = Convert.ToString(requestToParse[3]).Trim();
                                objRequestCBContinueEmv.Track2Data = mCardNumber.Length > ParadigmStaticValue.TagLength ? mCardNumber.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;
                            }
                            else
                            {
                                objRequestCBContinueEmv.Track2Data = string.Empty;
                            }
                            if (requestToParse.Length > 4 && !string.IsNullOrEmpty(requestToParse[4]))
                            {
                                //To get MID 
                                string MID = Convert.ToString(requestToParse[4]).Trim();
                                // The MID is taken from index 4 and trimmed. An empty value skips
                                // the User lookup below.
                                objRequestCBContinueEmv.MID = MID.Length > ParadigmStaticValue.TagLength ? MID.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;
                            }
                            else
                            {
                                objRequestCBContinueEmv.MID = string.Empty;
                            }
                            if (requestToParse.Length > 5 && !string.IsNullOrEmpty(requestToParse[5]))
                            {
                                //To get TID 
                                string TID = Convert.ToString(requestToParse[5]).Trim();
                                objRequestCBContinueEmv.TID = TID.Length > ParadigmStaticValue.TagLength ? TID.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;
                            }
                            else
                            {
                                objRequestCBContinueEmv.TID = string.Empty;
                            }
                            if (requestToParse.Length > 6 && !string.IsNullOrEmpty(requestToParse[6]))
                            {
                                //To get MerchantType 
                                string mMerchantType = Convert.ToString(requestToParse[6]).Trim();
                                objRequestCBContinueEmv.MerchantType = mMerchantType.Length > ParadigmStaticValue.TagLength ? mMerchantType.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;
                            }
                            else
                            {
                                objRequestCBContinueEmv.MerchantType = string.Empty;
                            }
                            //Assign IsBelviriaMerchant
                            if (objRequestCBContinueEmv.MerchantType.Trim().ToLower().Equals("belviria")
                                || (objRequestCBContinueEmv.MerchantType.Trim().ToLower().Equals("restaurant")))
                            {
                                objRequestCBContinueEmv.IsBelviriaMerchant = true;
                            }
                            else
                            {
                                objRequestCBContinueEmv.IsBelviriaMerchant = false;
                            }
                            // To Get EncryptedPIN
                            if (requestToParse.Length > 7 && requestToParse[7].Trim().Length > ParadigmStaticValue.TagLength)
                            {
                                string encryptedPin = Convert.ToString(requestToParse[7]).Trim();
                                // The PIN value is stored as received after the tag, with no
                                // decryption.
                                objRequestCBContinueEmv.EncryptedPIN = encryptedPin.Length > ParadigmStaticValue.TagLength ? encryptedPin.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;
                            }
                            else
                            {
                                objRequestCBContinueEmv.EncryptedPIN = string.Empty;
                            }
                            if (!string.IsNullOrEmpty(objRequestCBContinueEmv.MID) && !string.IsNullOrEmpty(objRequestCBContinueEmv.TID))
                            {
                                using (var entities = new GiftCardDataContextEntities())
                                {
                                    // The lookup is the same as in the other cases: the credit
                                    // pair first, then the debit pair.
                                    User objResult = entities.User.Where(x => x.CreditMerchantID == objRequestCBContinueEmv.MID && x.CreditTerminalID == objRequestCBContinueEmv.TID).FirstOrDefault();
                                    if (!Object.Equals(objResult, null))
                                    {
                                        objRequestCBContinueEmv.UserID = objResult.UserId;
                                    }
                                    else //if Credit mid, tid , not found check debit mid tid
                                    {
                                        objResult = entities.User.Where(x => x.DebitMerchantID == objRequestCBContinueEmv.MID && x.DebitTerminalID == objRequestCBContinueEmv.TID).FirstOrDefault();
                                        if (!Object.Equals(objResult, null))
                                        {
                                            objRequestCBContinueEmv.UserID = objResult.UserId;
                                        }
                                        if (objResult == null) //still doesnt found, then take userid recieved in request
                                        {
                                            objRequestCBContinueEmv.UserID = objRequestCBContinueEmv.UserID;     //shw as it is
                                        }
                                    }
                                }
                            }
                            // The EMV continue request is returned as object.
                            data = objRequestCBContinueEmv;
                            break;
                        // The EMV complete case reads the same eight positions as the continue
                        // cases. It differs in one way: it shortens Track2Data to its trailing
                        // characters before storing it.
                        case (int)FunctionCode.CBCompleteEmVRequest:
                            var objRequestCBCompVerifone = new TransactionRequest();
                            if (requestToParse != null && requestToParse.Length > 0 && !string.IsNullOrEmpty(requestToParse[0]))
                            {
                                //To get FunctionCode
                                string functionCodeRequest = Convert.ToString(requestToParse[0]).Trim();
                                objRequestCBCompVerifone.FunctionCode = functionCodeRequest.Length > ParadigmStaticValue.TagLength ? Convert.ToInt32(functionCodeRequest.Substring(ParadigmStaticValue.TagLength).Trim()) : 0;
                            }
                            else
                            {
                                objRequestCBCompVerifone.FunctionCode = 0;
                            }

                            if (requestToParse.Length > 1 && !string.IsNullOrEmpty(requestToParse[1]))
                            {
                                //To get UserID
                                string userId = Convert.ToString(requestToParse[1]).Trim();
                                string userIdParameter = userId.Length > ParadigmStaticValue.TagLength ? userId.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;
                                if (userIdParameter.All(char.IsDigit))
                                {
                                    objRequestCBCompVerifone.UserID = userId.Length > ParadigmStaticValue.TagLength ? Convert.ToInt32(userIdParameter) : 0;
                                }
                                else
                                {
                                    using (var entities = new GiftCardDataContextEntities())
                                    {
                                        GiftCardUser objResult = entities.GiftCardUser.Where(uid => uid.Merchantname.ToLower().Equals(userIdParameter.ToLower())).FirstOrDefault();
                                        objRequestCBCompVerifone.UserID = Object.Equals(objResult, null) ? 0 : objResult.userid;
                                    }
                                }
                            }
                            else
                            {
                                objRequestCBCompVerifone.UserID = 0;
                            }
                            if (requestToParse.Length > 2 && !string.IsNullOrEmpty(requestToParse[2]))
                            {
                                //to get Trasaction Amount 
                                string mTransactionAmount = Convert.ToString(requestToParse[2]).Trim();
                                objRequestCBCompVerifone.TransactionAmount = mTransactionAmount.Length > ParadigmStaticValue.TagLength ? Convert.ToDouble(mTransactionAmount.Substring(ParadigmStaticValue.TagLength).Trim()) : Convert.ToDouble(0);
                            }
                            else
                            {
                                objRequestCBCompVerifone.TransactionAmount = Convert.ToDouble(0);
                            }
                            if (requestToParse.Length > 3 && !string.IsNullOrEmpty(requestToParse[3]))
                            {
                                //To get Track2Data 
                                string mCardNumber = Convert.ToString(requestToParse[3]).Trim();
                                // The card field is first stripped of its tag like the others, and
                                // then it may be cut down further.
                                objRequestCBCompVerifone.Track2Data = mCardNumber.Length > ParadigmStaticValue.TagLength ? mCardNumber.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;
                                // When Track2Data is longer than AuthorizationCodeLength, only its
                                // last AuthorizationCodeLength characters are kept. For a value of
                                // length L and a code length k, Substring(L - k, k) returns the
                                // final k characters; if k were 3, "ABCDEFGH" would become "FGH".
                                // A value of k characters or fewer is kept whole. Here the text is
                                // cut directly, whereas the load-value case decodes base64 first.
                                if (objRequestCBCompVerifone.Track2Data.Length > ParadigmStaticValue.AuthorizationCodeLength)
                                    objRequestCBCompVerifone.Track2Data = objRequestCBCompVerifone.Track2Data.Substring(objRequestCBCompVerifone.Track2Data.Length - ParadigmStaticValue.AuthorizationCodeLength, ParadigmStaticValue.AuthorizationCodeLength);

                            }
                            else
                            {
                                // A missing card field leaves Track2Data empty, and the shortening
                                // step is not reached.
                                objRequestCBCompVerifone.Track2Data = string.Empty;
                            }
                            if (requestToParse.Length > 4 && !string.IsNullOrEmpty(requestToParse[4]))
                            {
                                //To get MID 
                                string MID = Convert.ToString(requestToParse[4]).Trim();
                                objRequestCBCompVerifone.MID = MID.Length > ParadigmStaticValue.TagLength ? MID.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;
                            }
                            else
                            {
                                objRequestCBCompVerifone.MID = string.Empty;
                            }
                            if (requestToParse.Length > 5 && !string.IsNullOrEmpty(requestToParse[5]))
                            {
                                //To get TID 
                                string TID = Convert.ToString(requestToParse[5]).Trim();
                                objRequestCBCompVerifone.TID = TID.Length > ParadigmStaticValue.TagLength ? TID.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;
                            }
                            else
                            {
                                objRequestCBCompVerifone.TID = string.Empty;
                            }
                            if (requestToParse.Length > 6 && !string.IsNullOrEmpty(requestToParse[6]))
                            {
                                //To get MerchantType 
                                string mMerchantType = Convert.ToString(requestToParse[6]).Trim();
                                // MerchantType comes from index 6, as in the other continue and
                                // load layouts.
                                objRequestCBCompVerifone.MerchantType = mMerchantType.Length > ParadigmStaticValue.TagLength ? mMerchantType.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;
                            }
                            else
                            {
                                objRequestCBCompVerifone.MerchantType = string.Empty;
                            }
                            //Assign IsBelviriaMerchant
                            if (objRequestCBCompVerifone.MerchantType.Trim().ToLower().Equals("belviria")
                                || (objRequestCBCompVerifone.MerchantType.Trim().ToLower().Equals("restaurant")))
                            {
                                objRequestCBCompVerifone.IsBelviriaMerchant = true;
                            }
                            else
                            {
                                objRequestCBCompVerifone.IsBelviriaMerchant = false;
                            }
                            // To Get EncryptedPIN
                            if (requestToParse.Length > 7 && requestToParse[7].Trim().Length > ParadigmStaticValue.TagLength)
                            {
                                string encryptedPin = Convert.ToString(requestToParse[7]).Trim();
                                // The PIN is at index 7 in this layout.
                                objRequestCBCompVerifone.EncryptedPIN = encryptedPin.Length > ParadigmStaticValue.TagLength ? encryptedPin.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;
                            }
                            else
                            {
                                objRequestCBCompVerifone.EncryptedPIN = string.Empty;
                            }
                            if (!string.IsNullOrEmpty(objRequestCBCompVerifone.MID) && !string.IsNullOrEmpty(objRequestCBCompVerifone.TID))
                            {
                                using (var entities = new GiftCardDataContextEntities())
                                {
                                    // The MID/TID override applies here too. A matching credit or
                                    // debit pair replaces UserID.
                                    User objResult = entities.User.Where(x => x.CreditMerchantID == objRequestCBCompVerifone.MID && x.CreditTerminalID == objRequestCBCompVerifone.TID).FirstOrDefault();
                                    if (!Object.Equals(objResult, null))
                                    {
                                        objRequestCBCompVerifone.UserID = objResult.UserId;
                                    }
                                    else //if Credit mid, tid , not found check debit mid tid
                                    {
                                        objResult = entities.User.Where(x => x.DebitMerchantID == objRequestCBCompVerifone.MID && x.DebitTerminalID == objRequestCBCompVerifone.TID).FirstOrDefault();
                                        if (!Object.Equals(objResult, null))
                                        {
                                            objRequestCBCompVerifone.UserID = objResult.UserId;
                                        }
                                        if (objResult == null) //still doesnt found, then take userid recieved in request
                                        {
                                            objRequestCBCompVerifone.UserID = objRequestCBCompVerifone.UserID;     //shw as it is
                                        }
                                    }
                                }
                            }
                            // The complete request is returned with the shortened Track2Data.
                            data = objRequestCBCompVerifone;
                            break;

                        // The partial-authorization balance case uses the eight-field layout
                        // again, and its card data is kept without shortening.
                        case (int)FunctionCode.PartialAuthBalanceEmVRequest:
                            var objRequestPartialAuthBalanceEmv = new TransactionRequest();
                            if (requestToParse != null && requestToParse.Length > 0 && !string.IsNullOrEmpty(requestToParse[0]))
                            {
                                //To get FunctionCode
                                string functionCodeRequest = Convert.ToString(requestToParse[0]).Trim();
                                // Function code from field 0, with the same FormatException
                                // behaviour on non-numeric text.
                                objRequestPartialAuthBalanceEmv.FunctionCode = functionCodeRequest.Length > ParadigmStaticValue.TagLength ? Convert.ToInt32(functionCodeRequest.Substring(ParadigmStaticValue.TagLength).Trim()) : 0;
                            }
                            else
                            {
                                objRequestPartialAuthBalanceEmv.FunctionCode = 0;
                            }

                            if (requestToParse.Length > 1 && !string.IsNullOrEmpty(requestToParse[1]))
                            {
                                //To get UserID
                                string userId = Convert.ToString(requestToParse[1]).Trim();
                                string userIdParameter = userId.Length > ParadigmStaticValue.TagLength ? userId.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;
                                if (userIdParameter.All(char.IsDigit))
                                {
                                    objRequestPartialAuthBalanceEmv.UserID = userId.Length > ParadigmStaticValue.TagLength ? Convert.ToInt32(userIdParameter) : 0;
                                }
                                else
                                {
                                    using (var entities = new GiftCardDataContextEntities())
                                    {
                                        // Merchant name fallback for non-numeric user text,
                                        // case-insensitive, giving 0 when no row matches.
                                        GiftCardUser objResult = entities.GiftCardUser.Where(uid => uid.Merchantname.ToLower().Equals(userIdParameter.ToLower())).FirstOrDefault();
                                        objRequestPartialAuthBalanceEmv.UserID = Object.Equals(objResult, null) ? 0 : objResult.userid;
                                    }
                                }
                            }
                            else
                            {
                                objRequestPartialAuthBalanceEmv.UserID = 0;
                            }
                            if (requestToParse.Length > 2 && !string.IsNullOrEmpty(requestToParse[2]))
                            {
                                //to get Trasaction Amount 
                                string mTransactionAmount = Convert.ToString(requestToParse[2]).Trim();
                                // Current-culture amount conversion. Non-numeric text throws and
                                // ends the parse.
                                objRequestPartialAuthBalanceEmv.TransactionAmount = mTransactionAmount.Length > ParadigmStaticValue.TagLength ? Convert.ToDouble(mTransactionAmount.Substring(ParadigmStaticValue.TagLength).Trim()) : Convert.ToDouble(0);
                            }
                            else
                            {
                                objRequestPartialAuthBalanceEmv.TransactionAmount = Convert.ToDouble(0);
                            }
                            if (requestToParse.Length > 3 && !string.IsNullOrEmpty(requestToParse[3]))
                            {
                                //To get Track2Data 
                                string mCardNumber = Convert.ToString(requestToParse[3]).Trim();
                                objRequestPartialAuthBalanceEmv.Track2Data = mCardNumber.Length > ParadigmStaticValue.TagLength ? mCardNumber.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;
                            }
                            else
                            {
                                objRequestPartialAuthBalanceEmv.Track2Data = string.Empty;
                            }
                            if (requestToParse.Length > 4 && !string.IsNullOrEmpty(requestToParse[4]))
                            {
                                //To get MID 
                                string MID = Convert.ToString(requestToParse[4]).Trim();
                                objRequestPartialAuthBalanceEmv.MID = MID.Length > ParadigmStaticValue.TagLength ? MID.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;
                            }
                            else
                            {
                                objRequestPartialAuthBalanceEmv.MID = string.Empty;
                            }
                            if (requestToParse.Length > 5 && !string.IsNullOrEmpty(requestToParse[5]))
                            {
                                //To get TID 
                                string TID = Convert.ToString(requestToParse[5]).Trim();
                                objRequestPartialAuthBalanceEmv.TID = TID.Length > ParadigmStaticValue.TagLength ? TID.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;
                            }
                            else
                            {
                                objRequestPartialAuthBalanceEmv.TID = string.Empty;
                            }
                            if (requestToParse.Length > 6 && !string.IsNullOrEmpty(requestToParse[6]))
                            {
                                //To get MerchantType 
                                string mMerchantType = Convert.ToString(requestToParse[6]).Trim();
                                objRequestPartialAuthBalanceEmv.MerchantType = mMerchantType.Length > ParadigmStaticValue.TagLength ? mMerchantType.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;
                            }
                            else
                            {
                                objRequestPartialAuthBalanceEmv.MerchantType = string.Empty;
                            }
                            //Assign IsBelviriaMerchant
                            if (objRequestPartialAuthBalanceEmv.MerchantType.Trim().ToLower().Equals("belviria")
                                || (objRequestPartialAuthBalanceEmv.MerchantType.Trim().ToLower().Equals("restaurant")))
                            {
                                // The flag is set for the "belviria" and "restaurant" merchant
                                // types only.
                                objRequestPartialAuthBalanceEmv.IsBelviriaMerchant = true;
                            }
                            else
                            {
                                objRequestPartialAuthBalanceEmv.IsBelviriaMerchant = false;
                            }
                            // To Get EncryptedPIN
                            if (requestToParse.Length > 7 && requestToParse[7].Trim().Length > ParadigmStaticValue.TagLength)
                            {
                                string encryptedPin = Convert.ToString(requestToParse[7]).Trim();
                                // The encrypted PIN is taken after the tag from index 7.
                                objRequestPartialAuthBalanceEmv.EncryptedPIN = encryptedPin.Length > ParadigmStaticValue.TagLength ? encryptedPin.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;
                            }
                            else
                            {
                                objRequestPartialAuthBalanceEmv.EncryptedPIN = string.Empty;
                            }
                            if (!string.IsNullOrEmpty(objRequestPartialAuthBalanceEmv.MID) && !string.IsNullOrEmpty(objRequestPartialAuthBalanceEmv.TID))
                            {
                                using (var entities = new GiftCardDataContextEntities())
                                {
                                    // The credit pair lookup runs first, and the debit pair runs
                                    // only when it finds nothing.
                                    User objResult = entities.User.Where(x => x.CreditMerchantID == objRequestPartialAuthBalanceEmv.MID && x.CreditTerminalID == objRequestPartialAuthBalanceEmv.TID).FirstOrDefault();
                                    if (!Object.Equals(objResult, null))
                                    {
                                        objRequestPartialAuthBalanceEmv.UserID = objResult.UserId;
                                    }
                                    else //if Credit mid, tid , not found check debit mid tid
                                    {
                                        objResult = entities.User.Where(x => x.DebitMerchantID == objRequestPartialAuthBalanceEmv.MID && x.DebitTerminalID == objRequestPartialAuthBalanceEmv.TID).FirstOrDefault();
                                        if (!Object.Equals(objResult, null))
                                        {
                                            objRequestPartialAuthBalanceEmv.UserID = objResult.UserId;
                                        }
                                        if (objResult == null) //still doesnt found, then take userid recieved in request
                                        {
                                            objRequestPartialAuthBalanceEmv.UserID = objRequestPartialAuthBalanceEmv.UserID;     //shw as it is
                                        }
                                    }
                                }
                            }
                            // The partial-authorization balance request is returned as object.
                            data = objRequestPartialAuthBalanceEmv;
                            break;

                        // The load-value layout adds to the common fields: Latitude at 7,
                        // Longitude at 8, the encrypted PIN at 9 and an issue type at 10. Its PIN
                        // index therefore differs from every other case here, and requests built
                        // for the eight-field layout put the PIN where Latitude is read.
                        case (int)FunctionCode.LoadValueEmVRequest:
                            var transactionRequestForLoadValueEmV = new TransactionRequest();
                            if (requestToParse != null && requestToParse.Length > 0 && !string.IsNullOrEmpty(requestToParse[0]))
                            {
                                //To get FunctionCode
                                string functionCodeRequest = Convert.ToString(requestToParse[0]).Trim();
                                // Field 0 is converted with Convert.ToInt32, and tag-only text
                                // gives 0.
                                transactionRequestForLoadValueEmV.FunctionCode = functionCodeRequest.Length > ParadigmStaticValue.TagLength ? Convert.ToInt32(functionCodeRequest.Substring(ParadigmStaticValue.TagLength).Trim()) : 0;
                            }
                            else
                            {
                                transactionRequestForLoadValueEmV.FunctionCode = 0;
                            }
                            if (requestToParse.Length > 1 && !string.IsNullOrEmpty(requestToParse[1]))
                            {
                                //To get UserID
                                string userID = Convert.ToString(requestToParse[1]).Trim();
                                string userIdParameter = userID.Length > ParadigmStaticValue.TagLength ? userID.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;
                                // Same user rule as elsewhere: digits give the number, an empty
                                // remainder gives 0, and other text is a merchant name.
                                if (userIdParameter.All(char.IsDigit))
                                {
                                    transactionRequestForLoadValueEmV.UserID = userID.Length > ParadigmStaticValue.TagLength ? Convert.ToInt32(userIdParameter) : 0;
                                }
                                else
                                {
                                    using (var entities = new GiftCardDataContextEntities())
                                    {
                                        GiftCardUser objResult = entities.GiftCardUser.Where(uid => uid.Merchantname.ToLower().Equals(userIdParameter.ToLower())).FirstOrDefault();
                                        transactionRequestForLoadValueEmV.UserID = Object.Equals(objResult, null) ? 0 : objResult.userid;
                                    }
                                }
                            }
                            else
                            {
                                transactionRequestForLoadValueEmV.UserID = 0;
                            }

                            if (requestToParse.Length > 2 && !string.IsNullOrEmpty(requestToParse[2]))
                            {
                                //to  get Trasaction Amount
                                string mTransactionAmount = Convert.ToString(requestToParse[2]).Trim();
                                // Current-culture amount parsing. A missing field gives 0.
                                transactionRequestForLoadValueEmV.TransactionAmount = mTransactionAmount.Length > ParadigmStaticValue.TagLength ? Convert.ToDouble(mTransactionAmount.Substring(ParadigmStaticValue.TagLength).Trim()) : Convert.ToDouble(0);
                            }
                            else
                            {
                                transactionRequestForLoadValueEmV.TransactionAmount = Convert.ToDouble(0);
                            }
                            if (requestToParse.Length > 3 && !string.IsNullOrEmpty(requestToParse[3]))
                            {
                                //To get Track2Data
                                string mCardNumber = Convert.ToString(requestToParse[3]).Trim();
                                // Here the card field is treated as base64 text. It is stored
                                // first and may be replaced after decoding.
                                transactionRequestForLoadValueEmV.Track2Data = mCardNumber.Length > ParadigmStaticValue.TagLength ? mCardNumber.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;
                                // Convert.FromBase64String throws FormatException for text that is
                                // not valid base64, which aborts the parse. An empty Track2Data
                                // decodes to an empty string and is left empty. The bytes are read
                                // as UTF-8.
                                string strData = System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(transactionRequestForLoadValueEmV.Track2Data));
                                // Only decoded text longer than AuthorizationCodeLength is
                                // shortened. For a decoded length L and code length k, the
                                // characters from L - k onward are kept, so the last k characters
                                // survive.
                                if (strData.Length > ParadigmStaticValue.AuthorizationCodeLength)
                                {
                                    mCardNumber = strData.Substring(strData.Length - ParadigmStaticValue.AuthorizationCodeLength, ParadigmStaticValue.AuthorizationCodeLength);
                                    // The shortened text is re-encoded through
                                    // DLTransaction.Base64Encode, so Track2Data stays in encoded
                                    // form. When no shortening happens, the original encoded value
                                    // from the request remains.
                                    transactionRequestForLoadValueEmV.Track2Data = DLTransaction.Base64Encode(mCardNumber);
                                }
                            }
                            else
                            {
                                // A missing card field skips decoding entirely, and Track2Data
                                // stays empty.
                                transactionRequestForLoadValueEmV.Track2Data = string.Empty;
                            }
                            if (requestToParse.Length > 4 && !string.IsNullOrEmpty(requestToParse[4]))
                            {
                                //To get MID
                                string MID = Convert.ToString(requestToParse[4]).Trim();
                                transactionRequestForLoadValueEmV.MID = MID.Length > ParadigmStaticValue.TagLength ? MID.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;
                            }
                            else
                            {
                                transactionRequestForLoadValueEmV.MID = string.Empty;
                            }
                            if (requestToParse.Length > 5 && !string.IsNullOrEmpty(requestToParse[5]))
                            {
                                //To get TID
                                string TID = Convert.ToString(requestToParse[5]).Trim();
                                transactionRequestForLoadValueEmV.TID = TID.Length > ParadigmStaticValue.TagLength ? TID.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;
                            }
                            else
                            {
                                transactionRequestForLoadValueEmV.TID = string.Empty;
                            }
                            if (requestToParse.Length > 6 && !string.IsNullOrEmpty(requestToParse[6]))
                            {
                                //To get MerchantType
                                string merchantType = Convert.ToString(requestToParse[6]).Trim();
                                // MerchantType is at index 6, as in the eight-field layouts.
                                transactionRequestForLoadValueEmV.MerchantType = merchantType.Length > ParadigmStaticValue.TagLength ? merchantType.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;
                            }
                            else
                            {
                                transactionRequestForLoadValueEmV.MerchantType = string.Empty;
                            }
                            //Assign IsBelviriaMerchant
                            if (transactionRequestForLoadValueEmV.MerchantType.Trim().ToLower().Equals("belviria")
                                || (transactionRequestForLoadValueEmV.MerchantType.Trim().ToLower().Equals("restaurant")))
                            {
                                // The same merchant-type test sets IsBelviriaMerchant for
                                // "belviria" or "restaurant".
                                transactionRequestForLoadValueEmV.IsBelviriaMerchant = true;
                            }
                            else
                            {
                                transactionRequestForLoadValueEmV.IsBelviriaMerchant = false;
                            }
                            //Latitude
                            if (requestToParse.Length > 7 && !string.IsNullOrEmpty(requestToParse[7]))
                            {
                                //To get Latitude
                                string mLatitude = Convert.ToString(requestToParse[7]).Trim();
                                // Latitude and Longitude are kept as strings, with no numeric or
                                // range check here. A missing field gives an empty string.
                                transactionRequestForLoadValueEmV.Latitude = mLatitude.Length > ParadigmStaticValue.TagLength ? mLatitude.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;
                            }
                            else
                            {
                                transactionRequestForLoadValueEmV.Latitude = string.Empty;
                            }

                            //Longitude
                            if (requestToParse.Length > 8 && !string.IsNullOrEmpty(requestToParse[8]))
                            {
                                //To get Longitude
                                string mLongitude = Convert.ToString(requestToParse[8]).Trim();
                                // Longitude comes from index 8, with the tag removed and the value
                                // trimmed.
                                transactionRequestForLoadValueEmV.Longitude = mLongitude.Length > ParadigmStaticValue.TagLength ? mLongitude.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;
                            }
                            else
                            {
                                transactionRequestForLoadValueEmV.Longitude = string.Empty;
                            }
                            // To Get EncryptedPIN
                            if (requestToParse.Length > 9 && requestToParse[9].Trim().Length > ParadigmStaticValue.TagLength)
                            {
                                // The PIN is at index 9 in this layout, and it must be longer than
                                // the tag after trimming.
                                string encryptedPin = Convert.ToString(requestToParse[9]).Trim();
                                transactionRequestForLoadValueEmV.EncryptedPIN = encryptedPin.Length > ParadigmStaticValue.TagLength ? encryptedPin.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;
                            }
                            else
                            {
                                transactionRequestForLoadValueEmV.EncryptedPIN = string.Empty;
                            }
                            // Only whether a PIN arrived is logged, as True or False, never the
                            // PIN text.
                            WriteLog("EncryptedPIN received " + !string.IsNullOrEmpty(transactionRequestForLoadValueEmV.EncryptedPIN));
                            //To Get Issue type
                            if (requestToParse.Length > 10 && !string.IsNullOrEmpty(requestToParse[10]))
                            {
                                //To get order type
                                string mOrderType = Convert.ToString(requestToParse[10]).Trim();
                                // Index 10 is converted to int. Non-numeric text throws
                                // FormatException, and a tag-only field gives 0.
                                int orderType = mOrderType.Length > ParadigmStaticValue.TagLength ? Convert.ToInt32(mOrderType.Substring(ParadigmStaticValue.TagLength).Trim()) : 0;

                                // IsPhysicalIssue is set only when the number equals
                                // LoadIssueType.Physical. Every other value, including the 0
                                // default, gives false.
                                if (orderType == ((int)LoadIssueType.Physical))
                                {
                                    transactionRequestForLoadValueEmV.IsPhysicalIssue = true;
                                }
                                else
                                {
                                    transactionRequestForLoadValueEmV.IsPhysicalIssue = false;
                                }
                            }
                            else
                            {
                                // A missing issue type field is treated as not physical.
                                transactionRequestForLoadValueEmV.IsPhysicalIssue = false;
                            }
                            // Logs the resolved issue flag before the user lookup.
                            WriteLog("IsPhysicalIssue " + transactionRequestForLoadValueEmV.IsPhysicalIssue);
                            // The MID/TID lookup runs last in this case too, after the issue type,
                            // with credit columns taking precedence over debit columns.
                            if (!string.IsNullOrEmpty(transactionRequestForLoadValueEmV.MID) && !string.IsNullOrEmpty(transactionRequestForLoadValueEmV.TID))
                            {
                                using (var entities = new GiftCardDataContextEntities())
                                {
                                    User objResult = entities.User.Where(x => x.CreditMerchantID == transactionRequestForLoadValueEmV.MID && x.CreditTerminalID == transactionRequestForLoadValueEmV.TID).FirstOrDefault();
                                    if (!Object.Equals(objResult, null))
                                    {
                                        // A credit pair match sets UserID from the User row.
                                        transactionRequestForLoadValueEmV.UserID = objResult.UserId;
                                    }
                                    else //if Credit mid, tid , not found check debit mid tid
                                    {
                                        objResult = entities.User.Where(x => x.DebitMerchantID == transactionRequestForLoadValueEmV.MID && x.DebitTerminalID == transactionRequestForLoadValueEmV.TID).FirstOrDefault();
                                        if (!Object.Equals(objResult, null))
                                        {
                                            transactionRequestForLoadValueEmV.UserID = objResult.UserId;
                                        }
                                        if (objResult == null) //still doesnt found, then take userid recieved in request
                                        {
                                            transactionRequestForLoadValueEmV.UserID = transactionRequestForLoadValueEmV.UserID;     //shw as it is
                                        }
                                    }
                                }
                            }
                            // The load-value request is returned, with location, PIN and issue
                            // fields filled.
                            data = transactionRequestForLoadValueEmV;
                            break;
                        // The activate case uses the same eight-field layout and rules as the
                        // activate-and-load case.
                        case (int)FunctionCode.ActivateEmVRequest:
                            TransactionRequest transactionRequestForActivateEmV = new TransactionRequest();
                            if (requestToParse != null && requestToParse.Length > 0 && !string.IsNullOrEmpty(requestToParse[0]))
                            {
                                //To get FunctionCode
                                string transactionCode = Convert.ToString(requestToParse[0]).Trim();
                                // Function code conversion as in the other cases.
                                transactionRequestForActivateEmV.FunctionCode = transactionCode.Length > ParadigmStaticValue.TagLength ? Convert.ToInt32(transactionCode.Substring(ParadigmStaticValue.TagLength).Trim()) : 0;
                            }
                            else
                            {
                                transactionRequestForActivateEmV.FunctionCode = 0;
                            }

                            if (requestToParse.Length > 1 && !string.IsNullOrEmpty(requestToParse[1]))
                            {
                                //To get UserID
                                string userID = Convert.ToString(requestToParse[1]).Trim();
                                string userIdParameter = userID.Length > ParadigmStaticValue.TagLength ? userID.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;
                                if (userIdParameter.All(char.IsDigit))
                                {
                                    transactionRequestForActivateEmV.UserID = userID.Length > ParadigmStaticValue.TagLength ? Convert.ToInt32(userIdParameter) : 0;
                                }
                                else
                                {
                                    using (var entities = new GiftCardDataContextEntities())
                                    {
                                        // Merchant name lookup for non-numeric user text, giving 0
                                        // when no row is found.
                                        GiftCardUser objResult = entities.GiftCardUser.Where(uid => uid.Merchantname.ToLower().Equals(userIdParameter.ToLower())).FirstOrDefault();
                                        transactionRequestForActivateEmV.UserID = Object.Equals(objResult, null) ? 0 : objResult.userid;
                                    }
                                }
                            }
                            else
                            {
                                transactionRequestForActivateEmV.UserID = 0;
                            }
                            if (requestToParse.Length > 2 && !string.IsNullOrEmpty(requestToParse[2]))
                            {
                                //to  get Trasaction Amount
                                string mTransactionAmount = Convert.ToString(requestToParse[2]).Trim();
                                transactionRequestForActivateEmV.TransactionAmount = mTransactionAmount.Length > ParadigmStaticValue.TagLength ? Convert.ToDouble(mTransactionAmount.Substring(ParadigmStaticValue.TagLength).Trim()) : Convert.ToDouble(0);
                            }
                            else
                            {
                                transactionRequestForActivateEmV.TransactionAmount = Convert.ToDouble(0);
                            }
                            if (requestToParse.Length > 3 && !string.IsNullOrEmpty(requestToParse[3]))
                            {
                                //To get Track2Data
                                string mCardNumber = Convert.ToString(requestToParse[3]).Trim();
                                // Track2Data is kept as received, with no shortening.
                                transactionRequestForActivateEmV.Track2Data = mCardNumber.Length > ParadigmStaticValue.TagLength ? mCardNumber.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;
                            }
                            else
                            {
                                transactionRequestForActivateEmV.Track2Data = string.Empty;
                            }
                            if (requestToParse.Length > 4 && !string.IsNullOrEmpty(requestToParse[4]))
                            {
                                //To get MID
                                string MID = Convert.ToString(requestToParse[4]).Trim();
                                transactionRequestForActivateEmV.MID = MID.Length > ParadigmStaticValue.TagLength ? MID.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;
                            }
                            else
                            {
                                transactionRequestForActivateEmV.MID = string.Empty;
                            }
                            if (requestToParse.Length > 5 && !string.IsNullOrEmpty(requestToParse[5]))
                            {
                                //To get TID
                                string TID = Convert.ToString(requestToParse[5]).Trim();
                                transactionRequestForActivateEmV.TID = TID.Length > ParadigmStaticValue.TagLength ? TID.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;
                            }
                            else
                            {
                                transactionRequestForActivateEmV.TID = string.Empty;
                            }
                            if (requestToParse.Length > 6 && !string.IsNullOrEmpty(requestToParse[6]))
                            {
                                //To get MerchantType
                                string mMerchantType = Convert.ToString(requestToParse[6]).Trim();
                                transactionRequestForActivateEmV.MerchantType = mMerchantType.Length > ParadigmStaticValue.TagLength ? mMerchantType.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;
                            }
                            else
                            {
                                transactionRequestForActivateEmV.MerchantType = string.Empty;
                            }
                            //Assign IsBelviriaMerchant
                            if (transactionRequestForActivateEmV.MerchantType.Trim().ToLower().Equals("belviria")
                                || (transactionRequestForActivateEmV.MerchantType.Trim().ToLower().Equals("restaurant")))
                            {
                                transactionRequestForActivateEmV.IsBelviriaMerchant = true;
                            }
                            else
                            {
                                transactionRequestForActivateEmV.IsBelviriaMerchant = false;
                            }
                            // To Get EncryptedPIN
                            if (requestToParse.Length > 7 && requestToParse[7].Trim().Length > ParadigmStaticValue.TagLength)
                            {
                                string encryptedPin = Convert.ToString(requestToParse[7]).Trim();
                                // The PIN is at index 7 in this layout.
                                transactionRequestForActivateEmV.EncryptedPIN = encryptedPin.Length > ParadigmStaticValue.TagLength ? encryptedPin.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;
                            }
                            else
                            {
                                transactionRequestForActivateEmV.EncryptedPIN = string.Empty;
                            }
                            if (!string.IsNullOrEmpty(transactionRequestForActivateEmV.MID) && !string.IsNullOrEmpty(transactionRequestForActivateEmV.TID))
                            {
                                using (var entities = new GiftCardDataContextEntities())
                                {
                                    // Credit-then-debit MID/TID lookup, overriding field 1 when a
                                    // row matches.
                                    User objResult = entities.User.Where(x => x.CreditMerchantID == transactionRequestForActivateEmV.MID && x.CreditTerminalID == transactionRequestForActivateEmV.TID).FirstOrDefault();
                                    if (!Object.Equals(objResult, null))
                                    {
                                        transactionRequestForActivateEmV.UserID = objResult.UserId;
                                    }
                                    else //if Credit mid, tid , not found check debit mid tid
                                    {
                                        objResult = entities.User.Where(x => x.DebitMerchantID == transactionRequestForActivateEmV.MID && x.DebitTerminalID == transactionRequestForActivateEmV.TID).FirstOrDefault();
                                        if (!Object.Equals(objResult, null))
                                        {
                                            transactionRequestForActivateEmV.UserID = objResult.UserId;
                                        }
                                        if (objResult == null) //still doesnt found, then take userid recieved in request
                                        {
                                            transactionRequestForActivateEmV.UserID = transactionRequestForActivateEmV.UserID;     //shw as it is
                                        }
                                    }
                                }
                            }
                            // The activate request is returned as object.
                            data = transactionRequestForActivateEmV;
                            break;
                        // CheckBalanceEmVRequest is a different enum member from
                        // CheckBalanceEmvRequest at the top, since C# rejects duplicate case
                        // labels. Its layout matches that case up to index 8, but it does not read
                        // index 11 or assign EmployeeId.
                        case (int)FunctionCode.CheckBalanceEmVRequest:
                            var transactionRequestForCheckBalanceEmV = new TransactionRequest();
                            if (requestToParse != null && requestToParse.Length > 0 && !string.IsNullOrEmpty(requestToParse[0]))
                            {
                                //To get FunctionCode
                                string functionCodeRequest = Convert.ToString(requestToParse[0]).Trim();
                                // Field 0 is converted to FunctionCode, and non-numeric text
                                // throws FormatException.
                                transactionRequestForCheckBalanceEmV.FunctionCode = functionCodeRequest.Length > ParadigmStaticValue.TagLength ? Convert.ToInt32(functionCodeRequest.Substring(ParadigmStaticValue.TagLength).Trim()) : 0;
                            }
                            else
                            {
                                transactionRequestForCheckBalanceEmV.FunctionCode = 0;
                            }
                            if (requestToParse.Length > 1 && !string.IsNullOrEmpty(requestToParse[1]))
                            {
                                //To get UserID
                                string userID = Convert.ToString(requestToParse[1]).Trim();
                                string userIdParameter = userID.Length > ParadigmStaticValue.TagLength ? userID.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;
                                if (userIdParameter.All(char.IsDigit))
                                {
                                    transactionRequestForCheckBalanceEmV.UserID = userID.Length > ParadigmStaticValue.TagLength ? Convert.ToInt32(userIdParameter) : 0;
                                }
                                else
                                {
                                    using (var entities = new GiftCardDataContextEntities())
                                    {
                                        GiftCardUser objResult = entities.GiftCardUser.Where(uid => uid.Merchantname.ToLower().Equals(userIdParameter.ToLower())).FirstOrDefault();
                                        // The merchant name fallback resolves to that row's
                                        // userid, or 0 if there is none.
                                        transactionRequestForCheckBalanceEmV.UserID = Object.Equals(objResult, null) ? 0 : objResult.userid;
                                    }
                                }
                            }
                            else
                            {
                                transactionRequestForCheckBalanceEmV.UserID = 0;
                            }

                            if (requestToParse.Length > 2 && !string.IsNullOrEmpty(requestToParse[2]))
                            {
                                //to  get Trasaction Amount
                                string transactionAmount = Convert.ToString(requestToParse[2]).Trim();
                                transactionRequestForCheckBalanceEmV.TransactionAmount = transactionAmount.Length > ParadigmStaticValue.TagLength ? Convert.ToDouble(transactionAmount.Substring(ParadigmStaticValue.TagLength).Trim()) : Convert.ToDouble(0);
                            }
                            else
                            {
                                transactionRequestForCheckBalanceEmV.TransactionAmount = Convert.ToDouble(0);
                            }
                            if (requestToParse.Length > 3 && !string.IsNullOrEmpty(requestToParse[3]))
                            {
                                //To get Track2Data
                                string cardNumber = Convert.ToString(requestToParse[3]).Trim();
                                transactionRequestForCheckBalanceEmV.Track2Data = cardNumber.Length > ParadigmStaticValue.TagLength ? cardNumber.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;
                            }
                            else
                            {
                                transactionRequestForCheckBalanceEmV.Track2Data = string.Empty;
                            }
                            if (requestToParse.Length > 4 && !string.IsNullOrEmpty(requestToParse[4]))
                            {
                                //To get MID
                                string MID = Convert.ToString(requestToParse[4]).Trim();
                                transactionRequestForCheckBalanceEmV.MID = MID.Length > ParadigmStaticValue.TagLength ? MID.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;
                            }
                            else
                            {
                                transactionRequestForCheckBalanceEmV.MID = string.Empty;
                            }
                            if (requestToParse.Length > 5 && !string.IsNullOrEmpty(requestToParse[5]))
                            {
                                //To get TID
                                string TID = Convert.ToString(requestToParse[5]).Trim();
                                transactionRequestForCheckBalanceEmV.TID = TID.Length > ParadigmStaticValue.TagLength ? TID.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;
                            }
                            else
                            {
                                transactionRequestForCheckBalanceEmV.TID = string.Empty;
                            }
                            if (requestToParse.Length > 6 && !string.IsNullOrEmpty(requestToParse[6]))
                            {
                                //To get GiftLoadRequestType
                                string giftLoadRequestType = Convert.ToString(requestToParse[6]).Trim();
                                // GiftLoadRequestType is read from index 6, as in the first
                                // check-balance case.
                                transactionRequestForCheckBalanceEmV.GiftLoadRequestType = giftLoadRequestType.Length > ParadigmStaticValue.TagLength ? giftLoadRequestType.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;
                            }
                            else
                            {
                                transactionRequestForCheckBalanceEmV.GiftLoadRequestType = string.Empty;
                            }
                            if (requestToParse.Length > 7 && !string.IsNullOrEmpty(requestToParse[7]))
                            {
                                //To get MerchantType
                                string merchantType = Convert.ToString(requestToParse[7]).Trim();
                                // MerchantType is at index 7 in this layout, which moves the
                                // shared merchant test one field later.
                                transactionRequestForCheckBalanceEmV.MerchantType = merchantType.Length > ParadigmStaticValue.TagLength ? merchantType.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;
                            }
                            else
                            {
                                transactionRequestForCheckBalanceEmV.MerchantType = string.Empty;
                            }
                            //Assign IsBelviriaMerchant
                            if (transactionRequestForCheckBalanceEmV.MerchantType.Trim().ToLower().Equals("belviria")
                                || (transactionRequestForCheckBalanceEmV.MerchantType.Trim().ToLower().Equals("restaurant")))
                            {
                                transactionRequestForCheckBalanceEmV.IsBelviriaMerchant = true;
                            }
                            else
                            {
                                transactionRequestForCheckBalanceEmV.IsBelviriaMerchant = false;
                            }
                            // To Get EncryptedPIN
                            if (requestToParse.Length > 8 && requestToParse[8].Trim().Length > ParadigmStaticValue.TagLength)
                            {
                                string encryptedPin = Convert.ToString(requestToParse[8]).Trim();
                                // The PIN is at index 8 here, matching the first check-balance
                                // case.
                                transactionRequestForCheckBalanceEmV.EncryptedPIN = encryptedPin.Length > ParadigmStaticValue.TagLength ? encryptedPin.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;
                            }
                            else
                            {
                                transactionRequestForCheckBalanceEmV.EncryptedPIN = string.Empty;
                            }
                            if (!string.IsNullOrEmpty(transactionRequestForCheckBalanceEmV.MID) && !string.IsNullOrEmpty(transactionRequestForCheckBalanceEmV.TID))
                            {
                                using (var entities = new GiftCardDataContextEntities())
                                {
                                    // The credit pair is tried first, then the debit pair, and the
                                    // first matching row sets UserID.
                                    User objResult = entities.User.Where(x => x.CreditMerchantID == transactionRequestForCheckBalanceEmV.MID && x.CreditTerminalID == transactionRequestForCheckBalanceEmV.TID).FirstOrDefault();
                                    if (!Object.Equals(objResult, null))
                                    {
                                        transactionRequestForCheckBalanceEmV.UserID = objResult.UserId;
                                    }
                                    else //if Credit mid, tid , not found check debit mid tid
                                    {
                                        objResult = entities.User.Where(x => x.DebitMerchantID == transactionRequestForCheckBalanceEmV.MID && x.DebitTerminalID == transactionRequestForCheckBalanceEmV.TID).FirstOrDefault();
                                        if (!Object.Equals(objResult, null))
                                        {
                                            transactionRequestForCheckBalanceEmV.UserID = objResult.UserId;
                                        }
                                        if (objResult == null) //still doesnt found, then take userid recieved in request
                                        {
                                            transactionRequestForCheckBalanceEmV.UserID = transactionRequestForCheckBalanceEmV.UserID;     //shw as it is
                                        }
                                    }
                                }
                            }
                            // The check-balance request is returned without an employee ID
                            // assignment.
                            data = transactionRequestForCheckBalanceEmV;
                            break;
                        default:
                            // An unlisted function code throws a plain Exception whose message is
                            // read from the InvalidFunctionCode resource. The exception reaches
                            // the caller, and no end trace is written.
                            throw new Exception(GenericHandler.GetResourceValue(GiftCardResource.InvalidFunctionCode));
                    }
                }
                // Reached on both the parsed path and the no-separator path. Any exception raised
                // above skips it.
                GenericHandler.CreateFunctionEndTrace(methodName);
            }
            catch
            {
                // Rethrows with the original stack trace intact, so conversion, base64, resource
                // and database exceptions reach the caller unchanged.
                throw;
            }
            // Either a TransactionRequest built by one of the cases, or null when the request had
            // no separator.
            return data;
        }
    }

}
