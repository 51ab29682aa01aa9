/*
 * Enumerations shared by the payment and gift-card code for message kinds, payment methods,
 * transaction types, report and record kinds, card issuers and gateway messages. Most use default
 * numbering from zero in declaration order; EncodedFunction and DataWireRequestType assign
 * explicit values, so inserting members elsewhere shifts the later numbers, while those two keep
 * theirs.
 */
using System;
using System.Web;

namespace PelbeTo.Utility
{
    /// <summary>
    /// None comes first, so it is the value 0 that an uninitialised field of this type holds.
    /// </summary>
    public enum MessageType
    {
        None,
        CreditSale,
        CreditReversalRequest,
        CreditRefundRequest,
        CreditReversalResponse,
        CreditResponse,
        DebitSale,
        DebitReversalRequest,
        DebitrefundRequest,
        DebitSaleResponse,
        DebitReversalResponse,
        CreditCashback,
        DebitCashBack,
        Cash,
        ReferralSale,
        CreditTORRequest,
        CreditTORResponse,
        DebitTORRequest,
        DebitTORResponse,
        CreditBillInstallment,
        CreditBillRecurring,
        CreditInitialInstallment,
        CreditInitialRecurring,
        CashReversalRequest,
        CashRefundRequest,
        DuplicateRefundorVoid
    };
    public enum InputType
    {
        Manual,
        Swiped

    };

    public enum PaymentMethod
    {
        CASH,
        DEBT,
        CRED,
        EBTC,
        EBTF,
        MULT,
        GIFT,
        STCR
    };

    /// <summary>
    /// This is a separate enum from TransactionType below; with default numbering, DB is 0 and NA
    /// is 4.
    /// </summary>
    public enum TransactyionType
    {

        DB, CR, VP, VR, NA
    };

    public enum AdditionalAmountType
    {

        TP, CB, SC, GC, UN
    };

    public enum PaymentIndicator
    {
        CARD, CASH
    };

    /// <summary>
    /// The redemption code stores TransactionType.Debit.ToString(), so member names here end up as
    /// stored text, and renaming one changes what is written.
    /// </summary>
    public enum TransactionType
    {
        Credit,
        Debit,
        Refund,
        Promo,
        Promotion,
        InStore,
        InRefund,
        InPromo,
        Redeem,
        Load,
        Yes,
        No
    };

    /// <summary>
    /// Failure is 0, so a default-initialised value reads as Failure rather than Success.
    /// </summary>
    public enum ResponseCode
    {
        Failure,
        Success,
        Expired

    };

    public enum LengthType
    {
        None,
        Variable,
        Fixed

    };

    public enum FormatType
    {
        None,
        BCD,
        HD,
        ASCII,
        HB

    };

    public enum DataType
    {
        None,
        Alphabetic,
        Numeric,
        Alphanumeric,
        Binary

    };

    public enum ReportType
    {
        None,
        DetailReport,
        TotalReport,
        SettlementReport,
        DigitWiseTransactions,
        RefundFromCardDigits,
        VoidFromCardDigits,
        AdvanceTotalReport,
        AdvanceDetailReport,
    };

    public enum FileType
    {
        INFO

    };

    public enum RecordType
    {
        BH,
        DR,
        MH,
        IH,
        FH,
        BT,
        MT,
        IT,
        FT

    };

    /// <summary>
    /// Leading zeros have no effect, so Credit, Refund and Promotional are 1, 2 and 3; every value
    /// listed is distinct.
    /// </summary>
    public enum EncodedFunction
    {
        BalanceEnquiry = 701,
        RedeemBalance = 702,
        CreditBalance = 700,
        GiftCardReport = 703,
        ResetGiftCard = 704,
        OfferBalanceEnquiry = 705,
        OfferRedeem = 706,
        Authentication = 101,
        SendTransaction = 102,
        Registration = 103,
        GetRequest = 104,
        GetResponse = 105,
        ResetPassword = 107,
        SearchMerchant = 108,
        Update = 110,
        ReportQuery = 112,
        Credit = 001,
        Refund = 002,
        Promotional = 003,
        LogOut = 201
    };

    /// <summary>
    /// The gift-card redemption compares the request's merchant type string with "banktech"
    /// directly rather than converting it to this enum.
    /// </summary>
    public enum MerchantCategory
    {
        Tap,
        Restaurant,
        Banktech,
        External
    }

    public enum CardIssuer
    {
        None,
        MC,
        Visa,
        Amex,
        DCI,
        DEBIT,
        Maestro
    }

    public enum AllCardIssuers
    {
        None,
        VI,
        MC,
        AX,
        DCI,
        DN,
        JCB,
        UP,
        DEBIT
    }

    public enum CardType
    {
        None,
        Credit,
        Debit,
        EBT
    }

    /// <summary>
    /// Its single member, Zero, has the value 0.
    /// </summary>
    public enum ValueData
    {
        Zero
    }

    /// <summary>
    /// Registration is 1, and the members after it count up, so TerminateSession is 7; None is set
    /// to 0 explicitly, so it is the default value even though it is declared last.
    /// </summary>
    public enum DataWireRequestType
    {
        Registration = 1,
        Activation,
        Ping,
        SimpleTransaction,
        InitiateSession,
        SessionTransaction,
        TerminateSession,
        None = 0
    }

    public enum POSENtryMode_AuthType
    {
        M,
        S,
        I,
        P,
        O,
        MO,
        SO,
        IO,
        PO,
        OO
    }

    /// <summary>
    /// Member names do not set numbers: values follow declaration order, so StatusCode200 is 36,
    /// not 200.
    /// </summary>
    public enum DatawireReturnMessage
    {
        DataWireIdNotFound,
        UserAgent,
        ServiceCost,
        TransactionTime,
        PayloadMessage,
        Retry,
        TransactionCancel,
        Status,
        ReturnCode,
        Did,
        ServiceProvider,
        MaxTransactionsInPackage,
        Ok,
        ApplicationId,
        ServiceId,
        ClientRefId,
        AccessDenied,
        MerchantRegistered,
        RegistrationCancel,
        RegistrationSuccess,
        RegistrationFailed,
        AuthenticationError,
        StatusSuccess,
        StatusOk,
        UnreachableUrlResponse,
        InvalidBuypassId,
        StatusCodeAuthenticationError,
        StatusCodeUnknownServiceid,
        StatusCodeWrongSessionContext,
        StatusCodeAccessDenied,
        StatusCodeFailed,
        StatusCodeRetry,
        StatusCodeTimeOut,
        StatusCodeXmlError,
        StatusCodeOtherError,
        StatusCode008,
        StatusCode200,
        StatusCode201,
        StatusCode202,
        StatusCode203,
        StatusCode204,
        StatusCode205,
        StatusCode206,
        StatusCode405,
        StatusCode505,
        NoResponse,
        RequestInValid,
        RespClientId,
        URL,
        PayloadText,
        ServiceIdText,
        LabelInfo,
        LabelDebug,
        LabelError,
        TimeStamp,
        ReceiptMessage,
        ReplaceResponse,
        Pointer

    }
}
