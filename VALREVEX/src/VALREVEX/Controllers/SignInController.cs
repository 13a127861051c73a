/*
 * Handles sign-in for desktop and mobile. Each action first loads the application configuration
 * from the database and copies display settings into ViewData, so they are present even when
 * sign-in fails. GET actions may skip the form by reviving a trusted-device session. POST actions
 * check the credentials with ECustomerAuthentication.ValidateCustomer; on success they store the
 * name in Session["UserName"] and redirect to Home. Errors are caught and shown through
 * ViewData["MessageView"] instead of propagating.
 */
using JalveTix.Library.Class;
using JalveTix.Library.Enum;
using JalveTix.Library.Interfase;
using JalveTix.Library.Result;
using System;
using System.Web.Mvc;
using System.Web.Routing;
using VALREVEX.Models;
using Customer = JalveTix.Library.Class.Customer;

namespace VALREVEX.Controllers
{
	/// <summary>
	/// Derives from the plain MVC Controller rather than BaseController, so CurrentCustomerState
	/// and the other BaseController members are not available here.
	/// </summary>
	public class SignInController : Controller
	{
		public ActionResult SignIn()
		{
			ACFClass.Configurations _appConfig = new ACFClass.Configurations();
			bool _revived = false;
			bool _trusted = false;

			try
			{
				_appConfig.LoadConfigurationsDB();

				ViewData["EnableLabels"] = _appConfig.EnableLabels;
				ViewData["VALREVEXVersion"] = _appConfig.VCIMWVersion;
				ViewData["VCIMWVersion"] = _appConfig.VALREVEXVersion;
				ViewData["UseTheme"] = _appConfig.Theme;
				ACFClass.Util.ReviveTrustedDeviceSessionByRoute(RouteData.Values, Session, out _revived, out _trusted);
				// && binds tighter than ||, so this reads as (trusted and revived) or login page
				// disabled. With _trusted true and _revived false, it still redirects when
				// LoginPage is false.
				if (_trusted && _revived || _appConfig.LoginPage == false)
				{
					return RedirectToAction("Index", "Home");
				}

				
				// Mostramos un Mensaje 
				if (TempData["MessageView"] != null)
				{
					// A message left in TempData before a redirect is moved into ViewData and
					// cleared, so it is shown only once.
					ViewData["MessageView"] = TempData["MessageView"];
					TempData["MessageView"] = null;
				}
			}
			catch (JalveTixException exError)
			{
				ViewData["MessageView"] = new VALREVEX.ACFClass.MessageView(exError);
			}
			catch (Exception exError)
			{
				ViewData["MessageView"] = new VALREVEX.ACFClass.MessageView(EExceptionManager.EGetException(VALREVEX.ACFClass.Util.MainURL(), exError, true));
			}
			return View();
		}

		[HttpPost]
		public ActionResult SignIn(ModelUserState userState)
		{
			ObjectCustomerAuthentication _rec = new ObjectCustomerAuthentication();
			string _ipaddress = string.Empty;
			RouteValueDictionary parms = new RouteValueDictionary();
			ACFClass.Configurations _appConfig = new ACFClass.Configurations();

			try
			{
				_appConfig.LoadConfigurationsDB();

				ViewData["EnableLabels"] = _appConfig.EnableLabels;
				ViewData["VALREVEXVersion"] = _appConfig.VCIMWVersion;
				ViewData["VCIMWVersion"] = _appConfig.VALREVEXVersion;
				ViewData["UseTheme"] = _appConfig.Theme;

				Customer customer = new Customer();

				if (ModelState.IsValid)
				{
					// Getting IpV4 Address
					_ipaddress = Util.GetHostIPv4();
					// patch for if we have ipv6 we change to paramenter, we need validate ip ?
					if (_ipaddress == "::1")
					{
						_ipaddress = "127.0.0.1";
					}

					_rec = ECustomerAuthentication.ValidateCustomer(VALREVEX.ACFClass.Util.MainURL(), userState.UserName, userState.Password, _ipaddress, 3, 10);
					// A nonzero ReturnCode is raised as a plain Exception carrying ReturnMessage.
					// The general catch passes it through EExceptionManager before display.
					if (_rec.ReturnCode != 0)
					{
						throw new Exception(_rec.ReturnMessage);
					}

					// Only a positive customer id counts as signed in. A ReturnCode of 0 with
					// customer id 0 re-renders the form with the posted values and no message.
					if (_rec.CustomerId > 0)
					{
						Session["UserName"] = userState.UserName;
						return RedirectToAction("Index", "Home", parms);
					}

					return View(userState);


				}
			}
			catch (JalveTixException exError)
			{
				ViewData["MessageView"] = new VALREVEX.ACFClass.MessageView(exError);
			}
			catch (Exception exError)
			{
				ViewData["MessageView"] = new VALREVEX.ACFClass.MessageView(EExceptionManager.EGetException(VALREVEX.ACFClass.Util.MainURL(), exError, true));
			}
			// Reached when the model is invalid or after an error. The posted model is returned so
			// the fields keep their values.
			return View(userState);
		}
		/// <summary>
		/// Mobile Version
		/// </summary>
		public ActionResult SignInMobile()
		{

			ACFClass.Configurations _appConfig = new ACFClass.Configurations();
			bool _revived = false;
			bool _trusted = false;
			try
			{
				_appConfig.LoadConfigurationsDB();

				ViewData["EnableLabels"] = _appConfig.EnableLabels;
				ViewData["VALREVEXVersion"] = _appConfig.VCIMWVersion;
				ViewData["VCIMWVersion"] = _appConfig.VALREVEXVersion;
				ViewData["Configurations"] = _appConfig;


				ACFClass.Util.ReviveTrustedDeviceSessionByRoute(
					RouteData.Values, Session, out _revived, out _trusted);
				// Unlike SignIn, the LoginPage setting is not consulted here; only a revived
				// trusted session redirects.
				if (_trusted && _revived)
				{
					return RedirectToAction("Index", "Home");
				}
			}
			catch (JalveTixException exError)
			{
				ViewData["MessageView"] = new VALREVEX.ACFClass.MessageView(exError);
			}
			catch (Exception exError)
			{
				ViewData["MessageView"] = new VALREVEX.ACFClass.MessageView(EExceptionManager.EGetException(VALREVEX.ACFClass.Util.MainURL(), exError, true));
			}
			return View();
		}

