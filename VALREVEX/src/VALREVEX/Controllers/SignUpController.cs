/*
 * Serves the customer self-registration page in a desktop and a mobile variant, each with a GET
 * action that renders an empty registration form and a POST action that creates the customer.
 * Every action first loads the database-backed configurations and fills ViewData with the
 * configuration, label flag, version strings, captcha keys, page title and theme that the view
 * reads. The POST actions check model state and user name availability, create the customer
 * record, then create its login credentials with the client IP, and redirect to the matching
 * sign-in action. Exceptions inside the try blocks become a MessageView in ViewData and the form
 * is rendered again instead of failing the request.
 */
using System;

using System.Web.Mvc;

using JalveTix.Library.Class;

using JalveTix.Library.Interfase;


namespace VALREVEX.Controllers
{
    /// <summary>
    /// Controlador para el registro de usuarios.
    /// </summary>
    [ActionExecute]
    public class SignUpController : Controller
    {
        /// <summary>
        /// Método que retorna la vista del formulario de registro de usuarios.
        /// </summary>
        public ActionResult  SignUp()

        {
            // A fresh Configurations instance per request; its values are only usable after
            // LoadConfigurationsDB runs below.
            VALREVEX.ACFClass.Configurations configuracionLocal = new VALREVEX.ACFClass.Configurations();
            JalveTix.Library.Result.ObjectCustomerForm objetoFormularioCliente = new JalveTix.Library.Result.ObjectCustomerForm();
            Models.Customer modeloForm = new Models.Customer();
            try
            {
                // Must run before GetForm and the ViewData assignments, because both read
                // DefaultLanguage and Theme from this object; if it throws, control jumps to a
                // catch and the view gets an empty model with no configuration in ViewData.
                configuracionLocal.LoadConfigurationsDB();
                // Customer id 0 requests the blank form definition for a new customer, with field
                // labels in the configured default language.
                modeloForm.CustomerFields= Models.Customer.GetForm(CustomerForm.FormTypeFilter.Default, 0
                    , configuracionLocal.DefaultLanguage);

                ViewData["Configurations"] = configuracionLocal;

                // The flag is read from system parameters through the main URL, so each page load
                // makes a separate lookup rather than reading it from the loaded configurations.
                ViewData["EnableLabels"] = VALREVEX.ACFClass.Util.ReadSystemParametersBoolean("Appointment_EnableLabels"
                , VALREVEX.ACFClass.Util.MainURL());
                //Version
                ViewData["VALREVEXVersion"] = VALREVEX.ACFClass.Util.GetMWVersionInf();
                ViewData["VCIMWVersion"] = VALREVEX.ACFClass.Util.GetVersionInf();
                //Llave publica y privada Captcha
                ViewData["reCaptchaPublicKey"] = VALREVEX.ACFClass.Util.reCaptchaPublicKey();
                ViewData["reCaptchaPrivateKey"] = VALREVEX.ACFClass.Util.reCaptchaPrivateKey();     
                
                //Título de la página
                ViewData["PageTitle"] = Resources.SignUp.PageTitle;

                ViewData["UseTheme"] = configuracionLocal.Theme;
            }
            catch (JalveTix.Library.Class.JalveTixException ostoEx)
            {
                // Library exceptions carry their own message and go straight into a MessageView;
                // the view shows it in place of the form's normal content.
                ViewData["MessageView"] = new VALREVEX.ACFClass.MessageView(ostoEx);
            }
            catch (Exception ex)
            {
                // Any other exception is first passed through EExceptionManager with the main URL,
                // so it is wrapped into the library's exception shape before being shown.
                ViewData["MessageView"] = new VALREVEX.ACFClass.MessageView(
                       EExceptionManager.EGetException(VALREVEX.ACFClass.Util.MainURL(), ex, true));
            }

            // The view is rendered in every case, so it must tolerate a model whose CustomerFields
            // was never set when an exception occurred early.
            return View(modeloForm);
        }


