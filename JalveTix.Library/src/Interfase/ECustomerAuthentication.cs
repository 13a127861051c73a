/*
 * Wraps the remote CustomerAuthentication service of a web API. Each method builds a request for
 * one endpoint under the caller's MainURL, sends it through EClassResultBase.WRequest, and turns
 * the raw reply into an ObjectCustomerAuthentication through its Deserialization method. Every
 * method first adds a trailing slash to MainURL if it is missing, URL-encodes most arguments, and
 * appends TypeSerializer and a random rnd value as the last fields. Seven methods send a form body
 * with POST: those that create, change or reset credentials, plus ValidateCustomer and
 * CustomerAuthenticationUpdate; the rest send a GET with every field in the query string. A
 * nonzero ReturnCode in the reply is always turned into an exception, and the class has no fields,
 * so calls share no state and need no order.
 */
using System;
using System.Linq;
using System.Text;
using JalveTix.Library.Class;
using JalveTix.Library.Result;


namespace JalveTix.Library.Interfase
{
    /// <summary>
    /// Holds no fields. The instance methods (ChangePassword, ChangePasswordQuestionAndAnswer,
    /// GetPasswordQuestion, ResetPassword, Unlock, ValidateUserName, UpdateCustomerSigInReference,
    /// GetSigInReference) need an instance only to be reached, because no call reads or writes
    /// instance state.
    /// </summary>
    public class ECustomerAuthentication
    {
        #region CreateCustomerAuthentication


        /// <summary>
        /// Registers credentials for CustomerId by POSTing them to
        /// CustomerAuthentication/CreateCustomerAuthentication, and returns the deserialized reply.
        /// Each string argument is trimmed before encoding, so none may be null, and surrounding
        /// spaces are dropped: a Password of "  pw1 " is sent as "pw1". A nonzero ReturnCode raises
        /// JalveTixException, which carries the server's ReturnMessage and code.
        /// </summary>
        static public ObjectCustomerAuthentication CreateCustomerAuthentication(string MainURL, int CustomerId, string UserName, string Password, string PasswordQuestion, string PasswordAnswer, string Ip, int FailedPasswordAttemptCount = 0, bool IsLockedOut = false, string InvokedBy = "", string TypeSerializer = "")
        {
            // Placeholder result. It is replaced by the reply only after a zero ReturnCode; on
            // failure an exception leaves the method before the return.
            ObjectCustomerAuthentication oCustomerAuthenticationResult = new ObjectCustomerAuthentication();

            if (!MainURL.EndsWith("/"))
                MainURL = MainURL + "/";

            try
            {
                // Builds the POST body as name=value pairs joined by '&'. HttpUtility.UrlEncode
                // keeps characters such as '&', '=' or spaces from breaking the pairs: "a b&c" is
                // sent as "a+b%26c".
                StringBuilder sb = new StringBuilder();
                sb.Append("CustomerId=");
                sb.Append(CustomerId.ToString());
                sb.Append("&UserName=");
                // Trim runs before encoding, so a null UserName fails here with
                // NullReferenceException and no request is made.
                sb.Append(System.Web.HttpUtility.UrlEncode(UserName.Trim()));
                sb.Append("&Password=");
                sb.Append(System.Web.HttpUtility.UrlEncode(Password.Trim()));
                sb.Append("&FailedPasswordAttemptCount=");
                sb.Append(FailedPasswordAttemptCount.ToString());
                sb.Append("&PasswordQuestion=");
                sb.Append(System.Web.HttpUtility.UrlEncode(PasswordQuestion.Trim()));
                sb.Append("&PasswordAnswer=");
                sb.Append(System.Web.HttpUtility.UrlEncode(PasswordAnswer.Trim()));
                sb.Append("&Ip=");
                sb.Append(System.Web.HttpUtility.UrlEncode(Ip.Trim()));
                sb.Append("&IsLockedOut=");
                // bool.ToString gives "True" or "False", so the default false is sent as
                // IsLockedOut=False.
                sb.Append(System.Web.HttpUtility.UrlEncode(IsLockedOut.ToString().Trim()));
                sb.Append("&InvokedBy=");
                sb.Append(System.Web.HttpUtility.UrlEncode(InvokedBy.ToString().Trim()));
                sb.Append("&TypeSerializer=");
                sb.Append(System.Web.HttpUtility.UrlEncode(TypeSerializer.ToString().Trim()));
                sb.Append("&rnd=");
                // A new random non-negative int is added on every call, so two calls with the same
                // arguments usually produce different request strings.
                sb.Append(new System.Random().Next());

                // WRequest receives the full endpoint address, the verb and the body. Its raw
                // reply goes straight to ObjectCustomerAuthentication.Deserialization, whose
                // result supplies the ReturnCode and ReturnMessage checked below.
                ObjectCustomerAuthentication jalveTixResult = ObjectCustomerAuthentication.Deserialization(EClassResultBase.WRequest(MainURL + "CustomerAuthentication/CreateCustomerAuthentication", "POST", sb.ToString()));

                // Zero means success. Any other code becomes JalveTixException carrying the
                // server's message and code, and the catch blocks pass it on unchanged.
                if (jalveTixResult.ReturnCode != 0)
                {
                    throw new JalveTixException(jalveTixResult.ReturnMessage, jalveTixResult.ReturnCode);
                }

                // Reached only when ReturnCode is zero, so the returned object never carries a
                // failure code.
                oCustomerAuthenticationResult = jalveTixResult;

            }
            catch (JalveTixException)
            {
                // A bare throw keeps the original stack trace. Both handlers pass every exception
                // on, so callers see server errors as JalveTixException and transport or parsing
                // failures as whatever WRequest or Deserialization raised.
                throw;
            }
            catch (Exception)
            {

                throw;
            }
            return oCustomerAuthenticationResult;
        }

