using System;
using System.IO;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;

namespace LordeTro.UnifiedSignature.Portal
{
    /// <summary>
    /// Registers the MVC "Admin" area (home stats, about, licensing, side bar) beside the WebForms
    /// pages.
    /// </summary>
    public class Global : HttpApplication
    {
        protected void Application_Start(object sender, EventArgs e)
        {
            RouteTable.Routes.IgnoreRoute("{resource}.axd/{*pathInfo}");
            AreaRegistration.RegisterAllAreas();
        }

        /// <summary>
        /// The side bar links to the pages without their extension ("../Pages/Signatures/Signatures");
        /// such a path is served by the page of that name. The pages also redirect to
        /// "~/default.aspx", which Windows finds case-insensitively and this file system does not.
        /// </summary>
        protected void Application_BeginRequest(object sender, EventArgs e)
        {
            var path = Request.AppRelativeCurrentExecutionFilePath;
            if (string.Equals(path, "~/default.aspx", StringComparison.OrdinalIgnoreCase))
            {
                Context.RewritePath("~/Default.aspx");
            }
            else if (path.StartsWith("~/Pages/", StringComparison.OrdinalIgnoreCase) && !Path.HasExtension(path)
                && File.Exists(Server.MapPath(path + ".aspx")))
            {
                Context.RewritePath(path + ".aspx");
            }
        }
    }
}