        /// <summary>
        /// Método que crea un registro en la BD con la información proporcionada por el usuario.
        /// </summary>
        /// <param name="customerFormCollection">NameValueCollection con datos para registrar</param>
        [HttpPost]
        public ActionResult SignUp(FormCollection customerFormCollection)
        {
            JalveTix.Library.Result.ObjectCustomerAuthentication ocaAutenticacion = new JalveTix.Library.Result.ObjectCustomerAuthentication();
            // Starts at 0 so CreateOrUpdateCustomer treats the submission as a new customer rather
            // than an update, and so the form rebuilt after a failure is the blank one.
            int idCliente = 0;
            string _HostIPv4 = string.Empty;
            VALREVEX.ACFClass.Configurations configuracionLocal = new VALREVEX.ACFClass.Configurations();
            JalveTix.Library.Result.ObjectCustomerForm objetoFormularioCliente = new JalveTix.Library.Result.ObjectCustomerForm();
            Models.Customer modeloForm = new Models.Customer();

            try
            {
                configuracionLocal.LoadConfigurationsDB();
                ViewData["Configurations"] = configuracionLocal;
                ViewData["EnableLabels"] = VALREVEX.ACFClass.Util.ReadSystemParametersBoolean("Appointment_EnableLabels"
                , VALREVEX.ACFClass.Util.MainURL());
                //Version
                ViewData["VALREVEXVersion"] = VALREVEX.ACFClass.Util.GetMWVersionInf();
                ViewData["VCIMWVersion"] = VALREVEX.ACFClass.Util.GetVersionInf();
                //Llave publica y privada Captcha
                ViewData["reCaptchaPublicKey"] = VALREVEX.ACFClass.Util.reCaptchaPublicKey();
                ViewData["reCaptchaPrivateKey"] = VALREVEX.ACFClass.Util.reCaptchaPrivateKey();
                
                //Título de la página
                ViewData["PageTitle"] = Resources.SignUp.PageTitle;
                ViewData["UseTheme"] = configuracionLocal.Theme;
                // The && short-circuits, so the availability lookup runs only for a valid model
                // state; a missing UserName field makes ToString throw, which the general catch
                // turns into a message and the form is shown again.
                if (ModelState.IsValid &&
                    ECustomerAuthentication.AvailableNamesAccount(VALREVEX.ACFClass.Util.MainURL()
                         , customerFormCollection["UserName"].ToString(), "",0,"").AvailableUserName)
                {
                    // Returns the new customer's id; a value of 0 or below means the record was
                    // not created and the code falls through to re-render the form.
                    idCliente = VALREVEX.ACFClass.Util.CreateOrUpdateCustomer
                            (customerFormCollection
                            , CustomerForm.FormTypeFilter.Default
                            , configuracionLocal.DefaultLanguage, idCliente);

                    if (idCliente > 0)
                    {
                        // The client address is recorded with the new credentials; the IPv6
                        // loopback "::1" seen on local requests is mapped to the IPv4 loopback so
                        // the stored value is always in dotted IPv4 form in that case.
                        _HostIPv4 = Util.GetHostIPv4();
                        if (_HostIPv4 == "::1")
                        {
                            _HostIPv4 = "127.0.0.1";
                        }
                        
                        ocaAutenticacion = new JalveTix.Library.Result.ObjectCustomerAuthentication();
                        // Credentials are created only after the customer record exists, because
                        // they are tied to idCliente; the returned result is not inspected, so the
                        // redirect happens whatever it reports.
                        ocaAutenticacion = JalveTix.Library.Interfase.ECustomerAuthentication.CreateCustomerAuthentication
                                (VALREVEX.ACFClass.Util.MainURL(),idCliente, customerFormCollection["UserName"]
                                , customerFormCollection["Password"], customerFormCollection["PasswordRecoveryQuestion"]
                                , customerFormCollection["PasswordRecoveryAnswer"], _HostIPv4, 0, false, "", "");

                        modeloForm.CustomerFields= Models.Customer.GetForm(CustomerForm.FormTypeFilter.Default, idCliente
                        , configuracionLocal.DefaultLanguage);
                        
                        // TempData, not ViewData, is used because the message must survive the
                        // redirect to the sign-in page; Keep preserves it for the next request.
                        TempData["MessageView"] = new VALREVEX.ACFClass.MessageView(VALREVEX.ACFClass.MessageView.Types.Success,
                                          Resources.SignUp.SuccessAccountCreation);
                        TempData.Keep();
                        // Successful registration never renders this view; the user lands on the
                        // desktop sign-in action.
                        return RedirectToAction("SignIn", "SignIn");
                    }
                }
                // Reached when validation fails, the user name is taken, or creation returned no
                // id; the flag is read again before the form is shown.
                ViewData["EnableLabels"] = VALREVEX.ACFClass.Util.ReadSystemParametersBoolean("Appointment_EnableLabels"
                , VALREVEX.ACFClass.Util.MainURL());
            }
            catch (JalveTix.Library.Class.JalveTixException ostoEx)
            {
                ViewData["MessageView"] = new VALREVEX.ACFClass.MessageView(ostoEx);
            }
            catch (Exception ex)
            {
                ViewData["MessageView"] = new VALREVEX.ACFClass.MessageView(
                       EExceptionManager.EGetException(VALREVEX.ACFClass.Util.MainURL(), ex, true));
            }


            // Runs outside the try, so any exception here is not caught and fails the request;
            // with idCliente still 0, or a non-positive creation result, it rebuilds the form for
            // the submitted page.
            modeloForm.CustomerFields = Models.Customer.GetForm(CustomerForm.FormTypeFilter.Default, idCliente
                   , configuracionLocal.DefaultLanguage);
                
            // Re-rendering with the model lets the view show the form again together with any
            // MessageView set above.
            return View(modeloForm);
        }