        #endregion

        #region ChangePassword

        /// <summary>
        /// Sends OldPassword and NewPassword for CustomerId in a POST to
        /// CustomerAuthentication/ChangePassword, together with MaxInvalidPasswordAttempts and
        /// PasswordAttemptWindow (defaults 3 and 10) as plain fields. Both passwords are trimmed.
        /// Unlike CreateCustomerAuthentication, a failure is raised as a plain Exception built from
        /// ReturnException, not as JalveTixException, so a catch for JalveTixException does not see
        /// it.
        /// </summary>
        public ObjectCustomerAuthentication ChangePassword(string MainURL, int CustomerId, string OldPassword, string NewPassword, string Ip = "", string InvokedBy = "", int MaxInvalidPasswordAttempts = 3, int PasswordAttemptWindow = 10, string TypeSerializer = "")
        {
            ObjectCustomerAuthentication objCustomerAuthenticationResult = new ObjectCustomerAuthentication();
            // This is the object returned; it takes the reply only after ReturnCode is zero.
            ObjectCustomerAuthentication oCustomerAuthenticationResult = new ObjectCustomerAuthentication();

            if (!MainURL.EndsWith("/"))
                MainURL = MainURL + "/";

            try
            {
                StringBuilder sb = new StringBuilder();
                sb.Append("CustomerId=");
                sb.Append(CustomerId.ToString());
                sb.Append("&OldPassword=");
                sb.Append(System.Web.HttpUtility.UrlEncode(OldPassword.Trim()));
                sb.Append("&NewPassword=");
                sb.Append(System.Web.HttpUtility.UrlEncode(NewPassword.Trim()));
                sb.Append("&Ip=");
                sb.Append(System.Web.HttpUtility.UrlEncode(Ip.Trim()));
                sb.Append("&InvokedBy=");
                sb.Append(System.Web.HttpUtility.UrlEncode(InvokedBy.Trim()));
                sb.Append("&MaxInvalidPasswordAttempts=");
                // The numbers are turned into text before encoding, and "3" and "10" pass through
                // UrlEncode unchanged.
                sb.Append(System.Web.HttpUtility.UrlEncode(MaxInvalidPasswordAttempts.ToString().Trim()));
                sb.Append("&PasswordAttemptWindow=");
                sb.Append(System.Web.HttpUtility.UrlEncode(PasswordAttemptWindow.ToString().Trim()));
                sb.Append("&TypeSerializer=");
                sb.Append(System.Web.HttpUtility.UrlEncode(TypeSerializer.ToString().Trim()));
                sb.Append("&rnd=");
                sb.Append(new System.Random().Next());

                ObjectCustomerAuthentication jalveTixResult = ObjectCustomerAuthentication.Deserialization(EClassResultBase.WRequest(MainURL + "CustomerAuthentication/ChangePassword", "POST", sb.ToString()));

                if (jalveTixResult.ReturnCode != 0)
                {
                    // The message of the thrown Exception is the reply's ReturnException text, not
                    // ReturnMessage. If that text is null, Exception falls back to its default
                    // message.
                    throw new Exception(jalveTixResult.ReturnException);
                }
                oCustomerAuthenticationResult = jalveTixResult;
            }
            catch (Exception)
            {
                throw;
            }
            return oCustomerAuthenticationResult;
        }

        #endregion

        #region ChangePasswordQuestionAndAnswer

        /// <summary>
        /// POSTs Password, a new question and a new answer for CustomerId to
        /// CustomerAuthentication/ChangePasswordQuestionAndAnswer. All five string arguments are
        /// trimmed, so none may be null. A nonzero ReturnCode raises Exception with
        /// ReturnException.
        /// </summary>
        public ObjectCustomerAuthentication ChangePasswordQuestionAndAnswer(string MainURL, int CustomerId, string Password, string NewPasswordQuestion, string NewPasswordAnswer, string Ip, string InvokedBy = "", string TypeSerializer = "")
        {
            ObjectCustomerAuthentication oCustomerAuthenticationResult = new ObjectCustomerAuthentication();

            if (!MainURL.EndsWith("/"))
                MainURL = MainURL + "/";


            try
            {
                StringBuilder sb = new StringBuilder();
                sb.Append("CustomerId=");
                sb.Append(CustomerId.ToString());
                sb.Append("&Password=");
                sb.Append(System.Web.HttpUtility.UrlEncode(Password.Trim()));
                sb.Append("&NewPasswordQuestion=");
                sb.Append(System.Web.HttpUtility.UrlEncode(NewPasswordQuestion.Trim()));
                sb.Append("&NewPasswordAnswer=");
                sb.Append(System.Web.HttpUtility.UrlEncode(NewPasswordAnswer.Trim()));
                sb.Append("&Ip=");
                sb.Append(System.Web.HttpUtility.UrlEncode(Ip.Trim()));
                sb.Append("&InvokedBy=");
                sb.Append(System.Web.HttpUtility.UrlEncode(InvokedBy.Trim()));
                sb.Append("&TypeSerializer=");
                sb.Append(System.Web.HttpUtility.UrlEncode(TypeSerializer.ToString().Trim()));
                sb.Append("&rnd=");
                sb.Append(new System.Random().Next());

                ObjectCustomerAuthentication jalveTixResult = ObjectCustomerAuthentication.Deserialization(EClassResultBase.WRequest(MainURL + "CustomerAuthentication/ChangePasswordQuestionAndAnswer", "POST", sb.ToString()));

                if (jalveTixResult.ReturnCode != 0)
                {
                    throw new Exception(jalveTixResult.ReturnException);
                }
            }
            catch (Exception)
            {
                throw;
            }
            // On success this returns the object created at the top of the method; the reply is
            // read only for its ReturnCode and never copied into it.
            return oCustomerAuthenticationResult;
        }

