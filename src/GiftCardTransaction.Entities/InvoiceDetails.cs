/*
 * An invoice number with its optional paid amount, keyed by Id.
 */
namespace GiftCardTransaction.Entities
{
    using System;
    
    public partial class InvoiceDetails
    {
        public int Id { get; set; }
        public string InvoiceNumber { get; set; }
        public decimal? PaidAmount { get; set; }
    }
}
