/*
 * Builds the tag-and-value reply strings for gift card and offer requests, picks the user-facing
 * message for a merchant and transaction type, and extracts a card number and PIN from
 * base64-encoded card data. Each reply builder appends ParadigmStaticValue tag constants to a
 * StringBuilder, each followed by its value, and separates the pairs with splitand. Each builder
 * returns the StringBuilder itself typed as object. GetCardNumber reads the same encoded input in
 * up to four stages: a merchant-name (QR) match, track 1, track 2, and a keyed or fallback form. A
 * stage runs only when the earlier stages did not set their flag, and the PIN and QR result go
 * back through ref parameters.
 */
namespace GiftCardTransaction.Business
{
    using System;
    using System.Text;
    using PelbeTo.Utility;
    using GiftCardTransaction.Model;
    using System.Reflection;
    using Newtonsoft.Json;
    public partial class ParseXmlNAction
    {        
        /// <summary>
        /// Create Success Response for Gift Card
        /// </summary>
        /// <param name="successResponse"></param>
        /// <returns></returns>
        public static object CreateSuccessResponseGiftCard(SuccessResponseClass successResponse)
        {
            // The reply is built as alternating tag and value pieces. The tag and separator text
            // comes from ParadigmStaticValue, so the exact output depends on those constants.
            StringBuilder createResponseMessage = new StringBuilder();
            // Only types below Offer_Apply get the leading status pair here. Offer_Apply writes
            // its own status pair inside its case. Any other type at or above Offer_Apply reaches
            // the default case and gets no status pair.
            if (successResponse.Type < (int)enumDataType.Offer_Apply)
            {
                createResponseMessage.Append(ParadigmStaticValue.ResponseTag0);
                
                // A nonzero RemainingPaidAmount gives status "10", and zero gives "00". E.g.
                // RemainingPaidAmount 0 gives tag 0 followed by "00", and 3.25 gives tag 0
                // followed by "10".
                if (successResponse.RemainingPaidAmount != Decimal.Zero)
                {
                    createResponseMessage.Append("10");
                }
                else
                {
                    createResponseMessage.Append("00");
                }

                // splitand closes each pair. The last pair in each case below is written without a
                // trailing separator.
                createResponseMessage.Append(ParadigmStaticValue.splitand.ToString());
            }
            switch (successResponse.Type)
            {
                // Type 1 reports an added value: the added-status text in tag 1, assigned amount
                // in tag 2, transaction amount in tag 3 and transaction id in tag 4.
                case 1:
                    createResponseMessage.Append(ParadigmStaticValue.ResponseTag1);
                    createResponseMessage.Append(ParadigmStaticValue.ReportQueryAdded);
                    createResponseMessage.Append(ParadigmStaticValue.splitand.ToString());
                    
                    createResponseMessage.Append(ParadigmStaticValue.ResponseTag2);
                    // "{0:0.00}" always gives two decimal places, e.g. 25 becomes "25.00" and 7.5
                    // becomes "7.50". String.Format without a provider uses the current culture,
                    // so the decimal separator follows the thread culture.
                    createResponseMessage.Append(String.Format("{0:0.00}", successResponse.AssignedAmount));
                    createResponseMessage.Append(ParadigmStaticValue.splitand.ToString());
                    
                    createResponseMessage.Append(ParadigmStaticValue.ResponseTag3);
                    createResponseMessage.Append(String.Format("{0:0.00}", successResponse.TransactionAmount));
                    createResponseMessage.Append(ParadigmStaticValue.splitand.ToString());
                    
                    createResponseMessage.Append(ParadigmStaticValue.ResponseTag4);
                    createResponseMessage.Append(successResponse.TransactionId);
                    break;
                // Type 2 is the full transaction reply with tags 1 through 17. Tag 1 chooses
                // partial or completed text using the same RemainingPaidAmount test as the status
                // code, so a "10" status always pairs with the partial text.
                case 2:
                    createResponseMessage.Append(ParadigmStaticValue.ResponseTag1);
                    if (successResponse.RemainingPaidAmount != Decimal.Zero)
                    {
                        createResponseMessage.Append(ParadigmStaticValue.ReportQueryPartialCompleted);
                    }
                    else
                    {
                        createResponseMessage.Append(ParadigmStaticValue.ReportQueryCompleted);
                    }
                    createResponseMessage.Append(ParadigmStaticValue.splitand.ToString());
                    
                    createResponseMessage.Append(ParadigmStaticValue.ResponseTag2);
                    createResponseMessage.Append(String.Format("{0:0.00}", successResponse.AssignedAmount));
                    createResponseMessage.Append(ParadigmStaticValue.splitand.ToString());
                   
                    createResponseMessage.Append(ParadigmStaticValue.ResponseTag3);
                    createResponseMessage.Append(String.Format("{0:0.00}", successResponse.TransactionAmount));
                    createResponseMessage.Append(ParadigmStaticValue.splitand.ToString());
                    
                    createResponseMessage.Append(ParadigmStaticValue.ResponseTag4);
                    createResponseMessage.Append(String.Format("{0:0.00}", successResponse.ServiceTax));
                    createResponseMessage.Append(ParadigmStaticValue.splitand.ToString());
                   
                    createResponseMessage.Append(ParadigmStaticValue.ResponseTag5);
                    createResponseMessage.Append(String.Format("{0:0.00}", successResponse.MunicipalTax));
                    createResponseMessage.Append(ParadigmStaticValue.splitand.ToString());
                    
                    createResponseMessage.Append(ParadigmStaticValue.ResponseTag6);
                    createResponseMessage.Append(String.Format("{0:0.00}", successResponse.StateTax));
                    createResponseMessage.Append(ParadigmStaticValue.splitand.ToString());
                    
                    createResponseMessage.Append(ParadigmStaticValue.ResponseTag7);
                    createResponseMessage.Append(String.Format("{0:0.00}", successResponse.TotalAmount));
                    createResponseMessage.Append(ParadigmStaticValue.splitand.ToString());
                    
                    createResponseMessage.Append(ParadigmStaticValue.ResponseTag8);
                    createResponseMessage.Append(String.Format("{0:0.00}", successResponse.TipAmount));
                    createResponseMessage.Append(ParadigmStaticValue.splitand.ToString());
                    
                    createResponseMessage.Append(ParadigmStaticValue.ResponseTag9);
                    // ServerId, IVULottoNumber and Systemtrace are appended through their own
                    // ToString, without the two-decimal pattern used for amounts.
                    createResponseMessage.Append(successResponse.ServerId);
                    createResponseMessage.Append(ParadigmStaticValue.splitand.ToString());
                    
                    createResponseMessage.Append(ParadigmStaticValue.ResponseTag10);
                    createResponseMessage.Append(successResponse.IVULottoNumber);
                    createResponseMessage.Append(ParadigmStaticValue.splitand.ToString());
                    
                    createResponseMessage.Append(ParadigmStaticValue.ResponseTag11);
                    createResponseMessage.Append(successResponse.Systemtrace);
                    createResponseMessage.Append(ParadigmStaticValue.splitand.ToString());
                    
                    createResponseMessage.Append(ParadigmStaticValue.ResponseTag12);
                    createResponseMessage.Append(String.Format("{0:0.00}", successResponse.ReducedStateTax));
                    createResponseMessage.Append(ParadigmStaticValue.splitand.ToString());
                    
                    createResponseMessage.Append(ParadigmStaticValue.ResponseTag13);
                    createResponseMessage.Append(String.Format("{0:0.00}", successResponse.FoodTransactionAmount));
                    createResponseMessage.Append(ParadigmStaticValue.splitand.ToString());
                    
                    createResponseMessage.Append(ParadigmStaticValue.ResponseTag14);
                    // In this case the transaction id moves to tag 14, whereas type 1 puts it in
                    // tag 4, so readers must key on the tag and not the position.
                    createResponseMessage.Append(successResponse.TransactionId);
                    createResponseMessage.Append(ParadigmStaticValue.splitand.ToString());
                    
                    createResponseMessage.Append(ParadigmStaticValue.ResponseTag15);
                    // ApprovedAmount uses ToString("0.00"), which gives the same two-decimal shape
                    // as the String.Format calls, e.g. 10 becomes "10.00".
                    createResponseMessage.Append(successResponse.ApprovedAmount.ToString("0.00"));
                    createResponseMessage.Append(ParadigmStaticValue.splitand.ToString());
                    
                    createResponseMessage.Append(ParadigmStaticValue.ResponseTag16);
                    // RemainingPaidAmount is appended without a format, so its text follows the
                    // value's own ToString rather than the fixed two decimals used for the other
                    // amounts.
                    createResponseMessage.Append(successResponse.RemainingPaidAmount);
                    createResponseMessage.Append(ParadigmStaticValue.splitand.ToString());
                    
                    createResponseMessage.Append(ParadigmStaticValue.ResponseTag17);
                    // AmountToPaid in tag 17 is also unformatted and is the last pair of type 2,
                    // so no separator follows it.
                    createResponseMessage.Append(successResponse.AmountToPaid);
                    break;

                // Type 3 reports a card reset: the reset message in tag 1 and the transaction id
                // in tag 2.
                case 3:
                    createResponseMessage.Append(ParadigmStaticValue.ResponseTag1);
                    createResponseMessage.Append(ParadigmStaticValue.ResetCardMessage);
                    createResponseMessage.Append(ParadigmStaticValue.splitand.ToString());

                    createResponseMessage.Append(ParadigmStaticValue.ResponseTag2);
                    createResponseMessage.Append(successResponse.TransactionId);
                    break;
                // Type 4 keeps the type 2 layout for tags 1 through 16 so positions line up. Tags
                // 2 through 14 carry the literal "00", only the approved and remaining amounts are
                // real values, and there is no tag 17.
                case 4:
                    createResponseMessage.Append(ParadigmStaticValue.ResponseTag1);
                    if (successResponse.RemainingPaidAmount != Decimal.Zero)
                    {
                        createResponseMessage.Append(ParadigmStaticValue.ReportQueryPartialCompleted);
                    }
                    else
                    {
                        createResponseMessage.Append(ParadigmStaticValue.ReportQueryCompleted);
                    }
                    createResponseMessage.Append(ParadigmStaticValue.splitand.ToString());

                    createResponseMessage.Append(ParadigmStaticValue.ResponseTag2);
                    createResponseMessage.Append("00");
                    createResponseMessage.Append(ParadigmStaticValue.splitand.ToString());

                    createResponseMessage.Append(ParadigmStaticValue.ResponseTag3);
                    createResponseMessage.Append("00");
                    createResponseMessage.Append(ParadigmStaticValue.splitand.ToString());

                    createResponseMessage.Append(ParadigmStaticValue.ResponseTag4);
                    createResponseMessage.Append("00");
                    createResponseMessage.Append(ParadigmStaticValue.splitand.ToString());

                    createResponseMessage.Append(ParadigmStaticValue.ResponseTag5);
                    createResponseMessage.Append("00");
                    createResponseMessage.Append(ParadigmStaticValue.splitand.ToString());

                    createResponseMessage.Append(ParadigmStaticValue.ResponseTag6);
                    createResponseMessage.Append("00");
                    createResponseMessage.Append(ParadigmStaticValue.splitand.ToString());

                    createResponseMessage.Append(ParadigmStaticValue.ResponseTag7);
                    createResponseMessage.Append("00");
                    createResponseMessage.Append(ParadigmStaticValue.splitand.ToString());

                    createResponseMessage.Append(ParadigmStaticValue.ResponseTag8);
                    createResponseMessage.Append("00");
                    createResponseMessage.Append(ParadigmStaticValue.splitand.ToString());

                    createResponseMessage.Append(ParadigmStaticValue.ResponseTag9);
                    createResponseMessage.Append("00");
                    createResponseMessage.Append(ParadigmStaticValue.splitand.ToString());

                    createResponseMessage.Append(ParadigmStaticValue.ResponseTag10);
                    createResponseMessage.Append("00");
                    createResponseMessage.Append(ParadigmStaticValue.splitand.ToString());

                    createResponseMessage.Append(ParadigmStaticValue.ResponseTag11);
                    createResponseMessage.Append("00");
                    createResponseMessage.Append(ParadigmStaticValue.splitand.ToString());

                    createResponseMessage.Append(ParadigmStaticValue.ResponseTag12);
                    createResponseMessage.Append("00");
                    createResponseMessage.Append(ParadigmStaticValue.splitand.ToString());

                    createResponseMessage.Append(ParadigmStaticValue.ResponseTag13);
                    createResponseMessage.Append("00");
                    createResponseMessage.Append(ParadigmStaticValue.splitand.ToString());

                    createResponseMessage.Append(ParadigmStaticValue.ResponseTag14);
                    createResponseMessage.Append("00");
                    createResponseMessage.Append(ParadigmStaticValue.splitand.ToString());

                    createResponseMessage.Append(ParadigmStaticValue.ResponseTag15);
                    createResponseMessage.Append(successResponse.ApprovedAmount.ToString("0.00"));
                    createResponseMessage.Append(ParadigmStaticValue.splitand.ToString());

                    createResponseMessage.Append(ParadigmStaticValue.ResponseTag16);
                    createResponseMessage.Append(successResponse.RemainingPaidAmount);
                    break;
                // Offer_Apply is not below itself, so the status prefix above was skipped and this
                // case writes tag 0 with OfferRedeemedSuccessCode instead. C# forbids duplicate
                // case labels, so Offer_Apply's value differs from 1, 2, 3 and 4.
                case (int)enumDataType.Offer_Apply:
                    createResponseMessage.Append(ParadigmStaticValue.ResponseTag0);
                    createResponseMessage.Append(ParadigmStaticValue.OfferRedeemedSuccessCode);
                    createResponseMessage.Append(ParadigmStaticValue.splitand.ToString());

                    createResponseMessage.Append(ParadigmStaticValue.ResponseTag1);
                    createResponseMessage.Append(ParadigmStaticValue.OfferRedeemed);
                    createResponseMessage.Append(ParadigmStaticValue.splitand.ToString());

                    createResponseMessage.Append(ParadigmStaticValue.ResponseTag2);
                    // "0.##" drops trailing zeros and rounds to at most two places, e.g. 12.50
                    // becomes "12.5", 12.00 becomes "12" and 3.456 becomes "3.46".
                    createResponseMessage.Append(successResponse.RemainingPaidAmount.ToString("0.##"));
                    break;

                // Any type not listed above, including 0 and negative values, gets the
                // available-balance reply: message in tag 1, assigned amount in tag 2 and
                // transaction id in tag 3.
                default:
                    createResponseMessage.Append(ParadigmStaticValue.ResponseTag1);
                    createResponseMessage.Append(ParadigmStaticValue.ReportQueryAvailableBalance);
                    createResponseMessage.Append(ParadigmStaticValue.splitand.ToString());
                    
                    createResponseMessage.Append(ParadigmStaticValue.ResponseTag2);
                    createResponseMessage.Append(String.Format("{0:0.00}", successResponse.AssignedAmount));
                    createResponseMessage.Append(ParadigmStaticValue.splitand.ToString());
                    
                    createResponseMessage.Append(ParadigmStaticValue.ResponseTag3);
                    createResponseMessage.Append(successResponse.TransactionId);
                    break;
            }
            // Callers receive the StringBuilder as object and must call ToString on it to get the
            // reply text.
            return createResponseMessage;
        }
        