        #endregion

        #region GetPasswordQuestion

        /// <summary>
        /// Fetches data for CustomerId with a GET to CustomerAuthentication/GetPasswordQuestion.
        /// Returns the reply when ReturnCode is zero; otherwise throws Exception with
        /// ReturnException.
        /// </summary>
        public ObjectCustomerAuthentication GetPasswordQuestion(string MainURL, int CustomerId, string TypeSerializer = "")
        {
            ObjectCustomerAuthentication oCustomerAuthenticationResult = new ObjectCustomerAuthentication();

            if (!MainURL.EndsWith("/"))
                MainURL = MainURL + "/";

            try
            {
                StringBuilder sb = new StringBuilder();
                sb.Append(MainURL + "CustomerAuthentication/GetPasswordQuestion?CustomerId=");
                sb.Append(CustomerId.ToString());
                sb.Append("&TypeSerializer=");
                sb.Append(System.Web.HttpUtility.UrlEncode(TypeSerializer.ToString().Trim()));
                sb.Append("&rnd=");
                sb.Append(new System.Random().Next());

                // GET requests pass an empty string as the body, because the URL built above
                // already holds every field.
                ObjectCustomerAuthentication jalveTixResult = ObjectCustomerAuthentication.Deserialization(EClassResultBase.WRequest(sb.ToString(), "GET", ""));

                if (jalveTixResult.ReturnCode != 0)
                {
                    throw new Exception(jalveTixResult.ReturnException);
                }

                oCustomerAuthenticationResult = jalveTixResult;
            }
            catch (Exception)
            {
                throw;
            }
            return oCustomerAuthenticationResult;
        }

        #endregion

        #region GetCustomerPassInfo

        /// <summary>
        /// Static GET of CustomerAuthentication/GetCustomerPassInfo for CustomerId. A nonzero
        /// ReturnCode becomes JalveTixException. The method also rejects a reply whose question and
        /// answer are both blank.
        /// </summary>
        public static ObjectCustomerAuthentication GetCustomerPassInfo(string MainURL, int CustomerId, string TypeSerializer = "")
        {
            ObjectCustomerAuthentication oCustomerAuthenticationResult = new ObjectCustomerAuthentication();

            if (!MainURL.EndsWith("/"))
                MainURL = MainURL + "/";

            try
            {
                StringBuilder sb = new StringBuilder();
                sb.Append(MainURL + "CustomerAuthentication/GetCustomerPassInfo?CustomerId=");
                sb.Append(CustomerId.ToString());
                sb.Append("&TypeSerializer=");
                sb.Append(System.Web.HttpUtility.UrlEncode(TypeSerializer.ToString().Trim()));
                sb.Append("&rnd=");
                sb.Append(new System.Random().Next());

                // The reply is assigned straight to the returned variable. If either check below
                // throws, the caller never receives it.
                oCustomerAuthenticationResult = ObjectCustomerAuthentication.Deserialization(EClassResultBase.WRequest(sb.ToString(), "GET", ""));

                if (oCustomerAuthenticationResult.ReturnCode != 0)
                {
                    throw new JalveTixException(oCustomerAuthenticationResult.ReturnMessage, oCustomerAuthenticationResult.ReturnCode);
                }
                // Throws only when PasswordQuestion and PasswordAnswer are both null, empty or
                // whitespace. A reply with question "Pet?" and answer "" passes and is returned.
                if ((string.IsNullOrEmpty(oCustomerAuthenticationResult.PasswordQuestion)
                    || string.IsNullOrWhiteSpace(oCustomerAuthenticationResult.PasswordQuestion))
                    && (string.IsNullOrEmpty(oCustomerAuthenticationResult.PasswordAnswer)
                    || string.IsNullOrWhiteSpace(oCustomerAuthenticationResult.PasswordAnswer)))
                {
                    // The exception is the one EExceptionManager.EGetException builds from the
                    // normalized MainURL and code 100007, and it is thrown exactly as returned.
                    throw EExceptionManager.EGetException(MainURL, 100007);
                }


            }
            catch (Exception)
            {
                throw;
            }

            return oCustomerAuthenticationResult;
        }

        #endregion

        #region GetPassInfoUserName

