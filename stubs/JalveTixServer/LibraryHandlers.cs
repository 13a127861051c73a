// The stand-in's answers to the library's public calls that the VALREVEX site does not make:
// customers' custom properties and devices, the authentication calls, application users, ACF
// scripts and custom property definitions. LibraryQueueHandlers.cs and LibraryMailHandlers.cs hold
// the rest.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using JalveTix.Library.Class;
using JalveTix.Library.Result;

namespace JalveTixServer
{
    /// <summary>
    /// An ACF script: Kind is System, Group, Service (Key = service id) or QF (Key = script id, with
    /// a Function). Its Data and GotoPage are resolved with the caller's context (#CustomerId, #Name,
    /// ... as DefaultHelper resolves them, plus #CustomerName and #Data).
    /// </summary>
    public class Script
    {
        public int Id;
        public string Kind;
        public int Key;
        public string Function;
        public string Command;
        public string GotoPage;
        public string Data;
    }

    public static partial class Program
    {
        /// <summary>
        /// Failed password changes per customer, and the customers locked out by them.
        /// </summary>
        private static readonly Dictionary<int, List<DateTime>> Failures = new Dictionary<int, List<DateTime>>();
        private static readonly HashSet<int> LockedOut = new HashSet<int>();

        /// <summary>
        /// Answers through another path's handler; its refusal becomes this call's refusal.
        /// </summary>
        private static T Call<T>(string path, Q q) where T : ResultObjectBase
        {
            T result = (T)Routes[path](q);
            if (result.ReturnCode != 0)
            {
                throw new Fail(result.ReturnMessage, result.ReturnCode);
            }
            return result;
        }

        private static void AddLibraryRoutes()
        {
            AddLibraryCustomerRoutes();
            AddLibraryQueueRoutes();
            AddLibraryMailRoutes();
        }

        private static AppUser UserOf(int id)
        {
            return Known(S.AppUsers.FirstOrDefault(u => u.Id == id), "application user", id);
        }

