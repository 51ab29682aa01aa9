/*
 * Applies state tax to the non-food part of an amount and reduced state tax to the food part. It
 * adds tax forward onto untaxed amounts, unlike CalculateTaxes, which backs it out. Results are
 * decimal, rounded to cents with midpoints away from zero. The two models are plain holders for an
 * amount and its percent.
 */
using System;
using GiftCardTransaction.Entities;
using GiftCardTransaction.Model;

namespace WCFParadigmGateway.Utility
{
    public class StateTaxModel
    {
        public decimal salesTaxAmount { get; set; }
        public decimal stateTaxPercent { get; set; }
    }

    public class ReduceTaxModel
    {
        public decimal reducedTaxAmount { get; set; }
        public decimal reducedTaxPercentage { get; set; }
    }

    /// <summary>
    /// State (sale) tax on the non-food part of an amount, and reduced state tax on its food part.
    /// </summary>
    public static class ReturnTax
    {
        public static StateTaxModel GetStateTax(TransactionRequest request, UserDetailsModel user, double amount)
        {
            // A request rate above 0 overrides the user's SaleTax; 0 or below falls back to it.
            // With SaleTax 7, an amount of 110 with food 10 gives 100 * 7 / 100 = 7.00.
            decimal percent = request.StateTax > 0 ? request.StateTax : Convert.ToDecimal(user.SaleTax);
            decimal taxable = Convert.ToDecimal(amount) - request.FoodTransactionAmount;
            return new StateTaxModel { salesTaxAmount = Math.Round(taxable * percent / 100, 2, MidpointRounding.AwayFromZero), stateTaxPercent = percent };
        }

        public static ReduceTaxModel GetReduceTax(TransactionRequest request, UserDetailsModel user)
        {
            // The rate comes from the user alone and applies to the whole food amount.
            decimal percent = user.ReducedStateTax;
            return new ReduceTaxModel { reducedTaxAmount = Math.Round(request.FoodTransactionAmount * percent / 100, 2, MidpointRounding.AwayFromZero), reducedTaxPercentage = percent };
        }
    }
}