		[HttpPost]
		public ActionResult SignInMobile(ModelUserState userState)
		{

			ACFClass.Configurations _appConfig = new ACFClass.Configurations();
			Customer customer = new Customer();
			ObjectCustomerAuthentication _rec = new ObjectCustomerAuthentication();
			string _ipaddress = string.Empty;
			RouteValueDictionary parms = new RouteValueDictionary();
			string _UUName = string.Empty;
			string _Collection = string.Empty;
			string _UUID = string.Empty;
			try
			{
				_appConfig.LoadConfigurationsDB();

				ViewData["EnableLabels"] = _appConfig.EnableLabels;
				ViewData["VALREVEXVersion"] = _appConfig.VCIMWVersion;
				ViewData["VCIMWVersion"] = _appConfig.VALREVEXVersion;
				ViewData["UseTheme"] = _appConfig.Theme;
				ViewData["Configurations"] = _appConfig;


				// Holds the site URL that the trusted-device calls and error 100014 below use.
				_Collection = ACFClass.Util.MainURL();
				if (ModelState.IsValid)
				{
					// Getting IpV4 Address
					_ipaddress = Util.GetHostIPv4();

					if (_ipaddress == "::1")
					{
						_ipaddress = "127.0.0.1";
					}

					_rec = ECustomerAuthentication.ValidateCustomer(ACFClass.Util.MainURL(), userState.UserName, userState.Password, _ipaddress, 3, 10);
					if (_rec.ReturnCode != 0)
					{
						throw new Exception(_rec.ReturnMessage);
					}

					// The device id and name come from route values. A missing key makes ToString
					// throw, which the general catch reports as an error.
					_UUID = RouteData.Values["UUID"].ToString();
					_UUName = RouteData.Values["UUName"].ToString();

					if (_rec.CustomerId > 0)
					{
						// "_" is treated like an empty id, meaning no device. In that case the
						// customer is signed in without any trusted-device step.
						if (_rec.CustomerId > 0 && !string.IsNullOrEmpty(_UUID) && !string.IsNullOrWhiteSpace(_UUID) && _UUID != "_")
						{
							// When TrustedDeviceBelongToCustomer returns false, error 100014 is
							// thrown and the device is not saved.
							if (!ECustomer.TrustedDeviceBelongToCustomer(_Collection, _rec.CustomerId, _UUID))
							{
								// Ideally, it would create another device for the customer
								throw EExceptionManager.EGetException(_Collection, 100014, false);
							}

							// Saves the device under this customer with the given name, then sets
							// AutoSignIn to "1" in the current route values.
							ECustomer.TrustedDeviceSave(_Collection, _rec.CustomerId, _UUID, _UUName, true);
							RouteData.Values["AutoSignIn"] = "1";
						}

						Session["UserName"] = userState.UserName;
						// Mobile sign-in lands on Home/MobileSummary instead of Home/Index; parms
						// is empty, so no route values are added.
						return RedirectToAction("MobileSummary", "Home", parms);
					}
				}
			}
			catch (JalveTixException exError)
			{
				ViewData["MessageView"] = new VALREVEX.ACFClass.MessageView(exError);
			}
			catch (Exception exError)
			{
				ViewData["MessageView"] = new VALREVEX.ACFClass.MessageView(EExceptionManager.EGetException(VALREVEX.ACFClass.Util.MainURL(), exError, true));
			}
			// No model is passed back, so after a failure or a zero customer id the form is
			// rendered without the posted values.
			return View();
		}
	}
}
