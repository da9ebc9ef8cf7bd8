/*
 * Admin dashboard controller. Index reads clients and e-mail signatures from the portal service
 * singleton and turns them into counts plus one colored entry per signature language.
 * CheckForUpdates asks ProductInfo for a version check and returns the matching message as JSON.
 */
namespace LordeTro.UnifiedSignature.Portal.Areas.Admin.Controllers
{
    using System;
    using System.Linq;
    using System.Web.Mvc;

    using Models;

    using LordeTro.Shared.Infrastructure;
    using LordeTro.Shared.Infrastructure.Models;
    using LordeTro.UnifiedSignature.Portal.Areas.Admin.Models;

    public class HomeController : BaseController
    {
        public HomeController()
        {
        }

        //
        // GET: /Index/
        public ActionResult Index()
        {
            // The model is created before the try, so if a service call fails the view still gets
            // whatever counts were filled in before the failure, with zeros elsewhere.
            var stats = new SignatureStatsModel();

            try
            {
                //Get Quick Stats
                var clients = UnifiedSignature.Portal.Models.UnifiedSignatureServicePortal.Instance.UnifiedSignatureClient.UnifiedSignatureClientActions.GetUnifiedSignatureServiceClients();
                var signatures =
                    UnifiedSignature.Portal.Models.UnifiedSignatureServicePortal.Instance.UnifiedSignatureClient.UnifiedSignatureClientActions.
                        GetEMailSignatures(false);
                stats.TotalClients = clients.Count();
                // With no signatures, TotalSignatures and UnpublishedSignatures stay 0 and
                // SignatureLanguages stays the empty list from the model's constructor.
                if (signatures.Any())
                {
                    stats.TotalSignatures = signatures.Count();
                    stats.UnpublishedSignatures = signatures.Count(x => !x.EMailSignatureIsPublished);

                    stats.SignatureLanguages = new System.Collections.Generic.List<SignatureLanguage>();
                    var colorNames = Enum.GetNames(typeof(System.Drawing.KnownColor));
                    // Each language group takes the next KnownColor name from position 36 onward,
                    // in the order groups first appear in the signature list. The first language
                    // gets name 36, the second 37, and so on.
                    var index = 36;
                    foreach (var group in signatures.GroupBy(x => x.EMailSignatureLanguage.EMailSignatueLanguageCode))
                    {
                        var c = System.Drawing.Color.FromName(colorNames[index]);
                        // The language name comes from the group's first signature. The color is
                        // written as # plus two uppercase hex digits per channel, so R=10, G=200,
                        // B=255 gives "#0AC8FF".
                        stats.SignatureLanguages.Add(new SignatureLanguage()
                            {
                                Language = group.First().EMailSignatureLanguage.EMailSignatueLanguageName,
                                CountSignatures = group.Count(),
                                Color = "#" + c.R.ToString("X2") + c.G.ToString("X2") + c.B.ToString("X2")
                            });
                        index++;
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, "Index");
            }

            return View(stats);
        }

        [HttpGet]
        public ActionResult CheckForUpdates()
        {
            //Check for new versions
            var updateStatus = this.ProductInfo.CheckForUpdates();
            
            var msg = string.Empty;
            // A null result, and any status other than the two handled here, falls to the else
            // branch, which logs and returns the generic error text.
            if (updateStatus != null && updateStatus.Status == VersionCheckStatus.UpdatesAvailable)
            {
                msg = string.Format(Resources.CheckForUpdateFoundHtmlFormat, "http://www.vendor.example/products/organizational-outlook-signature-portal");
            }
            else if (updateStatus != null && updateStatus.Status == VersionCheckStatus.NoNewUpdates)
            {
                msg = Resources.CheckForUpdateNotFound;
            }
            else
            {
                msg = Resources.UnhandledErrorMessage;
                Logger.Instance.WriteToLogFile(string.Format("{0}: Error", "CheckForUpdates"));
            }

            // AllowGet is required because this action answers GET, and MVC refuses to return JSON
            // to a GET request without it.
            return Json(new { description = msg }, JsonRequestBehavior.AllowGet);
        }
    }
}
