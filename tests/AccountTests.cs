/*
 * Drives the account pages over HTTP with Site.Browser: Text gives a page's text, and Send gives
 * the raw response so a test can read where it redirects. A test takes a fresh Browser wherever
 * the site must not know the visitor yet. SignUp registers a customer with a random name, password
 * Pw1 and answer Oslo; SignedIn adds the sign-in and its follow-up visit; Location reads a
 * response's redirect target. The theories run once with "" for the desktop actions and once with
 * "Mobile", which is appended to each action name.
 */
using System;
using System.Net;
using JalveTix.Library.Class;
using Xunit;

namespace JalveTix.Tests
{
    /// <summary>
    /// The account jobs over HTTP against the started site: sign up, sign in, profile, password and
    /// user name recovery, and trusted devices. Each test signs up its own customers.
    /// </summary>
    public class AccountTests
    {
        [Fact]
        public void SignUpThenSignInShowsEachMistakesMessage()
        {
            Site.Browser browser = new Site.Browser();
            // The sign-up form must offer both the e-mail and the user name fields before a
            // customer is registered through it.
            string page = browser.Text("/en/SignUp/SignUp");
            Assert.Contains("name=\"EMail\"", page);
            Assert.Contains("name=\"UserName\"", page);
            string name = SignUp(browser, "");
            // The same browser that signed up sees the creation message on the next sign-in page,
            // so the message is carried with that visitor.
            Assert.Contains(Resources.SignUp.SuccessAccountCreation, browser.Text("/en/SignIn/SignIn"));
            // An empty user name must show the required-field text rather than a wrong-password
            // message.
            Assert.Contains(Resources.SignIn.rfvUserName, browser.Text("/en/SignIn/SignIn", "UserName=&Password=x"));
            // A known user with the wrong password gets the text numbered 100012, the same number
            // the library raises for a bad password.
            Assert.Contains(ExceptionManager.GetMessage(100012), browser.Text("/en/SignIn/SignIn", "UserName=" + name + "&Password=wrong"));
            // A correct sign-in answers with a redirect to the site root instead of a page.
            Assert.Equal("/", Location(browser.Send("/en/SignIn/SignIn", "UserName=" + name + "&Password=Pw1")));
        }

        [Theory]
        [InlineData("")]
        [InlineData("Mobile")]
        public void ProfileChangesShowOnTheNextVisitAndTheNewPasswordSignsIn(string m)
        {
            Site.Browser browser = new Site.Browser();
            string name = SignedIn(browser, m);
            // PersonalId is the user name, as SignUp set it; %40 is the form-encoded @ of the
            // e-mail.
            string form = "PersonalId=" + name + "&FirstName=Renamed&LastName=Test&EMail=" + name + "%40example.org&TelNumber1=555-0199";
            Assert.Contains(Resources.Profile.UpdateSuccess, browser.Text("/en/Profile/UpdateProfile" + m, form));
            Assert.Contains("value=\"Renamed\"", browser.Text("/en/Profile/UpdateProfile" + m));
            // Password comes last, so each call only appends the current password to try.
            string account = "Username=" + name + "&NewPassword=Pw2&Question=Pet%3F&Answer=Rex&Password=";
            // A wrong current password must block the whole account change, including the new
            // password.
            Assert.Contains(Resources.Profile.IsNotCurrentPass, browser.Text("/en/Profile/UpdateAccount" + m, account + "wrong"));
            Assert.Contains(Resources.Profile.UpdateSuccess, browser.Text("/en/Profile/UpdateAccount" + m, account + "Pw1"));
            // The new question is read back decoded from %3F.
            Assert.Contains("value=\"Pet?\"", browser.Text("/en/Profile/UpdateAccount" + m));
            // A new Browser proves that Pw2 works without the session that made the change.
            Assert.Equal("/", Location(new Site.Browser().Send("/en/SignIn/SignIn", "UserName=" + name + "&Password=Pw2")));
        }

        [Theory]
        [InlineData("")]
        [InlineData("Mobile")]
        public void PasswordRecoveryTakesTheAnswerThenTheNewPassword(string m)
        {
            // The customer is made on one browser and recovered on another, so recovery starts
            // with no session.
            string name = SignUp(new Site.Browser(), m);
            Site.Browser browser = new Site.Browser();
            // Changing the password before the question has been answered sends the visitor back
            // to the first recovery step.
            Assert.Equal("/en/Support/RecoveryPassword" + m, Location(browser.Send("/en/Support/ChangePassword" + m, "CorrectAnswer=Oslo&ConfirmNewPassword=x")));
            // Naming the user shows the question that was stored at sign-up.
            Assert.Contains("City?", browser.Text("/en/Support/RecoveryPassword" + m, "Username=" + name));
            Assert.Contains(ExceptionManager.GetMessage(100008), browser.Text("/en/Support/ValidatePasswordAnswer" + m, "SecretAnswer=Rome"));
            // Only the right answer leads to the form that sets the new password.
            Assert.Contains("name=\"ConfirmNewPassword\"", browser.Text("/en/Support/ValidatePasswordAnswer" + m, "SecretAnswer=Oslo"));
            Assert.Contains(Resources.Support.ChangeSucess, browser.Text("/en/Support/ChangePassword" + m, "CorrectAnswer=Oslo&ConfirmNewPassword=Pw3"));
            Assert.Equal("/", Location(browser.Send("/en/SignIn/SignIn", "UserName=" + name + "&Password=Pw3")));
        }