        /// <summary>
        /// Runs the same lookup and the same two checks as GetCustomerPassInfo, but keyed by
        /// username on CustomerAuthentication/GetPassInfoUserName. The username is encoded without
        /// trimming, so surrounding spaces are sent as '+': " user1" becomes "+user1".
        /// </summary>
        public static ObjectCustomerAuthentication GetPassInfoUserName(string MainURL, string username, string TypeSerializer = "")
        {
            ObjectCustomerAuthentication oCustomerAuthenticationResult = new ObjectCustomerAuthentication();
            if (!MainURL.EndsWith("/"))
                MainURL = MainURL + "/";
            try
            {
                StringBuilder sb = new StringBuilder();
                sb.Append(MainURL + "CustomerAuthentication/GetPassInfoUserName?username=");
                // username.ToString() throws on a null username before any request is made.
                sb.Append(System.Web.HttpUtility.UrlEncode(username.ToString()));
                sb.Append("&TypeSerializer=");
                sb.Append(System.Web.HttpUtility.UrlEncode(TypeSerializer.ToString().Trim()));
                sb.Append("&rnd=");
                sb.Append(new System.Random().Next());

                oCustomerAuthenticationResult = ObjectCustomerAuthentication.Deserialization(EClassResultBase.WRequest(sb.ToString(), "GET", ""));

                if (oCustomerAuthenticationResult.ReturnCode != 0)
                {
                    throw new JalveTixException(oCustomerAuthenticationResult.ReturnMessage, oCustomerAuthenticationResult.ReturnCode);
                }
                // Same rule as in GetCustomerPassInfo: both fields blank raises the 100007
                // exception, and one filled field is enough for the reply to be returned.
                if ((string.IsNullOrEmpty(oCustomerAuthenticationResult.PasswordQuestion)
                    || string.IsNullOrWhiteSpace(oCustomerAuthenticationResult.PasswordQuestion))
                    && (string.IsNullOrEmpty(oCustomerAuthenticationResult.PasswordAnswer)
                    || string.IsNullOrWhiteSpace(oCustomerAuthenticationResult.PasswordAnswer)))
                {
                    throw EExceptionManager.EGetException(MainURL, 100007);
                }


            }
            catch (Exception)
            {
                throw;
            }

            return oCustomerAuthenticationResult;
        }

        #endregion

        #region ResetPassword

        /// <summary>
        /// Instance method that POSTs PasswordAnswer for CustomerId to
        /// CustomerAuthentication/ResetPassword. It also sends Ip, InvokedBy,
        /// MinRequiredPasswordLength and MinRequiredNonAlphanumericCharacters (defaults 4 and 2). A
        /// nonzero ReturnCode raises JalveTixException; otherwise the deserialized reply is
        /// returned.
        /// </summary>
        public ObjectCustomerAuthentication ResetPassword(string MainURL, int CustomerId, string PasswordAnswer, string Ip, string InvokedBy = "", int MinRequiredPasswordLength = 4, int MinRequiredNonAlphanumericCharacters = 2, string TypeSerializer = "")
        {
            ObjectCustomerAuthentication oCustomerAuthenticationResult = new ObjectCustomerAuthentication();

            if (!MainURL.EndsWith("/"))
                MainURL = MainURL + "/";

            try
            {
                StringBuilder sb = new StringBuilder();
                sb.Append("CustomerId=");
                sb.Append(CustomerId.ToString());
                sb.Append("&PasswordAnswer=");
                // ToString on a string returns that same string, so a null argument still fails
                // with NullReferenceException on this line.
                sb.Append(System.Web.HttpUtility.UrlEncode(PasswordAnswer.ToString().Trim()));
                sb.Append("&Ip=");
                sb.Append(System.Web.HttpUtility.UrlEncode(Ip.ToString().Trim()));
                sb.Append("&InvokedBy=");
                sb.Append(System.Web.HttpUtility.UrlEncode(InvokedBy.ToString().Trim()));
                sb.Append("&MinRequiredPasswordLength=");
                sb.Append(System.Web.HttpUtility.UrlEncode(MinRequiredPasswordLength.ToString().Trim()));
                sb.Append("&MinRequiredNonAlphanumericCharacters=");
                sb.Append(System.Web.HttpUtility.UrlEncode(MinRequiredNonAlphanumericCharacters.ToString().Trim()));
                sb.Append("&TypeSerializer=");
                sb.Append(System.Web.HttpUtility.UrlEncode(TypeSerializer.ToString().Trim()));
                sb.Append("&rnd=");
                sb.Append(new System.Random().Next());

                // The reply goes straight into the returned variable, so on success the caller
                // receives the server's fields.
                oCustomerAuthenticationResult = ObjectCustomerAuthentication.Deserialization(EClassResultBase.WRequest(MainURL + "CustomerAuthentication/ResetPassword", "POST", sb.ToString()));

                if (oCustomerAuthenticationResult.ReturnCode != 0)
                {
                    throw new JalveTixException(oCustomerAuthenticationResult.ReturnMessage, oCustomerAuthenticationResult.ReturnCode);
                }

            }
            catch (Exception)
            {
                throw;
            }
            return oCustomerAuthenticationResult;
        }

        #endregion

        #region ResetPassword2

