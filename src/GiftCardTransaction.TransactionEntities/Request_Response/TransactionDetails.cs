/*
 * Plain holder for a transaction or report query. It carries card, merchant and terminal ids, a
 * nullable amount, balance and times, and an int function code, trace and user id. Packet and row
 * counts are kept as text.
 */
using System;

namespace GiftCardTransaction.TransactionEntities.Request_Response
{
    public class TransactionDetails
    {
        public double? Amount { get; set; }
        public double? Balance { get; set; }
        public string CardNumber { get; set; }
        public string MID { get; set; }
        public string TID { get; set; }
        public string MerchantType { get; set; }
        public string PacketCount { get; set; }
        public string RowCount { get; set; }
        public string RedeemFrom { get; set; }
        public string TransactionType { get; set; }
        public DateTime? StartDateTime { get; set; }
        public DateTime? EndDateTime { get; set; }
        public DateTime? TransactionDateTime { get; set; }
        public int FunctionCode { get; set; }
        public int SystemTrace { get; set; }
        public int UserId { get; set; }
        public bool ISPFAC { get; set; }
        public bool IsActive { get; set; }
        public bool IsBanktechMerchant { get; set; }
        /// <summary>
        /// Has no field of its own: it reads and writes IsBanktechMerchant, so setting either one
        /// changes both.
        /// </summary>
        public bool IsBelviriaMerchant { get { return IsBanktechMerchant; } set { IsBanktechMerchant = value; } }
    }
}
