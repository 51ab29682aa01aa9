/*
 * Login data that DLTransaction.IsValidUser passes whole to the user lookup; Password is then
 * checked against the stored hash.
 */
namespace GiftCardTransaction.TransactionEntities.Request_Response
{
    public class GiftCardUserCredentials
    {
        public string UserName { get; set; }
        public string Password { get; set; }
        public int UserId { get; set; }
        public string MerchantId { get; set; }
        public string Category { get; set; }
    }
}
