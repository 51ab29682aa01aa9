/*
 * Checks GetAccessControlMasterAction against fresh users from TestData. The right password
 * returns the one matching user and restores LoginCount to 3, while a wrong one throws and counts
 * down. A too-short password is refused without touching the counter, and an unknown name gets the
 * same message as a wrong password.
 */
using System;
using GiftCardTransaction.Business;
using GiftCardTransaction.Entities;
using Xunit;

namespace GiftCardTransaction.Tests
{
    public class AccessControlActionTests
    {
        [Fact]
        public void TheRightPasswordReturnsTheUserAndResetsTheCounter()
        {
            GiftCardUser user = TestData.NewUser();
            // Failing once first lowers the counter to 2, so the later success shows a reset
            // rather than an untouched counter.
            Assert.Throws<Exception>(() => AccessControlAction.GetAccessControlMasterAction(user.username, "Wrong#Password", user.userid));

            // Assert.Single also requires that exactly one user comes back.
            Assert.Equal(user.id, Assert.Single(AccessControlAction.GetAccessControlMasterAction(user.username, TestData.Password, user.userid)).id);
            Assert.Equal(3, TestData.User(user.id).LoginCount);
        }

        [Fact]
        public void AWrongPasswordCountsDownAndIsRefused()
        {
            GiftCardUser user = TestData.NewUser();

            Exception error = Assert.Throws<Exception>(() => AccessControlAction.GetAccessControlMasterAction(user.username, "Wrong#Password", user.userid));

            Assert.Equal("Invalid user name or password.", error.Message);
            // One wrong attempt takes the counter from 3 to 2.
            Assert.Equal(2, TestData.User(user.id).LoginCount);
        }

        [Fact]
        public void AShortPasswordIsRefused()
        {
            GiftCardUser user = TestData.NewUser();

            Exception error = Assert.Throws<Exception>(() => AccessControlAction.GetAccessControlMasterAction(user.username, "short", user.userid));

            Assert.Equal("Password must be longer than 6 characters.", error.Message);
            // The counter is still 3, so the length check refuses before any count-down.
            Assert.Equal(3, TestData.User(user.id).LoginCount);
        }

        [Fact]
        public void AnUnknownUserIsRefused()
        {
            Exception error = Assert.Throws<Exception>(() => AccessControlAction.GetAccessControlMasterAction("nobody" + Guid.NewGuid(), TestData.Password, 900));

            // The message matches the wrong-password case, so the reply does not differ for an
            // unknown name.
            Assert.Equal("Invalid user name or password.", error.Message);
        }
    }
}
