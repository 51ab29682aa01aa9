/*
 * Plain holder with no logic. It has six money totals, six matching int counts and six row lists,
 * one each for load and redeem of in-store credit, in-store refund and promotional, plus a token
 * status text. Nothing here keeps a total in step with its count or its list; whoever fills it
 * must. The lists stay null until set.
 */
using System.Collections.Generic;

namespace GiftCardTransaction.Model
{
    public class ResponseModel
    {
        public double LoadInStoreCredit { get; set; }
        public double LoadInStoreRefund { get; set; }
        public double LoadPromotional { get; set; }
        public double RedeemInStoreCredit { get; set; }
        public double RedeemInStoreRefund { get; set; }
        public double RedeemPromotional { get; set; }
        public int LoadInStoreCreditCount { get; set; }
        public int LoadInStoreRefundCount { get; set; }
        public int LoadPromotionalCount { get; set; }
        public int RedeemInStoreCreditCount { get; set; }
        public int RedeemInStoreRefundCount { get; set; }
        public int RedeemPromotionalCount { get; set; }
        public string TokenStatus { get; set; }
        public List<LoadInStore> objLoadInStore { get; set; }
        public List<LoadInRefund> objLoadInRefund { get; set; }
        public List<LoadInPromo> objLoadInPromo { get; set; }
        public List<RedeemInStore> objRedeemInStoreCredit { get; set; }
        public List<RedeemInRefund> objRedeemInStoreRefund { get; set; }
        public List<RedeemInPromo> objRedeemInPromo { get; set; }
    }
}
