/*
 * Shared helpers for the gateway. They read on/off switches and the log directory from
 * appSettings, look up resource strings, and append function start and end lines to one
 * process-wide trace buffer. They also split TAG=value requests and adjust GiftCardUser login
 * counters, each change through its own short-lived Entity Framework context. The two switches are
 * public mutable fields, so callers and tests can change them at run time.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Resources;
using System.Text;
using System.Text.RegularExpressions;
using GiftCardTransaction.Entities;

namespace PelbeTo.Utility
{
    public static class GenericHandler
    {
        /// <summary>
        /// The value a login counter is restored to; DecreaseLoginCount counts down from it and
        /// stops at zero.
        /// </summary>
        private const int MaxLoginCount = 3;

        /// <summary>
        /// Looks strings up under GenericHandler's full type name in the assembly that holds it.
        /// </summary>
        private static readonly ResourceManager Resources = new ResourceManager(typeof(GenericHandler));

        /// <summary>
        /// Convert.ToBoolean of a missing setting, which is null, returns false, so tracing is off
        /// unless it is configured.
        /// </summary>
        public static bool IsTraceEnabled = Convert.ToBoolean(ConfigurationManager.AppSettings["IsTraceEnabled"]);

        public static bool IsTransactionInfoLogEnabled = Convert.ToBoolean(ConfigurationManager.AppSettings["IsTransactionInfoLogEnabled"]);

        /// <summary>
        /// One builder shared by every caller; the trace methods here only append to it.
        /// </summary>
        public static StringBuilder TraceLog = new StringBuilder();

        public static string LogFilePath
        {
            get
            {
                // Falls back to the temp folder when GiftCardLogDirectory is unset;
                // CreateDirectory does nothing if the folder already exists.
                string directory = ConfigurationManager.AppSettings["GiftCardLogDirectory"] ?? Path.GetTempPath();
                Directory.CreateDirectory(directory);
                // Trims any trailing slashes and then appends exactly one separator, so callers
                // can add a file name directly: "logs/" becomes "logs" plus the separator.
                return directory.TrimEnd('/', '\\') + Path.DirectorySeparatorChar;
            }
        }

        public static string GetResourceValue(string ResourceName)
        {
            return Resources.GetString(ResourceName);
        }

        public static string GetResourceValue(DatawireReturnMessage ResourceName)
        {
            // Uses the enum member's name as the resource key.
            return GetResourceValue(ResourceName.ToString());
        }

        public static void CreateFunctionStartTrace(string functionName, string parameters)
        {
            if (IsTraceEnabled)
            {
                TraceLog.AppendLine(DateTime.Now + " Start function " + functionName);
                TraceLog.AppendLine(parameters);
            }
        }

        public static void CreateFunctionEndTrace(string functionName)
        {
            if (IsTraceEnabled)
            {
                TraceLog.AppendLine(DateTime.Now + " End function " + functionName);
            }
        }

        /// <summary>
        /// Splits a TAG=value request on the separator; a piece that does not start with
        /// a tag (as the regex says) belongs to the value before it.
        /// </summary>
        public static string[] SplitTagOnSeperator(string request, string separator, string regex)
        {
            List<string> pieces = new List<string>();
            foreach (string piece in request.Split(new[] { separator }, StringSplitOptions.None))
            {
                // The first piece is always kept, even without a tag. Example with separator "|"
                // and regex "^[A-Z]+=": "A=1|B=x|y|C=2" splits into A=1, B=x, y and C=2. The piece
                // "y" has no tag, so it is joined back to give A=1, B=x|y, C=2. An empty request
                // yields one empty piece.
                if (pieces.Count > 0 && !Regex.IsMatch(piece, regex))
                {
                    pieces[pieces.Count - 1] += separator + piece;
                }
                else
                {
                    pieces.Add(piece);
                }
            }
            return pieces.ToArray();
        }

        public static void DecreaseLoginCount(int id)
        {
            using (GiftCardDataContextEntities context = new GiftCardDataContextEntities())
            {
                GiftCardUser user = context.GiftCardUser.FirstOrDefault(x => x.id == id);
                // LoginCount is nullable, and null compared with 0 is false, so a null or zero
                // counter is left alone and nothing is saved.
                if (user != null && user.LoginCount > 0)
                {
                    user.LoginCount = user.LoginCount - 1;
                    context.SaveChanges();
                }
            }
        }

        public static void ResetLoginCountByuserID(string userName)
        {
            using (GiftCardDataContextEntities context = new GiftCardDataContextEntities())
            {
                // Resets every user with that name, not only the first. SaveChanges runs once and
                // changes nothing when no user matches.
                foreach (GiftCardUser user in context.GiftCardUser.Where(x => x.username == userName))
                {
                    user.LoginCount = MaxLoginCount;
                }
                context.SaveChanges();
            }
        }
    }
}
