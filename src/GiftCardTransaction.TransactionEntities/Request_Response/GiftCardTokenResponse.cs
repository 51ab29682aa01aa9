/*
 * Plain holder for a token reply: the token, its status code, the token status and an error
 * message.
 */
namespace GiftCardTransaction.TransactionEntities.Request_Response
{
    public class GiftCardTokenResponse
    {
        public string Token { get; set; }
        public string StatusCode { get; set; }
        public string TokenStatus { get; set; }
        public string ErrorMessage { get; set; }
    }
}
