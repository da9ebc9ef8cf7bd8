/*
 * License pages for the admin area. Index reads every module license from the portal service and
 * shows either evaluation details, when the Base license is an evaluation, or one entry per
 * licensed module. GetEvaluationModel and GetModuleModel copy the service's license data into view
 * models. SubmitLicense and RemoveLicense are posts that call the service and answer with JSON
 * built from a ResultMessageModel, while EnterLicense and the child action OfflineActivation only
 * render views.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Web.Mvc;
using LordeTro.Shared.Infrastructure;
using LordeTro.UnifiedSignature.Portal.Areas.Admin.Models;

namespace LordeTro.UnifiedSignature.Portal.Areas.Admin.Controllers
{
    using System.Web.UI;

    public class LicensingController : BaseController
    {
        public LicensingController()
        {
        }

        //
        // GET: /Index/
        public ActionResult Index()
        {
            // Product name and version come from BaseController's ProductInfo, so they are filled
            // even if the license lookup below fails.
            var pageModel = new LicensingModel()
            {
                ProductName = ProductInfo.Name,
                ProductVersion = ProductInfo.Version.ToString()
            };
            try
            {
                var licenses = UnifiedSignature.Portal.Models.UnifiedSignatureServicePortal.Instance.UnifiedSignatureClient.UnifiedSignatureClientActions.GetAllLicenseInfo();
                // The Base entry decides the layout. An evaluation Base shows only evaluation
                // details, while a full Base lists every module in the dictionary, Base included.
                if (licenses.ContainsKey("Base"))
                {
                    var baseLicense = licenses["Base"];
                    if (baseLicense.IsEvaluationLicense)
                    {
                        pageModel.IsEvaluationMode = true;
                        pageModel.EvaluationInfo = this.GetEvaluationModel(baseLicense);
                    }
                    else
                    {
                        pageModel.LicenseInfo = new LicenseInfoModel();
                        pageModel.LicenseInfo.Modules = new List<ModuleInfoModel>();
                        foreach (var license in licenses)
                        {
                            pageModel.LicenseInfo.Modules.Add(this.GetModuleModel(license.Key, license.Value));
                        }
                    }
                }
                else
                {
                    // This is thrown only to reach the catch below, which logs it. The view then
                    // renders with neither EvaluationInfo nor LicenseInfo set.
                    throw new LordeTro.Exceptions.Licensing.LicenseException("Base module not found");
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, ex.Message);
            }
            return View(pageModel);
        }

        /// <summary>
        /// Because of ChildActionOnly, this can be rendered from inside another view but not
        /// requested by URL. It shows the machine code read from the portal service.
        /// </summary>
        [ChildActionOnly]
        [HttpGet]
        public ActionResult OfflineActivation()
        {
            var model = new OfflineActivationModel()
                {
                    MachineCode = UnifiedSignature.Portal.Models.UnifiedSignatureServicePortal.Instance.UnifiedSignatureClient.UnifiedSignatureClientActions.GetMachineCode()
                };
            
            return PartialView(model);
       }

        [HttpGet]
        public ActionResult EnterLicense()
        {
            var model = new EnterLicenseModel();
            return View(model);
        }
        
        [HttpPost]
        public ActionResult SubmitLicense(EnterLicenseModel request)
        {
            var result = new ResultMessageModel();
            try
            {
                var licenseInfo = new LordeTro.Shared.Infrastructure.Models.LicenseInfo();
                // A blank or whitespace code skips the service call, leaving a freshly constructed
                // LicenseInfo whose status decides the outcome below.
                if (!string.IsNullOrWhiteSpace(request.LicenseCode))
                {
                    licenseInfo = UnifiedSignature.Portal.Models.UnifiedSignatureServicePortal.Instance.UnifiedSignatureClient.UnifiedSignatureClientActions.SubmitLicense(request.LicenseCode);
                }

                if (licenseInfo.LicenseStatusCode == LordeTro.Shared.Infrastructure.Models.LicenseInfo.Status.Valid)
                {
                    result.IsSuccess = true;
                    result.Message = Resources.LicenseSubmitSuccessMessage;
                }
                else
                {
                    result.IsSuccess = false;
                    // The service's own status text is preferred. The generic invalid message is
                    // used only when that text is null or empty.
                    result.Message = string.IsNullOrEmpty(licenseInfo.LicenseStatusMessage) ? Resources.LicenseSubmitInvalidMessage : licenseInfo.LicenseStatusMessage;
                }
            }
            catch (FaultException<LordeTro.Exceptions.LordeTroFaultException> ex)
            {
                result.IsSuccess = false;
                result.Message = ex.Detail.DisplayMessage;
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, ex.Message);
                result.IsSuccess = false;
                result.Message = Resources.UnhandledErrorMessage;
            }

            // The ResultMessage partial view is rendered to an HTML string and returned together
            // with the success flag, so the calling page can insert it without a second request.
            return Json(new { success = result.IsSuccess, html = this.PartialView("ResultMessage", result).RenderToString() });
        }

        [HttpPost]
        public ActionResult RemoveLicense(string moduleName)
        {
            var result = new ResultMessageModel();
            try
            {
                // A blank module name makes no service call, so the response carries success false
                // and a null message.
                if (!string.IsNullOrWhiteSpace(moduleName))
                {
                    var success = UnifiedSignature.Portal.Models.UnifiedSignatureServicePortal.Instance.UnifiedSignatureClient.UnifiedSignatureClientActions.RemoveLicense(moduleName);
                    result.IsSuccess = success;
                    result.Message = success ? string.Format(Resources.RemoveModuleLicenseSuccessMessageFormat, moduleName) : string.Format(Resources.RemoveModuleLicenseFailMessageFormat, moduleName);
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, ex.Message);
                result.IsSuccess = false;
                result.Message = Resources.UnhandledErrorMessage;
            }

            // Unlike SubmitLicense, this returns the plain message text rather than rendered HTML.
            return Json(new { success = result.IsSuccess, message = result.Message });
        }

        /// <summary>
        /// Copies the evaluation day counters and each license unit into an EvaluationInfoModel.
        /// UnitsInfo is assigned a list before the loop, so it is at least empty when HasUnits
        /// reads it.
        /// </summary>
        private EvaluationInfoModel GetEvaluationModel(LordeTro.Shared.Infrastructure.Models.LicenseInfo baseLicense)
        {
            var evalInfo = new EvaluationInfoModel()
            {
                ProductName = AssemblyInfoHelper.Product,
                EvaluationCurrentDay = baseLicense.CurrentUsageDays,
                EvaluationTotalDays = baseLicense.MaxUsageDays,
                UnitsInfo = new System.Collections.Generic.List<UnitInfoModel>()
            };

            foreach (var unit in baseLicense.LicenseUnits)
            {
                evalInfo.UnitsInfo.Add(
                    new UnitInfoModel()
                    {
                        DisplayName = unit.DisplayName,
                        QuantityCounted = unit.QuantityCounted,
                        QuantityLicensed = unit.QuantityLicensed
                    });
            }

            return evalInfo;
        }

        /// <summary>
        /// Builds one module row. IsExpired is true for any status other than Valid, and
        /// ExpirationDate is null unless the license has an expiry date. If building fails, the
        /// error is logged and a blank ModuleInfoModel with no name and null UnitsInfo is returned,
        /// so one failing module does not abort the list in Index.
        /// </summary>
        private ModuleInfoModel GetModuleModel(string moduleName, LordeTro.Shared.Infrastructure.Models.LicenseInfo license)
        {
            try
            {
                var moduleInfo = new ModuleInfoModel()
                {
                    Name = moduleName,
                    IsExpired = license.LicenseStatusCode != LordeTro.Shared.Infrastructure.Models.LicenseInfo.Status.Valid,
                    TotalUsageDays = license.MaxUsageDays,
                    CurrentUsageDay =license.CurrentUsageDays,
                    TotalUniqueUsageDays =license.MaxUniqueUsageDays,
                    CurrentUniqueUsageDay = license.CurrentUniqueUsageDays,
                    ExpirationDate = license.HasDateExpires ? license.DateExpires : (DateTime?)null,
                    UnitsInfo = new System.Collections.Generic.List<UnitInfoModel>()
                };
                foreach (var unit in license.LicenseUnits)
                {
                    moduleInfo.UnitsInfo.Add(
                        new UnitInfoModel()
                        {
                            DisplayName = unit.DisplayName,
                            QuantityCounted = unit.QuantityCounted,
                            QuantityLicensed = unit.QuantityLicensed
                        });
                }
                return moduleInfo;
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, ex.Message);
            }
            return new ModuleInfoModel();
        }
    }
}
