/*
 * Base class for the admin controllers. It sets up product details for update checks and
 * licensing, and blocks every action unless the session records a login. Before each action,
 * OnActionExecuting reads IsLoggedIn from session state; if it is false, the request is redirected
 * to the site's Default.aspx page instead of running the action. Connect runs portal service
 * initialization on a background task and stores, as that same session flag, whether
 * initialization finished within 30 seconds.
 */
namespace LordeTro.UnifiedSignature.Portal.Areas.Admin.Controllers
{
    using System;
    using System.Threading.Tasks;
    using System.Web.Mvc;

    using Models;

    using LordeTro.UnifiedSignature.Portal.Areas.Admin.Models;

    using LordeTro.Shared.Infrastructure;
    using LordeTro.Shared.Infrastructure.Models;

    public class BaseController : Controller
    {
        /// <summary>
        /// A new ProductInfo is built for each controller instance. HomeController uses it for
        /// CheckForUpdates and LicensingController reads its name and version.
        /// </summary>
        public BaseController()
        {
            this.ProductInfo = new ProductInfo(
                AssemblyInfoHelper.SystemVersion,
                AssemblyInfoHelper.Product,
                string.Format(Resources.CheckForUpdateUrlFormat, "one-sign.dat"),
                null,
                new LicenseModule[] { new LicenseModule() { Name = "Base", DisplayName = "Base" } },
                string.Empty,
                "http://www.vendor.example/products/one-sign");
        }

        protected ProductInfo ProductInfo { get; set; }

        protected override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            if (!IsLoggedIn)
            {
                // Setting Result replaces the action's output, and returning before the base call
                // keeps the action itself from running.
                filterContext.Result = new RedirectResult("~/Default.aspx");
                return;
            }

            base.OnActionExecuting(filterContext);
        }

        protected bool Connect()
        {
            try
            {
                var task = new Task(UnifiedSignature.Portal.Models.UnifiedSignatureServicePortal.Instance.InitializeUnifiedSignatureServicePortal, TaskCreationOptions.LongRunning);
                task.Start();

                Logger.Instance.WriteToLogFile(string.Format("{0}Connecting to Updater Service.", "Connect: "), EventSeverity.Information);
                // Wait returns false on timeout while the task keeps running in the background. An
                // exception thrown inside initialization surfaces here from Wait and lands in the
                // catch below.
                this.IsLoggedIn = task.Wait(new TimeSpan(0, 0, 0, 30));

                return this.IsLoggedIn;
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, "Error logging in");
                this.IsLoggedIn = false;
                return this.IsLoggedIn;
            }
        }

        public bool IsLoggedIn
        {
            get
            {
                // The value is stored as a boxed bool, so ToString gives "True" or "False". A
                // missing key or any other value counts as logged out.
                var loginState = this.Session["loginState"];
                return loginState != null && loginState.ToString() == "True";
            }

            set
            {
                this.Session["loginState"] = value;
            }
        }
    }
}
