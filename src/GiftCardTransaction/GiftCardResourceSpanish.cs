/*
 * Spanish text of GiftCardResource.InvalidCardDetails, the only entry here.
 */
namespace GiftCardTransaction
{
    public static class GiftCardResourceSpanish
    {
        public const string InvalidCardDetails = "Datos de tarjeta no válidos";
    }
}
