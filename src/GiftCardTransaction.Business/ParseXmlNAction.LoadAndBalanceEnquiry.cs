/*
 * Handles gift card loading (crediting), balance enquiry and offer discount checks against the
 * entity data context, and builds delimited error strings. Methods that touch the database open
 * and dispose their own context for each call. Load and enquiry both find the card by number and
 * check that the merchant is linked to it. They check the card's account first and fall back to
 * DLTransaction. A load then advances the caller's system trace, credits the card, stores a
 * transaction row and returns an object from CreateSuccessResponseGiftCard or
 * CreateErrorResponseGiftCard. Exceptions are logged through WriteLog and become an error
 * response, a null object, an empty string or zero, depending on the method.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using PelbeTo.Utility;
using GiftCardTransaction.Model;
using GiftCardTransaction.Entities;
using GiftCardTransaction.DAL;
using GiftCardTransaction.Utility;

namespace GiftCardTransaction.Business
{
	public partial class ParseXmlNAction
	{
		/// <summary>
		/// Returns the card's stored GiftCardTransactionType as the numeric text of a GiftCardType
		/// value. Credit maps to GiftCard, Refund to ReturnGift and Promotion to PromotionalGift.
		/// Any other stored text is returned unchanged. A null or empty card number gives an empty
		/// string, while a card with no transaction rows gives null from FirstOrDefault.
		/// </summary>
		public string GetGiftCardType(string giftCardNumber)
		{
			string str = string.Empty;
			if (!string.IsNullOrEmpty(giftCardNumber))
			{
				using (GiftCardDataContextEntities giftCardDataContextEntity = new GiftCardDataContextEntities())
				{
					str = (
						from x in giftCardDataContextEntity.GiftCardTransactionInfo
						where x.CardNumber == giftCardNumber
						select x.GiftCardTransactionType).FirstOrDefault<string>();
					if (!string.IsNullOrEmpty(str))
					{
						// Both sides are lowercased, so stored values such as "CREDIT" or "credit"
						// match the enum name Credit.
						if (str.ToLower().Equals(TransactionType.Credit.ToString().ToLower()))
						{
							str = ((int)GiftCardType.GiftCard).ToString();
						}
						else if (str.ToLower().Equals(TransactionType.Refund.ToString().ToLower()))
						{
							str = ((int)GiftCardType.ReturnGift).ToString();
						}
						else if (str.ToLower().Equals(TransactionType.Promotion.ToString().ToLower()))
						{
							str = ((int)GiftCardType.PromotionalGift).ToString();
						}
					}
				}
			}
			return str;
		}
		/// <summary>
		/// Replaces the request's sub-user with its parent account: MobileUserDetails is matched on
		/// SubUserId, then User on Parent_UserId. UserID and MID are overwritten only when both
		/// rows exist. Otherwise the request is left as it came in, so callers must read MID after
		/// this call.
		/// </summary>
		public void GetMerchantDetailFromAdmin(TransactionRequest transactionRequest)
		{
			using (GiftCardDataContextEntities giftCardDataContextEntity = new GiftCardDataContextEntities())
			{
				MobileUserDetails mobileUserDetail = (
					from x in giftCardDataContextEntity.MobileUserDetails
					where x.SubUserId == transactionRequest.UserID
					select x).FirstOrDefault<MobileUserDetails>();
				if (mobileUserDetail != null)
				{
					User user = (
						from x in giftCardDataContextEntity.User
						where x.UserId == mobileUserDetail.Parent_UserId
						select x).FirstOrDefault<User>();
					if (user != null)
					{
						transactionRequest.UserID = user.UserId;
						transactionRequest.MID = user.CreditMerchantID;
					}
				}
			}
		}
		/// <summary>
		/// Builds the error string from ResponseTag0 with the code and ResponseTag1 with the
		/// message. Tags 2 through 13 follow with empty values. Each segment up to tag 12 ends with
		/// the splitand separator.
		/// </summary>
		public string ErrorFormatResponse(string _ResponseCode, string _ErrorMsg)
		{
			string name = MethodBase.GetCurrentMethod().Name;
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.Append(Environment.NewLine);
			GenericHandler.CreateFunctionStartTrace(name, stringBuilder.ToString());
			StringBuilder stringBuilder1 = new StringBuilder();
			try
			{
				stringBuilder1.Append(ParadigmStaticValue.ResponseTag0);
				stringBuilder1.Append(_ResponseCode);
				stringBuilder1.Append(ParadigmStaticValue.splitand.ToString());
				stringBuilder1.Append(ParadigmStaticValue.ResponseTag1);
				stringBuilder1.Append(_ErrorMsg);
				stringBuilder1.Append(ParadigmStaticValue.splitand.ToString());
				stringBuilder1.Append(ParadigmStaticValue.ResponseTag2);
				stringBuilder1.Append(string.Empty);
				stringBuilder1.Append(ParadigmStaticValue.splitand.ToString());
				stringBuilder1.Append(ParadigmStaticValue.ResponseTag3);
				stringBuilder1.Append(string.Empty);
				stringBuilder1.Append(ParadigmStaticValue.splitand.ToString());
				stringBuilder1.Append(ParadigmStaticValue.ResponseTag4);
				stringBuilder1.Append(string.Empty);
				stringBuilder1.Append(ParadigmStaticValue.splitand.ToString());
				stringBuilder1.Append(ParadigmStaticValue.ResponseTag5);
				stringBuilder1.Append(string.Empty);
				stringBuilder1.Append(ParadigmStaticValue.splitand.ToString());
				stringBuilder1.Append(ParadigmStaticValue.ResponseTag6);
				stringBuilder1.Append(string.Empty);
				stringBuilder1.Append(ParadigmStaticValue.splitand.ToString());
				stringBuilder1.Append(ParadigmStaticValue.ResponseTag7);
				stringBuilder1.Append(string.Empty);
				stringBuilder1.Append(ParadigmStaticValue.splitand.ToString());
				stringBuilder1.Append(ParadigmStaticValue.ResponseTag8);
				stringBuilder1.Append(string.Empty);
				stringBuilder1.Append(ParadigmStaticValue.splitand.ToString());
				stringBuilder1.Append(ParadigmStaticValue.ResponseTag9);
				stringBuilder1.Append(string.Empty);
				stringBuilder1.Append(ParadigmStaticValue.splitand.ToString());
				stringBuilder1.Append(ParadigmStaticValue.ResponseTag10);
				stringBuilder1.Append(string.Empty);
				stringBuilder1.Append(ParadigmStaticValue.splitand.ToString());
				stringBuilder1.Append(ParadigmStaticValue.ResponseTag11);
				stringBuilder1.Append(string.Empty);
				stringBuilder1.Append(ParadigmStaticValue.splitand.ToString());
				stringBuilder1.Append(ParadigmStaticValue.ResponseTag12);
				stringBuilder1.Append(string.Empty);
				stringBuilder1.Append(ParadigmStaticValue.splitand.ToString());
				stringBuilder1.Append(ParadigmStaticValue.ResponseTag13);
				stringBuilder1.Append(string.Empty);
				// No separator is written between the tag 13 segment and ResponseTag16, so the
				// string ends with those two tags joined.
				stringBuilder1.Append(ParadigmStaticValue.ResponseTag16);
				stringBuilder1.Append(string.Empty);
				// The end trace sits inside the try, so an exception logs only a start trace and
				// returns whatever was appended so far.
				GenericHandler.CreateFunctionEndTrace(name);
			}
			catch (Exception exception)
			{
				WriteLog(string.Concat("Exception In ErrorFormatResponse :", exception));
			}
			return stringBuilder1.ToString();
		}
		/// <summary>
		/// Gives a shorter two-field error with the fixed code "03". The message falls back to
		/// ReportQueryFailed when it is null or empty. An empty string is returned if building
		/// fails.
		/// </summary>
		private string FormatErrorMessageData(string messageText)
		{
			string str = string.Empty;
			try
			{
				StringBuilder stringBuilder = new StringBuilder();
				stringBuilder.Append(ParadigmStaticValue.ResponseTag0);
				stringBuilder.Append("03");
				stringBuilder.Append(ParadigmStaticValue.splitand.ToString());
				stringBuilder.Append(ParadigmStaticValue.ResponseTag1);
				stringBuilder.Append(string.IsNullOrEmpty(messageText) ? ParadigmStaticValue.ReportQueryFailed : messageText);
				str = stringBuilder.ToString();
			}
			catch (Exception exception)
			{
				WriteLog(string.Concat("Error In FormatErrorMessageData method", exception));
			}
			return str;
		}
		/// <summary>
		/// Credits Amount to a card for a merchant and records the load as a
		/// GiftCardTransactionInfo row. It returns a success object with the new balance, trace and
		/// transaction id, or an error object. Card validity, merchant link, rejection state and
		/// current transaction type are checked in that order of nesting. Unknown cards get a
		/// language-specific message.
		/// </summary>
		private static object GiftCardLoadBalance(string deviceType, string cardNumber, int? pinNumber, double Amount, string TID, string merchantId, string merchantType, bool isQRCode, int UserId, int? EmployeeId, string language = "")
		{
			string name = MethodBase.GetCurrentMethod().Name;
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.Append("Request : ");
			stringBuilder.Append(Environment.NewLine);
			stringBuilder.Append("functionCode : ");
			stringBuilder.Append(Environment.NewLine);
			GenericHandler.CreateFunctionStartTrace(name, stringBuilder.ToString());
			WriteLog("enter in  GiftCardLoadBalance");
			// The PIN itself is never written to the log. Only "****" or an empty string shows
			// whether one was supplied.
			WriteLog(string.Concat(new object[] { "CardNumber =", cardNumber, "; PinNumber =", (pinNumber.HasValue ? "****" : string.Empty), " ;isQRCode =", isQRCode.ToString() }));
			object obj = null;
			try
			{
				using (GiftCardDataContextEntities giftCardDataContextEntity = new GiftCardDataContextEntities())
				{
					GiftCard giftCard = (
						from x in giftCardDataContextEntity.GiftCard
						where x.GiftCardNumber == cardNumber
						select x).FirstOrDefault<GiftCard>();
					WriteLog(string.Concat("objGiftCardValidationElement =", giftCard));
					if (giftCard != null)
					{
						WriteLog(string.Concat("enter in  GiftCardLoadBalance", giftCard.IsRejected));
						// A card's AccountId is compared with every account linked to merchantId.
						// The comparison boxes the int? AccountId, so a card with a null AccountId
						// matches no entry and can pass only through the DLTransaction fallback.
						List<int> merchantAccountIds = (
							from x in giftCardDataContextEntity.GiftCardMerchants
							where x.MerchantId == merchantId
							select x.AccountId).ToList<int>();
						int? accountId = giftCard.AccountId;
						// These are the account numbers of the card's own account. Element 0 is
						// read when the load is recorded, so an empty list throws there and is
						// reported as NotAssociatedMerchant by the catch below.
						List<string> merchantAccountNumber = (
							from x in giftCardDataContextEntity.GiftCardMerchantAccount
							where x.AccountId == accountId
							select x.AccountNumber).ToList<string>();
						bool isValidMerchant = merchantAccountIds.Any<int>((int x) => x.Equals(accountId));
						if (!isValidMerchant && (new DLTransaction()).IsValidMerchantForGiftCard(cardNumber, merchantId))
						{
							isValidMerchant = true;
						}
						// The trace is advanced and saved before merchant and card checks, so
						// rejected or invalid requests also use a number. With 999999 stored the
						// next value is 1000000, and the call after that resets to 0 and stores 1.
						// If the user is not found, 0 is sent.
						int systemTrace = 0;
						User user = (
							from x in giftCardDataContextEntity.User
							where x.UserId == UserId
							select x).FirstOrDefault<User>();
						if (user != null)
						{
							if (user.SystemTrace > 999999)
							{
								user.SystemTrace = 0;
							}
							user.SystemTrace = user.SystemTrace + 1;
							giftCardDataContextEntity.SaveChanges();
							systemTrace = user.SystemTrace;
						}
						if (isValidMerchant)
						{
							if (!Convert.ToBoolean(giftCard.IsRejected))
							{
								// A load is allowed when the card has no transaction type, is
								// already of type credit (any case), or is inactive. Any other
								// type gets a message from getTransactionMessage for a credit
								// attempt.
								if (giftCard.TransactionType == null || giftCard.TransactionType.ToLower().Equals("credit") || !giftCard.IsActive)
								{
									giftCard.AssignedAmount = giftCard.AssignedAmount.HasValue ? giftCard.AssignedAmount + Convert.ToDecimal(Amount) : null;
									giftCard.IsActive = true;
									giftCard.TransactionType = TransactionType.Credit.ToString();
									GiftCardTransactionInfo giftCardTransactionInfo = new GiftCardTransactionInfo()
									{
										TransactionAmount = Amount,
										MerchantID = merchantId,
										CardNumber = cardNumber,
										TransactionDateTime = DateTime.Now,
										GiftCardMerchantAccNumber = merchantAccountNumber[0],
										LeftBalance = Convert.ToDouble(giftCard.AssignedAmount)
									};
									giftCardTransactionInfo.TransactionType = TransactionType.Credit.ToString();
									giftCardTransactionInfo.TerminalID = TID;
									giftCardTransactionInfo.MerchantType = merchantType;
									giftCardTransactionInfo.GiftCardTransactionType = giftCard.TransactionType;
									giftCardTransactionInfo.UserId = UserId;
									giftCardTransactionInfo.SystemTrace = systemTrace;
									giftCardTransactionInfo.DeviceType = deviceType;
									giftCardTransactionInfo.UTCTransactionDateTime = DateTime.UtcNow;
									giftCardTransactionInfo.EmployeeId = EmployeeId ?? 0;
									giftCardDataContextEntity.GiftCardTransactionInfo.Add(giftCardTransactionInfo);
									// This one SaveChanges writes both the card's new balance,
									// active flag and type and the new transaction row.
									// TransactionID is read only afterwards, once the context has
									// stored the row.
									giftCardDataContextEntity.SaveChanges();
									int transactionID = giftCardTransactionInfo.TransactionID;
									// Type is set to 1 for a load, while the offer calculation
									// below sets 3.
									obj = CreateSuccessResponseGiftCard(new SuccessResponseClass()
									{
										AssignedAmount = Convert.ToDecimal(giftCard.AssignedAmount),
										TransactionAmount = Convert.ToDecimal(Amount),
										Type = 1,
										MerchantType = merchantType,
										Transactiontype = giftCard.TransactionType,
										TipAmount = 0,
										Systemtrace = systemTrace,
										TransactionId = transactionID
									});
								}
								else
								{
									obj = CreateErrorResponseGiftCard(getTransactionMessage(giftCard.TransactionType, merchantType, "credit"));
								}
							}
							else
							{
								obj = CreateErrorResponseGiftCard(GiftCardResource.CardRejectedMsg);
							}
						}
						else
						{
							obj = CreateErrorResponseGiftCard("Invalid User");
						}
					}
					else if (string.IsNullOrEmpty(language))
					{
						obj = CreateErrorResponseGiftCard(GiftCardResource.InvalidCardDetails);
					}
					else
					{
						obj = (language.ToLower() == "mx" ? CreateErrorResponseGiftCard(GiftCardResourceSpanish.InvalidCardDetails) : CreateErrorResponseGiftCard(GiftCardResource.InvalidCardDetails));
					}
				}
			}
			catch (Exception exception)
			{
				// Every exception, including database failures and the empty account number list,
				// is reported to the caller as NotAssociatedMerchant.
				obj = CreateErrorResponseGiftCard(GiftCardResource.NotAssociatedMerchant);
				WriteLog(string.Concat("Error GiftCardLoadBalance Method", exception));
			}
			return obj;
		}
		/// <summary>
		/// Reports a card's balance after the same card lookup and merchant check as a load.
		/// Nothing is written and no system trace is used. Rejected and inactive cards are not
		/// checked here. A null AssignedAmount is reported as 0 through Convert.ToDecimal.
		/// </summary>
		private static object GiftCardBalanceEnquiry(string cardNumber, string merchantId, string merchantType, string language = "")
		{
			string name = MethodBase.GetCurrentMethod().Name;
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.Append("Request : ");
			stringBuilder.Append(Environment.NewLine);
			stringBuilder.Append("functionCode : ");
			stringBuilder.Append(Environment.NewLine);
			GenericHandler.CreateFunctionStartTrace(name, stringBuilder.ToString());
			SuccessResponseClass _SuccessResponseClass = new SuccessResponseClass();
			object obj = null;
			try
			{
				using (GiftCardDataContextEntities giftCardDataContextEntity = new GiftCardDataContextEntities())
				{
					GiftCard giftCard = (
						from x in giftCardDataContextEntity.GiftCard
						where x.GiftCardNumber == cardNumber
						select x).FirstOrDefault<GiftCard>();
					if (giftCard != null)
					{
						List<int> merchantAccountIds = (
							from x in giftCardDataContextEntity.GiftCardMerchants
							where x.MerchantId == merchantId
							select x.AccountId).ToList<int>();
						int? accountId = giftCard.AccountId;
						bool isValidMerchant = merchantAccountIds.Any<int>((int x) => x.Equals(accountId));
						if (!isValidMerchant && (new DLTransaction()).IsValidMerchantForGiftCard(cardNumber, merchantId))
						{
							isValidMerchant = true;
						}
						if (isValidMerchant)
						{
							_SuccessResponseClass.AssignedAmount = Convert.ToDecimal(giftCard.AssignedAmount);
							_SuccessResponseClass.MerchantType = merchantType;
							_SuccessResponseClass.TipAmount = 0;
							_SuccessResponseClass.Transactiontype = giftCard.TransactionType;
							_SuccessResponseClass.IsBalanceEnquiry = true;
							obj = CreateSuccessResponseGiftCard(_SuccessResponseClass);
						}
						else
						{
							obj = CreateErrorResponseGiftCard("Invalid User");
						}
					}
					else if (string.IsNullOrEmpty(language))
					{
						obj = CreateErrorResponseGiftCard(GiftCardResource.InvalidCardDetails);
					}
					else
					{
						obj = (language.ToLower() == "mx" ? CreateErrorResponseGiftCard(GiftCardResourceSpanish.InvalidCardDetails) : CreateErrorResponseGiftCard(GiftCardResource.InvalidCardDetails));
					}
				}
			}
			catch (Exception exception)
			{
				obj = CreateErrorResponseGiftCard(GiftCardResource.NotAssociatedMerchant);
				WriteLog(string.Concat("Error In GiftCardBalanceEnquiry Method", exception));
			}
			return obj;
		}
		/// <summary>
		/// Works out the discount and amount to pay for an offer once the stored procedure's first
		/// result is "1". The amounts are returned through CreateSuccessResponseGiftCard1. If the
		/// procedure fails, the method logs the exception and returns null.
		/// </summary>
		private static object GiftCardBalanceEnquiry1(double OrderAmount, double PurchaseAmount, bool IsPercentage, double AssignedAmount, int OfferId, double MaxDiscount)
		{
			SuccessResponseClass successResponseClass = new SuccessResponseClass();
			string name = MethodBase.GetCurrentMethod().Name;
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.Append("Request : ");
			stringBuilder.Append(Environment.NewLine);
			stringBuilder.Append("functionCode : ");
			stringBuilder.Append(Environment.NewLine);
			GenericHandler.CreateFunctionStartTrace(name, stringBuilder.ToString());
			object obj = null;
			double amountToPay = 0;
			double discountAmount = 0;
			try
			{
				using (GiftCardDataContextEntities giftCardDataContextEntity = new GiftCardDataContextEntities())
				{
					if (giftCardDataContextEntity.Ups_GiftCardOfferCheckdemo2(OfferId).FirstOrDefault<string>() == "1")
					{
						// The fixed discount applies only when the purchase reaches OrderAmount
						// and the offer is not a percentage. In every other case, including a
						// non-percentage offer below OrderAmount, AssignedAmount is treated as a
						// percent.
						if (PurchaseAmount >= OrderAmount && !IsPercentage)
						{
							// With PurchaseAmount 200, OrderAmount 100 and AssignedAmount 30, the
							// discount is 30 and the amount to pay is 170. This branch applies no
							// MaxDiscount cap and no lower limit.
							discountAmount = AssignedAmount;
							amountToPay = PurchaseAmount - AssignedAmount;
						}
						else
						{
							// With PurchaseAmount 200 and AssignedAmount 10, the discount is 20.
							// With MaxDiscount 15 it is capped to 15, so 185 is to be paid.
							discountAmount = PurchaseAmount * AssignedAmount / 100;
							if (MaxDiscount < discountAmount)
							{
								discountAmount = MaxDiscount;
							}
							amountToPay = PurchaseAmount - discountAmount;
						}
						successResponseClass.AmountToPaid = Convert.ToDecimal(amountToPay);
						successResponseClass.DiscountAmount = Convert.ToDecimal(discountAmount);
						successResponseClass.MaxDiscount = Convert.ToDecimal(MaxDiscount);
						successResponseClass.Type = 3;
						obj = CreateSuccessResponseGiftCard1(successResponseClass);
					}
					else
					{
						// When the offer check does not return "1", the response still goes
						// through the success builder but carries the NoOffer text and the
						// Offer_NoBalanceEvaluate type.
						successResponseClass.StrgMsg = GiftCardResource.NoOffer;
						successResponseClass.Type = (int)enumDataType.Offer_NoBalanceEvaluate;
						obj = CreateSuccessResponseGiftCard1(successResponseClass);
					}
				}
				return obj;
			}
			catch (Exception exception)
			{
				WriteLog(string.Concat("Error in Ups_GiftCardOfferCheckdemo2(OfferId) method", exception));
			}
			return obj;
		}
		/// <summary>
		/// Returns 1 when the offer procedure's first result is exactly "1" and 0 otherwise. An
		/// empty result or an exception also gives 0. Only OfferId affects the answer, and the
		/// amount parameters play no part.
		/// </summary>
		private int GiftCardBalanceEnquiry2(double OrderAmount, double PurchaseAmount, bool IsPercentage, double AssignedAmount, int OfferId)
		{
			string name = MethodBase.GetCurrentMethod().Name;
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.Append("Request : ");
			stringBuilder.Append(Environment.NewLine);
			stringBuilder.Append("functionCode : ");
			stringBuilder.Append(Environment.NewLine);
			GenericHandler.CreateFunctionStartTrace(name, stringBuilder.ToString());
			int offerAvailable = 0;
			try
			{
				using (GiftCardDataContextEntities giftCardDataContextEntity = new GiftCardDataContextEntities())
				{
					WriteLog("Call the Ups_GiftCardOfferCheckdemo2(OfferId) method");
					if (giftCardDataContextEntity.Ups_GiftCardOfferCheckdemo2(OfferId).FirstOrDefault<string>() != "1")
					{
						offerAvailable = 0;
					}
					else
					{
						offerAvailable = 1;
					}
				}
				WriteLog(string.Concat("Response of the Ups_GiftCardOfferCheckdemo2(OfferId) method", offerAvailable));
				return offerAvailable;
			}
			catch (Exception exception)
			{
				WriteLog(string.Concat("Error In GiftCard Offer Redeem Enquiry Method", exception));
			}
			return offerAvailable;
		}
	}
}
