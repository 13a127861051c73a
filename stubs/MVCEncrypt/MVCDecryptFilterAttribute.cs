// Stand-in for the MVCEncrypt package, which is not served: the action filter that decrypts
// encrypted parameter values.
using System;
using System.ComponentModel;
using System.Web.Mvc;

namespace MVCEncrypt
{
    /// <summary>
    /// Before the action runs, each parameter whose route, query or form value was made by
    /// Encrypt() gets the decrypted value, converted to the parameter's type. Other values keep
    /// MVC's binding.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method, AllowMultiple = false)]
    public class MVCDecryptFilterAttribute : ActionFilterAttribute
    {
        /// <summary>
        /// The secret text the action names. Values are decrypted with the site's key
        /// (Extensions.Secret), the one Encrypt() uses, whatever this text is.
        /// </summary>
        public string secret { get; set; }

        public override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            foreach (ParameterDescriptor parameter in filterContext.ActionDescriptor.GetParameters())
            {
                ValueProviderResult raw = filterContext.Controller.ValueProvider.GetValue(parameter.ParameterName);
                string plain;
                if (raw == null || !Extensions.TryDecrypt(raw.AttemptedValue, out plain))
                    continue;
                Type type = Nullable.GetUnderlyingType(parameter.ParameterType) ?? parameter.ParameterType;
                filterContext.ActionParameters[parameter.ParameterName] = TypeDescriptor.GetConverter(type).ConvertFromInvariantString(plain);
                filterContext.Controller.ViewData.ModelState.Remove(parameter.ParameterName);
            }
            base.OnActionExecuting(filterContext);
        }
    }
}
