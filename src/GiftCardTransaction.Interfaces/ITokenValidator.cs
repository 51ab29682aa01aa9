/*
 * Contract for checking a token against a user, category and merchant.
 */
namespace GiftCardTransaction.Interfaces
{
    public interface ITokenValidator
    {
        bool IsValid(string token, int UserID, string category, string merchantId);
    }
}