        [Fact]
        public void UserNameRecoveryAsksTheAnswerOfThePersonalIdsAccount()
        {
            string name = SignUp(new Site.Browser(), "");
            Site.Browser browser = new Site.Browser();
            // The prefix makes a personal id that no customer has.
            Assert.Contains(Resources.Support.Nousernamefound, browser.Text("/en/Support/Validatepersonalid", "personalid=nobody-" + name));
            Assert.Contains("City?", browser.Text("/en/Support/Validatepersonalid", "personalid=" + name));
            // A wrong answer gives the same not-found text as an unknown personal id.
            Assert.Contains(Resources.Support.Nousernamefound, browser.Text("/en/Support/ValidatePasswordAnswerUser", "SecretAnswer=Rome"));
            Assert.Contains("message-Success", browser.Text("/en/Support/ValidatePasswordAnswerUser", "SecretAnswer=Oslo"));
        }

        [Fact]
        public void ATrustedDeviceSignsItsCustomerInAgainUntilDeleted()
        {
            Site.Browser browser = new Site.Browser();
            string name = SignUp(browser, "Mobile");
            // The device path ends the sign-in URL; its first segment is the UUID that the list
            // and Delete use.
            string device = "/dev-" + name + "/Phone";
            Assert.Equal("/en/Home/MobileSummary", Location(browser.Send("/en/SignIn/SignInMobile" + device, "UserName=" + name + "&Password=Pw1")));
            Site.Browser phone = new Site.Browser();
            // A new browser on the same device URL is sent to the root without a form, so the
            // device alone signs its customer in.
            Assert.Equal("/", Location(phone.Send("/en/SignIn/SignInMobile" + device)));
            Site.Browser revived = new Site.Browser();
            // A fresh browser on the mobile profile page is redirected to the same URL; the
            // request after that shows the device's customer.
            Assert.Equal("/en/Profile/UpdateProfileMobile" + device, Location(revived.Send("/en/Profile/UpdateProfileMobile" + device)));
            Assert.Contains("value=\"" + name + "\"", revived.Text("/en/Profile/UpdateProfileMobile" + device));
            Assert.Contains("dev-" + name, phone.Text("/en/TrustedDevice"));
            string other = SignUp(new Site.Browser(), "Mobile");
            // Another customer cannot sign in with a device that is trusted for someone else.
            Assert.Contains(ExceptionManager.GetMessage(100014), new Site.Browser().Text("/en/SignIn/SignInMobile" + device, "UserName=" + other + "&Password=Pw1"));
            Assert.Equal("/en/TrustedDevice", Location(phone.Send("/en/TrustedDevice/Delete", "UUID=dev-" + name)));
            Assert.DoesNotContain("dev-" + name, phone.Text("/en/TrustedDevice"));
            // After deletion the device URL serves the sign-in page with status 200 instead of a
            // redirect.
            using (HttpWebResponse response = new Site.Browser().Send("/en/SignIn/SignInMobile" + device))
                Assert.Equal(HttpStatusCode.OK, response.StatusCode);
        }

        /// <summary>
        /// Signs up a new customer (password Pw1, answer Oslo) on SignUp or SignUpMobile and returns
        /// its user name, which is also its personal id.
        /// </summary>
        private static string SignUp(Site.Browser browser, string m)
        {
            // "u" plus ten hex digits of a new GUID gives an 11-character name that differs on
            // each call.
            string name = "u" + Guid.NewGuid().ToString("N").Substring(0, 10);
            string form = "PersonalId=" + name + "&FirstName=Test&LastName=User&EMail=" + name + "%40example.org&TelNumber1=&UserName=" + name
                + "&Password=Pw1&PasswordRecoveryQuestion=City%3F&PasswordRecoveryAnswer=Oslo";
            // Sign-up succeeds only if it redirects to the sign-in page of the same variant.
            Assert.Equal("/en/SignIn/SignIn" + m, Location(browser.Send("/en/SignUp/SignUp" + m, form)));
            return name;
        }

        /// <summary>
        /// Signs up and signs in on the desktop or mobile pages, then visits the page sign-in sends the
        /// visitor to, as a browser does; that page makes the customer the current one.
        /// </summary>
        private static string SignedIn(Site.Browser browser, string m)
        {
            string name = SignUp(browser, m);
            // The sign-in redirect is followed with Text, because that visit is what makes the
            // customer current.
            browser.Text(Location(browser.Send("/en/SignIn/SignIn" + m, "UserName=" + name + "&Password=Pw1")));
            return name;
        }

        private static string Location(HttpWebResponse response)
        {
            // Disposing the response frees its connection; the indexer gives null when there is no
            // Location header.
            using (response)
                return response.Headers["Location"];
        }
    }
}
