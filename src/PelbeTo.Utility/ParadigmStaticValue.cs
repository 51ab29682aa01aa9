/*
 * Shared fixed values for a tagged text format and its reports. The response tags R00= to R17=
 * each end in "=". Alongside them are an "&" and an "=" as separators, a pipe and a comma for
 * report columns and rows, and fixed status texts and a success code.
 */
namespace PelbeTo.Utility
{
    public static class ParadigmStaticValue
    {
        /// <summary>
        /// Equals the length of every ResponseTag below, so the first four characters of "R07=123"
        /// are exactly the tag and the rest is its value.
        /// </summary>
        public const int TagLength = 4;
        public const int AuthorizationCodeLength = 6;
        /// <summary>
        /// splitand is a string but split_equals is a char, so the two bind to different Split or
        /// IndexOf overloads.
        /// </summary>
        public const string splitand = "&";
        public const char split_equals = '=';
        /// <summary>
        /// The pipe separates columns and the comma separates rows, the reverse of CSV, where
        /// commas split columns.
        /// </summary>
        public const string ReportColumnSeperatorPipe = "|";
        public const string ReportRowSeperatorComma = ",";
        public const string ResponseTag0 = "R00=";
        public const string ResponseTag1 = "R01=";
        public const string ResponseTag2 = "R02=";
        public const string ResponseTag3 = "R03=";
        public const string ResponseTag4 = "R04=";
        public const string ResponseTag5 = "R05=";
        public const string ResponseTag6 = "R06=";
        public const string ResponseTag7 = "R07=";
        public const string ResponseTag8 = "R08=";
        public const string ResponseTag9 = "R09=";
        public const string ResponseTag10 = "R10=";
        public const string ResponseTag11 = "R11=";
        public const string ResponseTag12 = "R12=";
        public const string ResponseTag13 = "R13=";
        public const string ResponseTag14 = "R14=";
        public const string ResponseTag15 = "R15=";
        public const string ResponseTag16 = "R16=";
        public const string ResponseTag17 = "R17=";
        public const string ReportQueryAdded = "Amount Added";
        public const string ReportQueryCompleted = "Transaction Completed";
        public const string ReportQueryPartialCompleted = "Transaction Partially Completed";
        public const string ReportQueryFailed = "Transaction Failed";
        public const string ReportQuerySucceed = "Report Succeed";
        public const string ReportQueryAvailableBalance = "Available Balance";
        public const string ReportQueryOfferAvailable = "Offer Available";
        public const string ResetCardMessage = "Card Reset Successfully";
        public const string OfferRedeemed = "Offer Redeemed";
        /// <summary>
        /// The two-character text "00", not the number 0, so compare it as a string.
        /// </summary>
        public const string OfferRedeemedSuccessCode = "00";
    }
}