        /// <summary>
        /// Static method that POSTs an explicit new password, along with PasswordAnswer, Ip and
        /// InvokedBy, to CustomerAuthentication/ResetPassword2. newpassword is trimmed like the
        /// other strings, so it must not be null. Failure raises Exception with ReturnException.
        /// </summary>
        static public ObjectCustomerAuthentication ResetPassword2(string MainURL, int CustomerId, string newpassword, string PasswordAnswer, string Ip, string InvokedBy = "", string TypeSerializer = "")
        {

            ObjectCustomerAuthentication oCustomerAuthenticationResult = new ObjectCustomerAuthentication();


            if (!MainURL.EndsWith("/"))
                MainURL = MainURL + "/";


            try
            {
                StringBuilder sb = new StringBuilder();
                sb.Append("CustomerId=");
                sb.Append(CustomerId.ToString());
                sb.Append("&PasswordAnswer=");
                sb.Append(System.Web.HttpUtility.UrlEncode(PasswordAnswer.ToString().Trim()));
                sb.Append("&Ip=");
                sb.Append(System.Web.HttpUtility.UrlEncode(Ip.ToString().Trim()));
                sb.Append("&InvokedBy=");
                sb.Append(System.Web.HttpUtility.UrlEncode(InvokedBy.ToString().Trim()));
                sb.Append("&NewPassword=");
                sb.Append(System.Web.HttpUtility.UrlEncode(newpassword.ToString().Trim()));
                sb.Append("&TypeSerializer=");
                sb.Append(System.Web.HttpUtility.UrlEncode(TypeSerializer.ToString().Trim()));
                sb.Append("&rnd=");
                sb.Append(new System.Random().Next());

                // The reply is checked only for its ReturnCode. Nothing from it reaches the
                // returned object, so on success the caller receives the empty object made at the
                // start.
                ObjectCustomerAuthentication jalveTixResult = ObjectCustomerAuthentication.Deserialization(EClassResultBase.WRequest(MainURL + "CustomerAuthentication/ResetPassword2", "POST", sb.ToString()));

                if (jalveTixResult.ReturnCode != 0)
                {
                    throw new Exception(jalveTixResult.ReturnException);
                }


            }
            catch (Exception)
            {
                throw;
            }
            return oCustomerAuthenticationResult;

        }

        #endregion

        #region Unlock

        /// <summary>
        /// Instance method that GETs CustomerAuthentication/Unlock for CustomerId, with Ip and
        /// InvokedBy in the query string. A nonzero ReturnCode raises Exception with
        /// ReturnException. On success it returns the object built at entry rather than the reply.
        /// </summary>
        public ObjectCustomerAuthentication Unlock(string MainURL, int CustomerId, string Ip, string InvokedBy = "", string TypeSerializer = "")
        {
            ObjectCustomerAuthentication oCustomerAuthenticationResult = new ObjectCustomerAuthentication();

            if (!MainURL.EndsWith("/"))
                MainURL = MainURL + "/";
            try
            {
                StringBuilder sb = new StringBuilder();
                sb.Append(MainURL + "CustomerAuthentication/Unlock?CustomerId=");
                sb.Append(CustomerId.ToString());
                sb.Append("&Ip=");
                sb.Append(System.Web.HttpUtility.UrlEncode(Ip.ToString().Trim()));
                sb.Append("&InvokedBy=");
                sb.Append(System.Web.HttpUtility.UrlEncode(InvokedBy.ToString().Trim()));
                sb.Append("&TypeSerializer=");
                sb.Append(System.Web.HttpUtility.UrlEncode(TypeSerializer.ToString().Trim()));
                sb.Append("&rnd=");
                sb.Append(new System.Random().Next());

                ObjectCustomerAuthentication jalveTixResult = ObjectCustomerAuthentication.Deserialization(EClassResultBase.WRequest(sb.ToString(), "GET", ""));

                if (jalveTixResult.ReturnCode != 0)
                {
                    throw new Exception(jalveTixResult.ReturnException);
                }
            }
            catch (Exception)
            {
                throw;
            }
            return oCustomerAuthenticationResult;
        }

        #endregion

        #region ValidateCustomer

        /// <summary>
        /// Static check of UserName and Password through a POST to
        /// CustomerAuthentication/ValidateCustomer, which also sends Ip and
        /// MaxInvalidPasswordAttempts and PasswordAttemptWindow (defaults 3 and 10). Returns the
        /// reply when ReturnCode is zero. A code of 1 and every other nonzero code are turned into
        /// different exceptions below.
        /// </summary>
        static public ObjectCustomerAuthentication ValidateCustomer(string MainURL, string UserName, string Password, string Ip, int MaxInvalidPasswordAttempts = 3, int PasswordAttemptWindow = 10, string TypeSerializer = "")
        {
            ObjectCustomerAuthentication oCustomerAuthenticationResult = new ObjectCustomerAuthentication();

            if (!MainURL.EndsWith("/"))
                MainURL = MainURL + "/";
            try
            {
                StringBuilder sb = new StringBuilder();
                sb.Append("UserName=");
                // UserName is trimmed first, so " user1 " is sent as "user1"; the ToString after
                // Trim leaves the string as it is.
                sb.Append(System.Web.HttpUtility.UrlEncode(UserName.Trim().ToString()));
                sb.Append("&Password=");
                sb.Append(System.Web.HttpUtility.UrlEncode(Password.ToString().Trim()));
                sb.Append("&Ip=");
                sb.Append(System.Web.HttpUtility.UrlEncode(Ip.ToString().Trim()));
                sb.Append("&MaxInvalidPasswordAttempts=");
                sb.Append(System.Web.HttpUtility.UrlEncode(MaxInvalidPasswordAttempts.ToString().Trim()));
                sb.Append("&PasswordAttemptWindow=");
                sb.Append(System.Web.HttpUtility.UrlEncode(PasswordAttemptWindow.ToString().Trim()));
                sb.Append("&TypeSerializer=");
                sb.Append(System.Web.HttpUtility.UrlEncode(TypeSerializer.ToString().Trim()));

                sb.Append("&rnd=");
                sb.Append(new System.Random().Next());

                // Unlike most POST calls here, the body carries no CustomerId, and UserName is the
                // only account key sent.
                ObjectCustomerAuthentication jalveTixResult = ObjectCustomerAuthentication.Deserialization(EClassResultBase.WRequest(MainURL + "CustomerAuthentication/ValidateCustomer", "POST", sb.ToString()));

                if (jalveTixResult.ReturnCode != 0)
                {
                    // A ReturnCode of 1 is replaced by the exception EExceptionManager builds for
                    // code 100012, so the server's own message for that case is not passed on.
                    // Codes such as 2 or -1 keep the server's ReturnMessage and code inside
                    // JalveTixException.
                    if (jalveTixResult.ReturnCode == 1)
                    {
                        throw EExceptionManager.EGetException(MainURL, 100012);
                    }
                    else
                    {
                        throw new JalveTixException(jalveTixResult.ReturnMessage, jalveTixResult.ReturnCode);
                    }
                }

                oCustomerAuthenticationResult = jalveTixResult;

            }
            catch (JalveTixException)
            {
                // Both handlers rethrow unchanged, keeping the stack trace of whichever exception
                // was raised above.
                throw;
            }
            catch (Exception)
            {
                throw;
            }
            return oCustomerAuthenticationResult;
        }

