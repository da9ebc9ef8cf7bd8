using System;
using System.IO;
using System.Web;
using System.Web.Mvc;

namespace LordeTro.UnifiedSignature.Portal
{
    internal static class ViewResultExtensions
    {
        /// <summary>
        /// Renders a partial view result to HTML within the current request (its area, controller
        /// and route), for returning it inside a JSON answer.
        /// </summary>
        public static string RenderToString(this PartialViewResult partialView)
        {
            var httpContext = HttpContext.Current;
            var controllerContext = new ControllerContext(new HttpContextWrapper(httpContext), httpContext.Request.RequestContext.RouteData, new RenderingController());
            var viewResult = (partialView.ViewEngineCollection ?? ViewEngines.Engines).FindPartialView(controllerContext, partialView.ViewName);
            if (viewResult.View == null)
                throw new InvalidOperationException(string.Format("The partial view '{0}' was not found.", partialView.ViewName));

            using (var writer = new StringWriter())
            {
                var viewContext = new ViewContext(controllerContext, viewResult.View, partialView.ViewData, partialView.TempData, writer);
                viewResult.View.Render(viewContext, writer);
                viewResult.ViewEngine.ReleaseView(controllerContext, viewResult.View);
                return writer.ToString();
            }
        }

        /// <summary>The controller a ControllerContext needs; it runs no action.</summary>
        private sealed class RenderingController : Controller
        {
        }
    }
}
