using System;
using GiftCardTransaction.Business;

namespace GiftCardTransaction.Example
{
    /// <summary>
    /// Does the part of the gateway's host, the web service that terminals call, which is not part
    /// of this code: each line read from standard input is a request, and its response is written out.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            string request;
            while ((request = Console.ReadLine()) != null)
            {
                if (request.Trim().Length > 0)
                {
                    Console.WriteLine(new ParseXmlNAction().ParseNSendRequest(request.Trim()));
                }
            }
        }
    }
}
