/*
 * Calls the site's rules directly, with no HTTP and no session: string masking in Util,
 * Flow.GetAction's choice of action and route values, BaseController.GetNumberStep, the decrypt
 * filter on every decorated action, the mail-image marker parsers, and the resource texts with a
 * model's validation messages. The Theory cases trace each step form to the action it yields, and
 * the decrypt test finds the filtered actions by reflection over the site's assembly.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel.DataAnnotations;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Web.Mvc;
using System.Web.Routing;
using JalveTix.Library.Class;
using JalveTix.Library.Result;
using MVCEncrypt;
using VALREVEX;
using VALREVEX.Models;
using Xunit;
using Util = VALREVEX.ACFClass.Util;

namespace JalveTix.Tests
{
    /// <summary>
    /// The site's own rules that the pages rest on: masking, the flow's next action, the step
    /// numbers, the encrypted route values, the mail images and the resource texts.
    /// </summary>
    public class WebRulesTests
    {
        [Fact]
        public void MaskPartOfStringKeepsTheChosenPartVisible()
        {
            // Starting mode keeps the first three characters and masks the rest with the default
            // '*'.
            Assert.Equal("123***", Util.MaskPartOfString(Util.UnmaskedPartType.starting, 3, "123456"));
            // When the string is no longer than the visible count, "ab" with 3 becomes "a*": the
            // last character is still masked.
            Assert.Equal("a*", Util.MaskPartOfString(Util.UnmaskedPartType.starting, 3, "ab"));
            // End mode keeps the last four characters, here with an explicit mask character.
            Assert.Equal("**3456", Util.MaskPartOfString(Util.UnmaskedPartType.end, 4, "123456", '*'));
            Assert.Equal("#b", Util.MaskPartOfString(Util.UnmaskedPartType.end, 3, "ab", '#'));
            // For a string this short, random mode gives the same result as starting mode.
            Assert.Equal("a*", Util.MaskPartOfString(Util.UnmaskedPartType.random, 3, "ab"));
            string random = Util.MaskPartOfString(Util.UnmaskedPartType.random, 3, "abcdef");
            // Random mode keeps the length, masks the last character, leaves every other character
            // either masked or unchanged in place, and shows at most two of them.
            Assert.Equal(6, random.Length);
            Assert.Equal('*', random[5]);
            Assert.True(random.Select((c, i) => c == '*' || c == "abcdef"[i]).All(ok => ok));
            Assert.True(random.Count(c => c != '*') <= 2);
            // Empty input throws exactly System.Exception, since Assert.Throws does not accept
            // derived types.
            Assert.Equal("Unable to mask partial string", Assert.Throws<Exception>(() => Util.MaskPartOfString(Util.UnmaskedPartType.starting, 3, "")).Message);
        }

        [Theory]
        [InlineData("Service", "Group by Id", "Services", "groupBy", 0)]
        [InlineData("Service", " grouped by id ", "Services", "groupBy", 0)]
        [InlineData("Service", "Group by Name", "Services", "groupBy", 1)]
        [InlineData("Appointment Type", "GROUPED BY ID", "AppointmentTypes", "groupBy", 0)]
        [InlineData("Appointment Type", "", "AppointmentTypes", "groupBy", 1)]
        [InlineData("Unit", "", "Units", "kept", 9)]
        [InlineData("Customer", "", "Customer", "kept", 9)]
        [InlineData("Date and Time", "", "DateAndTime", "kept", 9)]
        [InlineData("Service Type", "", "ServiceTypes", "kept", 9)]
        [InlineData("Unit Dates Next Available", "", "UnitDatesNextAvailable", "kept", 9)]
        [InlineData("Unit AppType Date", "", "UnitAppTypeDate", "kept", 9)]
        [InlineData("Welcome", "", "Welcome", "kept", 9)]
        [InlineData("ServiceType", "", "Confirmation", "kept", 9)]
        public void FlowGetActionNamesTheStepsActionAndGrouping(string form, string grouped, string action, string routeKey, int routeValue)
        {
            // A one-step flow built in memory; index 0 is its only step and index 1 lies past the
            // end.
            ObjectFlow flow = new ObjectFlow { Flow = new JalveTixFlow { Steps = new List<Step> { new Step { Form = form, Grouped = grouped } } } };
            // GetAction may replace this object through ref; forms that do not group keep it as
            // is, so "kept" still reads 9.
            object routeValues = new { kept = 9 };
            // Grouping text is trimmed and compared without case: " grouped by id " gives groupBy
            // 0, "Group by Name" gives 1, and an empty value gives 0 for Service but 1 for
            // Appointment Type; "ServiceType" without a space maps to Confirmation.
            Assert.Equal(action, Flow.GetAction(flow, ref routeValues, 0));
            // RouteValueDictionary reads the anonymous object's properties, so the check works on
            // whichever object GetAction left.
            Assert.Equal(routeValue, new RouteValueDictionary(routeValues)[routeKey]);
            // Asking for a step past the last one yields Confirmation.
            Assert.Equal("Confirmation", Flow.GetAction(flow, ref routeValues, 1));
        }

        [Fact]
        public void GetNumberStepMatchesEitherSpellingOfAStep()
        {
            // The stand-in's flow 1 has the steps Unit, Service, Date and Time, Customer.
            BaseController controller = new BaseController();
            // "Location" is accepted as the unit step's other spelling, and spaces around a name
            // are ignored.
            Assert.Equal(0, controller.GetNumberStep("Location", 1));
            Assert.Equal(1, controller.GetNumberStep(" Service ", 1));
            Assert.Equal(2, controller.GetNumberStep("DateandTime", 1));
            Assert.Equal(3, controller.GetNumberStep("Customer", 1));
            // Confirmation is numbered 5 in this four-step flow, while a step the flow lacks, such
            // as Welcome, gives 0.
            Assert.Equal(5, controller.GetNumberStep("Confirmation", 1));
            Assert.Equal(0, controller.GetNumberStep("Welcome", 1));
        }

        [Fact]
        public void EncryptedValuesReachTheActionParametersWhateverSecretTheActionNames()
        {
            // Collects public methods in the site's assembly that carry MVCDecryptFilterAttribute
            // and take an int or string, keeping one per distinct secret.
            var actions = typeof(BaseController).Assembly.GetTypes().SelectMany(t => t.GetMethods())
                .Select(m => new { Method = m, Filter = m.GetCustomAttribute<MVCDecryptFilterAttribute>() })
                .Where(a => a.Filter != null && a.Method.GetParameters().Any(p => p.ParameterType == typeof(int) || p.ParameterType == typeof(string)))
                .GroupBy(a => a.Filter.secret).Select(g => g.First()).ToList();
            // Sorted ordinally, so the comparison does not depend on culture or on the order
            // reflection returns them.
            Assert.Equal(new[] { "<ENCRYPTION_SECRET>", "ENCRYPTION_SECRET_PLACEHOLDER", "VALREVEXKey", "YOUR_DECRYPT_SECRET" }, actions.Select(a => a.Filter.secret).OrderBy(s => s, System.StringComparer.Ordinal));
            foreach (var action in actions)
            {
                ParameterInfo parameter = action.Method.GetParameters().First(p => p.ParameterType == typeof(int) || p.ParameterType == typeof(string));
                // The string value includes a space, so the round trip also covers characters that
                // need URL encoding.
                object value = parameter.ParameterType == typeof(int) ? (object)4321 : "555 0199";
                string encrypted = value.Encrypt();
                // The encrypted form uses only letters, digits, "_" and "-", so it can sit in a
                // URL unescaped.
                Assert.Matches("^[A-Za-z0-9_-]+$", encrypted);
                ControllerBase controller = (ControllerBase)Activator.CreateInstance(action.Method.DeclaringType);
                // An unrelated "plain" value sits beside the encrypted one and must not disturb
                // the filter.
                controller.ValueProvider = new NameValueCollectionValueProvider(new NameValueCollection { { parameter.Name, encrypted }, { "plain", "7" } }, CultureInfo.InvariantCulture);
                // The parameter starts as null; the filter has to fill it with the decrypted value
                // converted to the parameter's type.
                var context = new ActionExecutingContext(new ControllerContext { Controller = controller },
                    new ReflectedActionDescriptor(action.Method, action.Method.Name, new ReflectedControllerDescriptor(action.Method.DeclaringType)),
                    new Dictionary<string, object> { { parameter.Name, null } });
                action.Filter.OnActionExecuting(context);
                Assert.Equal(value, context.ActionParameters[parameter.Name]);
            }
            // Decrypting the already decrypted "4321" gives it back unchanged, so a double decrypt
            // is harmless.
            Assert.Equal("4321", MVCEncrypt.Extensions.Decrypt(MVCEncrypt.Extensions.Decrypt(4321.Encrypt()) as string));
            // Encrypting the same value twice gives different texts.
            Assert.NotEqual(4321.Encrypt(), 4321.Encrypt());
        }

        [Fact]
        public void MailMarkersBecomeImagesFromTheHandlers()
        {
            // [IMAGE:7] becomes an img tag pointing at ImageFramework.ashx on the given scheme,
            // host and application path.
            string html = new VALREVEX.Models.Image("http", "host:8080", "/").ParseImages("<p>[IMAGE:7]</p>");
            Assert.Equal("<p><img src=\"http://host:8080/Handler/ImageFramework.ashx?ImgId=7\" alt=\"\" /></p>", html);
            // The barcode value is URL-encoded in src ("A 12" becomes A%2012) but kept as is in
            // alt, and the "/app" application path comes before Handler.
            html = new BarCode("https", "host", "/app").ParseBarCode("Code [BARCODE:A 12]");
            Assert.Equal("Code <img src=\"https://host/app/Handler/BarcodeGenerator.ashx?cId=A%2012\" alt=\"A 12\" />", html);
        }

        [Fact]
        public void ResourceTextsLoadFromAppGlobalResources()
        {
            // Every public static string property on types in the Resources namespace is read, and
            // each text must be non-blank.
            var texts = typeof(BaseController).Assembly.GetTypes().Where(t => t.Namespace == "Resources")
                .SelectMany(t => t.GetProperties(BindingFlags.Public | BindingFlags.Static).Where(p => p.PropertyType == typeof(string)).Select(p => new { Key = t.Name + "." + p.Name, Text = (string)p.GetValue(null) }));
            Assert.Empty(texts.Where(t => string.IsNullOrWhiteSpace(t.Text)).Select(t => t.Key));
            var results = new List<ValidationResult>();
            ModelUserState signIn = new ModelUserState();
            // Validating all properties of an empty model must produce the required-username
            // message.
            Validator.TryValidateObject(signIn, new ValidationContext(signIn), results, true);
            Assert.Contains("Username is required.", results.Select(r => r.ErrorMessage));
        }
    }
}