        /// <summary>
        /// Create Success Response Gift Card
        /// </summary>
        /// <param name="successResponse"></param>
        /// <returns></returns>
        public static object CreateSuccessResponseGiftCard1(SuccessResponseClass successResponse)
        {
            // Builds the offer evaluation replies. The cases for the two offer types and for type
            // 3 end their last pair with a separator; the default case does not.
            StringBuilder createResponseMessage = new StringBuilder();
            createResponseMessage.Append(ParadigmStaticValue.ResponseTag0);
            // Both branches append "00", so the status code is "00" whatever AmountToPaid is.
            if (successResponse.AmountToPaid != Decimal.Zero)
            {
                createResponseMessage.Append("00");
            }
            else
            {
                createResponseMessage.Append("00");
            }            
            createResponseMessage.Append(ParadigmStaticValue.splitand.ToString());
            switch (successResponse.Type)
            {

                // An offer with balance gets the completed text plus the discount amount, the
                // amount to pay and the maximum discount, each as two-decimal text.
                case (int)enumDataType.Offer_HasBalance:
                    createResponseMessage.Append(ParadigmStaticValue.ResponseTag1);
                    createResponseMessage.Append(ParadigmStaticValue.ReportQueryCompleted);
                    createResponseMessage.Append(ParadigmStaticValue.splitand.ToString());
                    
                    createResponseMessage.Append(ParadigmStaticValue.ResponseTag2);
                    createResponseMessage.Append(String.Format("{0:0.00}", successResponse.DiscountAmount));
                    createResponseMessage.Append(ParadigmStaticValue.splitand.ToString());
                    
                    createResponseMessage.Append(ParadigmStaticValue.ResponseTag3);
                    createResponseMessage.Append(String.Format("{0:0.00}", successResponse.AmountToPaid));
                    createResponseMessage.Append(ParadigmStaticValue.splitand.ToString());
                    
                    createResponseMessage.Append(ParadigmStaticValue.ResponseTag4);
                    createResponseMessage.Append(String.Format("{0:0.00}", successResponse.MaxDiscount));
                    createResponseMessage.Append(ParadigmStaticValue.splitand.ToString());
                    break;
                // With no balance, the caller-supplied StrgMsg goes into tag 1. Tags 2 through 4
                // hold "00" so the reply keeps the same four-pair shape as the other offer cases.
                case (int)enumDataType.Offer_NoBalanceEvaluate:
                    createResponseMessage.Append(ParadigmStaticValue.ResponseTag1);
                    createResponseMessage.Append(successResponse.StrgMsg);
                    createResponseMessage.Append(ParadigmStaticValue.splitand.ToString());
                    
                    createResponseMessage.Append(ParadigmStaticValue.ResponseTag2);
                    createResponseMessage.Append("00");
                    createResponseMessage.Append(ParadigmStaticValue.splitand.ToString());

                    createResponseMessage.Append(ParadigmStaticValue.ResponseTag3);
                    createResponseMessage.Append("00");
                    createResponseMessage.Append(ParadigmStaticValue.splitand.ToString());
                    
                    createResponseMessage.Append(ParadigmStaticValue.ResponseTag4);
                    createResponseMessage.Append("00");
                    createResponseMessage.Append(ParadigmStaticValue.splitand.ToString());
                    break;
                // Type 3 has the same layout as Offer_HasBalance and differs only in the tag 1
                // text. Because case labels must be distinct, neither offer enum value equals 3.
                case 3:
                    createResponseMessage.Append(ParadigmStaticValue.ResponseTag1);
                    createResponseMessage.Append(ParadigmStaticValue.ReportQueryOfferAvailable);
                    createResponseMessage.Append(ParadigmStaticValue.splitand.ToString());

                    createResponseMessage.Append(ParadigmStaticValue.ResponseTag2);
                    createResponseMessage.Append(String.Format("{0:0.00}", successResponse.DiscountAmount));
                    createResponseMessage.Append(ParadigmStaticValue.splitand.ToString());

                    createResponseMessage.Append(ParadigmStaticValue.ResponseTag3);
                    createResponseMessage.Append(String.Format("{0:0.00}", successResponse.AmountToPaid));
                    createResponseMessage.Append(ParadigmStaticValue.splitand.ToString());

                    createResponseMessage.Append(ParadigmStaticValue.ResponseTag4);
                    createResponseMessage.Append(String.Format("{0:0.00}", successResponse.MaxDiscount));
                    createResponseMessage.Append(ParadigmStaticValue.splitand.ToString());
                    break;
                // Other types fall back to the same available-balance layout as the default case
                // of CreateSuccessResponseGiftCard, ending without a separator.
                default:
                    createResponseMessage.Append(ParadigmStaticValue.ResponseTag1);
                    createResponseMessage.Append(ParadigmStaticValue.ReportQueryAvailableBalance);
                    createResponseMessage.Append(ParadigmStaticValue.splitand.ToString());
                    
                    createResponseMessage.Append(ParadigmStaticValue.ResponseTag2);
                    createResponseMessage.Append(String.Format("{0:0.00}", successResponse.AssignedAmount));
                    createResponseMessage.Append(ParadigmStaticValue.splitand.ToString());
                    
                    createResponseMessage.Append(ParadigmStaticValue.ResponseTag3);
                    createResponseMessage.Append(successResponse.TransactionId);
                    break;
            }
            return createResponseMessage;
        }

