/*
 * Plain result holder with three texts: code, status and message.
 */
namespace GiftCardTransaction.TransactionEntities.Request_Response
{
    public class GiftCardOfferAdsResponse
    {
        public string Code { get; set; }
        public string Status { get; set; }
        public string Message { get; set; }
    }
}
