/*
 * Keeps one process-wide manager that holds two license modules and answers license queries for
 * them. The Instance property creates the manager under a lock. Its constructor runs Initialize,
 * which builds _ListLicenseModule and loads one LicenseEntry per module into the static
 * _licenseInfos, keyed by module name. It then runs CalcUserCount, which counts users through a
 * data source chosen from RegisterUserCountRepository settings. ResolveLicense, ParseLicense and
 * GetAllLicenses convert entries to LicenseInfo through LicenseChecker; for the module named by
 * StringPool entry 17963 they also append a unit from AcquireLicense. RemoveLicense and IsLicensed
 * fall back to a module's DefaultLicense, and LoadLicense rebuilds everything through Initialize.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LordeTro.Shared.Infrastructure.Models;
using LordeTro.Shared.Infrastructure;
using LordeTro.Signatures.Common.Interfaces;
using LordeTro.Signatures.Common.Classes;

namespace Core
{
    /// <summary>
    /// 许可管理器
    /// </summary>
    internal sealed class LicenseManager : ILicenseProvider
    {
        #region ------------------ 静态变量 ------------------

        /// <summary>
        /// 最大授权用户数
        /// </summary>
        private const int MAX_USER_COUNT = 100;

        /// <summary>
        /// Set once by Instance and never cleared; volatile so the unlocked null test reads a fully
        /// published reference.
        /// </summary>
        private static volatile LicenseManager instance;
        /// <summary>
        /// Static and shared, but replaced with a new dictionary on every Initialize call, so
        /// LoadLicense's re-initialisation discards all prior entry objects and rebuilds them.
        /// </summary>
        private static Dictionary<string, LicenseEntry> _licenseInfos;

        #endregion

        #region ------------------- 变量 -------------------

        /// <summary>
        /// 授权用户数
        /// </summary>
        private readonly int userCount;

        /// <summary>
        /// Read by ResolveLicense to choose the severity for valid-unit logs, then reassigned from
        /// pool value 3432 after the unit loop, so each assignment only affects later calls.
        /// </summary>
        private bool m_isTrial;

        /// <summary>
        /// Exactly two definitions, fixed by Initialize; lookups by Name use exact case everywhere
        /// except RemoveLicense.
        /// </summary>
        private LicenseModule[] _ListLicenseModule;

        #endregion

        #region
        /// <summary>
        /// Initialize must run first so entries exist; userCount is readonly and computed once, so
        /// user-count changes after construction are never reflected.
        /// </summary>
        public LicenseManager()
        {
            Initialize();
            userCount = CalcUserCount();
        }

        /// <summary>
        /// Guards only first creation in Instance; no other member takes this lock.
        /// </summary>
        private static readonly object lockObject = new object();
        //初始化
        private void Initialize()
        {
            // A new dictionary each call, so any reference a caller kept to old entries no longer
            // reaches the registry.
            _licenseInfos = new Dictionary<string, LicenseEntry>();
            Logger.Get().AddEvent(StringPool.GetString(28904), (EventSeverity)ConstantPool.ReadInt32(3312));
            #region
            // Each definition supplies Name (the dictionary key), ModuleKey (passed to
            // LicenseEntry) and DefaultLicense (the fallback content RemoveLicense applies).
            LicenseModule userModule = new LicenseModule();
            userModule.Name = StringPool.GetString(17963);
            userModule.DisplayName = StringPool.GetString(28981);
            userModule.ModuleKey = StringPool.GetString(29006);
            userModule.Description = StringPool.GetString(29136);
            userModule.DefaultLicense = StringPool.GetString(29338);
            LicenseModule t1 = userModule;

            LicenseModule licenseModule = new LicenseModule();
            licenseModule.Name = StringPool.GetString(17942);
            licenseModule.DisplayName = StringPool.GetString(29676);
            licenseModule.ModuleKey = StringPool.GetString(29711);
            licenseModule.Description = StringPool.GetString(29861);
            licenseModule.DefaultLicense = StringPool.GetString(30063);

            LicenseModule ltTemp = licenseModule;
            #endregion
            _ListLicenseModule = new LicenseModule[] { t1, ltTemp };


            // The entry is added before TryLoad so that RemoveLicense, which uses the dictionary
            // indexer, can find it when loading fails; a failed entry stays registered with
            // DefaultLicense content.
            foreach (LicenseModule t in _ListLicenseModule)
            {
                LicenseEntry info = new LicenseEntry((Rank)ConstantPool.ReadInt32(3332), t.ModuleKey);
                Logger.Get().AddEvent(string.Format(StringPool.GetString(30289), t.Name), (EventSeverity)ConstantPool.ReadInt32(3336));
                // Dictionary.Add throws ArgumentException on a duplicate key, so the two module
                // names must differ.
                _licenseInfos.Add(t.Name, info);
                if (!info.TryLoad())
                {
                    RemoveLicense(t.Name);
                    Logger.Get().AddEvent(string.Format(StringPool.GetString(30352), t.Name), (EventSeverity)ConstantPool.ReadInt32(3340));
                }
                Logger.Get().AddEvent(string.Format(StringPool.GetString(30429), t.Name), (EventSeverity)ConstantPool.ReadInt32(3344));
            }
            Logger.Get().AddEvent(StringPool.GetString(30488), (EventSeverity)ConstantPool.ReadInt32(3352));
        }
        #endregion

        #region

        /// <summary>
        /// 获取许可管理器的唯一实例
        /// </summary>
        public static LicenseManager Instance
        {
            get
            {
                // Double-checked locking: the outer test avoids locking after creation, the inner
                // one stops a thread that waited on the lock from building a second manager; if
                // the constructor throws, instance stays null and the next access retries.
                if (instance == null)
                {
                    lock (lockObject)
                    {
                        if (instance == null)
                        {
                            instance = new LicenseManager();
                        }
                    }
                }
                return instance;
            }
        }
        #endregion
        #region

        /// <summary>
        /// 加载相型许可证信息
        /// </summary>
        /// <param name="callerType"></param>
        /// <param name="moduleName"></param>
        /// <returns></returns>
        public LicenseInfo ResolveLicense(Type callerType, string moduleName = "Base")
        {
            // Returns null when there are no entries, the module name is unknown, the key is
            // absent or the entry is null; otherwise it returns one of three outcomes: a
            // status-mismatch result, an authenticated result, or a per-unit validation result.
            Logger.Get().AddEvent(string.Format(StringPool.GetString(30549), moduleName), (EventSeverity)ConstantPool.ReadInt32(3360));
            if (_licenseInfos == null || !_licenseInfos.Any())
            {
                return null;
            }
            Logger.Get().AddEvent(string.Format(StringPool.GetString(30614), userCount), (EventSeverity)ConstantPool.ReadInt32(3364));
            LicenseModule licenseModule = _ListLicenseModule.FirstOrDefault(t => t.Name == moduleName);
            if (licenseModule == null)
            {
                Logger.Get().AddEvent(string.Format(StringPool.GetString(30645), moduleName), (EventSeverity)ConstantPool.ReadInt32(3368));
                return null;
            }
            Logger.Get().AddEvent(string.Format(StringPool.GetString(30688), moduleName), (EventSeverity)ConstantPool.ReadInt32(3372));
            if (!_licenseInfos.ContainsKey(licenseModule.Name))
            {
                return null;
            }
            Logger.Get().AddEvent(string.Format(StringPool.GetString(30767), moduleName), (EventSeverity)ConstantPool.ReadInt32(3376));
            LicenseEntry _loadInfo = _licenseInfos[licenseModule.Name];
            if (_loadInfo == null)
            {
                return null;
            }
            // Captured before ParseLicense and before any reset, so it reflects the stored entry's
            // status at call time.
            bool _isEnableAuthenticate = (int)_loadInfo.Status == ConstantPool.ReadInt32(3380);
            LicenseInfo lc_loadInfo = ParseLicense(licenseModule.Name);
            Logger.Get().AddEvent(string.Format(StringPool.GetString(30826), licenseModule.Name, _loadInfo.Status.ToString()), (EventSeverity)ConstantPool.ReadInt32(3384));
            // These assignments mutate the shared entry in _licenseInfos, so the last caller's
            // assembly and display name are what other callers see.
            _loadInfo.DisplayName = licenseModule.DisplayName;
            _loadInfo.Source = StringPool.GetString(30945);
            _loadInfo.ClientAssembly = callerType.Assembly;
            Logger.Get().AddEvent(string.Concat(StringPool.GetString(31030), callerType.Assembly.GetName().Name), (EventSeverity)ConstantPool.ReadInt32(3388));

            if (_isEnableAuthenticate == false)
            {
                Logger.Get().AddEvent(string.Format(StringPool.GetString(31117), licenseModule.Name, _loadInfo.Status), (EventSeverity)ConstantPool.ReadInt32(3392));
                lc_loadInfo.SetStatus((LicenseInfo.Status)_loadInfo.Status);
                lc_loadInfo.Message = string.Format(StringPool.GetString(31117), licenseModule.Name, _loadInfo.Status);
                // The reset happens after lc_loadInfo was built, so the returned info still
                // describes the content that failed, while the registry now holds DefaultLicense.
                RemoveLicense(licenseModule.Name);

                return lc_loadInfo;
            }
            // Short-circuits: IsAuth is only called when LicenseEnable is true.
            if (_loadInfo.LicenseEnable && _loadInfo.IsAuth())
            {
                Logger.Get().AddEvent(StringPool.GetString(31210), (EventSeverity)ConstantPool.ReadInt32(3396));
                lc_loadInfo.SetStatus((LicenseInfo.Status)_loadInfo.Status);
                lc_loadInfo.Message = string.Concat(StringPool.GetString(31356), lc_loadInfo.GetStatus().ToString());
                return lc_loadInfo;
            }
            #region

            // Falls through to unit-by-unit validation.
            lc_loadInfo.SetTrailTime(_loadInfo.TrailTime);

            EventSeverity severity = (EventSeverity)ConstantPool.ReadInt32(3400);
            if (m_isTrial)
            {
                severity = (EventSeverity)ConstantPool.ReadInt32(3404);
            }
            bool isLicenseInfoError = false;
            // Every unit is logged; the first invalid unit sets the error status and base message,
            // and each invalid unit appends a separator plus its log line, e.g. units 2 and 3
            // invalid gives base + sep + log2 + sep + log3. Invalid units are logged twice, at two
            // severities.
            foreach (LicenseUnit iter in lc_loadInfo.GetAllUnit())
            {
                string ErrorString;

                // The message only embeds the Flag number when Flag differs from pool value 3412.
                if (iter.Flag != ConstantPool.ReadInt32(3412))
                {
                    ErrorString = string.Format(StringPool.GetString(31449), iter.Flag);
                }
                else
                {
                    ErrorString = StringPool.GetString(31460);
                }
                string log = string.Format(StringPool.GetString(31465), ErrorString, iter.FunctionCode, iter.LicenseCode);
                Logger.Get().AddEvent(log, iter.IsValid ? severity : (EventSeverity)ConstantPool.ReadInt32(3416));

                if (!iter.IsValid)
                {
                    if (!isLicenseInfoError)
                    {
                        isLicenseInfoError = true;
                        lc_loadInfo.SetStatus((LicenseInfo.Status)ConstantPool.ReadInt32(3424));
                        lc_loadInfo.Message = StringPool.GetString(31564);
                    }
                    Logger.Get().AddEvent(log, (EventSeverity)ConstantPool.ReadInt32(3428));
                    string lcInfoMsg = string.Concat(lc_loadInfo.Message, StringPool.GetString(31720), log);
                    lc_loadInfo.Message = lcInfoMsg;
                }

            }
            // Assigned after the loop, so this call used the value left by the previous call.
            m_isTrial = ConstantPool.ReadInt32(3432) != 0;
            // Any invalid unit returns the accumulated error message; only an all-valid list
            // reaches the success status and message below.
            if (isLicenseInfoError)
            {

                return lc_loadInfo;
            }
            string aInfomessage = StringPool.GetString(31725);
            lc_loadInfo.Message = aInfomessage;
            lc_loadInfo.SetStatus((LicenseInfo.Status)ConstantPool.ReadInt32(3436));
            Logger.Get().AddEvent(string.Format(StringPool.GetString(31800), licenseModule.Name, _loadInfo.Status), (EventSeverity)ConstantPool.ReadInt32(3440));
            #endregion
            return lc_loadInfo;
        }

        public LicenseInfo LoadLicense(string licenseText, Type callerType)
        {
            try
            {
                // LicenseChecker receives the module array, the live dictionary and this manager.
                // Initialize then rebuilds the registry from stored state, so the returned info
                // comes from the checker, not from the rebuilt entries. userCount is not
                // recomputed. Any exception, including one from Initialize, is logged with the
                // license text and yields null.
                LicenseInfo info = LicenseChecker.LoadLicense(licenseText, _ListLicenseModule, _licenseInfos, this);
                Initialize();
                return info;
            }
            catch (Exception ex)
            {
                Logger.Get().AddException(ex, string.Format(StringPool.GetString(31893), licenseText));
                return null;
            }
        }

        public string GetFirstLicenseName()
        {
            // Returns an empty string when there are no entries or every value is null; "first"
            // means first in the dictionary's enumeration order.
            if (_licenseInfos == null || !_licenseInfos.Any())
            {
                return string.Empty;
            }

            // With no non-null value, FirstOrDefault yields a default pair whose Value is null,
            // which the next check handles.
            KeyValuePair<string, LicenseEntry> _info = _licenseInfos.FirstOrDefault(t => t.Value != null);
            LicenseEntry entry = _info.Value;
            if (entry == null)
            {
                return string.Empty;
            }

            return entry.GetLicenseName();
        }

        public bool IsLicensed(string moduleName)
        {
            // The indexer throws KeyNotFoundException for an unknown name, before the overload's
            // unknown-module branch can run.
            LicenseEntry _loadinfo = _licenseInfos[moduleName];
            return IsLicensed(_loadinfo, moduleName);
        }

        internal void RemoveLicense(string moduleName)
        {
            // Throws KeyNotFoundException if the entry is absent and InvalidOperationException if
            // no module name matches case-insensitively; an empty DefaultLicense leaves the entry
            // unchanged.
            LicenseEntry _loadinfo = _licenseInfos[moduleName];
            LicenseModule info = _ListLicenseModule.First(t => t.Name.ToUpper() == moduleName.ToUpper());
            if (!string.IsNullOrEmpty(info.DefaultLicense))
            {
                // Mutates the entry object in place, so every holder of that entry sees the new
                // content.
                _loadinfo.LicenseContent = info.DefaultLicense;
                _loadinfo.Apply();
                Logger.Get().AddEvent(string.Format(StringPool.GetString(31972), moduleName), (EventSeverity)ConstantPool.ReadInt32(3444));
            }

        }

        /// <summary>
        /// 认证指定的许可证
        /// </summary>
        /// <param name="_loadinfo"></param>
        /// <param name="moduleName"></param>
        /// <returns></returns>
        public bool IsLicensed(LicenseEntry _loadinfo, string moduleName = "Base")
        {
            // Verifies the passed entry, then replaces the module's registry slot with a fresh
            // entry loaded from DefaultLicense whatever the result; on success RemoveLicense
            // applies DefaultLicense to that new entry again. A null entry throws at Verify.
            Logger.Get().AddEvent(string.Format(StringPool.GetString(32065), moduleName), (EventSeverity)ConstantPool.ReadInt32(3448));
            // Without module definitions, the result comes from pool value 3452 and no lookup is
            // done.
            if (_ListLicenseModule == null)
            {
                return ConstantPool.ReadInt32(3452) != 0;
            }
            LicenseModule _module = _ListLicenseModule.FirstOrDefault(t => t.Name == moduleName);
            if (_module == null)
            {
                Logger.Get().AddEvent(string.Format(StringPool.GetString(32134), moduleName), (EventSeverity)ConstantPool.ReadInt32(3456));
                return ConstantPool.ReadInt32(3460) != 0;

            }
            bool isSuccessAuth = _loadinfo.Verify();
            // Reassigns only the local parameter; the caller's entry is not stored or changed
            // after Verify.
            _loadinfo = new LicenseEntry((Rank)ConstantPool.ReadInt32(3464), _module.ModuleKey);
            _loadinfo.LicenseContent = _module.DefaultLicense;
            _loadinfo.Apply();
            _licenseInfos[_module.Name] = _loadinfo;
            if (isSuccessAuth)
            {
                Logger.Get().AddEvent(string.Format(StringPool.GetString(32255), moduleName), (EventSeverity)ConstantPool.ReadInt32(3468));
                RemoveLicense(moduleName);
            }

            return isSuccessAuth;
        }

        public LicenseInfo ParseLicense(string moduleName)
        {
            // The indexer throws for an unknown name. Only the module named by StringPool entry
            // 17963 gets the extra unit, which is appended through the collection GetAllUnit
            // returns.
            Logger.Get().AddEvent(string.Format(StringPool.GetString(26864), moduleName), (EventSeverity)ConstantPool.ReadInt32(3472));
            LicenseEntry _info = _licenseInfos[moduleName];
            LicenseInfo result = LicenseChecker.ToLicenseInfo(_info);
            bool isValid = result.IsValid;
            string icensInfoResult = string.Format(StringPool.GetString(32322), moduleName, isValid.ToString(), result.LicenseType.ToString());
            Logger.Get().AddEvent(icensInfoResult, (EventSeverity)ConstantPool.ReadInt32(3476));

            if (moduleName != StringPool.GetString(17963))
            {
                return result;
            }
            // finitedate is passed as userCount, so FunctionCode equals userCount here.
            result.GetAllUnit().Add(AcquireLicense(StringPool.GetString(17963), StringPool.GetString(32468), _info, userCount));
            return result;
        }

        public IDictionary<string, LicenseInfo> GetAllLicenses()
        {
            // Builds a new dictionary per call; it is empty when no entries exist, and it gets the
            // same extra unit as ParseLicense for the module named by entry 17963.
            Logger.Get().AddEvent(string.Format(StringPool.GetString(32479), new object[ConstantPool.ReadInt32(3480)]), (EventSeverity)ConstantPool.ReadInt32(3484));
            Dictionary<string, LicenseInfo> dictionary = new Dictionary<string, LicenseInfo>();
            if (_licenseInfos == null || !_licenseInfos.Any())
            {
                return dictionary;
            }
            foreach (KeyValuePair<string, LicenseEntry> current in _licenseInfos)
            {
                Logger.Get().AddEvent(string.Format(StringPool.GetString(32530), current.Key), (EventSeverity)ConstantPool.ReadInt32(3488));
                LicenseInfo licenseInfo = LicenseChecker.ToLicenseInfo(current.Value);
                if (current.Key == StringPool.GetString(17963))
                {
                    licenseInfo.GetAllUnit().Add(AcquireLicense(StringPool.GetString(17963), StringPool.GetString(32468), current.Value, userCount));
                }
                dictionary.Add(current.Key, licenseInfo);
            }
            return dictionary;
        }
        #endregion

        #region
        /// <summary>
        /// Reloads the repository settings, then selects a provider by the offset (int)provider
        /// minus pool value 3500. Offsets 0 and 4 use the Was provider, 2 and 6 use the local
        /// provider, and 1, 5 and any other offset use the indexable-database provider. For
        /// example, a provider value equal to the pool value plus 5 gives offset 5. Any exception
        /// is logged and the pool value at 3520 is returned.
        /// </summary>
        private static int CalcUserCount()
        {
            try
            {
                Logger.Get().AddEvent(StringPool.GetString(32605), (EventSeverity)ConstantPool.ReadInt32(3492));
                RegisterUserCountRepository.Get().Reload();
                IDataSourceProvider dataSource;
                DataSourceProviderType dataSourceProvider = RegisterUserCountRepository.Get().DataSourceProvider;
                Logger.Get().AddEvent(string.Format(StringPool.GetString(32688), dataSourceProvider.ToString()), (EventSeverity)ConstantPool.ReadInt32(3496));
                switch ((int)dataSourceProvider - ConstantPool.ReadInt32(3500))
                {
                    case 0:
                    case 4:
                        dataSource = DataSourceProviderFactory.GetWasDataSourceProvider(RegisterUserCountRepository.Get().WasDBConnectionString, RegisterUserCountRepository.Get().WasDBProviderName, RegisterUserCountRepository.Get().WasDBIsSchemaHasBeenCreated, RegisterUserCountRepository.Get().SqlSourceSiteFilter, RegisterUserCountRepository.Get().WasDBServerLocation, RegisterUserCountRepository.Get().WasDBUser, RegisterUserCountRepository.Get().WasDBUserPassword);
                        break;
                    case 1:
                    case 5:
                        dataSource = DataSourceProviderFactory.GetDataSourceProvider(RegisterUserCountRepository.Get().IndexableDatabaseConnectionString, RegisterUserCountRepository.Get().IndexableDatabaseProviderName, RegisterUserCountRepository.Get().IndexableDatabaseIsSchemaHasBeenCreated, RegisterUserCountRepository.Get().DomainServerLocation, RegisterUserCountRepository.Get().DomainUser, RegisterUserCountRepository.Get().DomainUserPassword);
                        break;
                    case 2:
                    case 6:
                        dataSource = DataSourceProviderFactory.GetLocalDataSourceProvider(ConstantPool.ReadInt32(3504) != 0, RegisterUserCountRepository.Get().LocalMachineName);
                        break;
                    default:
                        dataSource = DataSourceProviderFactory.GetDataSourceProvider(RegisterUserCountRepository.Get().IndexableDatabaseConnectionString, RegisterUserCountRepository.Get().IndexableDatabaseProviderName, RegisterUserCountRepository.Get().IndexableDatabaseIsSchemaHasBeenCreated, RegisterUserCountRepository.Get().DomainServerLocation, RegisterUserCountRepository.Get().DomainUser, RegisterUserCountRepository.Get().DomainUserPassword);
                        break;
                }
                // Filter and sort order are set before counting, so the count covers only users
                // matching UserListFilter.
                dataSource.SetFilter(RegisterUserCountRepository.Get().UserListFilter, RegisterUserCountRepository.Get().UserListSortOrder);
                int gethum = dataSource.GetUserCount();
                Logger.Get().AddEvent(string.Format(StringPool.GetString(32749), gethum), (EventSeverity)ConstantPool.ReadInt32(3508));
                return gethum;
            }
            catch (Exception ex)
            {
                Logger.Get().AddException(ex, StringPool.GetString(32818));
                Logger.Get().AddEvent(string.Format(StringPool.GetString(32929), ConstantPool.ReadInt32(3512), StringPool.GetString(33067)), (EventSeverity)ConstantPool.ReadInt32(3516));
                return ConstantPool.ReadInt32(3520);
            }
        }

        /// <summary>
        /// With null info, the entry stored under the name from entry 17963 is used, and the
        /// indexer throws if it is absent. A null entry returns pool value 3524. Checks run in a
        /// fixed order, the first IsCheckAuth hit decides the return value, and result is returned
        /// only when none hit.
        /// </summary>
        internal int CheckStatus(LicenseEntry info = null)
        {
            LicenseEntry _info = info;
            if (info == null)
            {
                _info = _licenseInfos[StringPool.GetString(17963)];
            }
            LicenseEntry linfo = _info;
            if (linfo == null)
            {
                return ConstantPool.ReadInt32(3524);
            }
            if (linfo.IsCheckAuth((LicenseCheckItem)ConstantPool.ReadInt32(3528), ConstantPool.ReadInt32(3532) != 0))
            {
                return ConstantPool.ReadInt32(3536);
            }
            if (linfo.IsCheckAuth((LicenseCheckItem)ConstantPool.ReadInt32(3540), ConstantPool.ReadInt32(3544) != 0))
            {
                return ConstantPool.ReadInt32(3548);
            }
            int result = ConstantPool.ReadInt32(3552);
            if (linfo.IsCheckAuth((LicenseCheckItem)ConstantPool.ReadInt32(3556), ConstantPool.ReadInt32(3560) != 0))
            {
                return ConstantPool.ReadInt32(3564);
            }
            if (linfo.IsCheckAuth((LicenseCheckItem)ConstantPool.ReadInt32(3568), ConstantPool.ReadInt32(3572) != 0))
            {
                return ConstantPool.ReadInt32(3576);
            }
            if (linfo.IsCheckAuth((LicenseCheckItem)ConstantPool.ReadInt32(3580), ConstantPool.ReadInt32(3584) != 0))
            {
                return ConstantPool.ReadInt32(3588);
            }
            if (linfo.IsCheckAuth((LicenseCheckItem)ConstantPool.ReadInt32(3592), ConstantPool.ReadInt32(3596) != 0))
            {
                return ConstantPool.ReadInt32(3600);
            }
            if (linfo.IsCheckAuth((LicenseCheckItem)ConstantPool.ReadInt32(3604), ConstantPool.ReadInt32(3608) != 0))
            {
                return ConstantPool.ReadInt32(3612);
            }
            if (linfo.IsCheckAuth((LicenseCheckItem)ConstantPool.ReadInt32(3616), ConstantPool.ReadInt32(3620) != 0))
            {
                return ConstantPool.ReadInt32(3624);
            }
            if (linfo.IsCheckAuth((LicenseCheckItem)ConstantPool.ReadInt32(3628), ConstantPool.ReadInt32(3632) != 0))
            {
                return ConstantPool.ReadInt32(3636);
            }
            return result;
        }

        /// <summary>
        /// Returns a unit only for module name 17963 and feature type 32468, otherwise null. The
        /// finitedate value -1 means use userCount; any other value, including 0, becomes
        /// FunctionCode, e.g. 250 gives 250. Flag comes from CheckStatus, which falls back to the
        /// stored entry when info is null.
        /// </summary>
        public LicenseUnit AcquireLicense(string moduleName, string type, LicenseEntry info, int finitedate = -1)
        {
            if (moduleName != StringPool.GetString(17963))
            {
                return null;
            }
            if (type == StringPool.GetString(32468))
            {
                LicenseUnit unit = new LicenseUnit();
                unit.LicenseCode = StringPool.GetString(32468);
                unit.ValueCode = StringPool.GetString(33082);
                unit.FunctionCode = finitedate == -1 ? userCount : finitedate;
                unit.Flag = CheckStatus(info);
                return unit;
            }
            return null;
        }

        /// <summary>
        /// Returns a new list per call holding the one feature type AcquireLicense accepts, and
        /// only for module name 17963; other names give an empty list.
        /// </summary>
        public IEnumerable<string> ListFeatures(string moduleName)
        {
            List<string> features = new List<string>();
            if (moduleName == StringPool.GetString(17963))
            {
                features.Add(StringPool.GetString(32468));
            }
            return features;
        }

        #endregion
    }
}
