/*
 * Sets up per-instance settings for the unified email signature service and holds state shared
 * across instances: the constructor logs at Debug level, records the local host name and fixes a
 * 30-second request timeout, while a static lock object and a static client-information list
 * belong to the type rather than any one instance.
 */
using System;
using System.Net;
using System.Collections.Generic;
using LordeTro.Shared.Infrastructure;
using LordeTro.UnifiedSignature.Common.Models.Client;
using LordeTro.UnifiedSignature.Service.Interfaces;

namespace LordeTro.UnifiedSignature.Service.Models
{
    /// <summary>
    /// 统一电子邮件签章服务
    /// </summary>
    public partial class UnifiedEMailSignatureService : IUnifiedEMailSignatureService
    {
        #region - 构造函数 -
        /// <summary>
        /// 默认构造函数
        /// </summary>
        public UnifiedEMailSignatureService()
        {
            Logger.Instance.WriteToLogFile(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName, EventSeverity.Debug);

            Logger.Instance.WriteToLogFile("开始初始化配置变量...", EventSeverity.Debug);
            this.CurrentHostName = Dns.GetHostName();
            // TimeSpan converts 30 seconds to 30000.0 milliseconds, and the cast stores it as the
            // int 30000.
            this.RequestTimeoutMilliseconds = (int)(TimeSpan.FromSeconds(30d).TotalMilliseconds);
            Logger.Instance.WriteToLogFile("初始化配置变量结束。", EventSeverity.Debug);
        }
        #endregion

        #region - 变量 -
        private static readonly object configurationLock = new object();

        private string CurrentHostName { get; set; }

        private int RequestTimeoutMilliseconds { get; set; }

        /// <summary>
        /// Being static, this list is one per process and is seen by every instance of the service.
        /// </summary>
        private static readonly List<UnifiedSignatureServiceClientInformation> ClientInformations = new List<UnifiedSignatureServiceClientInformation>();
        #endregion
    }
}
