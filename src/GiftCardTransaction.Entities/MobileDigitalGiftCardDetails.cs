/*
 * Associates a gift card number with a QR code string, keyed by Id.
 */
namespace GiftCardTransaction.Entities
{
    using System;
    
    public partial class MobileDigitalGiftCardDetails
    {
        public int Id { get; set; }
        public string GiftCardNumber { get; set; }
        public string QRCode { get; set; }
    }
}