        /// <summary>
        /// Método que retorna la vista del formulario de registro de usuarios para adaptabilidad móvil
        /// </summary>
        public ActionResult SignUpMobile()

        {
            // Same flow as the desktop GET action, but the form is built last, after all ViewData
            // entries are set, so a failure while loading the form still leaves the configuration
            // data available to the view.
            VALREVEX.ACFClass.Configurations configuracionLocal = new VALREVEX.ACFClass.Configurations();

            JalveTix.Library.Result.ObjectCustomerForm objetoFormularioCliente = new JalveTix.Library.Result.ObjectCustomerForm();
            Models.Customer modeloForm = new Models.Customer();
            try
            {
                configuracionLocal.LoadConfigurationsDB();

                ViewData["Configurations"] = configuracionLocal;

                ViewData["EnableLabels"] = VALREVEX.ACFClass.Util.ReadSystemParametersBoolean("Appointment_EnableLabels"
                , VALREVEX.ACFClass.Util.MainURL());
                //Version
                ViewData["VALREVEXVersion"] = VALREVEX.ACFClass.Util.GetMWVersionInf();
                ViewData["VCIMWVersion"] = VALREVEX.ACFClass.Util.GetVersionInf();
                //Llave publica y privada Captcha
                ViewData["reCaptchaPublicKey"] = VALREVEX.ACFClass.Util.reCaptchaPublicKey();
                ViewData["reCaptchaPrivateKey"] = VALREVEX.ACFClass.Util.reCaptchaPrivateKey();
                
                //Título de la página
                ViewData["PageTitle"] = Resources.SignUp.PageTitle;

                ViewData["UseTheme"] = configuracionLocal.Theme;

                // Id 0 again selects the blank new-customer form in the default language.
                modeloForm.CustomerFields = Models.Customer.GetForm(CustomerForm.FormTypeFilter.Default, 0
                    , configuracionLocal.DefaultLanguage);
            }
            catch (JalveTix.Library.Class.JalveTixException ostoEx)
            {
                ViewData["MessageView"] = new VALREVEX.ACFClass.MessageView(ostoEx);
            }
            catch (Exception ex)
            {
                ViewData["MessageView"] = new VALREVEX.ACFClass.MessageView(
                       EExceptionManager.EGetException(VALREVEX.ACFClass.Util.MainURL(), ex, true));
            }

            return View(modeloForm);
        }


