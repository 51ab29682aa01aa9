/*
 * Contract for building a gift-card token response from user credentials.
 */
using GiftCardTransaction.TransactionEntities.Request_Response;
using PelbeTo.Utility;


namespace GiftCardTransaction.Interfaces
{
    interface ITokenBuilder
    {
        GiftCardTokenResponse Build(GiftCardUserCredentials creds);
    }
}
