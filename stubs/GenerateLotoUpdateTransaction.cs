// Stand-in for Puerto Rico's IVU Loto service, which issues a control number for each taxed
// sale and cannot be reached from here: it issues a local control number instead.
using System;
using System.Threading;
using GiftCardTransaction.Entities;

namespace GiftCardTransaction
{
    public class GenerateLotoUpdateTransaction
    {
        private static int sequence;

        public TransactionRequest UpdateTransactionNAssignLotto(TransactionRequest request)
        {
            if (request.AllowLotoGeneration)
            {
                request.IVULottoNumber = DateTime.Now.ToString("yyMMdd") + (Interlocked.Increment(ref sequence) % 1000000).ToString("D6");
            }
            return request;
        }
    }
}
