/*
 * Admin page that renders the About view behind BaseController's login check.
 */
using System.Web.Mvc;

namespace LordeTro.UnifiedSignature.Portal.Areas.Admin.Controllers
{
    public class AboutController : BaseController
    {
        public ActionResult Index()
        {
            return View();
        }
    }
}
