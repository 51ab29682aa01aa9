using System;
using System.Configuration;
using System.IO;
using System.Threading.Tasks;
using PelbeTo.Utility;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GiftCardTransaction.Tests
{
    public class ErrorLoggingTests
    {
        [Fact]
        public void EachLogIsWrittenToItsFileWithItsLayout()
        {
            string date = DateTime.Now.ToString("dd-MM-yyyy");
            try
            {
                throw new InvalidOperationException("card service down");
            }
            catch (InvalidOperationException ex)
            {
                ErrorLogging.LogError(ex);
            }
            ErrorLogging.LogInfo("info line");
            ErrorLogging.LogTrace("trace line");
            Directory.CreateDirectory(ConfigurationManager.AppSettings["GiftCardOfferLog"]);
            ErrorLogging.GiftCardOfferLog("offer line");

            Assert.Contains("ERROR - #Exception name:", Log("TransactionErrorLog" + date + ".txt"));
            Assert.Contains("=> InvalidOperationException", Log("TransactionErrorLog" + date + ".txt"));
            Assert.Contains("INFO  - info line", Log("TransactionLog" + date + ".txt"));
            Assert.Contains("DEBUG - trace line", Log("TransactionTraceLog" + date + ".txt"));
            string offerLog = File.ReadAllText(Path.Combine(ConfigurationManager.AppSettings["GiftCardOfferLog"], "GiftCardOfferLog_" + DateTime.Now.ToString("ddMMyyyy") + ".log"));
            Assert.Contains("----------------------------------------" + Environment.NewLine, offerLog);
            Assert.Contains("offer line", offerLog);
        }

        [Fact]
        public void LogsWrittenAtOnceEachGoToTheirOwnFile()
        {
            string date = DateTime.Now.ToString("dd-MM-yyyy");
            string marker = Guid.NewGuid().ToString("N");
            Parallel.For(0, 200, i =>
            {
                try
                {
                    throw new InvalidOperationException("error " + marker);
                }
                catch (InvalidOperationException ex)
                {
                    ErrorLogging.LogError(ex);
                }
                ErrorLogging.LogInfo("info " + marker);
            });

            Assert.DoesNotContain("error " + marker, Log("TransactionLog" + date + ".txt"));
            Assert.DoesNotContain("info " + marker, Log("TransactionErrorLog" + date + ".txt"));
        }

        private static string Log(string fileName)
        {
            using (FileStream stream = new FileStream(GenericHandler.LogFilePath + fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (StreamReader reader = new StreamReader(stream))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
