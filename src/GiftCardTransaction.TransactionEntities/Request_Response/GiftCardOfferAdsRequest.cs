/*
 * Plain holder for an offer query on one card: its merchant, terminal and device, the user and an
 * optional employee id, and a decimal item amount.
 */
namespace GiftCardTransaction.TransactionEntities.Request_Response
{
    public class GiftCardOfferAdsRequest
    {
        public string CardNumber { get; set; }
        public string DeviceType { get; set; }
        public string MerchantID { get; set; }
        public string MerchantType { get; set; }
        public string TerminalID { get; set; }
        public int UserID { get; set; }
        public int? EmployeeId { get; set; }
        public decimal ItemAmount { get; set; }
    }
}
