using System.Web.Mvc;

namespace VALREVEX
{
    /// <summary>
    /// Loads the configurations before each action and puts them in ViewData["Configurations"],
    /// where BaseController.Configurations and the views read them.
    /// </summary>
    public class ActionExecuteAttribute : ActionFilterAttribute
    {
        public override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            ACFClass.Configurations configurations = new ACFClass.Configurations();
            configurations.LoadConfigurationsDB();
            filterContext.Controller.ViewData["Configurations"] = configurations;
        }
    }
}
