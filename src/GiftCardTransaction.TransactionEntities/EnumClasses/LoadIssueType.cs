/*
 * Only Physical = 1 is named, so the default value 0 has no name.
 */
namespace GiftCardTransaction.TransactionEntities.EnumClasses
{
    public enum LoadIssueType
    {
        Physical = 1
    }
}
