namespace GiftCardTransaction.Entities
{
    using System;
    using System.Data.Entity;
    using System.Data.Entity.Infrastructure;
    using System.Data.Entity.Core.Objects;
    
    public class GiftCardDataContextEntities : DbContext
    {
        public GiftCardDataContextEntities()
            : base("name=GiftCardDataContextEntities")
        {
        }
    
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            throw new UnintentionalCodeFirstException();
        }
    
        public DbSet<GiftCardMerchantAccount> GiftCardMerchantAccount { get; set; }
        public DbSet<LogDetails> LogDetails { get; set; }
        public DbSet<GiftCardUser> GiftCardUser { get; set; }
        public DbSet<GiftCardMerchants> GiftCardMerchants { get; set; }
        public DbSet<IVULoto> IVULoto { get; set; }
        public DbSet<GiftCardMerchantLinkUp> GiftCardMerchantLinkUp { get; set; }
        public DbSet<WhatsappTemplate> WhatsappTemplate { get; set; }
        public DbSet<TwilioCredentials> TwilioCredentials { get; set; }
        public DbSet<MobileUserDetails> MobileUserDetails { get; set; }
        public DbSet<User> User { get; set; }
        public DbSet<MobilePaymentDetail> MobilePaymentDetail { get; set; }
        public DbSet<GiftCardSaleDetails> GiftCardSaleDetails { get; set; }
        public DbSet<AutoConfigurationRetail> AutoConfigurationRetail { get; set; }
        public DbSet<SplitPaymentDetailsRetail> SplitPaymentDetailsRetail { get; set; }
        public DbSet<TransactionOrderIdDetailsRetail> TransactionOrderIdDetailsRetail { get; set; }
        public DbSet<VGetDigitalGiftCardDetail> VGetDigitalGiftCardDetails { get; set; }
        public DbSet<MerchantBasicInformation> MerchantBasicInformations { get; set; }
        public DbSet<AppSetting> AppSettings { get; set; }
        public DbSet<MobileUserVerification> MobileUserVerifications { get; set; }
        public DbSet<GiftCardTransactionInfo> GiftCardTransactionInfo { get; set; }
        public DbSet<TapMerchantDetails> TapMerchantDetails { get; set; }
        public DbSet<MobileDigitalGiftCardDetails> MobileDigitalGiftCardDetails { get; set; }
        public DbSet<GiftCardOfferAd> GiftCardOfferAd { get; set; }
        public DbSet<GiftCard> GiftCard { get; set; }
        public DbSet<InvoiceDetails> InvoiceDetails { get; set; }
        public DbSet<BusinessDetail> BusinessDetails { get; set; }
    
        public virtual ObjectResult<Nullable<bool>> UpdateUserTokenForGiftCard(string category, string merchantId, string token, Nullable<bool> tokenStatus, Nullable<int> userId)
        {
            var categoryParameter = category != null ?
                new ObjectParameter("Category", category) :
                new ObjectParameter("Category", typeof(string));
    
            var merchantIdParameter = merchantId != null ?
                new ObjectParameter("MerchantId", merchantId) :
                new ObjectParameter("MerchantId", typeof(string));
    
            var tokenParameter = token != null ?
                new ObjectParameter("Token", token) :
                new ObjectParameter("Token", typeof(string));
    
            var tokenStatusParameter = tokenStatus.HasValue ?
                new ObjectParameter("TokenStatus", tokenStatus) :
                new ObjectParameter("TokenStatus", typeof(bool));
    
            var userIdParameter = userId.HasValue ?
                new ObjectParameter("UserId", userId) :
                new ObjectParameter("UserId", typeof(int));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<Nullable<bool>>("UpdateUserTokenForGiftCard", categoryParameter, merchantIdParameter, tokenParameter, tokenStatusParameter, userIdParameter);
        }
    
