/*
 * Issues an encrypted token after checking user credentials, and compares base64 API key headers
 * with configured values. Build encrypts a fresh GUID joined with the static key and passes it
 * with the credentials to DAL.DLTransaction.IsValidUser. On success it logs the request without
 * the password and the response without the token through ParseXmlNAction.WriteLog.
 */
using System;
using System.Configuration;
using System.Reflection;
using System.Web.Script.Serialization;
using System.Web;
using System.Text;
using System.Security.Cryptography;
using System.IO;
using System.Web.Mail;
using System.Data;
using WCFParadigmGateway.Utility;
using System.Net.Security;

using GiftCardTransaction.Interfaces;
using GiftCardTransaction.Model;
using GiftCardTransaction.Utility;
using GiftCardTransaction.TransactionEntities.Request_Response;
using PelbeTo.Utility;


namespace GiftCardTransaction.Business
{
    public class TokenBuilder : ITokenBuilder
    {
        /// <summary>
        /// This is appended to each new GUID before encryption, so every token comes from a
        /// different GUID plus this same suffix.
        /// </summary>
        internal static string key = "{TOKEN-KEY-PLACEHOLDER}";

        public GiftCardTokenResponse Build(GiftCardUserCredentials tokenRequest)
        {
            var response = new GiftCardTokenResponse();
            // The token is created before validation; on failure it is dropped and response.Token
            // stays unset.
            var encryptToken = EncryptionManager.Encrypt(Guid.NewGuid() + key);

            if (DAL.DLTransaction.IsValidUser(tokenRequest, encryptToken))
            {
                // The logged copy has an empty password, so credentials never reach the log in
                // plain form.
                var tokenRequestLog = new GiftCardUserCredentials { UserName = tokenRequest.UserName, UserId = tokenRequest.UserId, MerchantId = tokenRequest.MerchantId, Category = tokenRequest.Category };
                tokenRequestLog.Password = string.Empty;

                string methodName = MethodBase.GetCurrentMethod().Name;
                WriteLog("start function " + methodName);
                WriteLog("Request : " + new JavaScriptSerializer().Serialize(tokenRequestLog));
                response.Token = encryptToken;
                response.StatusCode = "00";
                response.TokenStatus = "Active";
                response.ErrorMessage = "None";

                WriteLog("Response " + new JavaScriptSerializer().Serialize(new GiftCardTokenResponse { StatusCode = response.StatusCode, TokenStatus = response.TokenStatus, ErrorMessage = response.ErrorMessage }));
                WriteLog("End function " + methodName);
                return response;
            }
            else
            {
                // Only the error message is set on failure; status and token keep their defaults,
                // and no start or end log line is written.
                response.ErrorMessage = "Invalid credential provided! Please provide valid credential.";
                WriteLog("Response " + new JavaScriptSerializer().Serialize(response));
                return response;
            }
        }

        public static void WriteLog(string message)
        {
            ParseXmlNAction.WriteLog(message);
        }

        /// <summary>
        /// Both headers are base64-decoded as UTF-8 and compared exactly with the config values; a
        /// malformed or null header makes decoding throw, and that throw is turned into false.
        /// </summary>
        public bool IsValidAPIKey(string headersAPIKey, string headerAPISecret, string configAPIKey, string configAPI_Secret)
        {
            bool result = false;

            try
            {
                string apiKey = getDecodedBase64String(headersAPIKey);
                string apiSecret = getDecodedBase64String(headerAPISecret);

                if (apiKey == configAPIKey && apiSecret == configAPI_Secret)
                {
                    result = true;
                }
            }
            catch (Exception ex) when (ex is FormatException || ex is ArgumentNullException)
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Example: "YWJj" decodes to "abc"; invalid base64 throws FormatException and null throws
        /// ArgumentNullException.
        /// </summary>
        public string getDecodedBase64String(string strEncodedBase64String)
        {
            byte[] data = System.Convert.FromBase64String(strEncodedBase64String);
            return System.Text.Encoding.UTF8.GetString(data);
        }
    }
}
