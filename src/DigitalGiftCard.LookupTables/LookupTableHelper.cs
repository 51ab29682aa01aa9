/*
 * Turns an error code into message text: "1004" and "1008" map to fixed messages, and any other
 * code comes back unchanged, so a caller can always show the result.
 */
using System.Collections.Generic;

namespace DigitalGiftCard.LookupTables
{
    public static class LookupTableHelper
    {
        private static readonly Dictionary<string, string> ErrorMessages = new Dictionary<string, string>
        {
            { "1004", "Password must be longer than 6 characters." },
            { "1008", "Invalid user name or password." }
        };

        public static string GetErrorMessageByKey(string key)
        {
            string message;
            return ErrorMessages.TryGetValue(key, out message) ? message : key;
        }
    }
}