        /// <summary>
        /// Create Error Response for Gift Card
        /// </summary>
        /// <param name="responseMessage"></param>
        /// <returns></returns>
        public static object CreateErrorResponseGiftCard(string responseMessage)
        {
            // Error replies always carry status "03" and the given message in tag 1, with no
            // trailing separator. StringBuilder.Append with a null string appends nothing, so a
            // null message leaves tag 1 with no value.
            StringBuilder createResponseMessage = new StringBuilder();
            createResponseMessage.Append(ParadigmStaticValue.ResponseTag0);
            createResponseMessage.Append("03");
            createResponseMessage.Append(ParadigmStaticValue.splitand.ToString());
            createResponseMessage.Append(ParadigmStaticValue.ResponseTag1);
            createResponseMessage.Append(responseMessage);
            return createResponseMessage;
        }

        /// <summary>
        /// Get Transaction Message
        /// </summary>
        /// <param name="transactionType"></param>
        /// <param name="merchantType"></param>
        /// <param name="requestType"></param>
        /// <returns></returns>
        public static string getTransactionMessage(string transactionType, string merchantType, string requestType = "")
        {
            // The result stays empty when no branch matches. That happens for an unrecognised
            // transactionType, or for a non-empty requestType that is not exactly "credit",
            // "refund" or "promotional".
            string transactionMessage = string.Empty;
            // merchantType and transactionType are compared after ToLower, so "BankTech" and
            // "RESTAURANT" match. A null value for either throws NullReferenceException. Banktech
            // and restaurant merchants get the general messages; every other merchant type goes to
            // the in-store variants below.
            if ((merchantType.ToLower().Equals("banktech")) || (merchantType.ToLower().Equals("restaurant")))
            {
                if (transactionType.ToLower().Equals("credit"))
                {
                    // requestType is compared case-sensitively, unlike transactionType, so
                    // "Credit" matches none of the three branches and leaves the result empty.
                    if (!string.IsNullOrEmpty(requestType))
                    {
                        if (requestType == "credit")
                        {
                            // All three request-type branches produce the same text. Placeholder
                            // {0} receives transactionType exactly as passed and {1} receives
                            // requestType. E.g. ("Credit", "banktech", "refund") formats
                            // UseRequestTypeMessage with "Credit" and "refund".
                            transactionMessage = string.Format(GiftCardResource.UseRequestTypeMessage, transactionType, requestType);
                        }
                        else if (requestType == "refund")
                        {
                            transactionMessage = string.Format(GiftCardResource.UseRequestTypeMessage, transactionType, requestType);
                        }
                        else if (requestType == "promotional")
                        {
                            transactionMessage = string.Format(GiftCardResource.UseRequestTypeMessage, transactionType, requestType);
                        }
                    }
                    else
                    {
                        // With no requestType, the message depends only on transactionType.
                        transactionMessage = GiftCardResource.UseInStoreCreditMessage;
                    }
                }
                else if (transactionType.ToLower().Equals("refund"))
                {
                    if (!string.IsNullOrEmpty(requestType))
                    {
                        if (requestType == "credit")
                        {
                            transactionMessage = string.Format(GiftCardResource.UseRequestTypeMessage, transactionType, requestType);
                        }
                        else if (requestType == "refund")
                        {
                            transactionMessage = string.Format(GiftCardResource.UseRequestTypeMessage, transactionType, requestType);
                        }
                        else if (requestType == "promotional")
                        {
                            transactionMessage = string.Format(GiftCardResource.UseRequestTypeMessage, transactionType, requestType);
                        }
                    }
                    else
                    {
                        transactionMessage = GiftCardResource.UseInStoreRefundMessage;
                    }
                }
                else if (transactionType.ToLower().Equals("promotion"))
                {
                    if (!string.IsNullOrEmpty(requestType))
                    {
                        if (requestType == "credit")
                        {
                            transactionMessage = string.Format(GiftCardResource.UseRequestTypeMessage, transactionType, requestType);
                        }
                        else if (requestType == "refund")
                        {
                            transactionMessage = string.Format(GiftCardResource.UseRequestTypeMessage, transactionType, requestType);
                        }
                        else if (requestType == "promotional")
                        {
                            transactionMessage = string.Format(GiftCardResource.UseRequestTypeMessage, transactionType, requestType);
                        }
                    }
                    else
                    {
                        transactionMessage = GiftCardResource.UsePromotionalGiftCardMessage;
                    }
                }
            }
            else
            {
                // Every other merchant type, including "tap", follows the same branch structure.
                // It formats UseInStoreRequestTypeMessage with the same two arguments, or uses the
                // Tap-prefixed fixed messages when requestType is empty.
                if (transactionType.ToLower().Equals("credit"))
                {
                    if (!string.IsNullOrEmpty(requestType))
                    {
                        if (requestType == "credit")
                        {
                            transactionMessage = string.Format(GiftCardResource.UseInStoreRequestTypeMessage, transactionType, requestType);
                        }
                        else if (requestType == "refund")
                        {
                            transactionMessage = string.Format(GiftCardResource.UseInStoreRequestTypeMessage, transactionType, requestType);
                        }
                        else if (requestType == "promotional")
                        {
                            transactionMessage = string.Format(GiftCardResource.UseInStoreRequestTypeMessage, transactionType, requestType);
                        }                        
                    }
                    else
                    {
                        // This fixed message is used only when requestType is null or empty.
                        transactionMessage = GiftCardResource.TapUseInStoreCreditMessage;
                    }
                }
                else if (transactionType.ToLower().Equals("refund"))
                {
                    if (!string.IsNullOrEmpty(requestType))
                    {
                        if (requestType == "credit")
                        {
                            transactionMessage = string.Format(GiftCardResource.UseInStoreRequestTypeMessage, transactionType, requestType);
                        }
                        else if (requestType == "refund")
                        {
                            transactionMessage = string.Format(GiftCardResource.UseInStoreRequestTypeMessage, transactionType, requestType);
                        }
                        else if (requestType == "promotional")
                        {
                            transactionMessage = string.Format(GiftCardResource.UseInStoreRequestTypeMessage, transactionType, requestType);
                        }
                    }
                    else
                    {
                        transactionMessage = GiftCardResource.TapUseInStoreRefundMessage;
                    }
                }
                else if (transactionType.ToLower().Equals("promotion"))
                {
                    if (!string.IsNullOrEmpty(requestType))
                    {
                        if (requestType == "credit")
                        {
                            transactionMessage = string.Format(GiftCardResource.UseInStoreRequestTypeMessage, transactionType, requestType);
                        }
                        else if (requestType == "refund")
                        {
                            transactionMessage = string.Format(GiftCardResource.UseInStoreRequestTypeMessage, transactionType, requestType);
                        }
                        else if (requestType == "promotional")
                        {
                            transactionMessage = string.Format(GiftCardResource.UseInStoreRequestTypeMessage, transactionType, requestType);
                        }
                    }
                    else
                    {
                        // This message applies to a promotion for merchant types other than
                        // banktech and restaurant.
                        transactionMessage = GiftCardResource.TapUsePromotionalGiftCardMessage;
                    }
                }
            }
            return transactionMessage;
        }
        /// <summary> Get Card Number
        /// </summary>
        /// <param name="encodedData"></param>
        /// <param name="encodedPin"></param>
        /// <param name="isBanktechMerchant"></param>
        /// <param name="merchantId"></param>
        /// <param name="merchantType"></param>
        /// <param name="pinNumber"></param>
        /// <param name="isQRCode"></param>
        /// <param name="IsPFAC"></param>
        /// <returns></returns>
        public static string GetCardNumber(string encodedData, string encodedPin, bool isBanktechMerchant, string merchantId, string merchantType, ref int pinNumber, ref bool isQRCode, bool IsPFAC)
        {
            // The method returns the card number and reports the PIN through pinNumber, which is
            // reset to 0 first. It reports QR detection through isQRCode. Each parsing stage below
            // may overwrite cardNumber and pinNumber set by an earlier one.
            string cardNumber = string.Empty;
            string[] cardandpin;
            string[] paraminfo = new string[] { };
            pinNumber = 0;
            bool isTrack1Data = false;
            bool isTrack2CardNumber = false;
            // Only the length of the encoded data goes into the start trace; null or empty data
            // traces 0.
            string methodName = MethodBase.GetCurrentMethod().Name;
            StringBuilder traceMessage = new StringBuilder();
            traceMessage.Append("encoded data length : ");
            traceMessage.Append(string.IsNullOrEmpty(encodedData) ? 0 : encodedData.Length);
            traceMessage.Append(Environment.NewLine);
            GenericHandler.CreateFunctionStartTrace(methodName, traceMessage.ToString());
            // Invalid base64 throws FormatException and null data throws ArgumentNullException.
            // The catch below rethrows these unchanged.
            try
            {
                //Encode data and check with merchant name 
                //if merchant name then it is QRCode else not
                byte[] decodedData = Convert.FromBase64String(encodedData);
                string strDecoded = Encoding.UTF8.GetString(decodedData);

                // Every merchant type except "tap" is looked up as a primary merchant. Only
                // "restaurant" passes 1 as the location-or-merchant flag.
                bool isPrimaryMerchant = merchantType.ToLower().Equals("tap") ? false : true;
                int isLocationOrMerchant =merchantType.ToLower().Equals("restaurant") ? 1 : 0;
                
                DAL.DLTransaction objDLTransaction = new DAL.DLTransaction();
                string merchantName = objDLTransaction.getMerchantNameFromCard(merchantId, isPrimaryMerchant, merchantType, isLocationOrMerchant,IsPFAC);
                // The QR check runs only when a merchant name was found and the decoded text is
                // longer than 16 characters. Otherwise isQRCode keeps whatever value the caller
                // passed in, and that value decides whether the later stages run.
                if (!string.IsNullOrEmpty(merchantName) && strDecoded.Length > 16)
                {
                    isQRCode = false;
                    // QR parsing applies only when no separate PIN was sent; with a PIN, isQRCode
                    // stays false.
                    if (encodedPin.Length == 0)
                    {
                        // Spaces are removed first, then every occurrence of the merchant name.
                        // E.g. "Cafe 1234567890123456" with merchant name "Cafe" becomes
                        // "1234567890123456".
                        cardNumber = strDecoded.Replace(" ", string.Empty).Replace(merchantName, string.Empty);

                        // Equal length means neither spaces nor the name were found. In that case
                        // the last 16 characters become the card number, e.g.
                        // "XXXX1234567890123456" gives "1234567890123456".
                        if (strDecoded.Length == cardNumber.Length)
                        {
                            cardNumber = strDecoded.Substring(strDecoded.Length - 16);
                        }

                        // The stripped value counts as QR data only if IsExistCardNumber accepts
                        // it.
                        isQRCode = IsExistCardNumber(cardNumber);

                        if (!isQRCode)
                        {
                            // On no match, the name of the merchant's associated primary merchant
                            // is tried. A null id skips the retry and leaves isQRCode false.
                            string PrimaryMerchantId = objDLTransaction.getPrimaryMerchantIdAssociatedWithSecondary(merchantId, merchantType);
                            if (!object.Equals(PrimaryMerchantId, null))
                            {
                                // This lookup passes isBanktechMerchant and flag 0, not
                                // isPrimaryMerchant and the restaurant flag used in the first
                                // lookup.
                                merchantName = objDLTransaction.getMerchantNameFromCard(PrimaryMerchantId, isBanktechMerchant, merchantType, 0,IsPFAC);
                                cardNumber = strDecoded.Replace(" ", string.Empty).Replace(merchantName, string.Empty);

                                // If the primary name removed nothing either, a third lookup uses
                                // the current merchant with flag 1. Its result is checked by
                                // IsExistCardNumber whether or not it changed the text.
                                if (strDecoded.Length == cardNumber.Length)
                                {
                                    merchantName = objDLTransaction.getMerchantNameFromCard(merchantId, isBanktechMerchant, merchantType, 1,IsPFAC);
                                    cardNumber = strDecoded.Replace(" ", string.Empty).Replace(merchantName, string.Empty);
                                }

                                isQRCode = IsExistCardNumber(cardNumber);
                            }
                        }
                    }
                }

                if (!isQRCode)
                {
                    decodedData = Convert.FromBase64String(encodedData);
                    // Track 1 form: every '%' and 'B' anywhere in the text is removed, then the
                    // rest is split on '^'. Card number, name and data separated by two carets
                    // gives exactly three parts.
                    cardandpin = Encoding.UTF8.GetString(decodedData).Replace("%", "").Replace("B", "").Split(new Char[] { '^' });
                    if (cardandpin.Length == 3)
                    {
                        if (encodedPin.Length == 0)
                        {
                            cardNumber = cardandpin[0];
                            // Data longer than 8 characters is not treated as track 1, so the
                            // track 2 stage still runs even though cardNumber was set here.
                            if (cardandpin[2].Length > 8)
                            {
                                isTrack1Data = false;
                            }
                            else
                            {
                                // The five characters from index 3 become the PIN, e.g. "25121234"
                                // gives "21234", which is 21234. Data shorter than 8 characters
                                // throws ArgumentOutOfRangeException, and non-digits throw
                                // FormatException.
                                pinNumber = Convert.ToInt32(cardandpin[2].Substring(3, 5));
                                isTrack1Data = true;
                            }
                        }
                    }
                }
                if (!isTrack1Data && !isQRCode)
                {
                    decodedData = Convert.FromBase64String(encodedData);
                    // Track 2 form: splitting on '=' must give exactly two parts, and the card
                    // number is the part before the '='.
                    cardandpin = Encoding.UTF8.GetString(decodedData).Split(new Char[] { '=' });
                    if (cardandpin.Length == 2)
                    {
                        if (encodedPin.Length == 0)
                        {
                            cardNumber = cardandpin[0];
                            // Length is tested on the trimmed text, but the substring is taken
                            // from the untrimmed text. Above 10 characters, four characters from
                            // index 7 form the PIN, e.g. "2512101123456" gives "1234"; otherwise
                            // five characters from index 3 are used, as in track 1.
                            if (cardandpin[1].Trim().Length > 10)
                            {
                                String track2Pin = cardandpin[1].Substring(7, 4);
                                pinNumber = Convert.ToInt32(track2Pin);
                            }
                            else
                                pinNumber = Convert.ToInt32(cardandpin[1].Substring(3, 5));
                            // Track 2 counts as found only if IsExistCardNumber accepts the
                            // number. Otherwise the fallback below runs and may replace cardNumber
                            // and pinNumber.
                            isTrack2CardNumber = IsExistCardNumber(cardNumber);
                        }
                    }
                }
                if (!isTrack1Data && !isTrack2CardNumber && !isQRCode)
                {
                    // A separately sent PIN means the decoded data is used whole as the card
                    // number. The PIN text is decoded from base64 and parsed as an integer, e.g.
                    // PIN text "1234" gives 1234; non-numeric text throws FormatException.
                    if (encodedPin.Length > 0)
                    {
                        decodedData = Convert.FromBase64String(encodedData);
                        cardNumber = Encoding.UTF8.GetString(decodedData);
                        byte[] decodedPinData = Convert.FromBase64String(encodedPin);
                        pinNumber = Convert.ToInt32(Encoding.UTF8.GetString(decodedPinData));
                    }
                    else
                    {
                        decodedData = Convert.FromBase64String(encodedData);
                        // Without a PIN, track 1 is tried again, now expecting an '=' inside the
                        // third part.
                        cardandpin = Encoding.UTF8.GetString(decodedData).Replace("%", "").Replace("B", "").Split(new Char[] { '^' });

                        if (cardandpin.Length > 2)
                        {
                            cardNumber = cardandpin[0];
                            paraminfo = cardandpin[2].Split(new Char[] { '=' });
                            // The PIN comes from after that '=' with the track 2 length rules. A
                            // third part with no '=' has no element 1 and throws
                            // IndexOutOfRangeException.
                            if (paraminfo[1].Trim().Length > 10)
                            {
                                String track2Pin = paraminfo[1].Substring(7, 4);
                                pinNumber = Convert.ToInt32(track2Pin);
                            }
                            else
                                pinNumber = Convert.ToInt32(paraminfo[1].Substring(3, 5));
                        }
                        else
                        {
                            // With fewer than three parts, the whole decoded text becomes the card
                            // number and the PIN is 0.
                            pinNumber = 0;
                            decodedData = Convert.FromBase64String(encodedData);
                            cardNumber = Encoding.UTF8.GetString(decodedData);
                        }
                        isQRCode = false;
                    }
                }
            }
            catch
            {
                // A bare throw rethrows the original exception with its stack trace, so decoding,
                // parsing and data-access failures reach the caller unchanged.
                throw;
            }
            return cardNumber;
        }

    }
}