        #endregion

        #region ValidateUserName

        /// <summary>
        /// Instance GET of CustomerAuthentication/ValidateUserName with the trimmed UserName.
        /// Returns the reply when ReturnCode is zero; otherwise throws Exception with
        /// ReturnException.
        /// </summary>
        public ObjectCustomerAuthentication ValidateUserName(string MainURL, string UserName, string TypeSerializer = "")
        {
            ObjectCustomerAuthentication oCustomerAuthenticationResult = new ObjectCustomerAuthentication();

            if (!MainURL.EndsWith("/"))
                MainURL = MainURL + "/";


            try
            {
                StringBuilder sb = new StringBuilder();
                sb.Append(MainURL + "CustomerAuthentication/ValidateUserName?UserName=");
                sb.Append(System.Web.HttpUtility.UrlEncode(UserName.Trim().ToString()));
                sb.Append("&TypeSerializer=");
                sb.Append(System.Web.HttpUtility.UrlEncode(TypeSerializer.ToString().Trim()));
                sb.Append("&rnd=");
                sb.Append(new System.Random().Next());

                ObjectCustomerAuthentication jalveTixResult = ObjectCustomerAuthentication.Deserialization(EClassResultBase.WRequest(sb.ToString(), "GET", ""));

                if (jalveTixResult.ReturnCode != 0)
                {
                    throw new Exception(jalveTixResult.ReturnException);
                }

                oCustomerAuthenticationResult = jalveTixResult;

            }
            catch (Exception)
            {
                throw;
            }
            return oCustomerAuthenticationResult;
        }

        #endregion

        #region UpdateCustomerSigInReference

        /// <summary>
        /// Instance GET of CustomerAuthentication/UpdateCustomerSigInReference for CustomerId. A
        /// nonzero ReturnCode raises Exception with ReturnException. On success the object created
        /// at entry is returned, not the reply.
        /// </summary>
        public ObjectCustomerAuthentication UpdateCustomerSigInReference(string MainURL, int CustomerId, string TypeSerializer = "")
        {
            ObjectCustomerAuthentication oCustomerAuthenticationResult = new ObjectCustomerAuthentication();

            if (!MainURL.EndsWith("/"))
                MainURL = MainURL + "/";

            try
            {
                StringBuilder sb = new StringBuilder();
                sb.Append(MainURL + "CustomerAuthentication/UpdateCustomerSigInReference?CustomerId=");
                // An int's text holds only digits and possibly a minus sign, so Trim and UrlEncode
                // leave it unchanged: 42 is sent as "42".
                sb.Append(System.Web.HttpUtility.UrlEncode(CustomerId.ToString().Trim().ToString()));
                sb.Append("&TypeSerializer=");
                sb.Append(System.Web.HttpUtility.UrlEncode(TypeSerializer.ToString().Trim()));
                sb.Append("&rnd=");
                sb.Append(new System.Random().Next());

                ObjectCustomerAuthentication jalveTixResult = ObjectCustomerAuthentication.Deserialization(EClassResultBase.WRequest(sb.ToString(), "GET", ""));

                if (jalveTixResult.ReturnCode != 0)
                {
                    throw new Exception(jalveTixResult.ReturnException);
                }

            }
            catch (Exception)
            {
                throw;
            }
            return oCustomerAuthenticationResult;
        }

        #endregion

        #region GetSigInReference

