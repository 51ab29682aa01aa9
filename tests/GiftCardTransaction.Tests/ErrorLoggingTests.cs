/*
 * Exercises ErrorLogging's four logs against files in GenericHandler.LogFilePath and the
 * GiftCardOfferLog directory. Each message must land in its own dated file with its own prefix,
 * and trace and info lines are dropped while their switches are off. With 200 parallel writers, no
 * line may cross into another file and no offer line may be lost. Tests run one at a time because
 * they share the static switches and the same daily files.
 */
using System;
using System.Configuration;
using System.IO;
using System.Runtime.CompilerServices;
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
            // Error, info and trace files are named with dd-MM-yyyy, while OfferLog below uses
            // ddMMyyyy.
            string date = DateTime.Now.ToString("dd-MM-yyyy");
            try
            {
                // Throwing from a real method gives the logged exception a stack frame that names
                // CallCardService.
                CallCardService();
            }
            catch (InvalidOperationException ex)
            {
                ErrorLogging.LogError(ex);
            }
            ErrorLogging.LogInfo("info line");
            ErrorLogging.LogTrace("trace line");
            // Makes sure the configured offer log directory exists before GiftCardOfferLog writes
            // into it.
            Directory.CreateDirectory(ConfigurationManager.AppSettings["GiftCardOfferLog"]);
            ErrorLogging.GiftCardOfferLog("offer line");

            string errorLog = Log("TransactionErrorLog" + date + ".txt");
            Assert.Contains("ERROR - #Exception name:", errorLog);
            Assert.Contains("=> InvalidOperationException", errorLog);
            // Searches only from the last exception block, since the daily file also holds earlier
            // entries; the 41 spaces fix the label's padding.
            Assert.Contains("#Exception in function: " + new string(' ', 41) + "=> CallCardService", errorLog.Substring(errorLog.LastIndexOf("#Exception name:")));
            Assert.Contains("INFO  - info line", Log("TransactionLog" + date + ".txt"));
            Assert.Contains("DEBUG - trace line", Log("TransactionTraceLog" + date + ".txt"));
            string offerLog = OfferLog();
            // Offer entries are separated by a dashed line that ends with a newline.
            Assert.Contains("----------------------------------------" + Environment.NewLine, offerLog);
            Assert.Contains("offer line", offerLog);
        }

        [Fact]
        public void TraceAndInfoAreLoggedOnlyWhenEnabled()
        {
            string date = DateTime.Now.ToString("dd-MM-yyyy");
            string marker = Guid.NewGuid().ToString("N");
            try
            {
                // Both switches are public static fields, so the test sets them directly; finally
                // restores them to true, which the other tests rely on.
                GenericHandler.IsTraceEnabled = GenericHandler.IsTransactionInfoLogEnabled = false;
                ErrorLogging.LogTrace("off " + marker);
                ErrorLogging.LogInfo("off " + marker);
            }
            finally
            {
                GenericHandler.IsTraceEnabled = GenericHandler.IsTransactionInfoLogEnabled = true;
            }
            ErrorLogging.LogTrace("on " + marker);
            ErrorLogging.LogInfo("on " + marker);

            // A fresh GUID marker means lines from earlier runs in the same daily file cannot
            // match.
            Assert.DoesNotContain("off " + marker, Log("TransactionTraceLog" + date + ".txt"));
            Assert.DoesNotContain("off " + marker, Log("TransactionLog" + date + ".txt"));
            Assert.Contains("on " + marker, Log("TransactionTraceLog" + date + ".txt"));
            Assert.Contains("on " + marker, Log("TransactionLog" + date + ".txt"));
        }

        [Fact]
        public void LogsWrittenAtOnceEachGoToTheirOwnFile()
        {
            string date = DateTime.Now.ToString("dd-MM-yyyy");
            string marker = Guid.NewGuid().ToString("N");
            // Each of 200 iterations writes an error, an info and an offer line at the same time
            // as the others.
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
                ErrorLogging.GiftCardOfferLog("offer " + marker);
            });

            Assert.DoesNotContain("error " + marker, Log("TransactionLog" + date + ".txt"));
            Assert.DoesNotContain("info " + marker, Log("TransactionErrorLog" + date + ".txt"));
            // Splitting on the marker yields one more piece than there are matches, hence the
            // minus one; all 200 offer lines must be present.
            Assert.Equal(200, OfferLog().Split(new[] { "offer " + marker }, StringSplitOptions.None).Length - 1);
        }

        /// <summary>
        /// NoInlining keeps this method as its own frame, so its name is where the exception
        /// appears to be thrown.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void CallCardService()
        {
            throw new InvalidOperationException("card service down");
        }

        private static string OfferLog()
        {
            // Reads GiftCardOfferLog_ddMMyyyy.log for today from the configured offer log
            // directory.
            return File.ReadAllText(Path.Combine(ConfigurationManager.AppSettings["GiftCardOfferLog"], "GiftCardOfferLog_" + DateTime.Now.ToString("ddMMyyyy") + ".log"));
        }

        private static string Log(string fileName)
        {
            // FileShare.ReadWrite lets the test read a file that the logger may still hold open.
            using (FileStream stream = new FileStream(GenericHandler.LogFilePath + fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (StreamReader reader = new StreamReader(stream))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
