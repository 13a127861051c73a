// The card payment gateway's stand-in, served on the backend stand-in's port. The site's PaymentLogic
// posts each sale to api/transact.php (the PaymentGatewayURL setting) and reads a reply of name=value
// pairs. Every sale is declined, unless a test has first armed approval of that payment token with its
// own call to api/test/approve-token; nothing the site sends can arm it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Web;

namespace JalveTixServer
{
    /// <summary>
    /// A sale the gateway answered.
    /// </summary>
    public class Sale
    {
        public int TransactionId;
        public string Token;
        public decimal Amount;
        public bool Approved;
    }

    public static partial class Program
    {
        /// <summary>
        /// Paths answered with plain text rather than a serialized result.
        /// </summary>
        private static readonly Dictionary<string, Func<Q, string>> TextRoutes = new Dictionary<string, Func<Q, string>>(StringComparer.OrdinalIgnoreCase);
        private static readonly HashSet<string> ApprovableTokens = new HashSet<string>();
        private static readonly List<Sale> Sales = new List<Sale>();

        private static void AddPaymentRoutes()
        {
            TextRoutes["api/transact.php"] = q =>
            {
                decimal amount;
                if (q.S("type") != "sale" || q.S("payment_token") == "" || !decimal.TryParse(q.S("amount"), NumberStyles.Number, CultureInfo.InvariantCulture, out amount) || amount <= 0)
                {
                    return Reply(3, "Only a sale with a payment token and an amount above 0 is accepted", "", 300);
                }
                Sale sale = new Sale { TransactionId = 900000 + Sales.Count + 1, Token = q.S("payment_token"), Amount = amount, Approved = ApprovableTokens.Remove(q.S("payment_token")) };
                Sales.Add(sale);
                return sale.Approved ? Reply(1, "SUCCESS", sale.TransactionId.ToString(), 100, (sale.TransactionId % 1000000).ToString("D6"))
                                     : Reply(2, "DECLINE", sale.TransactionId.ToString(), 200);
            };
            // Test-only: the next sale with this token is approved.
            TextRoutes["api/test/approve-token"] = q =>
            {
                if (q.S("payment_token") == "")
                {
                    return Reply(3, "A payment token is needed", "", 300);
                }
                ApprovableTokens.Add(q.S("payment_token"));
                return Reply(1, "The next sale with this token will be approved", "", 100);
            };
        }

        private static string Reply(int response, string text, string transactionId, int code, string authCode = "")
        {
            return "response=" + response + "&responsetext=" + HttpUtility.UrlEncode(text) + "&authcode=" + authCode + "&transactionid=" + transactionId
                + "&avsresponse=&cvvresponse=&orderid=&type=sale&response_code=" + code;
        }
    }
}