        /// <summary>
        /// GETs CustomerAuthentication/GetSigInReference. Unlike UpdateCustomerSigInReference,
        /// CustomerId is a string here, so it is trimmed and encoded and must not be null. Returns
        /// the reply when ReturnCode is zero; otherwise throws Exception with ReturnException.
        /// </summary>
        public ObjectCustomerAuthentication GetSigInReference(string MainURL, string CustomerId, string TypeSerializer = "")
        {
            ObjectCustomerAuthentication oCustomerAuthenticationResult = new ObjectCustomerAuthentication();

            if (!MainURL.EndsWith("/"))
                MainURL = MainURL + "/";

            try
            {
                StringBuilder sb = new StringBuilder();
                sb.Append(MainURL + "CustomerAuthentication/GetSigInReference?CustomerId=");
                sb.Append(System.Web.HttpUtility.UrlEncode(CustomerId.ToString().Trim().ToString()));
                sb.Append("&TypeSerializer=");
                sb.Append(System.Web.HttpUtility.UrlEncode(TypeSerializer.ToString().Trim()));
                sb.Append("&rnd=");
                sb.Append(new System.Random().Next());

                ObjectCustomerAuthentication jalveTixResult = ObjectCustomerAuthentication.Deserialization(EClassResultBase.WRequest(sb.ToString(), "GET", ""));

                if (jalveTixResult.ReturnCode != 0)
                {
                    throw new Exception(jalveTixResult.ReturnException);
                }

                oCustomerAuthenticationResult = jalveTixResult;

            }
            catch (Exception)
            {
                throw;
            }
            return oCustomerAuthenticationResult;
        }

        #endregion

        #region AvaialableUserName

        /// <summary>
        /// Static GET of CustomerAuthentication/AvaialableUserName for UserName and customerid.
        /// Returns the reply when ReturnCode is zero and throws Exception with ReturnException
        /// otherwise.
        /// </summary>
        public static ObjectCustomerAuthentication AvaialableUserName(string MainURL, int customerid, string UserName, string TypeSerializer = "")
        {
            ObjectCustomerAuthentication oCustomerAuthenticationResult = new ObjectCustomerAuthentication();


            if (!MainURL.EndsWith("/"))
                MainURL = MainURL + "/";

            try
            {
                StringBuilder sb = new StringBuilder();
                sb.Append(MainURL + "CustomerAuthentication/AvaialableUserName?UserName=");
                // UserName is neither trimmed nor called on, so a null UserName is sent as an
                // empty value: HttpUtility.UrlEncode returns null for null, and
                // StringBuilder.Append adds nothing for a null string.
                sb.Append(System.Web.HttpUtility.UrlEncode(UserName));
                sb.Append("&customerId=");
                // The field name here is customerId, with a lower-case c, whereas most other
                // endpoints in this class use CustomerId.
                sb.Append(Convert.ToString(customerid));
                sb.Append("&TypeSerializer=");
                sb.Append(System.Web.HttpUtility.UrlEncode(TypeSerializer.ToString().Trim()));
                sb.Append("&rnd=");
                sb.Append(new System.Random().Next());

                ObjectCustomerAuthentication jalveTixResult = ObjectCustomerAuthentication.Deserialization(EClassResultBase.WRequest(sb.ToString(), "GET", ""));

                if (jalveTixResult.ReturnCode != 0)
                {
                    throw new Exception(jalveTixResult.ReturnException);
                }
                oCustomerAuthenticationResult = jalveTixResult;
            }
            catch (Exception)
            {
                throw;
            }
            return oCustomerAuthenticationResult;
        }

        #endregion

        #region CustomerAuthenticationUpdate

        /// <summary>
        /// Static POST to CustomerAuthentication/CustomerAuthenticationUpdate using the field names
        /// customerid, userName, password, newpassquestion and newpassanswerquestion. password,
        /// newquestion and newanswer are trimmed and must not be null; UserName is encoded
        /// untrimmed. A nonzero ReturnCode raises Exception with ReturnException, and success
        /// returns the object built at entry, not the reply.
        /// </summary>
        public static ObjectCustomerAuthentication CustomerAuthenticationUpdate(string MainURL, int customerid, string UserName, string password, string newquestion, string newanswer, string TypeSerializer = "")
        {
            ObjectCustomerAuthentication oCustomerAuthenticationResult = new ObjectCustomerAuthentication();


            if (!MainURL.EndsWith("/"))
                MainURL = MainURL + "/";

            try
            {
                StringBuilder sb = new StringBuilder();
                sb.Append("customerid=");
                sb.Append(Convert.ToString(customerid));
                sb.Append("&userName=");
                sb.Append(System.Web.HttpUtility.UrlEncode(UserName));
                sb.Append("&password=");
                sb.Append(System.Web.HttpUtility.UrlEncode(password.Trim()));
                sb.Append("&newpassquestion=");
                sb.Append(System.Web.HttpUtility.UrlEncode(newquestion.Trim()));
                sb.Append("&newpassanswerquestion=");
                sb.Append(System.Web.HttpUtility.UrlEncode(newanswer.Trim()));
                sb.Append("&TypeSerializer=");
                sb.Append(System.Web.HttpUtility.UrlEncode(TypeSerializer.ToString().Trim()));
                sb.Append("&rnd=");
                sb.Append(new System.Random().Next());

                ObjectCustomerAuthentication jalveTixResult = ObjectCustomerAuthentication.Deserialization(EClassResultBase.WRequest(MainURL + "CustomerAuthentication/CustomerAuthenticationUpdate", "POST", sb.ToString()));

                if (jalveTixResult.ReturnCode != 0)
                {
                    throw new Exception(jalveTixResult.ReturnException);
                }
            }
            catch (Exception)
            {
                throw;
            }
            return oCustomerAuthenticationResult;
        }

        #endregion

        #region AvailableNamesAccount

