/*
 * Holds a user's id, MID and merchant name with tax flags and tax rates. Most flags and rates are
 * nullable, but IsServiceTax and ReducedStateTax always carry a value.
 */
namespace GiftCardTransaction.Entities
{
    using System;
    
    public partial class GetBelviriaUserDetailByIndustry_Result
    {
        public int userid { get; set; }
        public string MID { get; set; }
        public string Merchantname { get; set; }
        public bool IsServiceTax { get; set; }
        public bool? IsTaxAutoCalculate { get; set; }
        public bool? IsTaxesEnables { get; set; }
        public double? MunicipalTaxs { get; set; }
        public decimal ReducedStateTax { get; set; }
        public double? SaleTax { get; set; }
        public double? ServiceTax { get; set; }
    }
}
