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
        private static Object FillData0(string Request, Int32 functionCode)
        {
            String functionName = System.Reflection.MethodBase.GetCurrentMethod().Name;
            StringBuilder functionString = new StringBuilder();
            functionString.Append("Request length : ");
            functionString.Append(string.IsNullOrEmpty(Request) ? 0 : Request.Length);
            functionString.Append(Environment.NewLine);
            functionString.Append("functionCode : ");
            functionString.Append(functionCode);
            functionString.Append(Environment.NewLine);

            GenericHandler.CreateFunctionStartTrace(functionName, functionString.ToString());
            Object returnValue = null;

            try
            {
                if (Request.Contains(ParadigmStaticValue.splitand))
                {
                    String pattern = GenericHandler.GetResourceValue("Regex_RequestResponseTag");
                    String[] transactionTaggedValue = GenericHandler.SplitTagOnSeperator(Request, ParadigmStaticValue.splitand, pattern);

                    switch (functionCode)
                    {
                        #region CaseNo: 700
                        case (int)FunctionName.InitialGCTransaction:

                            TransactionRequest objTransactionRequest = new TransactionRequest();

                            if (transactionTaggedValue.Length > 0 && !string.IsNullOrEmpty(transactionTaggedValue[0]))
                            {
                                var functionCodeParameter = Convert.ToString(transactionTaggedValue[0]).Trim();
                                objTransactionRequest.FunctionCode = functionCodeParameter.Length > ParadigmStaticValue.TagLength ? Convert.ToInt32(functionCodeParameter.Substring(ParadigmStaticValue.TagLength).Trim()) : 0;
                            }
                            else
                            {
                                objTransactionRequest.FunctionCode = 0;
                            }

                            if (transactionTaggedValue.Length > 1 && !string.IsNullOrEmpty(transactionTaggedValue[1]))
                            {
                                var login = Convert.ToString(transactionTaggedValue[1]).Trim();
                                var userIdParameter = login.Length > ParadigmStaticValue.TagLength ? login.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;

                                if (userIdParameter.All(char.IsDigit))
                                {
                                    objTransactionRequest.UserID = login.Length > ParadigmStaticValue.TagLength ? Convert.ToInt32(userIdParameter) : 0;//userId
                                }
                                else
                                {
                                    using (GiftCardDataContextEntities objGiftCardDataContextEntities = new GiftCardDataContextEntities())
                                    {
                                        var objGiftCardUser = objGiftCardDataContextEntities.GiftCardUser.Where(uid => uid.Merchantname.ToLower().Equals(userIdParameter.ToLower())).FirstOrDefault();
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
                                objTransactionRequest.Track2Data = track2Data.Length > ParadigmStaticValue.TagLength ? track2Data.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;
                            }
                            else
                            {
                                objTransactionRequest.Track2Data = string.Empty;
                            }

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

                            if (objTransactionRequest.MerchantType.Trim().ToLower().Equals("banktech") || objTransactionRequest.MerchantType.Trim().ToLower().Equals("restaurant"))
                            {
                                objTransactionRequest.IsBanktechMerchant = true;
                            }
                            else
                            {
                                objTransactionRequest.IsBanktechMerchant = false;
                            }



                            if (transactionTaggedValue.Length > 8 && transactionTaggedValue[8].Trim().Length > ParadigmStaticValue.TagLength)
                            {
                                var encryptedPIN = Convert.ToString(transactionTaggedValue[8]).Trim();
                                objTransactionRequest.EncryptedPIN = encryptedPIN.Length > ParadigmStaticValue.TagLength ? encryptedPIN.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;
                            }
                            else
                            {
                                objTransactionRequest.EncryptedPIN = string.Empty;
                            }

                            WriteLog("EncryptedPIN " + (string.IsNullOrEmpty(objTransactionRequest.EncryptedPIN) ? string.Empty : "****"));

                            if (transactionTaggedValue.Length > 9 && !string.IsNullOrEmpty(transactionTaggedValue[9]))
                            {
                                var orderId = Convert.ToString(transactionTaggedValue[9]).Trim();
                                objTransactionRequest.OrderId = orderId.Length > ParadigmStaticValue.TagLength ? orderId.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;
                            }
                            else
                            {
                                objTransactionRequest.OrderId = string.Empty;
                            }

                            WriteLog("OrderID " + objTransactionRequest.OrderId);

                            if (transactionTaggedValue.Length > 10 && !string.IsNullOrEmpty(transactionTaggedValue[10]))
                            {
                                var deviceType = Convert.ToString(transactionTaggedValue[10]).Trim();
                                objTransactionRequest.DeviceType = deviceType.Length > ParadigmStaticValue.TagLength ? deviceType.Substring(ParadigmStaticValue.TagLength).Trim() : "VeriFone";
                            }
                            else
                            {
                                objTransactionRequest.DeviceType = "VeriFone";
                            }

                            WriteLog("DeviceType " + objTransactionRequest.DeviceType);

                            if (transactionTaggedValue.Length > 1 && !string.IsNullOrEmpty(transactionTaggedValue[1]))//checking employee id
                            {
                                if (transactionTaggedValue.Length > 11 && !string.IsNullOrEmpty(transactionTaggedValue[11]))
                                {
                                    var employeeId = Convert.ToString(transactionTaggedValue[11]).Trim();
                                    var employeeIdParameter = employeeId.Length > ParadigmStaticValue.TagLength ? employeeId.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;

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
                            WriteLog("EmployeeID " + objTransactionRequest.EmployeeId);


                            if (!string.IsNullOrEmpty(objTransactionRequest.MID) && !string.IsNullOrEmpty(objTransactionRequest.TID))
                            {
                                using (GiftCardDataContextEntities objGiftCardDataContextEntities = new GiftCardDataContextEntities())
                                {
                                    var objUser = objGiftCardDataContextEntities.User.Where(x => x.CreditMerchantID == objTransactionRequest.MID && x.CreditTerminalID == objTransactionRequest.TID).FirstOrDefault();
                                    if (!Object.Equals(objUser, null))
                                    {
                                        objTransactionRequest.UserID = objUser.UserId;//userId
                                    }
                                    else
                                    {
                                        objUser = objGiftCardDataContextEntities.User.Where(x => x.DebitMerchantID == objTransactionRequest.MID && x.DebitTerminalID == objTransactionRequest.TID).FirstOrDefault();
                                        if (!Object.Equals(objUser, null))
                                        {
                                            objTransactionRequest.UserID = objUser.UserId;//userId
                                        }
                                        if (objUser == null)
                                        {
                                            objTransactionRequest.UserID = objTransactionRequest.UserID;//userId
                                        }
                                    }
                                }
                            }

                            returnValue = objTransactionRequest;
                            break;
                        #endregion
                        #region CaseNo: 701
                        case (int)FunctionName.GetGCBalance:

                            TransactionRequest objgetGCBalancetRequest = new TransactionRequest();
                            if (transactionTaggedValue.Length > 0 && !string.IsNullOrEmpty(transactionTaggedValue[0]))
                            {
                                var functionCodeParameter = Convert.ToString(transactionTaggedValue[0]).Trim();
                                objgetGCBalancetRequest.FunctionCode = functionCodeParameter.Length > ParadigmStaticValue.TagLength ? Convert.ToInt32(functionCodeParameter.Substring(ParadigmStaticValue.TagLength).Trim()) : 0;
                            }
                            else
                            {
                                objgetGCBalancetRequest.FunctionCode = 0;
                            }

                            if (transactionTaggedValue.Length > 1 && !string.IsNullOrEmpty(transactionTaggedValue[1]))
                            {
                                var login = Convert.ToString(transactionTaggedValue[1]).Trim();
                                var userIdParameter = login.Length > ParadigmStaticValue.TagLength ? login.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;

                                if (userIdParameter.All(char.IsDigit))
                                {
                                    objgetGCBalancetRequest.UserID = login.Length > ParadigmStaticValue.TagLength ? Convert.ToInt32(userIdParameter) : 0;//userId
                                }
                                else
                                {
                                    using (GiftCardDataContextEntities objGiftCardDataContextEntities = new GiftCardDataContextEntities())
                                    {
                                        var objGiftCardUser = objGiftCardDataContextEntities.GiftCardUser.Where(uid => uid.Merchantname.ToLower().Equals(userIdParameter.ToLower())).FirstOrDefault();
                                        objgetGCBalancetRequest.UserID = Object.Equals(objGiftCardUser, null) ? 0 : objGiftCardUser.userid;//userId

                                    }
                                }
                            }
                            else
                            {
                                objgetGCBalancetRequest.UserID = 0;
                            }

                            if (transactionTaggedValue.Length > 2 && !string.IsNullOrEmpty(transactionTaggedValue[2]))
                            {
                                var transactionAmount = Convert.ToString(transactionTaggedValue[2]).Trim();
                                objgetGCBalancetRequest.TransactionAmount = transactionAmount.Length > ParadigmStaticValue.TagLength ? Convert.ToDouble(transactionAmount.Substring(ParadigmStaticValue.TagLength).Trim()) : Convert.ToDouble(0);
                            }
                            else
                            {
                                objgetGCBalancetRequest.TransactionAmount = Convert.ToDouble(0);
                            }


                            if (transactionTaggedValue.Length > 3 && !string.IsNullOrEmpty(transactionTaggedValue[3]))
                            {
                                var track2Data = Convert.ToString(transactionTaggedValue[3]).Trim();
                                objgetGCBalancetRequest.Track2Data = track2Data.Length > ParadigmStaticValue.TagLength ? track2Data.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;
                            }
                            else
                            {
                                objgetGCBalancetRequest.Track2Data = string.Empty;
                            }

                            if (transactionTaggedValue.Length > 4 && !string.IsNullOrEmpty(transactionTaggedValue[4]))
                            {
                                var mid = Convert.ToString(transactionTaggedValue[4]).Trim();
                                objgetGCBalancetRequest.MID = mid.Length > ParadigmStaticValue.TagLength ? mid.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;
                            }
                            else
                            {
                                objgetGCBalancetRequest.MID = string.Empty;
                            }

                            if (transactionTaggedValue.Length > 5 && !string.IsNullOrEmpty(transactionTaggedValue[5]))
                            {
                                var tid = Convert.ToString(transactionTaggedValue[5]).Trim();
                                objgetGCBalancetRequest.TID = tid.Length > ParadigmStaticValue.TagLength ? tid.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;
                            }
                            else
                            {
                                objgetGCBalancetRequest.TID = string.Empty;
                            }

                            if (transactionTaggedValue.Length > 6 && !string.IsNullOrEmpty(transactionTaggedValue[6]))
                            {
                                var merchantType = Convert.ToString(transactionTaggedValue[6]).Trim();
                                objgetGCBalancetRequest.MerchantType = merchantType.Length > ParadigmStaticValue.TagLength ? merchantType.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;
                            }
                            else
                            {
                                objgetGCBalancetRequest.MerchantType = string.Empty;
                            }


                            if (objgetGCBalancetRequest.MerchantType.Trim().ToLower().Equals("banktech") || objgetGCBalancetRequest.MerchantType.Trim().ToLower().Equals("restaurant"))
                            {
                                objgetGCBalancetRequest.IsBanktechMerchant = true;
                            }
                            else
                            {
                                objgetGCBalancetRequest.IsBanktechMerchant = false;
                            }

                            if (transactionTaggedValue.Length > 7 && transactionTaggedValue[7].Trim().Length > ParadigmStaticValue.TagLength)
                            {
                                var encryptedPIN = Convert.ToString(transactionTaggedValue[7]).Trim();
                                objgetGCBalancetRequest.EncryptedPIN = encryptedPIN.Length > ParadigmStaticValue.TagLength ? encryptedPIN.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;
                            }
                            else
                            {
                                objgetGCBalancetRequest.EncryptedPIN = string.Empty;
                            }


                            if (!string.IsNullOrEmpty(objgetGCBalancetRequest.MID) && !string.IsNullOrEmpty(objgetGCBalancetRequest.TID))
                            {
                                using (GiftCardDataContextEntities objGiftCardDataContextEntities = new GiftCardDataContextEntities())
                                {
                                    var objUser = objGiftCardDataContextEntities.User.Where(x => x.CreditMerchantID == objgetGCBalancetRequest.MID && x.CreditTerminalID == objgetGCBalancetRequest.TID).FirstOrDefault();
                                    if (!Object.Equals(objUser, null))
                                    {
                                        objgetGCBalancetRequest.UserID = objUser.UserId;//userId
                                    }
                                    else
                                    {
                                        objUser = objGiftCardDataContextEntities.User.Where(x => x.DebitMerchantID == objgetGCBalancetRequest.MID && x.DebitTerminalID == objgetGCBalancetRequest.TID).FirstOrDefault();
                                        if (!Object.Equals(objUser, null))
                                        {
                                            objgetGCBalancetRequest.UserID = objUser.UserId;//userId
                                        }
                                        if (objUser == null)
                                        {
                                            objgetGCBalancetRequest.UserID = objgetGCBalancetRequest.UserID;//userId
                                        }
                                    }
                                }
                            }


                            returnValue = objgetGCBalancetRequest;
                            break;
                        #endregion
                        #region CaseNo: 702
                        case (int)FunctionName.AdjustGCTransaction:

                            TransactionRequest objGCtRequest = new TransactionRequest();
                            if (transactionTaggedValue.Length > 0 && !string.IsNullOrEmpty(transactionTaggedValue[0]))
                            {
                                var functionCodeParameter = Convert.ToString(transactionTaggedValue[0]).Trim();
                                objGCtRequest.FunctionCode = functionCodeParameter.Length > ParadigmStaticValue.TagLength ? Convert.ToInt32(functionCodeParameter.Substring(ParadigmStaticValue.TagLength).Trim()) : 0;
                            }
                            else
                            {
                                objGCtRequest.FunctionCode = 0;
                            }

                            if (transactionTaggedValue.Length > 1 && !string.IsNullOrEmpty(transactionTaggedValue[1]))
                            {
                                var login = Convert.ToString(transactionTaggedValue[1]).Trim();
                                var userIdParameter = login.Length > ParadigmStaticValue.TagLength ? login.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;

                                if (userIdParameter.All(char.IsDigit))
                                {
                                    objGCtRequest.UserID = login.Length > ParadigmStaticValue.TagLength ? Convert.ToInt32(userIdParameter) : 0;//userId
                                }
                                else
                                {
                                    using (GiftCardDataContextEntities objGiftCardDataContextEntities = new GiftCardDataContextEntities())
                                    {
                                        var objGiftCardUser = objGiftCardDataContextEntities.GiftCardUser.Where(uid => uid.Merchantname.ToLower().Equals(userIdParameter.ToLower())).FirstOrDefault();
                                        objGCtRequest.UserID = Object.Equals(objGiftCardUser, null) ? 0 : objGiftCardUser.userid;//userId

                                    }
                                }
                            }
                            else
                            {
                                objGCtRequest.UserID = 0;
                            }

                            if (transactionTaggedValue.Length > 2 && !string.IsNullOrEmpty(transactionTaggedValue[2]))
                            {
                                var transactionAmount = Convert.ToString(transactionTaggedValue[2]).Trim();
                                objGCtRequest.TransactionAmount = transactionAmount.Length > ParadigmStaticValue.TagLength ? Convert.ToDouble(transactionAmount.Substring(ParadigmStaticValue.TagLength).Trim()) : Convert.ToDouble(0);
                            }
                            else
                            {
                                objGCtRequest.TransactionAmount = Convert.ToDouble(0);
                            }

                            if (transactionTaggedValue.Length > 3 && !string.IsNullOrEmpty(transactionTaggedValue[3]))
                            {
                                var track2Data = Convert.ToString(transactionTaggedValue[3]).Trim();
                                objGCtRequest.Track2Data = track2Data.Length > ParadigmStaticValue.TagLength ? track2Data.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;
                            }
                            else
                            {
                                objGCtRequest.Track2Data = string.Empty;
                            }

                            if (transactionTaggedValue.Length > 4 && !string.IsNullOrEmpty(transactionTaggedValue[4]))
                            {
                                var mid = Convert.ToString(transactionTaggedValue[4]).Trim();
                                objGCtRequest.MID = mid.Length > ParadigmStaticValue.TagLength ? mid.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;
                            }
                            else
                            {
                                objGCtRequest.MID = string.Empty;
                            }

                            if (transactionTaggedValue.Length > 5 && !string.IsNullOrEmpty(transactionTaggedValue[5]))
                            {
                                var tid = Convert.ToString(transactionTaggedValue[5]).Trim();
                                objGCtRequest.TID = tid.Length > ParadigmStaticValue.TagLength ? tid.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;
                            }
                            else
                            {
                                objGCtRequest.TID = string.Empty;
                            }

                            if (transactionTaggedValue.Length > 6 && !string.IsNullOrEmpty(transactionTaggedValue[6]))
                            {
                                var merchantType = Convert.ToString(transactionTaggedValue[6]).Trim();
                                objGCtRequest.MerchantType = merchantType.Length > ParadigmStaticValue.TagLength ? merchantType.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;
                            }
                            else
                            {
                                objGCtRequest.MerchantType = string.Empty;
                            }


                            if (objGCtRequest.MerchantType.Trim().ToLower().Equals("banktech") || objGCtRequest.MerchantType.Trim().ToLower().Equals("restaurant"))
                            {
                                objGCtRequest.IsBanktechMerchant = true;
                            }
                            else
                            {
                                objGCtRequest.IsBanktechMerchant = false;
                            }

                            if (transactionTaggedValue.Length > 7 && !string.IsNullOrEmpty(transactionTaggedValue[7]))
                            {
                                var encryptedPIN = Convert.ToString(transactionTaggedValue[7]).Trim();
                                objGCtRequest.EncryptedPIN = encryptedPIN.Length > ParadigmStaticValue.TagLength ? encryptedPIN.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;
                            }
                            else
                            {
                                objGCtRequest.EncryptedPIN = string.Empty;
                            }

                            if (transactionTaggedValue.Length > 8 && !string.IsNullOrEmpty(transactionTaggedValue[8]))
                            {
                                var allowServiceTax = Convert.ToString(transactionTaggedValue[8]).Trim();
                                objGCtRequest.AllowServiceTax = allowServiceTax.Length > ParadigmStaticValue.TagLength ? Convert.ToBoolean((allowServiceTax.Substring(ParadigmStaticValue.TagLength).Trim() == "1" ? 1 : 0)) : false;
                            }
                            else
                            {
                                objGCtRequest.AllowServiceTax = false;
                            }

                            if (transactionTaggedValue.Length > 9 && !string.IsNullOrEmpty(transactionTaggedValue[9]))
                            {
                                var serviceTax = Convert.ToString(transactionTaggedValue[9]).Trim();
                                objGCtRequest.ServiceTax = serviceTax.Length > ParadigmStaticValue.TagLength ? Convert.ToDecimal(serviceTax.Substring(ParadigmStaticValue.TagLength).Trim()) : Convert.ToDecimal(0);
                            }
                            else
                            {
                                objGCtRequest.ServiceTax = Convert.ToDecimal(0);
                            }

                            if (transactionTaggedValue.Length > 10 && !string.IsNullOrEmpty(transactionTaggedValue[10]))
                            {
                                var isTaxesEnabled = Convert.ToString(transactionTaggedValue[10]).Trim();
                                objGCtRequest.IsTaxesEnabled = isTaxesEnabled.Length > ParadigmStaticValue.TagLength ? Convert.ToBoolean((isTaxesEnabled.Substring(ParadigmStaticValue.TagLength).Trim() == "1" ? 1 : 0)) : false;
                            }
                            else
                            {
                                objGCtRequest.IsTaxesEnabled = false;
                            }

                            if (transactionTaggedValue.Length > 11 && !string.IsNullOrEmpty(transactionTaggedValue[11]))
                            {
                                var municipalTax = Convert.ToString(transactionTaggedValue[11]).Trim();
                                objGCtRequest.MunicipalTax = municipalTax.Length > ParadigmStaticValue.TagLength ? Convert.ToDecimal(municipalTax.Substring(ParadigmStaticValue.TagLength).Trim()) : Convert.ToDecimal(0);
                            }
                            else
                            {
                                objGCtRequest.MunicipalTax = Convert.ToDecimal(0);
                            }

                            if (transactionTaggedValue.Length > 12 && !string.IsNullOrEmpty(transactionTaggedValue[12]))
                            {
                                var stateTax = Convert.ToString(transactionTaggedValue[12]).Trim();
                                objGCtRequest.StateTax = stateTax.Length > ParadigmStaticValue.TagLength ? Convert.ToDecimal(stateTax.Substring(ParadigmStaticValue.TagLength).Trim()) : Convert.ToDecimal(0);
                            }
                            else
                            {
                                objGCtRequest.StateTax = Convert.ToDecimal(0);
                            }

                            if (transactionTaggedValue.Length > 13 && !string.IsNullOrEmpty(transactionTaggedValue[13]))
                            {
                                var manualTaxType = Convert.ToString(transactionTaggedValue[13]).Trim();
                                objGCtRequest.ManualTaxType = manualTaxType.Length > ParadigmStaticValue.TagLength ? manualTaxType.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;
                            }
                            else
                            {
                                objGCtRequest.ManualTaxType = string.Empty;
                            }

                            if (transactionTaggedValue.Length > 14 && !string.IsNullOrEmpty(transactionTaggedValue[14]))
                            {
                                var isTip = Convert.ToString(transactionTaggedValue[14]).Trim();
                                objGCtRequest.IsTip = isTip.Length > ParadigmStaticValue.TagLength ? Convert.ToBoolean((isTip.Substring(ParadigmStaticValue.TagLength).Trim() == "1" ? 1 : 0)) : false;
                            }
                            else
                            {
                                objGCtRequest.IsTip = false;
                            }

                            if (transactionTaggedValue.Length > 15 && !string.IsNullOrEmpty(transactionTaggedValue[15]))
                            {
                                var tipAmount = Convert.ToString(transactionTaggedValue[15]).Trim();
                                objGCtRequest.TipAmount = tipAmount.Length > ParadigmStaticValue.TagLength ? Convert.ToDecimal(tipAmount.Substring(ParadigmStaticValue.TagLength).Trim()) : Convert.ToDecimal(0);
                            }
                            else
                            {
                                objGCtRequest.TipAmount = Convert.ToDecimal(0);
                            }

                            if (transactionTaggedValue.Length > 16 && !string.IsNullOrEmpty(transactionTaggedValue[16]))
                            {
                                var serverId = Convert.ToString(transactionTaggedValue[16]).Trim();
                                objGCtRequest.ServerId = serverId.Length > ParadigmStaticValue.TagLength ? Convert.ToInt32(serverId.Substring(ParadigmStaticValue.TagLength).Trim()) : Convert.ToInt32(0);
                            }
                            else
                            {
                                objGCtRequest.ServerId = Convert.ToInt32(0);
                            }

                            if (transactionTaggedValue.Length > 17 && !string.IsNullOrEmpty(transactionTaggedValue[17]))
                            {
                                var reducedStateTax = Convert.ToString(transactionTaggedValue[17]).Trim();
                                objGCtRequest.ReducedStateTax = reducedStateTax.Length > ParadigmStaticValue.TagLength ? Convert.ToDecimal(reducedStateTax.Substring(ParadigmStaticValue.TagLength).Trim()) : Convert.ToDecimal(0);
                            }
                            else
                            {
                                objGCtRequest.ReducedStateTax = Convert.ToDecimal(0);
                            }

                            if (transactionTaggedValue.Length > 18 && !string.IsNullOrEmpty(transactionTaggedValue[18]))
                            {
                                var foodTransactionAmount = Convert.ToString(transactionTaggedValue[18]).Trim();
                                objGCtRequest.FoodTransactionAmount = foodTransactionAmount.Length > ParadigmStaticValue.TagLength ? Convert.ToDecimal(foodTransactionAmount.Substring(ParadigmStaticValue.TagLength).Trim()) : Convert.ToDecimal(0);
                            }
                            else
                            {
                                objGCtRequest.FoodTransactionAmount = Convert.ToDecimal(0);
                            }

                            if (transactionTaggedValue.Length > 19 && !string.IsNullOrEmpty(transactionTaggedValue[19]))
                            {
                                var isTipPartialAdjusted = Convert.ToString(transactionTaggedValue[19]).Trim();
                                objGCtRequest.IsTipPartialAdjusted = (isTipPartialAdjusted.Length > ParadigmStaticValue.TagLength ? (isTipPartialAdjusted.Substring(ParadigmStaticValue.TagLength).Trim() == "1" ? 1 : 0) : 0) == 1 ? true : false;
                            }
                            else
                            {
                                objGCtRequest.IsTipPartialAdjusted = false;
                            }

                            if (transactionTaggedValue.Length > 20 && !string.IsNullOrEmpty(transactionTaggedValue[20]))
                            {
                                var isVeriFoneRequest = Convert.ToString(transactionTaggedValue[20]).Trim();
                                objGCtRequest.IsVeriFoneRequest = (isVeriFoneRequest.Length > ParadigmStaticValue.TagLength ? (isVeriFoneRequest.Substring(ParadigmStaticValue.TagLength).Trim() == "1" ? 1 : 0) : 0) == 1 ? true : false;
                            }
                            else
                            {
                                objGCtRequest.IsVeriFoneRequest = false;
                            }

                            if (transactionTaggedValue.Length > 21 && !string.IsNullOrEmpty(transactionTaggedValue[21]))
                            {
                                var invoiceNumber = Convert.ToString(transactionTaggedValue[21]).Trim();
                                objGCtRequest.InvoiceNumber = invoiceNumber.Length > ParadigmStaticValue.TagLength ? invoiceNumber.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;
                            }
                            else
                            {
                                objGCtRequest.InvoiceNumber = string.Empty;
                            }

                            objGCtRequest.IsSplitGiftCard = false;
                            if (transactionTaggedValue.Length > 23 && !string.IsNullOrEmpty(transactionTaggedValue[23]))
                            {
                                objGCtRequest.IsVeriFone = true;
                                var deviceType = Convert.ToString(transactionTaggedValue[23]).Trim();
                                objGCtRequest.DeviceType = deviceType.Length > ParadigmStaticValue.TagLength ? deviceType.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;
                            }
                            else
                            {
                                objGCtRequest.DeviceType = "VeriFone";
                            }


                            if (transactionTaggedValue.Length > 1 && !string.IsNullOrEmpty(transactionTaggedValue[1]))//checking employee id
                            {
                                if (transactionTaggedValue.Length > 24 && !string.IsNullOrEmpty(transactionTaggedValue[24]))
                                {
                                    var employeeId = Convert.ToString(transactionTaggedValue[24]).Trim();
                                    var employeeIdParameter = employeeId.Length > ParadigmStaticValue.TagLength ? employeeId.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;

                                    if (employeeIdParameter.All(char.IsDigit))
                                    {
                                        objGCtRequest.EmployeeId = employeeId.Length > ParadigmStaticValue.TagLength ? Convert.ToInt32(employeeIdParameter) : 0;
                                    }
                                    else
                                    {
                                        objGCtRequest.EmployeeId = 0;
                                    }
                                }
                                else
                                {
                                    objGCtRequest.EmployeeId = 0;
                                }
                            }
                            else
                            {
                                objGCtRequest.EmployeeId = 0;
                            }

                            WriteLog("EmployeeID " + objGCtRequest.EmployeeId);

                            if (!string.IsNullOrEmpty(objGCtRequest.MID) && !string.IsNullOrEmpty(objGCtRequest.TID))
                            {
                                using (GiftCardDataContextEntities objGiftCardDataContextEntities = new GiftCardDataContextEntities())
                                {
                                    var objUser = objGiftCardDataContextEntities.User.Where(x => x.CreditMerchantID == objGCtRequest.MID && x.CreditTerminalID == objGCtRequest.TID).FirstOrDefault();
                                    if (!Object.Equals(objUser, null))
                                    {
                                        objGCtRequest.UserID = objUser.UserId;//userId
                                    }
                                    else
                                    {
                                        objUser = objGiftCardDataContextEntities.User.Where(x => x.DebitMerchantID == objGCtRequest.MID && x.DebitTerminalID == objGCtRequest.TID).FirstOrDefault();
                                        if (!Object.Equals(objUser, null))
                                        {
                                            objGCtRequest.UserID = objUser.UserId;//userId
                                        }
                                        if (objUser == null)
                                        {
                                            objGCtRequest.UserID = objGCtRequest.UserID;//userId
                                        }
                                    }
                                }
                            }

                            returnValue = objGCtRequest;
                            break;
                        #endregion
                        #region CaseNo: 703
                        case (int)FunctionName.GetGCReport:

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

                            if (transactionTaggedValue.Length > 2 && !string.IsNullOrEmpty(transactionTaggedValue[2]) && Convert.ToString(transactionTaggedValue[2]).Length > ParadigmStaticValue.TagLength)
                            {
                                var startDate = Convert.ToString(transactionTaggedValue[2]).Trim();
                                objReportRequest.StartDateTime = Convert.ToDateTime(startDate.Substring(ParadigmStaticValue.TagLength).Trim());
                            }
                            else
                            {
                                objReportRequest.StartDateTime = null;
                            }

                            if (transactionTaggedValue.Length > 3 && !string.IsNullOrEmpty(transactionTaggedValue[3]) && Convert.ToString(transactionTaggedValue[3]).Length > ParadigmStaticValue.TagLength)
                            {
                                var endDate = Convert.ToString(transactionTaggedValue[3]).Trim();
                                objReportRequest.EndDateTime = Convert.ToDateTime(endDate.Substring(ParadigmStaticValue.TagLength).Trim());
                            }
                            else
                            {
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
                                objReportRequest.RowCount = rowCount.Length > ParadigmStaticValue.TagLength ? rowCount.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;
                            }
                            else
                            {
                                objReportRequest.RowCount = string.Empty;
                            }

                            if (transactionTaggedValue.Length > 7 && !string.IsNullOrEmpty(transactionTaggedValue[7]))//pkt count
                            {
                                var packetCount = Convert.ToString(transactionTaggedValue[7]).Trim();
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

                            if (objReportRequest.MerchantType.Trim().ToLower().Equals("banktech") || objReportRequest.MerchantType.Trim().ToLower().Equals("restaurant"))
                            {
                                objReportRequest.IsBanktechMerchant = true;
                            }
                            else
                            {
                                objReportRequest.IsBanktechMerchant = false;
                            }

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
                            returnValue = objReportRequest;

                            break;
                        #endregion
                        #region CaseNo:704
                        case (int)FunctionName.GetGCBalanceForRedeem:

                            TransactionRequest objgetGCBRRequest = new TransactionRequest();
                            if (transactionTaggedValue.Length > 0 && !string.IsNullOrEmpty(transactionTaggedValue[0]))
                            {
                                var functionCodeParameter = Convert.ToString(transactionTaggedValue[0]).Trim();
                                objgetGCBRRequest.FunctionCode = functionCodeParameter.Length > ParadigmStaticValue.TagLength ? Convert.ToInt32(functionCodeParameter.Substring(ParadigmStaticValue.TagLength).Trim()) : 0;
                            }
                            else
                            {
                                objgetGCBRRequest.FunctionCode = 0;
                            }

                            if (transactionTaggedValue.Length > 1 && !string.IsNullOrEmpty(transactionTaggedValue[1]))
                            {
                                var login = Convert.ToString(transactionTaggedValue[1]).Trim();
                                var userIdParameter = login.Length > ParadigmStaticValue.TagLength ? login.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;

                                if (userIdParameter.All(char.IsDigit))
                                {
                                    objgetGCBRRequest.UserID = login.Length > ParadigmStaticValue.TagLength ? Convert.ToInt32(userIdParameter) : 0;//userId
                                }
                                else
                                {
                                    using (GiftCardDataContextEntities objGiftCardDataContextEntities = new GiftCardDataContextEntities())
                                    {
                                        var objGiftCardUser = objGiftCardDataContextEntities.GiftCardUser.Where(uid => uid.Merchantname.ToLower().Equals(userIdParameter.ToLower())).FirstOrDefault();
                                        objgetGCBRRequest.UserID = Object.Equals(objGiftCardUser, null) ? 0 : objGiftCardUser.userid;//userId

                                    }
                                }
                            }
                            else
                            {
                                objgetGCBRRequest.UserID = 0;
                            }

                            if (transactionTaggedValue.Length > 2 && !string.IsNullOrEmpty(transactionTaggedValue[2]))
                            {
                                var transactionAmount = Convert.ToString(transactionTaggedValue[2]).Trim();
                                objgetGCBRRequest.TransactionAmount = transactionAmount.Length > ParadigmStaticValue.TagLength ? Convert.ToDouble(transactionAmount.Substring(ParadigmStaticValue.TagLength).Trim()) : Convert.ToDouble(0);
                            }
                            else
                            {
                                objgetGCBRRequest.TransactionAmount = Convert.ToDouble(0);
                            }


                            if (transactionTaggedValue.Length > 3 && !string.IsNullOrEmpty(transactionTaggedValue[3]))
                            {
                                var track2Data = Convert.ToString(transactionTaggedValue[3]).Trim();
                                objgetGCBRRequest.Track2Data = track2Data.Length > ParadigmStaticValue.TagLength ? track2Data.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;
                            }
                            else
                            {
                                objgetGCBRRequest.Track2Data = string.Empty;
                            }

                            if (transactionTaggedValue.Length > 4 && !string.IsNullOrEmpty(transactionTaggedValue[4]))
                            {
                                var mid = Convert.ToString(transactionTaggedValue[4]).Trim();
                                objgetGCBRRequest.MID = mid.Length > ParadigmStaticValue.TagLength ? mid.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;
                            }
                            else
                            {
                                objgetGCBRRequest.MID = string.Empty;
                            }

                            if (transactionTaggedValue.Length > 5 && !string.IsNullOrEmpty(transactionTaggedValue[5]))
                            {
                                var tid = Convert.ToString(transactionTaggedValue[5]).Trim();
                                objgetGCBRRequest.TID = tid.Length > ParadigmStaticValue.TagLength ? tid.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;
                            }
                            else
                            {
                                objgetGCBRRequest.TID = string.Empty;
                            }

                            if (transactionTaggedValue.Length > 6 && !string.IsNullOrEmpty(transactionTaggedValue[6]))
                            {
                                var merchantType = Convert.ToString(transactionTaggedValue[6]).Trim();
                                objgetGCBRRequest.MerchantType = merchantType.Length > ParadigmStaticValue.TagLength ? merchantType.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;
                            }
                            else
                            {
                                objgetGCBRRequest.MerchantType = string.Empty;
                            }


                            if (objgetGCBRRequest.MerchantType.Trim().ToLower().Equals("banktech") || objgetGCBRRequest.MerchantType.Trim().ToLower().Equals("restaurant"))
                            {
                                objgetGCBRRequest.IsBanktechMerchant = true;
                            }
                            else
                            {
                                objgetGCBRRequest.IsBanktechMerchant = false;
                            }

                            if (transactionTaggedValue.Length > 7 && !string.IsNullOrEmpty(transactionTaggedValue[7]))
                            {
                                var encryptedPIN = Convert.ToString(transactionTaggedValue[7]).Trim();
                                objgetGCBRRequest.EncryptedPIN = encryptedPIN.Length > ParadigmStaticValue.TagLength ? encryptedPIN.Substring(ParadigmStaticValue.TagLength).Trim() : string.Empty;
                            }
                            else
                            {
                                objgetGCBRRequest.EncryptedPIN = string.Empty;
                            }


                            if (!string.IsNullOrEmpty(objgetGCBRRequest.MID) && !string.IsNullOrEmpty(objgetGCBRRequest.TID))
                            {
                                using (GiftCardDataContextEntities objGiftCardDataContextEntities = new GiftCardDataContextEntities())
                                {
                                    var objUser = objGiftCardDataContextEntities.User.Where(x => x.CreditMerchantID == objgetGCBRRequest.MID && x.CreditTerminalID == objgetGCBRRequest.TID).FirstOrDefault();
                                    if (!Object.Equals(objUser, null))
                                    {
                                        objgetGCBRRequest.UserID = objUser.UserId;//userId
                                    }
                                    else
                                    {
                                        objUser = objGiftCardDataContextEntities.User.Where(x => x.DebitMerchantID == objgetGCBRRequest.MID && x.DebitTerminalID == objgetGCBRRequest.TID).FirstOrDefault();
                                        if (!Object.Equals(objUser, null))
                                        {
                                            objgetGCBRRequest.UserID = objUser.UserId;//userId
                                        }
                                        if (objUser == null)
                                        {
                                            objgetGCBRRequest.UserID = objgetGCBRRequest.UserID;//userId
                                        }
                                    }
                                }
                            }


                            returnValue = objgetGCBRRequest;
                            break;
                        #endregion
                        default:
                            throw new Exception(GenericHandler.GetResourceValue(GiftCardResource.InvalidFunctionCode));
                    }
                }
                GenericHandler.CreateFunctionEndTrace(functionName);
            }
            catch
            {
                throw;
            }

            return returnValue;

        }
    }
}
#endregion