        /// <summary>
        /// Método que crea un registro en la BD con la información proporcionada por el usuario.
        /// </summary>
        /// <param name="customerFormCollection">NameValueCollection con datos para registrar</param>
        [HttpPost]
        public ActionResult SignUpMobile(FormCollection customerFormCollection)
        {
            // Mirrors the desktop POST action step for step; only the success message handling and
            // the redirect target differ.
            JalveTix.Library.Result.ObjectCustomerAuthentication ocaAutenticacion = new JalveTix.Library.Result.ObjectCustomerAuthentication();
            int idCliente = 0;
            string _HostIPv4 = string.Empty;
            VALREVEX.ACFClass.Configurations configuracionLocal = new VALREVEX.ACFClass.Configurations();
            JalveTix.Library.Result.ObjectCustomerForm objetoFormularioCliente = new JalveTix.Library.Result.ObjectCustomerForm();
            Models.Customer modeloForm = new Models.Customer();

            try
            {
                configuracionLocal.LoadConfigurationsDB();
                ViewData["Configurations"] = configuracionLocal;
                ViewData["EnableLabels"] = VALREVEX.ACFClass.Util.ReadSystemParametersBoolean("Appointment_EnableLabels"
                , VALREVEX.ACFClass.Util.MainURL());
                //Version
                ViewData["VALREVEXVersion"] = VALREVEX.ACFClass.Util.GetMWVersionInf();
                ViewData["VCIMWVersion"] = VALREVEX.ACFClass.Util.GetVersionInf();
                //Llave publica y privada Captcha
                ViewData["reCaptchaPublicKey"] = VALREVEX.ACFClass.Util.reCaptchaPublicKey();
                ViewData["reCaptchaPrivateKey"] = VALREVEX.ACFClass.Util.reCaptchaPrivateKey();
                
                //Título de la página
                ViewData["PageTitle"] = Resources.SignUp.PageTitle;

                ViewData["UseTheme"] = configuracionLocal.Theme;
                // Same short-circuit order as the desktop action: availability is queried only
                // when model state is valid.
                if (ModelState.IsValid &&
                    ECustomerAuthentication.AvailableNamesAccount(VALREVEX.ACFClass.Util.MainURL()
                         , customerFormCollection["UserName"].ToString(), "", 0, "").AvailableUserName)
                {
                    // idCliente is 0 here, so the call creates a new customer and returns its id.
                    idCliente = VALREVEX.ACFClass.Util.CreateOrUpdateCustomer
                            (customerFormCollection
                            , CustomerForm.FormTypeFilter.Default
                            , configuracionLocal.DefaultLanguage, idCliente);

                    if (idCliente > 0)
                    {
                        // The same loopback mapping as the desktop action, so both variants store
                        // the address in the same form.
                        _HostIPv4 = Util.GetHostIPv4();
                        if (_HostIPv4 == "::1")
                        {
                            _HostIPv4 = "127.0.0.1";
                        }

                        ocaAutenticacion = new JalveTix.Library.Result.ObjectCustomerAuthentication();
                        ocaAutenticacion = JalveTix.Library.Interfase.ECustomerAuthentication.CreateCustomerAuthentication
                                (VALREVEX.ACFClass.Util.MainURL(), idCliente, customerFormCollection["UserName"]
                                , customerFormCollection["Password"], customerFormCollection["PasswordRecoveryQuestion"]
                                , customerFormCollection["PasswordRecoveryAnswer"], _HostIPv4, 0, false, "", "");

                        modeloForm.CustomerFields = Models.Customer.GetForm(CustomerForm.FormTypeFilter.Default, idCliente
                        , configuracionLocal.DefaultLanguage);

                        // This message is put in ViewData rather than TempData before the
                        // redirect, unlike the desktop action.
                        ViewData["MessageView"] = new VALREVEX.ACFClass.MessageView(VALREVEX.ACFClass.MessageView.Types.Success,
                                          Resources.SignUp.SuccessAccountCreation);
                        // Success sends the user to the mobile sign-in action of the SignIn
                        // controller.
                        return RedirectToAction("SignInMobile", "SignIn");
                    }
                }
                ViewData["EnableLabels"] = VALREVEX.ACFClass.Util.ReadSystemParametersBoolean("Appointment_EnableLabels"
                , VALREVEX.ACFClass.Util.MainURL());
            }
            catch (JalveTix.Library.Class.JalveTixException ostoEx)
            {
                ViewData["MessageView"] = new VALREVEX.ACFClass.MessageView(ostoEx);
            }
            catch (Exception ex)
            {
                ViewData["MessageView"] = new VALREVEX.ACFClass.MessageView(
                       EExceptionManager.EGetException(VALREVEX.ACFClass.Util.MainURL(), ex, true));
            }

            // As in the desktop action, this call sits outside the try, so its exceptions
            // propagate instead of becoming a MessageView.
            modeloForm.CustomerFields = Models.Customer.GetForm(CustomerForm.FormTypeFilter.Default, idCliente
                   , configuracionLocal.DefaultLanguage);

            return View(modeloForm);
        }
    }
}
