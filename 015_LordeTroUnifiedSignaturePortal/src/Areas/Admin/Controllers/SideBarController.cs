/*
 * Builds the admin navigation menu as a child action rendered through the _SideBar partial. Routes
 * in this MVC area get their URLs from UrlHelper, pages outside it are plain relative paths, and
 * parent entries use "#" with their links held in SubItems. The Licensing group is added only when
 * the portal service reports no Signatures license or an evaluation one.
 */
using System;
using System.Web.Mvc;
using LordeTro.UnifiedSignature.Portal.Areas.Admin.Models;

namespace LordeTro.UnifiedSignature.Portal.Areas.Admin.Controllers
{
    /// <summary>
    /// This derives from Controller rather than BaseController, so it has no login redirect of its
    /// own. ChildActionOnly means it runs only while another view is being rendered.
    /// </summary>
    public class SideBarController : Controller
    {
        [ChildActionOnly]
        public ActionResult SideBar()
        {
            // The helper is built from the current request context, so Action resolves controller
            // routes using the current request's route values, including its area.
            var urlHelper = new UrlHelper(this.ControllerContext.RequestContext);

            var model = new SideBarModel();
            model.MainTitle = "NAVIGATION";
            // Order numbers start at 1 within each level: top-level items run from 1 to 6, and sub
            // items restart at 1 under their parent.
            model.MenuItems.Add(new SideBarModel.MenuItem() { Title = "Home Page", FontIconClass = "fa-home", Url = urlHelper.Action("Index", "Home"), Order = 1 });
            // Parent entries use "#" as their own URL. The "../Pages/..." links are relative paths
            // resolved by the browser against the current page address, not MVC routes.
            model.MenuItems.Add(new SideBarModel.MenuItem() { Title = "Signatures", FontIconClass = "fa-edit", Url = "#", Order = 2, SubItems = new System.Collections.Generic.List<SideBarModel.MenuItem>()
                                                                                                  {
                                                                                                      new SideBarModel.MenuItem() { Title = "All Signatures", FontIconClass = "fa-circle-o", Url = "../Pages/Signatures/Signatures", Order = 1 },
                                                                                                      new SideBarModel.MenuItem() { Title = "New Signature", FontIconClass = "fa-circle-o", Url = "../Pages/Signatures/NewSignature", Order = 2 }
                                                                                                  } });
            model.MenuItems.Add(new SideBarModel.MenuItem() { Title = "Clients", FontIconClass = "ion ion-ios-people-outline", Url = "../Pages/Clients/Clients", Order = 3 });
            model.MenuItems.Add(new SideBarModel.MenuItem() { Title = "Settings", FontIconClass = "fa-gear", Url = "#", Order = 4, SubItems = new System.Collections.Generic.List<SideBarModel.MenuItem>()
                                                                                      {
                                                                                          new SideBarModel.MenuItem() { Title = "Configuration", FontIconClass = "fa-circle-o", Url = "../Pages/Configuration/Configuration", Order = 1 },
                                                                                          new SideBarModel.MenuItem() { Title = "Dictionary", FontIconClass = "fa-circle-o", Url = "../Pages/Configuration/Dictionary", Order = 2 }
                                                                                      } });
            model.MenuItems.Add(new SideBarModel.MenuItem() { Title = "About", FontIconClass = "fa-info", Url = urlHelper.Action("Index", "About"), Order = 5 }); 
            // This service call sits outside any try block, so an exception from it propagates out
            // of the child action into the rendering of the parent view.
            var licenses = UnifiedSignature.Portal.Models.UnifiedSignatureServicePortal.Instance.UnifiedSignatureClient.UnifiedSignatureClientActions.GetAllLicenseInfo();
            // This checks the Signatures module, not Base, and treats a missing entry the same as
            // an evaluation license. For example, a dictionary holding only Base still shows the
            // Licensing group.
            if(!licenses.ContainsKey("Signatures") || licenses["Signatures"].IsEvaluationLicense)
            {
                model.MenuItems.Add(new SideBarModel.MenuItem() { Title = "Licensing", FontIconClass = "fa-registered", Url = "#", Order = 6, SubItems = new System.Collections.Generic.List<SideBarModel.MenuItem>()
                                                                                                  {
                                                                                                      new SideBarModel.MenuItem() { Title = "Licensing Information", FontIconClass = "fa-circle-o", Url = urlHelper.Action("Index", "Licensing"), Order = 1 },
                                                                                                      new SideBarModel.MenuItem() { Title = "Enter License", FontIconClass = "fa-circle-o", Url = urlHelper.Action("EnterLicense", "Licensing"), Order = 2 },
                                                                                                      new SideBarModel.MenuItem() { Title = "Purchase", FontIconClass = "fa-circle-o",Url = "http://www.vendor.example", Order = 3 }
                                                                                                  } });
            }

            // The view name _SideBar is given explicitly rather than using the default view name
            // for this action.
            return PartialView("_SideBar",model);
        }
    }
}
