/*
 * Carries one gift-card request between processing steps as settable flags, amounts, tax figures,
 * identifiers and card data. The class has no logic beyond one alias property.
 * GenerateLotoUpdateTransaction reads AllowLotoGeneration, fills IVULottoNumber on the same
 * instance and returns it, so steps pass this object along and change it in place.
 */
namespace GiftCardTransaction.Entities
{
    using System;

    public class TransactionRequest
    {
        public bool AllowLotoGeneration { get; set; }
        public bool AllowServiceTax { get; set; }
        public bool IsPercentage { get; set; }
        public bool ISPFAC { get; set; }
        public bool IsQRCode { get; set; }
        public bool IsSplitGiftCard { get; set; }
        public bool IsTaxesEnabled { get; set; }
        public bool IsTip { get; set; }
        public bool IsTipPartialAdjusted { get; set; }
        public bool IsUsedCard { get; set; }
        public bool IsVeriFone { get; set; }
        public bool IsVeriFoneRequest { get; set; }
        public bool IsBanktechMerchant { get; set; }
        /// <summary>
        /// Has no storage of its own: it reads and writes IsBanktechMerchant, so setting either
        /// name changes both.
        /// </summary>
        public bool IsBelviriaMerchant { get { return IsBanktechMerchant; } set { IsBanktechMerchant = value; } }
        /// <summary>
        /// Unlike the other flags these two are nullable, so an unset value stays distinct from
        /// false.
        /// </summary>
        public bool? IsPhysicalIssue { get; set; }
        public bool? IsRedeemed { get; set; }
        /// <summary>
        /// These amounts are doubles, while the tax, tip and total figures below are decimals, so
        /// combining them needs an explicit cast.
        /// </summary>
        public double AmountAfterDiscount { get; set; }
        public double AssignedAmount { get; set; }
        public double MaxDiscount { get; set; }
        public double OrderAmount { get; set; }
        public double PurchaseAmount { get; set; }
        public double TransactionAmount { get; set; }
        public decimal CalculatedMunicipalTax { get; set; }
        public decimal CalculatedSaleTax { get; set; }
        public decimal CalculatedServiceTax { get; set; }
        public decimal FoodTransactionAmount { get; set; }
        public decimal MunicipalTax { get; set; }
        public decimal MunicipalTaxPercent { get; set; }
        public decimal ReducedStateTax { get; set; }
        public decimal ServiceTax { get; set; }
        public decimal ServiceTaxPercent { get; set; }
        public decimal StateTax { get; set; }
        public decimal StateTaxPercent { get; set; }
        public decimal TipAmount { get; set; }
        public decimal TotalAmount { get; set; }
        /// <summary>
        /// Stored as an int, so any leading zero in the code is not kept.
        /// </summary>
        public int CardCVV { get; set; }
        public int FunctionCode { get; set; }
        public int OfferId { get; set; }
        public int ServerId { get; set; }
        public int UserID { get; set; }
        public int? EmployeeId { get; set; }
        /// <summary>
        /// Non-nullable, so a request whose dates were never set holds DateTime.MinValue rather
        /// than null.
        /// </summary>
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public string ApprovedOrDeclinedMessage { get; set; }
        public string CardNumber { get; set; }
        public string DBAName { get; set; }
        public string DeviceType { get; set; }
        public string EncryptedPIN { get; set; }
        public string GiftCardNumber { get; set; }
        public string GiftLoadRequestType { get; set; }
        public string IVULottoNumber { get; set; }
        public string InvoiceNumber { get; set; }
        public string Latitude { get; set; }
        public string Longitude { get; set; }
        public string MID { get; set; }
        public string ManualTaxType { get; set; }
        public string MerchantID { get; set; }
        public string MerchantType { get; set; }
        public string OrderId { get; set; }
        public string TID { get; set; }
        public string Track2Data { get; set; }
    }
}
