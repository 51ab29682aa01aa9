// Stand-in for the digital gift-card wallet service (Google Pay pass update and Apple Wallet push),
// which is an outside service this project cannot reach: it only records each notification.
using System;
using System.Diagnostics;

namespace DigitalGiftCard
{
    public class GiftCardHandler
    {
        public void UpdateGiftCardBalanceOnGPay(string giftCardNumber)
        {
            Record("Google Pay balance update", giftCardNumber);
        }

        public void NotifyAppleDevices(string giftCardNumber)
        {
            Record("Apple Wallet push", giftCardNumber);
        }

        private static void Record(string notification, string giftCardNumber)
        {
            try
            {
                Trace.TraceInformation("{0}: {1} for card {2}", DateTime.Now, notification, giftCardNumber);
            }
            catch
            {
            }
        }
    }
}
