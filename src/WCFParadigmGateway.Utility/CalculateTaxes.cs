/*
 * Takes the taxes back out of tax-inclusive amounts. Each public method is a preset call to
 * ExtractTaxes that zeroes some rates or amounts, and each returns four figures: state (sale),
 * municipal, service and reduced state tax. Sale tax applies only to the non-food part and reduced
 * state tax only to the food part. Municipal and service tax apply to the whole net.
 */
using System;

namespace WCFParadigmGateway.Utility
{
    /// <summary>
    /// Takes the taxes out of a tax-inclusive amount; each method returns
    /// [state (sale) tax, municipal tax, service tax, reduced state tax].
    /// </summary>
    public static class CalculateTaxes
    {
        /// <summary>
        /// The whole amount is non-food: food amount and reduced rate are 0, so the fourth figure
        /// is 0.
        /// </summary>
        public static double[] calculateTaxForNonFoodAmount(double serviceTax, double municipalTax, double saleTax, double totalAmount)
        {
            return ExtractTaxes(serviceTax, municipalTax, saleTax, totalAmount, 0, 0);
        }

        /// <summary>
        /// The whole amount is food: sale tax is 0 and the total equals the food amount, so the
        /// non-food part and the first figure are 0.
        /// </summary>
        public static double[] calculateTaxForFoodAmount(double serviceTax, double municipalTax, double reducedStateTax, double foodAmount)
        {
            return ExtractTaxes(serviceTax, municipalTax, 0, foodAmount, reducedStateTax, foodAmount);
        }

        /// <summary>
        /// totalAmount must include foodAmount, since the non-food part is their difference.
        /// </summary>
        public static double[] calculateTaxForNonFoodAndFoodAmount(double serviceTax, double municipalTax, double saleTax, double totalAmount, double reducedStateTax, double foodAmount)
        {
            return ExtractTaxes(serviceTax, municipalTax, saleTax, totalAmount, reducedStateTax, foodAmount);
        }

        /// <summary>
        /// This one and the next two mirror the three above with service tax passed as 0, so the
        /// third figure is 0 and service tax does not shrink the net.
        /// </summary>
        public static double[] calculateTaxServiceTaxDisabledForNonFoodAmount(double serviceTax, double municipalTax, double saleTax, double totalAmount)
        {
            return ExtractTaxes(0, municipalTax, saleTax, totalAmount, 0, 0);
        }

        public static double[] calculateTaxIsServiceTaxDisabledForFoodAmount(double serviceTax, double municipalTax, double reducedStateTax, double foodAmount)
        {
            return ExtractTaxes(0, municipalTax, 0, foodAmount, reducedStateTax, foodAmount);
        }

        public static double[] calculateTaxIsServiceTaxDisabledForNonFoodAndFoodAmountI(double serviceTax, double municipalTax, double saleTax, double totalAmount, double reducedStateTax, double foodAmount)
        {
            return ExtractTaxes(0, municipalTax, saleTax, totalAmount, reducedStateTax, foodAmount);
        }

        private static double[] ExtractTaxes(double serviceTax, double municipalTax, double saleTax, double totalAmount, double reducedStateTax, double foodAmount)
        {
            // Divides each part by one plus its combined rate. With sale 9, municipal 1, reduced 3
            // and service 0, a total of 214 with food 104 gives non-food 110 / 1.10 = 100 and food
            // 104 / 1.04 = 100. The result is [9, 2, 0, 3], and 200 + 14 = 214.
            double netNonFood = (totalAmount - foodAmount) / (1 + (serviceTax + municipalTax + saleTax) / 100);
            double netFood = foodAmount / (1 + (serviceTax + municipalTax + reducedStateTax) / 100);
            double net = netNonFood + netFood;
            // Each figure is rounded on its own, so the four can differ by a cent from the total
            // minus the unrounded net.
            return new[]
            {
                Round(netNonFood * saleTax / 100),
                Round(net * municipalTax / 100),
                Round(net * serviceTax / 100),
                Round(netFood * reducedStateTax / 100)
            };
        }

        private static double Round(double amount)
        {
            // Midpoints round away from zero, so 0.125 gives 0.13 and -0.125 gives -0.13, where
            // the default banker's rounding would give 0.12.
            return Math.Round(amount, 2, MidpointRounding.AwayFromZero);
        }
    }
}
