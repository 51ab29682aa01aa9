/*
 * Gives card requests the fixed numbers 800 to 809. CheckBalanceEmvRequest (800) and
 * CheckBalanceEmVRequest (809) differ only in letter case and are distinct values.
 */
namespace GiftCardTransaction.TransactionEntities.EnumClasses
{
    public enum FunctionCode
    {
        CheckBalanceEmvRequest = 800,
        ActivateAndLoadEmvRequest = 801,
        LoadRequestEmVRequest = 802,
        CBContinueVerifoneEmVRequest = 803,
        CBContinueEmVRequest = 804,
        CBCompleteEmVRequest = 805,
        PartialAuthBalanceEmVRequest = 806,
        LoadValueEmVRequest = 807,
        ActivateEmVRequest = 808,
        CheckBalanceEmVRequest = 809
    }
}
