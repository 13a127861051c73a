/*
 * Sign-up model whose data annotations check the user name, password and email, and require the
 * recovery question and answer. Its messages come from the SignUp resources. GetForm fetches the
 * customer form definitions. For a known customer the fetch includes that customer's data, and
 * otherwise the guest definitions are used.
 */
namespace VALREVEX.Models
{
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using JalveTix.Library.Class;
    using JalveTix.Library.Result;
    using VALREVEX.ACFClass;

    #region Customer

    /// <summary>
    /// The Customer model.
    /// </summary>
    /// <method name="Private properties">
    /// <param name="_UserName"></param>
    /// <param name="_Password"></param>
    /// <param name="_PasswordRecoveryQuestion"></param>
    /// <param name="_PasswordRecoveryAnswer"></param>
    /// </method>
    public class Customer
    {
        #region Private properties
        private string _UserName;
        private string _Password;
        private string _Email;
        private string _PasswordRecoveryQuestion;
        private string _PasswordRecoveryAnswer;

        #endregion

        /// <summary>
        /// public properties
        /// </summary>
        [Required(ErrorMessageResourceType = typeof(Resources.SignUp), ErrorMessageResourceName = "rfvUserName")]
        [RegularExpression(@"^([A-Za-z0-9]*((-|\s)*[A-Za-z0-9])*)$", ErrorMessageResourceName = "rfvUserNameRegx", ErrorMessageResourceType = typeof(Resources.SignUp))]
        public string UserName { get { return _UserName; } set { _UserName = value; } }

        /// <summary>
        /// The pattern allows letters, digits, hyphens and whitespace, but the value must end in a
        /// letter or digit. "ab-12 c" and "-ab" pass, while "ab-" and "a_b" fail. An empty value
        /// passes the pattern, and Required rejects it instead.
        /// </summary>
        [Required(ErrorMessageResourceType = typeof(Resources.SignUp), ErrorMessageResourceName = "rfvPassword")]
        [RegularExpression(@"^([A-Za-z0-9]*((-|\s)*[A-Za-z0-9])*)$", ErrorMessageResourceName = "rfvPasswordRegx", ErrorMessageResourceType = typeof(Resources.SignUp))]
        public string Password { get { return _Password; } set { _Password = value; } }

        [Required(ErrorMessageResourceType = typeof(Resources.SignUp), ErrorMessageResourceName = "rfvEmail")]
        [RegularExpression(@"^([a-z0-9_\.-]+)@([\da-z\.-]+)\.([a-z\.]{2,6})$", ErrorMessageResourceName = "rfvEmailRegx", ErrorMessageResourceType = typeof(Resources.SignUp))]
        public string Email { get { return _Email; } set { _Email = value; } }

        [Required(ErrorMessageResourceType = typeof(Resources.SignUp), ErrorMessageResourceName = "rfvPasswordRecoveryQuestion")]
        public string PasswordRecoveryQuestion { get { return _PasswordRecoveryQuestion; } set { _PasswordRecoveryQuestion = value; } }

        [Required(ErrorMessageResourceType = typeof(Resources.SignUp), ErrorMessageResourceName = "rfvPasswordRecoveryAnswer")]
        public string PasswordRecoveryAnswer { get { return _PasswordRecoveryAnswer; } set { _PasswordRecoveryAnswer = value; } }

        /// <summary>
        /// Los campos configurados en el Dashboard
        /// </summary>
        public List<CustomerForm> CustomerFields
        { get; set; }

        /// <summary>
        /// Obtiene formulario
        /// </summary>
        /// <param name="typeForm"></param>
        /// <param name="customerId"></param>
        /// <param name="selectedLanguage"></param>
        /// <returns></returns>
        public static List<CustomerForm> GetForm(CustomerForm.FormTypeFilter typeForm, int customerId, string selectedLanguage = "en")
        {            
            ObjectCustomerForm objObjectCustomerForm = new ObjectCustomerForm();
            try
            {
                //// Cuando el cliente existe

                ////Cuando el cliente es invitado

                if (customerId > 0)
                {
                    objObjectCustomerForm = JalveTix.Library.Interfase.ECustomerForm.GetDefinitionsWithCustomer(ACFClass.Util.MainURL(), customerId.ToString(), selectedLanguage, "0", "", typeForm);                    
                }
                else
                {
                    objObjectCustomerForm = JalveTix.Library.Interfase.ECustomerForm.GetDefinitions(ACFClass.Util.MainURL(), selectedLanguage, "0", "", typeForm);                    
                }



            }
            catch (JalveTixException ex)
            {
                throw ex;
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
            // The list is returned exactly as the service gave it. Exceptions from either call are
            // rethrown to the caller.
            return objObjectCustomerForm.CustomerForms;
        }
    } 
    #endregion
}