        public virtual ObjectResult<string> GetSecondaryAssociatedMerchantId(string secondaryMerchantId, string merchantType)
        {
            var secondaryMerchantIdParameter = secondaryMerchantId != null ?
                new ObjectParameter("SecondaryMerchantId", secondaryMerchantId) :
                new ObjectParameter("SecondaryMerchantId", typeof(string));
    
            var merchantTypeParameter = merchantType != null ?
                new ObjectParameter("MerchantType", merchantType) :
                new ObjectParameter("MerchantType", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<string>("GetSecondaryAssociatedMerchantId", secondaryMerchantIdParameter, merchantTypeParameter);
        }
    
        public virtual ObjectResult<ValidateTokenForGiftCard_Result> ValidateTokenForGiftCard(string category, string userName, string password, Nullable<int> userId, string merchantId)
        {
            var categoryParameter = category != null ?
                new ObjectParameter("Category", category) :
                new ObjectParameter("Category", typeof(string));
    
            var userNameParameter = userName != null ?
                new ObjectParameter("UserName", userName) :
                new ObjectParameter("UserName", typeof(string));
    
            var passwordParameter = password != null ?
                new ObjectParameter("Password", password) :
                new ObjectParameter("Password", typeof(string));
    
            var userIdParameter = userId.HasValue ?
                new ObjectParameter("UserId", userId) :
                new ObjectParameter("UserId", typeof(int));
    
            var merchantIdParameter = merchantId != null ?
                new ObjectParameter("MerchantId", merchantId) :
                new ObjectParameter("MerchantId", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<ValidateTokenForGiftCard_Result>("ValidateTokenForGiftCard", categoryParameter, userNameParameter, passwordParameter, userIdParameter, merchantIdParameter);
        }
    
        public virtual ObjectResult<CheckGiftCardUserByToken_Result> CheckGiftCardUserByToken(Nullable<int> userId, string merchantId, string token, Nullable<bool> tokenStatus, string category)
        {
            var userIdParameter = userId.HasValue ?
                new ObjectParameter("UserId", userId) :
                new ObjectParameter("UserId", typeof(int));
    
            var merchantIdParameter = merchantId != null ?
                new ObjectParameter("MerchantId", merchantId) :
                new ObjectParameter("MerchantId", typeof(string));
    
            var tokenParameter = token != null ?
                new ObjectParameter("Token", token) :
                new ObjectParameter("Token", typeof(string));
    
            var tokenStatusParameter = tokenStatus.HasValue ?
                new ObjectParameter("TokenStatus", tokenStatus) :
                new ObjectParameter("TokenStatus", typeof(bool));
    
            var categoryParameter = category != null ?
                new ObjectParameter("Category", category) :
                new ObjectParameter("Category", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<CheckGiftCardUserByToken_Result>("CheckGiftCardUserByToken", userIdParameter, merchantIdParameter, tokenParameter, tokenStatusParameter, categoryParameter);
        }
    
        public virtual ObjectResult<string> getMechantNameOnGiftCardNumber(string merchantId, Nullable<bool> isBelviriaMerchant, string merchantType, Nullable<int> isRestaurant, Nullable<bool> isPFAC)
        {
            var merchantIdParameter = merchantId != null ?
                new ObjectParameter("MerchantId", merchantId) :
                new ObjectParameter("MerchantId", typeof(string));
    
            var isBelviriaMerchantParameter = isBelviriaMerchant.HasValue ?
                new ObjectParameter("IsBelviriaMerchant", isBelviriaMerchant) :
                new ObjectParameter("IsBelviriaMerchant", typeof(bool));
    
            var merchantTypeParameter = merchantType != null ?
                new ObjectParameter("MerchantType", merchantType) :
                new ObjectParameter("MerchantType", typeof(string));
    
            var isRestaurantParameter = isRestaurant.HasValue ?
                new ObjectParameter("IsRestaurant", isRestaurant) :
                new ObjectParameter("IsRestaurant", typeof(int));
    
            var isPFACParameter = isPFAC.HasValue ?
                new ObjectParameter("IsPFAC", isPFAC) :
                new ObjectParameter("IsPFAC", typeof(bool));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<string>("getMechantNameOnGiftCardNumber", merchantIdParameter, isBelviriaMerchantParameter, merchantTypeParameter, isRestaurantParameter, isPFACParameter);
        }
    
        public virtual ObjectResult<usp_MobileInventoryDetails_Result> usp_MobileInventoryDetails(Nullable<System.DateTime> startDate, Nullable<int> parent_UserId, string uPCCode, string itemName, string category)
        {
            var startDateParameter = startDate.HasValue ?
                new ObjectParameter("StartDate", startDate) :
                new ObjectParameter("StartDate", typeof(System.DateTime));
    
            var parent_UserIdParameter = parent_UserId.HasValue ?
                new ObjectParameter("Parent_UserId", parent_UserId) :
                new ObjectParameter("Parent_UserId", typeof(int));
    
            var uPCCodeParameter = uPCCode != null ?
                new ObjectParameter("UPCCode", uPCCode) :
                new ObjectParameter("UPCCode", typeof(string));
    
            var itemNameParameter = itemName != null ?
                new ObjectParameter("ItemName", itemName) :
                new ObjectParameter("ItemName", typeof(string));
    
            var categoryParameter = category != null ?
                new ObjectParameter("Category", category) :
                new ObjectParameter("Category", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<usp_MobileInventoryDetails_Result>("usp_MobileInventoryDetails", startDateParameter, parent_UserIdParameter, uPCCodeParameter, itemNameParameter, categoryParameter);
        }
    
        public virtual ObjectResult<GetGiftCradUserDetails_Result> GetGiftCradUserDetails(string merchantId)
        {
            var merchantIdParameter = merchantId != null ?
                new ObjectParameter("MerchantId", merchantId) :
                new ObjectParameter("MerchantId", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<GetGiftCradUserDetails_Result>("GetGiftCradUserDetails", merchantIdParameter);
        }
    
        public virtual ObjectResult<usp_GetGiftCardTransactionDetails_Result> usp_GetGiftCardTransactionDetails(Nullable<int> userId, Nullable<System.DateTime> startDateTime, Nullable<System.DateTime> endDateTime, string merchantType)
        {
            var userIdParameter = userId.HasValue ?
                new ObjectParameter("userId", userId) :
                new ObjectParameter("userId", typeof(int));
    
            var startDateTimeParameter = startDateTime.HasValue ?
                new ObjectParameter("startDateTime", startDateTime) :
                new ObjectParameter("startDateTime", typeof(System.DateTime));
    
            var endDateTimeParameter = endDateTime.HasValue ?
                new ObjectParameter("endDateTime", endDateTime) :
                new ObjectParameter("endDateTime", typeof(System.DateTime));
    
            var merchantTypeParameter = merchantType != null ?
                new ObjectParameter("merchantType", merchantType) :
                new ObjectParameter("merchantType", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<usp_GetGiftCardTransactionDetails_Result>("usp_GetGiftCardTransactionDetails", userIdParameter, startDateTimeParameter, endDateTimeParameter, merchantTypeParameter);
        }
    
        public virtual ObjectResult<get_AssociatedMerchantwithAccountNumber_Result> get_AssociatedMerchantwithAccountNumber(string accountNumber, string merchantId, string merchantType, Nullable<bool> isPFACId)
        {
            var accountNumberParameter = accountNumber != null ?
                new ObjectParameter("AccountNumber", accountNumber) :
                new ObjectParameter("AccountNumber", typeof(string));
    
            var merchantIdParameter = merchantId != null ?
                new ObjectParameter("MerchantId", merchantId) :
                new ObjectParameter("MerchantId", typeof(string));
    
            var merchantTypeParameter = merchantType != null ?
                new ObjectParameter("MerchantType", merchantType) :
                new ObjectParameter("MerchantType", typeof(string));
    
            var isPFACIdParameter = isPFACId.HasValue ?
                new ObjectParameter("IsPFACId", isPFACId) :
                new ObjectParameter("IsPFACId", typeof(bool));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<get_AssociatedMerchantwithAccountNumber_Result>("get_AssociatedMerchantwithAccountNumber", accountNumberParameter, merchantIdParameter, merchantTypeParameter, isPFACIdParameter);
        }
    
        public virtual ObjectResult<usp_GetAssociatedAccountNumberWithMerchantId_Result> usp_GetAssociatedAccountNumberWithMerchantId(string merchantId, string merchantType)
        {
            var merchantIdParameter = merchantId != null ?
                new ObjectParameter("MerchantId", merchantId) :
                new ObjectParameter("MerchantId", typeof(string));
    
            var merchantTypeParameter = merchantType != null ?
                new ObjectParameter("MerchantType", merchantType) :
                new ObjectParameter("MerchantType", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<usp_GetAssociatedAccountNumberWithMerchantId_Result>("usp_GetAssociatedAccountNumberWithMerchantId", merchantIdParameter, merchantTypeParameter);
        }
    
        public virtual ObjectResult<getBelviriaMerchantDetails_Result> getBelviriaMerchantDetails(string merchantId, string merchantType, Nullable<bool> isPFACId)
        {
            var merchantIdParameter = merchantId != null ?
                new ObjectParameter("MerchantId", merchantId) :
                new ObjectParameter("MerchantId", typeof(string));
    
            var merchantTypeParameter = merchantType != null ?
                new ObjectParameter("MerchantType", merchantType) :
                new ObjectParameter("MerchantType", typeof(string));
    
            var isPFACIdParameter = isPFACId.HasValue ?
                new ObjectParameter("IsPFACId", isPFACId) :
                new ObjectParameter("IsPFACId", typeof(bool));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<getBelviriaMerchantDetails_Result>("getBelviriaMerchantDetails", merchantIdParameter, merchantTypeParameter, isPFACIdParameter);
        }
    
        public virtual ObjectResult<usp_GetGiftCardUserDetails_Result> usp_GetGiftCardUserDetails(string mid, string merchantType)
        {
            var midParameter = mid != null ?
                new ObjectParameter("Mid", mid) :
                new ObjectParameter("Mid", typeof(string));
    
            var merchantTypeParameter = merchantType != null ?
                new ObjectParameter("MerchantType", merchantType) :
                new ObjectParameter("MerchantType", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<usp_GetGiftCardUserDetails_Result>("usp_GetGiftCardUserDetails", midParameter, merchantTypeParameter);
        }
    
        public virtual ObjectResult<GetBelviriaUserDetailByIndustry_Result> GetBelviriaUserDetailByIndustry(string industry, string merchantId, Nullable<int> userId, Nullable<bool> isPAC)
        {
            var industryParameter = industry != null ?
                new ObjectParameter("Industry", industry) :
                new ObjectParameter("Industry", typeof(string));
    
            var merchantIdParameter = merchantId != null ?
                new ObjectParameter("MerchantId", merchantId) :
                new ObjectParameter("MerchantId", typeof(string));
    
            var userIdParameter = userId.HasValue ?
                new ObjectParameter("UserId", userId) :
                new ObjectParameter("UserId", typeof(int));
    
            var isPACParameter = isPAC.HasValue ?
                new ObjectParameter("IsPAC", isPAC) :
                new ObjectParameter("IsPAC", typeof(bool));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<GetBelviriaUserDetailByIndustry_Result>("GetBelviriaUserDetailByIndustry", industryParameter, merchantIdParameter, userIdParameter, isPACParameter);
        }
    
        public virtual ObjectResult<USP_GetWhatsappTemplate_Result> USP_GetWhatsappTemplate(string applicationName)
        {
            var applicationNameParameter = applicationName != null ?
                new ObjectParameter("ApplicationName", applicationName) :
                new ObjectParameter("ApplicationName", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<USP_GetWhatsappTemplate_Result>("USP_GetWhatsappTemplate", applicationNameParameter);
        }
    
        public virtual ObjectResult<USP_GetTwilioAcDetails_Result> USP_GetTwilioAcDetails()
        {
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<USP_GetTwilioAcDetails_Result>("USP_GetTwilioAcDetails");
        }
    
        public virtual ObjectResult<GiftCardMultiTerminalUserDetail_Result> GiftCardMultiTerminalUserDetail(string userID, string merchantType)
        {
            var userIDParameter = userID != null ?
                new ObjectParameter("UserID", userID) :
                new ObjectParameter("UserID", typeof(string));
    
            var merchantTypeParameter = merchantType != null ?
                new ObjectParameter("MerchantType", merchantType) :
                new ObjectParameter("MerchantType", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<GiftCardMultiTerminalUserDetail_Result>("GiftCardMultiTerminalUserDetail", userIDParameter, merchantTypeParameter);
        }
    
        public virtual ObjectResult<usp_GetMobileMerchantIdByEmailId_Result> usp_GetMobileMerchantIdByEmailId(string emailId, Nullable<int> parentUserId)
        {
            var emailIdParameter = emailId != null ?
                new ObjectParameter("EmailId", emailId) :
                new ObjectParameter("EmailId", typeof(string));
    
            var parentUserIdParameter = parentUserId.HasValue ?
                new ObjectParameter("ParentUserId", parentUserId) :
                new ObjectParameter("ParentUserId", typeof(int));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<usp_GetMobileMerchantIdByEmailId_Result>("usp_GetMobileMerchantIdByEmailId", emailIdParameter, parentUserIdParameter);
        }
    
        public virtual int usp_AddBelviriaMerchantInsertIntoGiftCardUser(string merchantId, Nullable<bool> isPFAC)
        {
            var merchantIdParameter = merchantId != null ?
                new ObjectParameter("MerchantId", merchantId) :
                new ObjectParameter("MerchantId", typeof(string));
    
            var isPFACParameter = isPFAC.HasValue ?
                new ObjectParameter("IsPFAC", isPFAC) :
                new ObjectParameter("IsPFAC", typeof(bool));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("usp_AddBelviriaMerchantInsertIntoGiftCardUser", merchantIdParameter, isPFACParameter);
        }
    
        public virtual ObjectResult<usp_UserLoginByEmailId_Result> usp_UserLoginByEmailId(string emailId)
        {
            var emailIdParameter = emailId != null ?
                new ObjectParameter("EmailId", emailId) :
                new ObjectParameter("EmailId", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<usp_UserLoginByEmailId_Result>("usp_UserLoginByEmailId", emailIdParameter);
        }
    
        public virtual ObjectResult<USP_CreateGiftCardAccount_Result> USP_CreateGiftCardAccount(string accountNumber, string merchantType, string merchantID, string terminalID, ObjectParameter error)
        {
            var accountNumberParameter = accountNumber != null ?
                new ObjectParameter("AccountNumber", accountNumber) :
                new ObjectParameter("AccountNumber", typeof(string));
    
            var merchantTypeParameter = merchantType != null ?
                new ObjectParameter("MerchantType", merchantType) :
                new ObjectParameter("MerchantType", typeof(string));
    
            var merchantIDParameter = merchantID != null ?
                new ObjectParameter("MerchantID", merchantID) :
                new ObjectParameter("MerchantID", typeof(string));
    
            var terminalIDParameter = terminalID != null ?
                new ObjectParameter("TerminalID", terminalID) :
                new ObjectParameter("TerminalID", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<USP_CreateGiftCardAccount_Result>("USP_CreateGiftCardAccount", accountNumberParameter, merchantTypeParameter, merchantIDParameter, terminalIDParameter, error);
        }
    
        public virtual ObjectResult<usp_PrintCardOnGiftCardAccId_Result> usp_PrintCardOnGiftCardAccId(Nullable<int> accountId, string giftCardNumber, string merchantType, Nullable<bool> isPFAC)
        {
            var accountIdParameter = accountId.HasValue ?
                new ObjectParameter("AccountId", accountId) :
                new ObjectParameter("AccountId", typeof(int));
    
            var giftCardNumberParameter = giftCardNumber != null ?
                new ObjectParameter("GiftCardNumber", giftCardNumber) :
                new ObjectParameter("GiftCardNumber", typeof(string));
    
            var merchantTypeParameter = merchantType != null ?
                new ObjectParameter("MerchantType", merchantType) :
                new ObjectParameter("MerchantType", typeof(string));
    
            var isPFACParameter = isPFAC.HasValue ?
                new ObjectParameter("IsPFAC", isPFAC) :
                new ObjectParameter("IsPFAC", typeof(bool));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<usp_PrintCardOnGiftCardAccId_Result>("usp_PrintCardOnGiftCardAccId", accountIdParameter, giftCardNumberParameter, merchantTypeParameter, isPFACParameter);
        }

        public virtual int Ups_GiftCardOfferRedeemed1(Nullable<int> offerId)
        {
            var offerIdParameter = offerId.HasValue ?
                new ObjectParameter("OfferId", offerId) :
                new ObjectParameter("OfferId", typeof(int));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("Ups_GiftCardOfferRedeemed1", offerIdParameter);
        }
    
        public virtual int Ups_GiftCardOfferCheck(Nullable<int> offerId)
        {
            var offerIdParameter = offerId.HasValue ?
                new ObjectParameter("OfferId", offerId) :
                new ObjectParameter("OfferId", typeof(int));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("Ups_GiftCardOfferCheck", offerIdParameter);
        }
    
        public virtual int Ups_GiftCardOfferCheckDemo(Nullable<int> offerId, ObjectParameter result)
        {
            var offerIdParameter = offerId.HasValue ?
                new ObjectParameter("OfferId", offerId) :
                new ObjectParameter("OfferId", typeof(int));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("Ups_GiftCardOfferCheckDemo", offerIdParameter, result);
        }
    
        public virtual int Ups_GiftCardOfferRedeemrequestDemo(Nullable<int> offerId, string giftCardNumber, string merchantID, Nullable<double> discountAmount, ObjectParameter result)
        {
            var offerIdParameter = offerId.HasValue ?
                new ObjectParameter("OfferId", offerId) :
                new ObjectParameter("OfferId", typeof(int));
    
            var giftCardNumberParameter = giftCardNumber != null ?
                new ObjectParameter("GiftCardNumber", giftCardNumber) :
                new ObjectParameter("GiftCardNumber", typeof(string));
    
            var merchantIDParameter = merchantID != null ?
                new ObjectParameter("MerchantID", merchantID) :
                new ObjectParameter("MerchantID", typeof(string));
    
            var discountAmountParameter = discountAmount.HasValue ?
                new ObjectParameter("DiscountAmount", discountAmount) :
                new ObjectParameter("DiscountAmount", typeof(double));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("Ups_GiftCardOfferRedeemrequestDemo", offerIdParameter, giftCardNumberParameter, merchantIDParameter, discountAmountParameter, result);
        }
    
        public virtual int Ups_GiftCardOfferRedeem(Nullable<int> offerId, string giftCardNumber, string merchantID, Nullable<decimal> discountAmount)
        {
            var offerIdParameter = offerId.HasValue ?
                new ObjectParameter("OfferId", offerId) :
                new ObjectParameter("OfferId", typeof(int));
    
            var giftCardNumberParameter = giftCardNumber != null ?
                new ObjectParameter("GiftCardNumber", giftCardNumber) :
                new ObjectParameter("GiftCardNumber", typeof(string));
    
            var merchantIDParameter = merchantID != null ?
                new ObjectParameter("MerchantID", merchantID) :
                new ObjectParameter("MerchantID", typeof(string));
    
            var discountAmountParameter = discountAmount.HasValue ?
                new ObjectParameter("DiscountAmount", discountAmount) :
                new ObjectParameter("DiscountAmount", typeof(decimal));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("Ups_GiftCardOfferRedeem", offerIdParameter, giftCardNumberParameter, merchantIDParameter, discountAmountParameter);
        }
    
        public virtual ObjectResult<Nullable<int>> Ups_GiftCardOfferRedeemrequest(Nullable<int> offerId, string giftCardNumber, string merchantID, Nullable<double> discountAmount, string deviceType)
        {
            var offerIdParameter = offerId.HasValue ?
                new ObjectParameter("OfferId", offerId) :
                new ObjectParameter("OfferId", typeof(int));
    
            var giftCardNumberParameter = giftCardNumber != null ?
                new ObjectParameter("GiftCardNumber", giftCardNumber) :
                new ObjectParameter("GiftCardNumber", typeof(string));
    
            var merchantIDParameter = merchantID != null ?
                new ObjectParameter("MerchantID", merchantID) :
                new ObjectParameter("MerchantID", typeof(string));
    
            var discountAmountParameter = discountAmount.HasValue ?
                new ObjectParameter("DiscountAmount", discountAmount) :
                new ObjectParameter("DiscountAmount", typeof(double));

            var deviceTypeParameter = deviceType != null ?
                new ObjectParameter("DeviceType", deviceType) :
                new ObjectParameter("DeviceType", typeof(string));

            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<Nullable<int>>("Ups_GiftCardOfferRedeemrequest", offerIdParameter, giftCardNumberParameter, merchantIDParameter, discountAmountParameter, deviceTypeParameter);
        }

        public virtual ObjectResult<string> Ups_GiftCardOfferCheckdemo2(Nullable<int> offerId)
        {
            var offerIdParameter = offerId.HasValue ?
                new ObjectParameter("OfferId", offerId) :
                new ObjectParameter("OfferId", typeof(int));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<string>("Ups_GiftCardOfferCheckdemo2", offerIdParameter);
        }
    }
}
