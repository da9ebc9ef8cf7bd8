using System;
using System.Net;
using System.Net.Mail;
using System.ServiceModel;
using LordeTro.Signatures;
using Infrastructure.DAL;
using System.Net.NetworkInformation;
using System.Collections.Generic;
using LordeTro.Signatures.Common.Models;
using Infrastructure.DAL.Repositories;
using LordeTro.Exceptions.InformationExceptions;
using LordeTro.UnifiedSignature.Common.Models;
using LordeTro.UnifiedSignature.Common.Models.Client;
using LordeTro.UnifiedSignature.Service.Models;
using LordeTro.Signatures.Common.Models.EConsultation;
using LordeTro.UnifiedSignature.Common.Models.UnifiedEMailSignature;
using LordeTro.UnifiedSignature.Common.Models.UnifiedEMailSignature.Filters;
using LordeTro.UnifiedSignature.Service.Interfaces;
using LordeTro.UnifiedSignature.Service.Handlers;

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
            Log4Neter.Info(string.Format(LogMessage.Construction, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName));

            Log4Neter.DebugFormat("开始初始化配置变量...".LogFormat());
            // The host name is read once per service instance, so a later rename of the machine is
            // not picked up by an instance already created.
            this.CurrentHostName = Dns.GetHostName();
            // 30 seconds as whole milliseconds: TimeSpan.FromSeconds(30d).TotalMilliseconds is
            // 30000.0, cast to int 30000.
            this.RequestTimeoutMilliseconds = (int)(TimeSpan.FromSeconds(30d).TotalMilliseconds);
            Log4Neter.DebugFormat("初始化配置变量结束。".LogFormat());
        }
        #endregion

        #region - 变量 -
        private static readonly object configurationLock = new object();

        /// <summary>
        /// Static, so every service instance shares one client list. List&lt;T&gt; is not
        /// thread-safe, so concurrent WCF calls must hold a lock while reading or changing it.
        /// </summary>
        private static readonly List<UnifiedSignatureServiceClientInformation> ClientInformations = new List<UnifiedSignatureServiceClientInformation>();
        #endregion
    }
}
