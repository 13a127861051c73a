/*
 * Tests the running site over real HTTP through Site.Browser: the home page's links, the error
 * page for an action called without its parameter, the language switch, and the barcode and image
 * handlers. The language test keeps one Browser so that the cookie the switch sets is sent on the
 * next request. Body reads a response as raw bytes for the handler checks.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Net;
using Xunit;

namespace JalveTix.Tests
{
    /// <summary>
    /// The started site: the landing page, the error page, the language change and the handlers.
    /// </summary>
    public class SiteStartTests
    {
        [Fact]
        public void HomePageLinksToEachJob()
        {
            string page = new Site.Browser().Text("/");
            // Each path must appear as an exact href attribute value, so a link with a different
            // language prefix or case fails.
            foreach (string path in new[] { "/en/Appointment/Create", "/en/MobileAppt/SetFlow", "/en/WidgetETicket/SetFlow", "/en/MobileETicket/SetFlow",
                "/en/MyAppointments/Appointments", "/en/MyETickets/ETickets", "/en/SignIn/SignIn", "/en/SignUp/SignUp",
                "/en/Profile/UpdateProfile", "/en/Support/RecoveryPassword", "/en/TrustedDevice" })
                Assert.Contains("href=\"" + path + "\"", page);
        }

        [Fact]
        public void AFailingActionShowsTheErrorPage()
        {
            // Details is requested without its processId, and the error page is expected to name
            // the action, the missing parameter and error number 0.
            string page = new Site.Browser().Text("/en/ETicket/Details");
            Assert.Contains("ETicket.Details", page);
            Assert.Contains("processId", page);
            Assert.Contains("id=\"error-number\">0<", page);
        }

        [Fact]
        public void LanguageChangesToSpanishAndBack()
        {
            Site.Browser browser = new Site.Browser();
            // The switch is a form POST; the test expects a 302 to an address ending in "/es" and
            // a Set-Cookie header carrying Language=es.
            using (HttpWebResponse response = browser.Send("/en/Home/ChangeLanguage", "currentLang=en&ddlLang=es&returnUrl=%2Fen%2FHome%2FIndex"))
            {
                Assert.Equal(HttpStatusCode.Found, response.StatusCode);
                Assert.EndsWith("/es", response.Headers["Location"]);
                Assert.Contains("Language=es", response.Headers["Set-Cookie"]);
            }
            // The same browser sends the new cookie, so the Spanish page should come back.
            Assert.Contains("<html lang=\"es\">", browser.Text("/es"));
            string back;
            using (HttpWebResponse response = browser.Send("/es/Home/ChangeLanguage", "currentLang=es&ddlLang=en&returnUrl=%2Fes%2FHome%2FIndex"))
                back = new System.Uri(new System.Uri(Site.Url("/")), response.Headers["Location"]).AbsolutePath;
            Assert.Contains("<html lang=\"en\">", browser.Text(back));
        }

        [Fact]
        public void HandlersServeTheBarcodeAndTheStoredImage()
        {
            Site.Browser browser = new Site.Browser();
            // The status is not checked; the first two bytes FF D8 are the JPEG start-of-image
            // marker.
            byte[] barcode = Body(browser.Send("/Handler/BarcodeGenerator.ashx?cId=12345"));
            Assert.Equal(new byte[] { 0xFF, 0xD8 }, new[] { barcode[0], barcode[1] });
            // The same steps in this process, which lacks the site's fontconfig file, draw the text in
            // the fallback font; the site draws Code 39 bars, so its image differs.
            var text = new TextImageGenerator.TextImage { Font = new Font("Free 3 of 9", 100f, FontStyle.Regular, GraphicsUnit.Pixel), Text = "*12345*" };
            MemoryStream drawn = new MemoryStream(), fallback = new MemoryStream();
            text.GenerateBMP().Save(drawn, ImageFormat.Jpeg);
            Image picture = Image.FromStream(drawn);
            // Math.Min caps the copy at 250 by 70 pixels and leaves smaller images at their own
            // size.
            new Bitmap(picture, Math.Min(250, picture.Width), Math.Min(70, picture.Height)).Save(fallback, ImageFormat.Jpeg);
            Assert.NotEqual(fallback.ToArray(), barcode);
            // Without a cId the handler returns an empty body.
            Assert.Empty(Body(browser.Send("/Handler/BarcodeGenerator.ashx")));
            byte[] image = Body(browser.Send("/Handler/ImageFramework.ashx?ImgId=1"));
            // 0x89 is the first byte of the PNG signature.
            Assert.Equal(0x89, image[0]);
            // ImgId=0 yields an empty body.
            Assert.Empty(Body(browser.Send("/Handler/ImageFramework.ashx?ImgId=0")));
        }

        private static byte[] Body(HttpWebResponse response)
        {
            // The using disposes the response after the whole body has been copied into memory.
            using (response)
            using (MemoryStream body = new MemoryStream())
            {
                response.GetResponseStream().CopyTo(body);
                return body.ToArray();
            }
        }
    }
}
