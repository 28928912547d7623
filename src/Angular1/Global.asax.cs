/*
 * At application start, registers the one Web API route set up here. The route puts the action
 * name in the URL, so one controller can expose several GET, POST or DELETE methods, chosen by
 * their ActionName attributes. The other application and session handlers are empty.
 */
using System;
using System.Web;
using System.Web.Http;
using System.Web.Routing;

namespace Angular1
{
    public class Global : System.Web.HttpApplication
    {

        protected void Application_Start(Object sender, EventArgs e)
        {
            // For example, DELETE api/Category/DeleteCategory?CategoryID=3 selects DeleteCategory
            // by its ActionName. Because id is optional, api/Category/Get also matches.
            RouteTable.Routes.MapHttpRoute("ActionApi", "api/{controller}/{action}/{id}",
            new { id = RouteParameter.Optional });
        }

        protected void Session_Start(Object sender, EventArgs e)
        {

        }

        protected void Application_BeginRequest(Object sender, EventArgs e)
        {

        }

        protected void Application_AuthenticateRequest(object sender, EventArgs e)
        {

        }

        protected void Application_Error(Object sender, EventArgs e)
        {

        }

        protected void Session_End(Object sender, EventArgs e)
        {

        }

        protected void Application_End(Object sender, EventArgs e)
        {

        }
    }
}
