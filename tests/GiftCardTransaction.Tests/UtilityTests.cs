/*
 * Checks static helpers on their own: splitting a request string into TAG=value pieces with the
 * configured regex, the four-value results of the tax calculations, and checking a password
 * against a stored password string.
 */
using PelbeTo.Utility;
using WCFParadigmGateway.Utility;
using Xunit;

namespace GiftCardTransaction.Tests
{
    public class UtilityTests
    {
        [Fact]
        public void SplitTagOnSeperatorKeepsAnAmpersandInsideAValue()
        {
            string regex = GenericHandler.GetResourceValue("Regex_RequestResponseTag");

            // The '&' inside "Tom & Jerry" stays in the DBA value, and the empty UID value is kept
            // as its own piece.
            string[] pieces = GenericHandler.SplitTagOnSeperator("FNC=700&UID=&DBA=Tom & Jerry&MID=M1", ParadigmStaticValue.splitand, regex);

            Assert.Equal(new[] { "FNC=700", "UID=", "DBA=Tom & Jerry", "MID=M1" }, pieces);
        }

        [Fact]
        public void TaxesAreTakenOutOfANonFoodAmount()
        {
            // The arrays are compared element by element. 113.5 is 100 plus the 10.5, 1 and 2
            // returned, and 111.5 is 100 plus 10.5 and 1.
            Assert.Equal(new[] { 10.5, 1, 2, 0 }, CalculateTaxes.calculateTaxForNonFoodAmount(2, 1, 10.5, 113.5));
            Assert.Equal(new[] { 10.5, 1, 0, 0 }, CalculateTaxes.calculateTaxServiceTaxDisabledForNonFoodAmount(2, 1, 10.5, 111.5));
        }

        [Fact]
        public void TaxesAreTakenOutOfAFoodAmount()
        {
            // 107 is 100 plus the 1 and the 6 that come back in the result.
            Assert.Equal(new double[] { 0, 1, 0, 6 }, CalculateTaxes.calculateTaxIsServiceTaxDisabledForFoodAmount(0, 1, 6, 107));
        }

        [Fact]
        public void TaxesAreTakenOutOfAMixedAmount()
        {
            Assert.Equal(new[] { 10.5, 2, 0, 6 }, CalculateTaxes.calculateTaxForNonFoodAndFoodAmount(0, 1, 10.5, 218.5, 6, 107));
        }

        [Fact]
        public void ValidatePasswordAcceptsOnlyTheStoredPassword()
        {
            // This is the same stored string that TestData.NewUser gives every user.
            const string stored = "AQIDBAUGBwgJCgsMDQ4PEOiR2nfdTkz3/5E9k7GHUX6rTmEXvwU/Qq58rQYJZyrF";

            Assert.True(Rfc2898.ValidatePassword("Secret#2024", stored));
            Assert.False(Rfc2898.ValidatePassword("Secret#2025", stored));
        }
    }
}
