  /*
   * Appends timestamped messages to a daily log file under LogDirectory when logging is enabled,
   * locking so concurrent callers write one at a time.
   */
  using System;
using System.IO;
using log4net;
using Newtonsoft;
using System.Dynamic;
using Newtonsoft.Json;
using GiftCardTransaction.Entities;
using GiftCardTransaction.Business;
using System.Xml.Serialization;
using GiftCardTransaction.Schema;
using System.Data.SqlClient;

namespace GiftCardTransaction.Business
{
    public partial class ParseXmlNAction
    {
        private System.Threading.Timer timer { get; set; }

        public static void WriteLog(string message)
        {

            if (IsLogEnabled)
            {
                lock (objectLock)
                {
                    // Created on demand, so writes still succeed after the folder is removed.
                    if (!Directory.Exists(LogDirectory))
                    {
                        System.IO.Directory.CreateDirectory(LogDirectory);
                    }
                    // Append mode keeps earlier entries; the month-day-year name starts a new file
                    // each day.
                    using (StreamWriter oFSW = new StreamWriter(LogDirectory + "\\" + DateTime.Now.ToString("MM-dd-yyyy") + ".log", true))
                    {
                        // Message starts on a line after the bracketed timestamp.
                        oFSW.WriteLine("[" + DateTime.Now.ToString() + "] " + "\n " + message);
                        oFSW.Flush();
                        oFSW.Close();
                    }
                }
            }
        }

        
    }
}
