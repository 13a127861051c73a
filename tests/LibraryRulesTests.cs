/*
 * Checks rules of the JalveTix library outside the site's controllers: reading an error reply from
 * XML, turning error numbers into messages and exceptions, sending credentials in the request
 * body, and formatting working hours. The request test runs a small HTTP listener on a loopback
 * port and records what the library sends.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using JalveTix.Library.Class;
using JalveTix.Library.Interfase;
using JalveTix.Library.Result;
using Xunit;

namespace JalveTix.Tests
{
    public class LibraryRulesTests
    {
        [Fact]
        public void DeserializationKeepsTheErrorReplyOfTheServer()
        {
            // A reply with a negative ReturnCode and a message but no Customer element; code and
            // message must survive and Customer stays null.
            var xml = "<?xml version=\"1.0\"?><ObjectCustomer><ReturnCode>-3</ReturnCode><ReturnMessage>The password is not valid.</ReturnMessage></ObjectCustomer>";
            ObjectCustomer result = ObjectCustomer.Deserialization(xml);
            Assert.Equal(-3, result.ReturnCode);
            Assert.Equal("The password is not valid.", result.ReturnMessage);
            Assert.Null(result.Customer);
        }

        [Fact]
        public void ExceptionManagerMapsErrorNumbersToMessages()
        {
            Assert.Equal("The answer to the password question is not correct.", ExceptionManager.GetMessage(100008));
            // 90000 puts its argument into the text; an unknown number such as 12345 falls back to
            // a text naming it.
            Assert.Equal("The server could not be reached: timeout", ExceptionManager.GetMessage(90000, new[] { "timeout" }));
            Assert.Equal("Undocumented Error No.: 12345", ExceptionManager.GetMessage(12345));
            JalveTixException ex = ExceptionManager.GetException(100010, true);
            Assert.Equal(100010, ex.ErrorNumber);
            Assert.True(ex.EventId > 0);
        }

        [Fact]
        public void PasswordsAndAnswersTravelInTheRequestBodyNotInTheAddress()
        {
            // Port 0 makes the system pick a free port; stopping at once frees it for the
            // HttpListener.
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            string url = "http://127.0.0.1:" + ((IPEndPoint)free.LocalEndpoint).Port + "/";
            free.Stop();
            HttpListener server = new HttpListener();
            server.Prefixes.Add(url);
            server.Start();
            List<string> requests = new List<string>();
            Task answering = Task.Run(() =>
            {
                // Exactly two requests are served, one per library call below; each is recorded as
                // method, raw URL and body.
                for (int i = 0; i < 2; i++)
                {
                    HttpListenerContext context = server.GetContext();
                    requests.Add(context.Request.HttpMethod + " " + context.Request.RawUrl + " " + new StreamReader(context.Request.InputStream).ReadToEnd());
                    byte[] reply = Encoding.UTF8.GetBytes("<ObjectCustomerAuthentication><ReturnCode>0</ReturnCode></ObjectCustomerAuthentication>");
                    context.Response.OutputStream.Write(reply, 0, reply.Length);
                    context.Response.Close();
                }
            });
            ECustomerAuthentication.ValidateCustomer(url, "kim", "Pass#1", "127.0.0.1");
            new ECustomerAuthentication().ResetPassword(url, 7, "Oslo", "127.0.0.1");
            // Waiting ensures both requests are recorded before the assertions read them.
            answering.Wait();
            server.Stop();
            // The address holds only the action path; credentials sit in the form body, where the
            // '#' of Pass#1 becomes %23.
            Assert.StartsWith("POST /CustomerAuthentication/ValidateCustomer UserName=kim&Password=Pass%231&", requests[0]);
            Assert.StartsWith("POST /CustomerAuthentication/ResetPassword CustomerId=7&PasswordAnswer=Oslo&", requests[1]);
        }

        [Fact]
        public void WorkingHoursTextShowsOneOrTwoIntervals()
        {
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            // Minutes after midnight: 540 and 780 give 09:00-13:00; 840 and 1080 add 14:00-18:00.
            var day = new WorkingHoursInfo { Workday = true, From1 = 540, To1 = 780 };
            Assert.Equal("09:00-13:00", day.WorkingHoursText);
            day.From2 = 840; day.To2 = 1080;
            Assert.Equal("09:00-13:00, 14:00-18:00", day.WorkingHoursText);
            // A non-workday shows "-" even with both intervals still set.
            day.Workday = false;
            Assert.Equal("-", day.WorkingHoursText);
        }
    }
}
