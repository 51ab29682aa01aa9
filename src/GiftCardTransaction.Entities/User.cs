/*
 * A merchant user with separate credit and debit merchant and terminal ids, an integer
 * SystemTrace, a PFAC flag, the user's own merchant id and an email. DatabaseTests looks the user
 * up by EmailId.
 */
namespace GiftCardTransaction.Entities
{
    using System;
    
    public partial class User
    {
        public int UserId { get; set; }
        public string CreditMerchantID { get; set; }
        public string CreditTerminalID { get; set; }
        public string DebitMerchantID { get; set; }
        public string DebitTerminalID { get; set; }
        public int SystemTrace { get; set; }
        public bool IsPFACId { get; set; }
        public string UserMerchantID { get; set; }
        public string EmailId { get; set; }
    }
}
