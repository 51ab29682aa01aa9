/*
 * Function numbers 700 to 704, the same numbers that ActionType's first members use.
 */
namespace PelbeTo.Utility
{
    public enum FunctionName
    {
        InitialGCTransaction = 700,
        GetGCBalance = 701,
        AdjustGCTransaction = 702,
        GetGCReport = 703,
        GetGCBalanceForRedeem = 704
    }
}
