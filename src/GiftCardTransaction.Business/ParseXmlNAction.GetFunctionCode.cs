/*
 * Reads a numeric function code from a request that is either XML or a delimiter-separated list of
 * key=value parts, with start and end trace calls around the work. A zero code is treated as an
 * error unless the request was recognised as the delimited form, in which case zero is returned as
 * is.
 */
using System;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using System.Reflection;
using PelbeTo.Utility;
using System.Web.Script.Serialization;
using GiftCardTransaction.DBContext;
using GiftCardTransaction.Common;
using System.Data.Entity;


namespace GiftCardTransaction.Business
{
    /// <summary>
    /// This Class is Used to get Function Code from Request.
    /// </summary>
    public partial class ParseXmlNAction
    {

        private static int GetFunctionCode(string Request)
        {
            string MethodName = MethodBase.GetCurrentMethod().Name;
            StringBuilder MethodParameters = new StringBuilder();
            MethodParameters.Append("Request length : ");
            // Logs only the length, and counts null as zero.
            MethodParameters.Append(string.IsNullOrEmpty(Request) ? 0 : Request.Length);
            MethodParameters.Append(Environment.NewLine);
            GenericHandler.CreateFunctionStartTrace(MethodName, MethodParameters.ToString());
            int _FunctionCode = 0;
            // Stays true unless the delimited branch finds more than one part; the check below
            // uses it to decide whether a zero code is fatal.
            bool _IsXmlRequestFormat = true;
            if (IsXmlExist(Request))
            {
                try
                {
                    // Takes the first FunctionCode element anywhere in the tree. With none,
                    // ElementAtOrDefault gives null and Convert.ToInt32 turns that into 0. Only
                    // FormatException is caught, so malformed XML reaches the caller.
                    _FunctionCode = Convert.ToInt32(XElement.Parse(Request).Descendants("FunctionCode").Select(p => p.Value).ElementAtOrDefault(0));
                }
                catch (FormatException ex)
                {
                    WriteLog("GetFunctionCode" + ex);
                }
            }
            else if (Request.Contains(ParadigmStaticValue.splitand))
            {
                try
                {
                    string groupRegex = GenericHandler.GetResourceValue("Regex_RequestResponseTag");
                    string[] responseArray = GenericHandler.SplitTagOnSeperator(Request, ParadigmStaticValue.splitand, groupRegex);
                    if (!object.Equals(responseArray, null) && responseArray.Length > 1)
                    {
                        _IsXmlRequestFormat = false;
                        // A first part such as FunctionCode=12 yields 12. The flag is set first,
                        // so a failure on this line still returns 0 without the throw below.
                        _FunctionCode = (Convert.ToInt32(responseArray[0].Split(ParadigmStaticValue.split_equals)[1]));
                    }
                }
                catch (Exception ex)
                {
                    WriteLog("Exception in GetFunctionCode " + ex);
                }
            }
            // Zero here means no code was found, for example XML without a FunctionCode element.
            if (_IsXmlRequestFormat && _FunctionCode.Equals(0))
            {
                throw new Exception(GenericHandler.GetResourceValue("ErrorRequestMsg"));
            }
            GenericHandler.CreateFunctionEndTrace(MethodName);
            return _FunctionCode;
        }
    }
}
