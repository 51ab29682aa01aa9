/*
 * One row per gift-card transaction in the context's GiftCardTransactionInfo set. DatabaseTests
 * adds a row and finds TransactionID above zero after SaveChanges, so the database fills the key
 * on insert. Most other columns are nullable, so a row can be saved with only a few of them set.
 */
namespace GiftCardTransaction.Entities
{
    using System;
    
    public partial class GiftCardTransactionInfo
    {
        public int TransactionID { get; set; }
        public int? UserId { get; set; }
        public string CardNumber { get; set; }
        public string MerchantID { get; set; }
        public string TerminalID { get; set; }
        public string MerchantType { get; set; }
        public string GiftCardMerchantAccNumber { get; set; }
        public string TransactionType { get; set; }
        public string GiftCardTransactionType { get; set; }
        public double? TransactionAmount { get; set; }
        public double? LeftBalance { get; set; }
        public double? Total { get; set; }
        public double? TipAmount { get; set; }
        public double? SaleTax { get; set; }
        public double? MunicipalTax { get; set; }
        public double? ServiceTax { get; set; }
        /// <summary>
        /// Amount, tip and computed tax columns above are nullable doubles, while these are
        /// nullable decimals, so arithmetic that mixes the two groups needs an explicit cast.
        /// </summary>
        public decimal? ReducedStateTax { get; set; }
        public decimal? FoodTransactionAmount { get; set; }
        public decimal? StateTaxPercent { get; set; }
        public decimal? MunicipalTaxPercent { get; set; }
        public decimal? ServiceTaxPercent { get; set; }
        public string TaxCalculationType { get; set; }
        public int? ServerId { get; set; }
        public int? SystemTrace { get; set; }
        public string Controlnumber { get; set; }
        public string DeviceType { get; set; }
        public int? EmployeeId { get; set; }
        /// <summary>
        /// Both a local and a UTC time are kept, each set separately.
        /// </summary>
        public DateTime? TransactionDateTime { get; set; }
        public DateTime? UTCTransactionDateTime { get; set; }
    }
}