        /// <summary>
        /// Static GET of CustomerAuthentication/AvailableNamesAccount with username and the
        /// optional personalId and customerId. With the defaults the query reads
        /// "username=…&amp;personalId=&amp;customerId=0&amp;TypeSerializer=&amp;rnd=…". A nonzero
        /// ReturnCode raises JalveTixException with the server's message and code; otherwise the
        /// reply is returned.
        /// </summary>
        public static ObjectCustomerAuthentication AvailableNamesAccount(string MainURL, string username, string personalId = "", int customerId = 0, string TypeSerializer = "")
        {
            ObjectCustomerAuthentication oCustomerAuthenticationResult = new ObjectCustomerAuthentication();

            if (!MainURL.EndsWith("/"))
                MainURL = MainURL + "/";

            try
            {
                StringBuilder sb = new StringBuilder();
                sb.Append(MainURL + "CustomerAuthentication/AvailableNamesAccount?username=");
                sb.Append(System.Web.HttpUtility.UrlEncode(username));
                sb.Append("&personalId=");
                // Convert.ToString of a string returns it unchanged, including null, so a null
                // personalId is sent as an empty value after encoding.
                sb.Append(System.Web.HttpUtility.UrlEncode(Convert.ToString(personalId)));
                sb.Append("&customerId=");
                sb.Append(Convert.ToString(customerId));
                sb.Append("&TypeSerializer=");
                sb.Append(System.Web.HttpUtility.UrlEncode(TypeSerializer.ToString().Trim()));
                sb.Append("&rnd=");
                sb.Append(new System.Random().Next());

                ObjectCustomerAuthentication jalveTixResult = ObjectCustomerAuthentication.Deserialization(EClassResultBase.WRequest(sb.ToString(), "GET", ""));

                if (jalveTixResult.ReturnCode != 0)
                {
                    throw new JalveTixException(jalveTixResult.ReturnMessage, jalveTixResult.ReturnCode);
                }
                else
                {
                    oCustomerAuthenticationResult = jalveTixResult;
                }
            }
            catch (Exception)
            {
                throw;
            }
            return oCustomerAuthenticationResult;
        }

        #endregion

        #region RecoverUserName

        /// <summary>
        /// Static GET of CustomerAuthentication/RecoverUserName with personalId and languageCode
        /// (default "en"); neither value is trimmed. Returns the reply when ReturnCode is zero and
        /// throws JalveTixException with the server's message and code otherwise.
        /// </summary>
        public static ObjectCustomerAuthentication RecoverUserName(string MainURL, string personalId, string languageCode = "en", string TypeSerializer = "")
        {
            ObjectCustomerAuthentication oCustomerAuthenticationResult = new ObjectCustomerAuthentication();

            if (!MainURL.EndsWith("/"))
                MainURL = MainURL + "/";
            try
            {
                StringBuilder sb = new StringBuilder();
                sb.Append(MainURL + "CustomerAuthentication/RecoverUserName?personalId=");
                sb.Append(System.Web.HttpUtility.UrlEncode(personalId));
                sb.Append("&languageCode=");
                sb.Append(System.Web.HttpUtility.UrlEncode(languageCode));
                sb.Append("&TypeSerializer=");
                sb.Append(System.Web.HttpUtility.UrlEncode(TypeSerializer.ToString().Trim()));
                sb.Append("&rnd=");
                sb.Append(new System.Random().Next());

                ObjectCustomerAuthentication jalveTixResult = ObjectCustomerAuthentication.Deserialization(EClassResultBase.WRequest(sb.ToString(), "GET", ""));

                if (jalveTixResult.ReturnCode != 0)
                {
                    throw new JalveTixException(jalveTixResult.ReturnMessage, jalveTixResult.ReturnCode);
                }
                else
                {
                    oCustomerAuthenticationResult = jalveTixResult;
                }
            }
            catch (Exception)
            {
                throw;
            }
            return oCustomerAuthenticationResult;
        }

        #endregion

        #region RecoverUserPassword

        /// <summary>
        /// Same shape and error handling as RecoverUserName, but the request goes to the endpoint
        /// named RecoverPassword, so the method name and the endpoint name differ.
        /// </summary>
        public static ObjectCustomerAuthentication RecoverUserPassword(string MainURL, string personalId, string languageCode = "en", string TypeSerializer = "")
        {
            ObjectCustomerAuthentication oCustomerAuthenticationResult = new ObjectCustomerAuthentication();

            if (!MainURL.EndsWith("/"))
                MainURL = MainURL + "/";

            try
            {
                StringBuilder sb = new StringBuilder();
                sb.Append(MainURL + "CustomerAuthentication/RecoverPassword?personalId=");
                sb.Append(System.Web.HttpUtility.UrlEncode(personalId));
                sb.Append("&languageCode=");
                sb.Append(System.Web.HttpUtility.UrlEncode(languageCode));
                sb.Append("&TypeSerializer=");
                sb.Append(System.Web.HttpUtility.UrlEncode(TypeSerializer.ToString().Trim()));
                sb.Append("&rnd=");
                sb.Append(new System.Random().Next());

                ObjectCustomerAuthentication jalveTixResult = ObjectCustomerAuthentication.Deserialization(EClassResultBase.WRequest(sb.ToString(), "GET", ""));

                if (jalveTixResult.ReturnCode != 0)
                {
                    throw new JalveTixException(jalveTixResult.ReturnMessage, jalveTixResult.ReturnCode);
                }
                else
                {
                    oCustomerAuthenticationResult = jalveTixResult;
                }
            }
            catch (Exception)
            {
                throw;
            }
            return oCustomerAuthenticationResult;
        }

        #endregion
    }

}
