-- The example's data: the merchant "Corner Shop" (MID M1001, terminals T1001 and T1002) with its
-- taxes, its gift-card login, a waiter's handheld (mobile sub-user 50), its gift-card account, a
-- plain card and two cards of its current offer. Load it after db/schema.sql.
INSERT INTO "User" ("CreditMerchantID", "CreditTerminalID", "DebitMerchantID", "DebitTerminalID", "UserMerchantID", "EmailId",
                    "MerchantName", "Industry", "IsTaxAutoCalculate", "IsTaxesEnables", "SaleTax", "MunicipalTaxs", "ServiceTax", "ReducedStateTax")
VALUES ('M1001', 'T1001', 'M1001', 'T1002', 'M1001', 'owner@cornershop.example', 'Corner Shop', 'Restaurant', true, true, 10.5, 1, 0, 6);

-- password: Corner#Shop1
INSERT INTO "GiftCardUser" ("userid", "MID", "Merchantname", "username", "password", "ISActive")
VALUES (1, 'M1001', 'Corner Shop', 'cornershop', 'ERITFBUWFxgZGhscHR4fIMl+EDlOIWZUlHpnLlqnLSHq2myZIAzaYEOnOUjLCmVQ', true);

INSERT INTO "MobileUserDetails" ("SubUserId", "Parent_UserId", "Parent_MerchantId", "EmailId", "U_Language")
VALUES (50, 1, 'M1001', 'waiter@cornershop.example', 'en');

INSERT INTO "GiftCardMerchantAccount" ("AccountNumber") VALUES ('ACC-M1001');
INSERT INTO "GiftCardMerchants" ("MerchantId", "AccountId") VALUES ('M1001', 1);

-- 10 off an order of 40 or more, for a month from today.
INSERT INTO "GiftCardOfferAd" ("MerchantId", "AssignedAmount", "OrderAmount", "TotalAmountSpent", "IsPercentage", "IsRedeemed", "StartDate", "EndDate")
VALUES ('M1001', 10, 40, 10, false, false, CURRENT_DATE, CURRENT_DATE + 30);

-- PIN of every card: 1234
INSERT INTO "GiftCard" ("GiftCardNumber", "GiftCardPin", "AccountId", "AssignedAmount", "IsActive", "OfferId") VALUES
    ('6035000000000001', 1234, 1, 0, false, NULL),
    ('6035000000000011', 1234, 1, 0, false, 1),
    ('6035000000000012', 1234, 1, 0, false, 1);

-- The plain card is also in a customer's mobile wallet.
INSERT INTO "MobileDigitalGiftCardDetails" ("GiftCardNumber", "QRCode") VALUES ('6035000000000001', 'QR-6035000000000001');