        private static void AddLibraryCustomerRoutes()
        {
            #region Custom properties, entity types, id types, trusted devices
            On<ObjectCustomProperty>("CustomProperty/Get", (q, r) =>
                r.CustomProperty = Known(S.PropertyDefinitions.FirstOrDefault(p => p.Id == q.I("PropertyId")), "custom property", q.I("PropertyId")));
            Func<Q, List<CustomProperty>> definitions = q => S.PropertyDefinitions
                .Where(p => (p.IsActive || !q.B("activeOnly")) && (int)p.ObjectType == q.I("PropertyObjectType") && Same(p.ExtRef, q.S("extRef"))).ToList();
            On<ObjectCustomProperty>("CustomProperty/GetAll", (q, r) => r.ListCustomProperty = definitions(q));
            On<ObjectCustomProperty>("CustomProperty/GetAllByExtRef", (q, r) => r.ListCustomProperty = definitions(q));
            On<ObjectEntityTypes>("EntityTypes/GetAll", (q, r) => r.EntityTypesList = S.EntityTypes.Where(t => t.IsActive || !q.B("activeOnly")).ToList());
            On<ObjectEntityTypes>("EntityTypes/GetCustomProperties", (q, r) =>
            {
                r.EntityTypeInformation = Known(S.EntityTypes.FirstOrDefault(t => t.Id == q.I("entityTypeId")), "entity type", q.I("entityTypeId"));
                r.ProcessCustomPropertiesDictionary = S.CustomProperties.Where(p => p.EntityTypeId == r.EntityTypeInformation.Id && (p.IsActive || !q.B("activeOnly"))).ToList();
            });
            On<ObjectCustomerIdType>("CustomerIdType/GetAll", (q, r) => r.CustomerIdTypesList = S.IdTypes.Where(t => t.IsActive || !q.B("ActiveOnly")).ToList());

            // The value must be one of a list property's values and match the property's validation expression.
            Action<Q, CustomProperty> setProperty = (q, definition) =>
            {
                Customer customer = CustomerOf(q.I("CustomerId"));
                string value = q.S("propertyValue");
                if (definition.ObjectType != CustomProperty.PropertyObjectType.Customer || !definition.IsActive)
                {
                    throw new Fail("The property " + definition.Name + " is not an active customer property.");
                }
                if ((definition.ValueType == CustomProperty.PropertyValueType.List && !(definition.ValueList ?? "").Split(',').Contains(value))
                    || (!string.IsNullOrEmpty(definition.ValidationExpression) && !Regex.IsMatch(value, definition.ValidationExpression)))
                {
                    throw new Fail("The value " + value + " is not valid for " + definition.Name + ". " + definition.ValidationDescription);
                }
                customer.CustomProperties = customer.CustomProperties ?? new List<CustomProperty>();
                customer.CustomProperties.RemoveAll(p => p.Id == definition.Id);
                customer.CustomProperties.Add(new CustomProperty { Id = definition.Id, Name = definition.Name, ExtRef = definition.ExtRef, ObjectType = definition.ObjectType, ValueType = definition.ValueType, PropertyValue = value });
            };
            On<ResultObjectBase>("Customer/CustomerSetCustomPropertyByPropertyId", (q, r) =>
                setProperty(q, Known(S.PropertyDefinitions.FirstOrDefault(p => p.Id == q.I("PropertyId")), "custom property", q.I("PropertyId"))));
            On<ResultObjectBase>("Customer/CustomerSetCustomPropertyByPropertyName", (q, r) =>
                setProperty(q, Known(S.PropertyDefinitions.FirstOrDefault(p => q.S("PropertyName") != "" && Same(p.Name, q.S("PropertyName"))), "custom property named", q.S("PropertyName"))));
            On<ObjectVALREVEX_CustomerTrustedDevice>("Customer/CustomerTrustedDeviceDelete", (q, r) =>
            {
                // CTDI 0 deletes all the customer's devices.
                CustomerOf(q.I("CustomerId"));
                if (Devices.RemoveAll(d => d.CustomerId == q.I("CustomerId") && (q.I("CTDI") == 0 || d.Id == q.I("CTDI"))) == 0)
                {
                    throw new Fail("The customer " + q.I("CustomerId") + " has no trusted device " + q.I("CTDI") + ".");
                }
                r.TrustedDeviceDeleteResult = true;
            });
            #endregion

            #region Authentication
            // Wrong old passwords count within PasswordAttemptWindow minutes; MaxInvalidPasswordAttempts
            // of them lock the account until Unlock.
            On<ObjectCustomerAuthentication>("CustomerAuthentication/ChangePassword", (q, r) =>
            {
                Account account = AccountOf(q.I("CustomerId"));
                if (LockedOut.Contains(account.CustomerId))
                {
                    throw new Fail("The account of the customer " + account.CustomerId + " is locked.", -3);
                }
                if (account.Password != q.S("OldPassword"))
                {
                    List<DateTime> failures = Failures.ContainsKey(account.CustomerId) ? Failures[account.CustomerId] : Failures[account.CustomerId] = new List<DateTime>();
                    failures.Add(DateTime.Now);
                    failures.RemoveAll(t => t < DateTime.Now.AddMinutes(-Math.Max(1, q.I("PasswordAttemptWindow"))));
                    if (failures.Count >= Math.Max(1, q.I("MaxInvalidPasswordAttempts")))
                    {
                        LockedOut.Add(account.CustomerId);
                    }
                    throw new Fail("The old password is not valid.", -3);
                }
                if (q.S("NewPassword") == "")
                {
                    throw new Fail("The new password is empty.");
                }
                account.Password = q.S("NewPassword");
                Failures.Remove(account.CustomerId);
                r.CustomerId = account.CustomerId;
                r.IsValidCustomer = true;
            });
            On<ObjectCustomerAuthentication>("CustomerAuthentication/ChangePasswordQuestionAndAnswer", (q, r) =>
            {
                Account account = AccountOf(q.I("CustomerId"));
                if (account.Password != q.S("Password") || q.S("NewPasswordQuestion") == "" || q.S("NewPasswordAnswer") == "")
                {
                    throw new Fail("The password is not valid, or the new question or answer is empty.", -3);
                }
                account.PasswordQuestion = q.S("NewPasswordQuestion");
                account.PasswordAnswer = q.S("NewPasswordAnswer");
            });
            On<ObjectCustomerAuthentication>("CustomerAuthentication/GetPasswordQuestion", (q, r) =>
            {
                Account account = AccountOf(q.I("CustomerId"));
                r.CustomerId = account.CustomerId;
                r.PasswordQuestion = account.PasswordQuestion;
            });
            On<ObjectCustomerAuthentication>("CustomerAuthentication/ResetPassword", (q, r) =>
            {
                // A new random password of the asked length, with the asked number of non-alphanumeric characters.
                Account account = AccountOf(q.I("CustomerId"));
                if (q.S("PasswordAnswer") == "" || !Same(account.PasswordAnswer, q.S("PasswordAnswer")))
                {
                    throw new Fail("The answer to the password question is not correct.");
                }
                Random random = new Random();
                int others = Math.Max(0, q.I("MinRequiredNonAlphanumericCharacters"));
                string password = new string(Enumerable.Range(0, Math.Max(8, q.I("MinRequiredPasswordLength")) - others).Select(i => "abcdefghjkmnpqrstuvwxyz23456789"[random.Next(31)]).ToArray())
                    + new string(Enumerable.Range(0, others).Select(i => "#$%*!"[random.Next(5)]).ToArray());
                account.Password = r.NewPassword = password;
                r.CustomerId = account.CustomerId;
                r.WasNewPasswordReset = true;
            });
            On<ObjectCustomerAuthentication>("CustomerAuthentication/Unlock", (q, r) =>
            {
                r.CustomerId = AccountOf(q.I("CustomerId")).CustomerId;
                LockedOut.Remove(r.CustomerId);
                Failures.Remove(r.CustomerId);
            });
            On<ObjectCustomerAuthentication>("CustomerAuthentication/ValidateUserName", (q, r) =>
            {
                r.CustomerId = Known(AccountOf(q.S("UserName")), "account with the user name", q.S("UserName")).CustomerId;
                r.IsValidUserName = true;
            });
            On<ObjectCustomerAuthentication>("CustomerAuthentication/UpdateCustomerSigInReference", (q, r) =>
            {
                // Records a sign-in now.
                Account account = AccountOf(q.I("CustomerId"));
                r.PreviousSignInDate = account.LastSignInDate;
                r.LastSignInDate = account.LastSignInDate = new DateTime(DateTime.Now.Ticks);
                r.CustomerId = account.CustomerId;
                r.WasSignInActualize = true;
            });
            On<ObjectCustomerAuthentication>("CustomerAuthentication/GetSigInReference", (q, r) =>
            {
                Account account = AccountOf(q.I("CustomerId"));
                r.CustomerId = account.CustomerId;
                r.LastSignInDate = account.LastSignInDate;
            });
            On<ObjectCustomerAuthentication>("CustomerAuthentication/RecoverPassword", (q, r) =>
            {
                // Mails the customer a reminder of the password question, to answer on the site.
                Customer customer = Known(S.Customers.FirstOrDefault(x => q.S("personalId") != "" && Same(x.PersonalId, q.S("personalId"))), "customer with the personal id", q.S("personalId"));
                Account account = AccountOf(customer.Id);
                r.CustomerId = customer.Id;
                r.Id = Queue(0, customer, "Password recovery", "Dear " + customer.Name + ", to choose a new password for " + account.UserName + ", answer the question: " + account.PasswordQuestion).Id;
                r.ReturnMessage = "A password recovery mail was sent to " + customer.EMail + ".";
            });
            #endregion

            #region Application users and ACF scripts
            On<ObjectAppUserResults>("AppUser/AppUserGetById", (q, r) => r.UserInformation = UserOf(q.I("UserId")));
            On<ObjectAppUserResults>("AppUser/AppUserGetByUserName", (q, r) =>
                r.UserInformation = Known(S.AppUsers.FirstOrDefault(u => q.S("username") != "" && Same(u.Name, q.S("username"))), "application user named", q.S("username")));

            // The script chosen by its id, or else by kind, key, function and command.
            Action<Q, ObjectACFScripting, string, int> run = (q, r, kind, key) =>
            {
                Script script = Known(S.Scripts.FirstOrDefault(s => s.Kind == kind && s.Key == key && (q.I("id") != 0 ? s.Id == q.I("id")
                    : Same(s.Function, q.S("functionName")) && Same(s.Command, q.S("command")) && q.S("command") != "")), kind + " script", q.I("id") != 0 ? q.S("id") : q.S("command"));
                Dictionary<string, string> context = new Dictionary<string, string> { { "#CustomerName", q.I("customerId") == 0 ? "" : CustomerOf(q.I("customerId")).Name }, { "#Data", q.S("data") } };
                DefaultHelper helper = new DefaultHelper(q.S("data"), script.Command)
                {
                    Id = q.I("id"), Name = q.S("name"), CustomerId = q.I("customerId"), UnitId = q.I("unitId"), ServiceId = q.I("serviceId"), AppointmentId = q.I("appointmentId"), ProcessId = q.I("processId")
                };
                helper.GotoPage = q.S("gotopage") != "" ? q.S("gotopage") : helper.ResolveContextParameters(script.GotoPage ?? "", context);
                helper.Data = helper.ResolveContextParameters(script.Data ?? "", context);
                r.DefaultHelperInfo = helper;
                r.ReturnMessage = q.B("debuggMode") ? "Script " + script.Id + " (" + script.Kind + " " + script.Command + ") ran." : "";
            };
            On<ObjectACFScripting>("ACFScripting/ExecuteSystemScript", (q, r) => run(q, r, "System", 0));
            On<ObjectACFScripting>("ACFScripting/ExecuteServiceScript", (q, r) => run(q, r, "Service", ServiceOf(q.I("ServiceId")).Id));
            On<ObjectACFScripting>("ACFScripting/ExecuteQFScript", (q, r) => run(q, r, "QF", q.I("scriptId")));
            On<ObjectACFScripting>("ACFScripting/ExecuteGroupScript", (q, r) =>
            {
                Known(S.AppUsers.FirstOrDefault(u => q.S("userExtRef") != "" && Same(u.ExtRef, q.S("userExtRef"))), "application user with the reference", q.S("userExtRef"));
                run(q, r, "Group", 0);
            });
            #endregion
        }
    }
}
