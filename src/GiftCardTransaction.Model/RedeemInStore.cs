/*
 * Plain holder for one card entry: nullable amount and remaining balance, card number, time text
 * and an active flag.
 */
namespace GiftCardTransaction.Model
{
    public class RedeemInStore
    {
        public double? Amount { get; set; }
        public double? LeftBalance { get; set; }
        public string CardNumber { get; set; }
        public string TransactionDateTime { get; set; }
        public bool IsActive { get; set; }
    }
}
