using System.Web.Mvc;

namespace LordeTro.UnifiedSignature.Portal.Areas.Admin
{
    /// <summary>The "Admin" area: ~/Admin/{controller}/{action}, Home and Index by default.</summary>
    public class AdminAreaRegistration : AreaRegistration
    {
        public override string AreaName
        {
            get { return "Admin"; }
        }

        public override void RegisterArea(AreaRegistrationContext context)
        {
            context.MapRoute(
                "Admin_default",
                "Admin/{controller}/{action}/{id}",
                new { controller = "Home", action = "Index", id = UrlParameter.Optional },
                new[] { "LordeTro.UnifiedSignature.Portal.Areas.Admin.Controllers" });
        }
    }
}
