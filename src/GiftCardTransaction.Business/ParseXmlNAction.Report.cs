/*
 * Builds a gift card transaction report for one user and date range, and adds two small helpers.
 * GiftCardReport calls the usp_GetGiftCardTransactionDetails stored procedure once and works out
 * counts and amount totals per category from the whole result. It then shapes the answer by
 * merchant type: a paged, delimited string for banktech and restaurant, or a ResponseModel holding
 * categorized lists for external and tap. Any other merchant type, and any exception thrown inside
 * its try block, gives an error response object instead. IsXmlExist reports whether a string
 * parses as XML, and GetUserLanguage reads a stored language value for a user or sub-user from one
 * of two tables.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using GiftCardTransaction.Entities;
using GiftCardTransaction.TransactionEntities.Request_Response;
using PelbeTo.Utility;
using GiftCardTransaction.Utility;
using GiftCardTransaction.Business;
using GiftCardTransaction.Model;
using Newtonsoft.Json;
using SendMail;
using System.Reflection;
using System.Text;
namespace GiftCardTransaction.Business
{
    public partial class ParseXmlNAction
    {
       
        /// <summary>
        /// Returns Object because the result has three possible shapes: the StringBuilder itself
        /// (not a string) for banktech or restaurant, a ResponseModel for external or tap, or
        /// whatever CreateErrorResponseGiftCard returns. Callers must check the runtime type before
        /// using it.
        /// </summary>
        private static Object GiftCardReport(TransactionDetails objTransactionRequest)
        {
            // The start trace records only the method name and the fixed labels below; no request
            // values are added to sbInParameters.
            string MethodName = MethodBase.GetCurrentMethod().Name;
            StringBuilder sbInParameters = new StringBuilder();
            sbInParameters.Append("Request : ");
            sbInParameters.Append(Environment.NewLine);
            sbInParameters.Append("functionCode : ");
            sbInParameters.Append(Environment.NewLine);
            GenericHandler.CreateFunctionStartTrace(MethodName, sbInParameters.ToString());
            StringBuilder sbMainXML = new StringBuilder();
            Object responseData = null;
            bool flag = false;
            int MaxRowCount = 0;
            // Page size defaults to 10 rows when the request leaves RowCount null or empty.
            int rowCount = 10;
            if (!string.IsNullOrEmpty(objTransactionRequest.RowCount))
            {
                // The RowCount and PacketCount conversions run before the try block, so a
                // non-numeric value throws straight to the caller rather than producing the error
                // response in the catch.
                rowCount = Convert.ToInt32(objTransactionRequest.RowCount);
            }
            int skipRows = 0;
            if (!string.IsNullOrEmpty(objTransactionRequest.PacketCount))
            {
                // PacketCount is a zero-based page index turned into a row offset. For example,
                // RowCount 10 and PacketCount 2 give skipRows 20, so the page starts at the 21st
                // row.
                skipRows = rowCount * Convert.ToInt32(objTransactionRequest.PacketCount);

            }
            // These six totals and the six counts below are taken from the full result before any
            // paging, so they describe the whole date range and not just the rows on the returned
            // page.
            double LoadInStoreCredit = 0;
            double LoadInStoreRefund = 0;
            double LoadPromotional = 0;
            double RedeemInStoreCredit = 0;
            double RedeemInStoreRefund = 0;
            double RedeemPromotional = 0;
            int LoadInStoreCreditCount = 0;
            int LoadInStoreRefundCount = 0;
            int LoadPromotionalCount = 0;
            int RedeemInStoreCreditCount = 0;
            int RedeemInStoreRefundCount = 0;
            int RedeemPromotionalCount = 0;
            try
            {
                // The data context is disposed when the using block ends, so the projected list is
                // copied into memory with ToList while the context is still open.
                using (GiftCardDataContextEntities _appEntities = new GiftCardDataContextEntities())
                {
                    ErrorLogging.LogInfo("calling usp_GetGiftCardTransactionDetails UserId: " + objTransactionRequest.UserId + ",Start datetime " + objTransactionRequest.StartDateTime +
                        ", End datetime" + objTransactionRequest.EndDateTime + ", Merchant Type " + objTransactionRequest.MerchantType);
                    // Each stored procedure row is copied into a TransactionDetails; IsActive and
                    // SystemTrace are converted from the row's types with Convert, and the other
                    // fields are copied as they are.
                    List<TransactionDetails> objgiftCardBal = _appEntities.usp_GetGiftCardTransactionDetails(
                                                                                                          objTransactionRequest.UserId,
                                                                                                          objTransactionRequest.StartDateTime,
                                                                                                          objTransactionRequest.EndDateTime,
                                                                                                          objTransactionRequest.MerchantType).Select(x => new TransactionDetails()
                                                                                                           {
                                                                                                               CardNumber = x.GiftCardNumber,
                                                                                                               Amount = x.Amount,
                                                                                                               TransactionType = x.TransactionType,
                                                                                                               TransactionDateTime = x.TransactionDateTime,
                                                                                                               IsActive = Convert.ToBoolean(x.IsActive),
                                                                                                               Balance = x.Balance,
                                                                                                               RedeemFrom = x.RedeemFrom,
                                                                                                               SystemTrace = Convert.ToInt32(x.SystemTrace),
                                                                                                           }).ToList();
                    ErrorLogging.LogInfo("called usp_GetGiftCardTransactionDetails");
                    // A row counts in a category only when both TransactionType and RedeemFrom
                    // match, ignoring case, the lowercased enum names. Loads need TransactionType
                    // equal to the source (Credit/Credit, Refund/Refund, Promotion/Promotion),
                    // while redeems need Debit together with the source.
                    LoadInStoreCreditCount = objgiftCardBal.Where(x => x.TransactionType.ToLower() == TransactionType.Credit.ToString().ToLower() &&
                                                                   x.RedeemFrom.ToLower() == TransactionType.Credit.ToString().ToLower()).Count();
                     LoadInStoreRefundCount = objgiftCardBal.Where(x => x.TransactionType.ToLower() == TransactionType.Refund.ToString().ToLower()
                                              && x.RedeemFrom.ToLower() == TransactionType.Refund.ToString().ToLower()).Count();
                    LoadPromotionalCount = objgiftCardBal.Where(x => x.TransactionType.ToLower() == TransactionType.Promotion.ToString().ToLower() &&
                                          x.RedeemFrom.ToLower() == TransactionType.Promotion.ToString().ToLower()).Count();
                    RedeemInStoreCreditCount = objgiftCardBal.Where(x => x.TransactionType.ToLower() == TransactionType.Debit.ToString().ToLower() &&
                                   x.RedeemFrom.ToLower() == TransactionType.Credit.ToString().ToLower()).Count();
                    RedeemInStoreRefundCount = objgiftCardBal.Where(x => x.TransactionType.ToLower() == TransactionType.Debit.ToString().ToLower() &&
                                           x.RedeemFrom.ToLower() == TransactionType.Refund.ToString().ToLower()).Count();
                    RedeemPromotionalCount = objgiftCardBal.Where(x => x.TransactionType.ToLower() == TransactionType.Debit.ToString().ToLower() &&
                                           x.RedeemFrom.ToLower() == TransactionType.Promotion.ToString().ToLower()).Count();

                    // The sums use the same six filters as the counts above; the ?? 0 fallback
                    // makes sure each total ends up as a plain double for the formatting and model
                    // below.
                    LoadInStoreCredit = objgiftCardBal.Where(x => x.TransactionType.ToLower() == TransactionType.Credit.ToString().ToLower() &&
                                                                   x.RedeemFrom.ToLower() == TransactionType.Credit.ToString().ToLower()).Sum(x => x.Amount) ?? 0;
                    LoadInStoreRefund = objgiftCardBal.Where(x => x.TransactionType.ToLower() == TransactionType.Refund.ToString().ToLower()
                                             && x.RedeemFrom.ToLower() == TransactionType.Refund.ToString().ToLower()).Sum(x => x.Amount) ?? 0;
                    LoadPromotional = objgiftCardBal.Where(x => x.TransactionType.ToLower() == TransactionType.Promotion.ToString().ToLower() &&
                                          x.RedeemFrom.ToLower() == TransactionType.Promotion.ToString().ToLower()).Sum(x => x.Amount) ?? 0;
                    RedeemInStoreCredit = objgiftCardBal.Where(x => x.TransactionType.ToLower() == TransactionType.Debit.ToString().ToLower() &&
                                   x.RedeemFrom.ToLower() == TransactionType.Credit.ToString().ToLower()).Sum(x => x.Amount) ?? 0;
                    RedeemInStoreRefund = objgiftCardBal.Where(x => x.TransactionType.ToLower() == TransactionType.Debit.ToString().ToLower() &&
                                           x.RedeemFrom.ToLower() == TransactionType.Refund.ToString().ToLower()).Sum(x => x.Amount) ?? 0;
                    RedeemPromotional = objgiftCardBal.Where(x => x.TransactionType.ToLower() == TransactionType.Debit.ToString().ToLower() &&
                                           x.RedeemFrom.ToLower() == TransactionType.Promotion.ToString().ToLower()).Sum(x => x.Amount) ?? 0;


                    // MerchantType is lowercased before comparing, so matching ignores case. A
                    // null MerchantType throws here and ends in the catch's error response.
                    if (objTransactionRequest.MerchantType.ToLower().Equals("banktech")||objTransactionRequest.MerchantType.ToLower().Equals("restaurant"))
                    {
                        // Taking one row more than the page size shows whether a further page
                        // exists without a second query. The loop below stops before writing that
                        // extra row.
                        objgiftCardBal = objgiftCardBal.Skip(skipRows).Take(rowCount + 1).ToList();

                        if (!object.Equals(objgiftCardBal, null))
                        {
                            // The response is a run of tagged fields joined by splitand: status
                            // "00", the success message, user id, start and end dates as MM/dd/yy,
                            // MID, TID, then the row data after ResponseTag7.
                            sbMainXML.Append(ParadigmStaticValue.ResponseTag0);
                            sbMainXML.Append("00");
                            sbMainXML.Append(ParadigmStaticValue.splitand);
                            sbMainXML.Append(ParadigmStaticValue.ResponseTag1);
                            sbMainXML.Append(ParadigmStaticValue.ReportQuerySucceed);
                            sbMainXML.Append(ParadigmStaticValue.splitand);
                            sbMainXML.Append(ParadigmStaticValue.ResponseTag2);
                            sbMainXML.Append(objTransactionRequest.UserId);
                            sbMainXML.Append(ParadigmStaticValue.splitand);
                            sbMainXML.Append(ParadigmStaticValue.ResponseTag3);
                            sbMainXML.Append(Convert.ToDateTime(objTransactionRequest.StartDateTime).ToString("MM/dd/yy"));
                            sbMainXML.Append(ParadigmStaticValue.splitand);
                            sbMainXML.Append(ParadigmStaticValue.ResponseTag4);
                            sbMainXML.Append(Convert.ToDateTime(objTransactionRequest.EndDateTime).ToString("MM/dd/yy"));
                            sbMainXML.Append(ParadigmStaticValue.splitand);
                            sbMainXML.Append(ParadigmStaticValue.ResponseTag5);
                            sbMainXML.Append(objTransactionRequest.MID);
                            sbMainXML.Append(ParadigmStaticValue.splitand);
                            sbMainXML.Append(ParadigmStaticValue.ResponseTag6);
                            sbMainXML.Append(objTransactionRequest.TID);
                            sbMainXML.Append(ParadigmStaticValue.splitand);
                            sbMainXML.Append(ParadigmStaticValue.ResponseTag7);
                            // MaxRowCount counts rows as they are read. When it goes past rowCount
                            // the extra row from Take(rowCount + 1) has been reached, so flag
                            // records that more rows exist and the loop ends without writing that
                            // row.
                            foreach (var obj in objgiftCardBal)
                            {
                                MaxRowCount++;
                                if (MaxRowCount > rowCount)
                                {
                                    flag = true;
                                    break;
                                }
                                // Each row is written as type|source|card
                                // number|amount|balance|active flag, followed by the comma row
                                // separator. Any TransactionType other than debit is reported as
                                // Load.
                                sbMainXML.Append(obj.TransactionType.ToLower() == TransactionType.Debit.ToString().ToLower() ? TransactionType.Redeem : TransactionType.Load);
                                sbMainXML.Append(ParadigmStaticValue.ReportColumnSeperatorPipe);
                                // A RedeemFrom that matches none of the three sources writes an
                                // empty source column; a Promotion source is written using the
                                // Promo name.
                                sbMainXML.Append(obj.RedeemFrom.ToLower() == TransactionType.Credit.ToString().ToLower() ? TransactionType.Credit.ToString() :
                                                 obj.RedeemFrom.ToLower() == TransactionType.Refund.ToString().ToLower() ? TransactionType.Refund.ToString() :
                                                 obj.RedeemFrom.ToLower() == TransactionType.Promotion.ToString().ToLower() ? TransactionType.Promo.ToString() : string.Empty);
                                sbMainXML.Append(ParadigmStaticValue.ReportColumnSeperatorPipe);
                                sbMainXML.Append(obj.CardNumber);
                                sbMainXML.Append(ParadigmStaticValue.ReportColumnSeperatorPipe);
                                // Amount and balance always show two decimals; for example 5
                                // becomes "5.00" and 12.345 becomes "12.35" (the text may vary
                                // with the current culture's decimal separator).
                                sbMainXML.Append(String.Format("{0:0.00}", obj.Amount));
                                sbMainXML.Append(ParadigmStaticValue.ReportColumnSeperatorPipe);
                                sbMainXML.Append(String.Format("{0:0.00}", obj.Balance));
                                sbMainXML.Append(ParadigmStaticValue.ReportColumnSeperatorPipe);
                                sbMainXML.Append(obj.IsActive ? TransactionType.Yes : TransactionType.No);
                                sbMainXML.Append(ParadigmStaticValue.ReportRowSeperatorComma);
                            }
                            // With a full page plus the extra row, flag is true and the count is
                            // rowCount; otherwise it is the number of rows actually written. For
                            // example, 4 rows on a 10-row page give 4.
                            int RecordCount = !flag ? MaxRowCount : rowCount;
                            sbMainXML.Append(ParadigmStaticValue.splitand);
                            sbMainXML.Append(ParadigmStaticValue.ResponseTag8);
                            sbMainXML.Append(RecordCount);
                            sbMainXML.Append(ParadigmStaticValue.splitand);
                            sbMainXML.Append(ParadigmStaticValue.ResponseTag9);
                            // The next page index, or 0 when no further page exists. With rowCount
                            // 10 and skipRows 20 and an 11th row present, this writes 20/10 + 1 =
                            // 3.
                            sbMainXML.Append(flag ? (skipRows / rowCount) + 1 : 0);
                            sbMainXML.Append(ParadigmStaticValue.splitand);

                            // The six category totals follow and are always written with two
                            // decimals. Only the last one has no splitand after it.
                            sbMainXML.Append(ParadigmStaticValue.ResponseTag10);
                            sbMainXML.Append(String.Format("{0:0.00}", LoadInStoreCredit));
                            sbMainXML.Append(ParadigmStaticValue.splitand);

                            sbMainXML.Append(ParadigmStaticValue.ResponseTag11);
                            sbMainXML.Append(String.Format("{0:0.00}", LoadInStoreRefund));
                            sbMainXML.Append(ParadigmStaticValue.splitand);

                            sbMainXML.Append(ParadigmStaticValue.ResponseTag12);
                            sbMainXML.Append(String.Format("{0:0.00}", LoadPromotional));
                            sbMainXML.Append(ParadigmStaticValue.splitand);

                            sbMainXML.Append(ParadigmStaticValue.ResponseTag13);
                            sbMainXML.Append(String.Format("{0:0.00}", RedeemInStoreCredit));
                            sbMainXML.Append(ParadigmStaticValue.splitand);


                            sbMainXML.Append(ParadigmStaticValue.ResponseTag14);
                            sbMainXML.Append(String.Format("{0:0.00}", RedeemInStoreRefund));
                            sbMainXML.Append(ParadigmStaticValue.splitand);


                            sbMainXML.Append(ParadigmStaticValue.ResponseTag15);
                            sbMainXML.Append(String.Format("{0:0.00}", RedeemPromotional));
                        }
                        // The builder is returned as it is, not converted to a string.
                        responseData = sbMainXML;
                    }
                    else if (objTransactionRequest.MerchantType.ToLower()== "external" ||
                                objTransactionRequest.MerchantType.ToLower() == "tap")
                    {
                        // The external and tap paths apply no paging; every row from the procedure
                        // goes into the model.
                        objgiftCardBal = objgiftCardBal.ToList();
                        if (!object.Equals(objgiftCardBal, null))
                        {
                            var LoadInStore = new List<LoadInStore>();
                            var LoadInStoreRefundList = new List<LoadInRefund>();
                            var LoadInPromo = new List<LoadInPromo>();
                            var RedeemInStoreCreditList = new List<RedeemInStore>();
                            var RedeemInStoreRefundList = new List<RedeemInRefund>();
                            var RedeemInPromo = new List<RedeemInPromo>();
                            // Each row goes into one of six typed lists, chosen by whether it is a
                            // debit and then by its RedeemFrom source. Rows whose source matches
                            // none of the three are left out of every list.
                            foreach (var obj in objgiftCardBal)
                            {
                                // Unlike the counts, this split looks only at whether the row is a
                                // debit. Any non-debit row is treated as a load, so list lengths
                                // can differ from the matching counts when TransactionType and
                                // RedeemFrom disagree.
                                if (obj.TransactionType.ToLower() == "debit")
                                {
                                    if (obj.RedeemFrom.ToLower() == TransactionType.Credit.ToString().ToLower())
                                    {
                                        var ag = new RedeemInStore();
                                        ag.CardNumber = obj.CardNumber;
                                        ag.Amount = obj.Amount;
                                        ag.TransactionDateTime = obj.TransactionDateTime.ToString();
                                        ag.LeftBalance = obj.Balance;
                                        ag.IsActive = obj.IsActive;
                                        RedeemInStoreCreditList.Add(ag);
                                    }

                                    else if (obj.RedeemFrom.ToLower() == TransactionType.Refund.ToString().ToLower())
                                    {
                                        var ag = new RedeemInRefund();
                                        ag.CardNumber = obj.CardNumber;
                                        ag.Amount = obj.Amount;
                                        ag.TransactionDateTime = obj.TransactionDateTime.ToString();
                                        ag.LeftBalance = obj.Balance;
                                        ag.IsActive = obj.IsActive;
                                        RedeemInStoreRefundList.Add(ag);
                                    }
                                    else if (obj.RedeemFrom.ToLower() == TransactionType.Promotion.ToString().ToLower())
                                    {
                                        var ag = new RedeemInPromo();
                                        ag.CardNumber = obj.CardNumber;
                                        ag.Amount = obj.Amount;
                                        ag.TransactionDateTime = obj.TransactionDateTime.ToString();
                                        ag.LeftBalance = obj.Balance;
                                        ag.IsActive = obj.IsActive;
                                        RedeemInPromo.Add(ag);
                                    }
                                }
                                else
                                {
                                    // A non-debit row is placed in a load list chosen only by
                                    // RedeemFrom; its TransactionType is not checked here.
                                    if (obj.RedeemFrom.ToLower() == TransactionType.Credit.ToString().ToLower())
                                    {
                                        var ag = new LoadInStore();
                                        ag.CardNumber = obj.CardNumber;
                                        ag.Amount = obj.Amount;
                                        ag.TransactionDateTime = obj.TransactionDateTime.ToString();
                                        ag.LeftBalance = obj.Balance;
                                        ag.IsActive = obj.IsActive;
                                        LoadInStore.Add(ag);
                                    }

                                    else if (obj.RedeemFrom.ToLower() == TransactionType.Refund.ToString().ToLower())
                                    {
                                        var ag = new LoadInRefund();
                                        ag.CardNumber = obj.CardNumber;
                                        ag.Amount = obj.Amount;
                                        ag.TransactionDateTime = obj.TransactionDateTime.ToString();
                                        ag.LeftBalance = obj.Balance;
                                        ag.IsActive = obj.IsActive;
                                        LoadInStoreRefundList.Add(ag);
                                    }
                                    else if (obj.RedeemFrom.ToLower() == TransactionType.Promotion.ToString().ToLower())
                                    {
                                        var ag = new LoadInPromo();
                                        ag.CardNumber = obj.CardNumber;
                                        ag.Amount = obj.Amount;
                                        ag.TransactionDateTime = obj.TransactionDateTime.ToString();
                                        ag.LeftBalance = obj.Balance;
                                        ag.IsActive = obj.IsActive;
                                        LoadInPromo.Add(ag);
                                    }
                                }
                            }
                            // The model combines counts and totals for the whole date range with
                            // the six lists, and sets TokenStatus to an empty string.
                            responseData = new ResponseModel
                            {
                                LoadInStoreCreditCount = LoadInStoreCreditCount,
                                LoadInStoreRefundCount = LoadInStoreRefundCount,
                                LoadPromotionalCount =LoadPromotionalCount,
                                RedeemInStoreCreditCount = RedeemInStoreCreditCount,
                                RedeemInStoreRefundCount = RedeemInStoreRefundCount,
                                RedeemPromotionalCount = RedeemPromotionalCount,
                                objLoadInStore = LoadInStore,
                                objLoadInRefund = LoadInStoreRefundList,
                                objLoadInPromo = LoadInPromo,
                                objRedeemInStoreCredit = RedeemInStoreCreditList,
                                objRedeemInStoreRefund = RedeemInStoreRefundList,
                                objRedeemInPromo = RedeemInPromo,
                                LoadInStoreCredit = LoadInStoreCredit,
                                LoadInStoreRefund = LoadInStoreRefund,
                                LoadPromotional = LoadPromotional,
                                RedeemInStoreCredit = RedeemInStoreCredit,
                                RedeemInStoreRefund = RedeemInStoreRefund,
                                RedeemPromotional = RedeemPromotional,
                                TokenStatus = string.Empty,

                            };

                        }
                    }
                    else
                    {
                        // Merchant types other than banktech, restaurant, external and tap reach
                        // this branch and get the record-not-available error, without any report
                        // data.
                        responseData = CreateErrorResponseGiftCard(GiftCardResource.RecordNotAvailableMsg);
                    }
                }
               
            }
            catch (Exception ex)
            {
                // Any exception in the try block, including bad dates, null row fields or a null
                // MerchantType, is answered with the not-associated-merchant error, and the
                // exception text is written to the log.
                responseData = CreateErrorResponseGiftCard(GiftCardResource.NotAssociatedMerchant);
                WriteLog("Error In GiftCardPromotionalBalance Method" + ex);
            }
            // responseData stays null only if the external/tap null check were false, since every
            // other path sets it.
            return responseData;
        }
       
        

      
        /// <summary>
        /// Returns true when the string loads as an XML document and false when LoadXml throws
        /// XmlException. Exceptions of any other type are not caught here.
        /// </summary>
        private static bool IsXmlExist(string strXml)
        {
            bool isValid = true;
            XmlDocument xmlDoc = new XmlDocument();
            // With XmlResolver set to null, external resources such as DTDs or external entities
            // are not fetched while parsing.
            xmlDoc.XmlResolver = null;
            try
            {
                xmlDoc.LoadXml(strXml);
            }
            catch (XmlException)
            {
                isValid = false;
            }
            return isValid;
        }

        /// <summary>
        /// Returns the stored U_Language for the given id, or an empty string when userId is zero
        /// or negative or no matching record exists. isSubUser selects which table is searched and
        /// which column the id is matched against.
        /// </summary>
        public string GetUserLanguage(int userId, bool isSubUser)
        {
            string Language = string.Empty;
            using (GiftCardDataContextEntities _appEntities = new GiftCardDataContextEntities())
            {
                // Sub-users are looked up in MobileUserDetails by SubUserId, and the first match
                // is used.
                if (isSubUser && userId > 0)
                {
                    var _result = _appEntities.MobileUserDetails.Where(x => x.SubUserId == userId).FirstOrDefault();
                    if (!object.Equals(_result, null))
                    {
                        Language = _result.U_Language;
                    }
                }
                else
                {
                    // This branch also handles isSubUser true with a non-positive userId; the
                    // check below then fails, so the method returns an empty string without
                    // querying.
                    if (userId > 0)
                    {
                        // Main users are looked up in MobileUserVerifications by UserId, and the
                        // first match is used.
                        var _result = _appEntities.MobileUserVerifications.Where(x => x.UserId == userId).FirstOrDefault();
                        if (!object.Equals(_result, null))
                        {
                            Language = _result.U_Language;
                        }
                    }
                }
            }
            return Language;
        }


      
        
    }
}
