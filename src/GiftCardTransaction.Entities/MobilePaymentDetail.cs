/*
 * Records one mobile payment: amount tendered, change, tip and tax as nullable doubles, and the
 * paid amount as a nullable decimal. It also holds mode, status and tender type strings, plus
 * optional ids named for a GiftCardTransactionInfo row and an InvoiceDetails row.
 */
namespace GiftCardTransaction.Entities
{
    using System;
    
    public partial class MobilePaymentDetail
    {
        public int Id { get; set; }
        public double? AmountChanges { get; set; }
        public double? AmountTender { get; set; }
        public DateTime? CreatedDate { get; set; }
        public int? CreatedOn { get; set; }
        public int? GiftCardTransactionInfoId { get; set; }
        public int? InvoiceDetailsId { get; set; }
        public string OrderNumber { get; set; }
        public decimal? PaidAmount { get; set; }
        public string PaymentMode { get; set; }
        public string PaymentStatus { get; set; }
        public double? TaxAmount { get; set; }
        public string TenderType { get; set; }
        public double? TipAmount { get; set; }
    }
}
