/*
 * Plain holder for the result of one transaction: its ids and trace number, a message, type texts,
 * balance-enquiry and tip flags, and decimal amounts. The amounts cover paid, approved, assigned,
 * discount, food, tip and total, plus the separate state, reduced state, municipal and service
 * taxes. It computes nothing, so no field is derived from another here.
 */
namespace GiftCardTransaction.Model
{
    public class SuccessResponseClass
    {
        public int Type { get; set; }
        public int TransactionId { get; set; }
        public int Systemtrace { get; set; }
        public int ServerId { get; set; }
        public string StrgMsg { get; set; }
        public string Transactiontype { get; set; }
        public string MerchantType { get; set; }
        public string IVULottoNumber { get; set; }
        public bool IsBalanceEnquiry { get; set; }
        public bool IsTip { get; set; }
        public decimal AmountToPaid { get; set; }
        public decimal ApprovedAmount { get; set; }
        public decimal AssignedAmount { get; set; }
        public decimal DiscountAmount { get; set; }
        public decimal FoodTransactionAmount { get; set; }
        public decimal MaxDiscount { get; set; }
        public decimal MunicipalTax { get; set; }
        public decimal ReducedStateTax { get; set; }
        public decimal RemainingPaidAmount { get; set; }
        public decimal ServiceTax { get; set; }
        public decimal StateTax { get; set; }
        public decimal TipAmount { get; set; }
        public decimal TotalAmount { get; set; }
        public decimal TransactionAmount { get; set; }
    }
}
