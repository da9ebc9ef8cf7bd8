/*
 * Declares a method-only attribute that records one client type per use. Because AllowMultiple is
 * true, a method can carry several instances to open it to several client types, and overriding
 * methods do not inherit them.
 */
using System;
using LordeTro.UnifiedSignature.Common.Classes;

namespace LordeTro.UnifiedSignature.Service.Classes
{
    /// <summary>
    /// 使用本特性将方法标记为对特定客户端访问开放，如不标记则客户端无法访问该方法，除非客户端为Local。
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, Inherited = false, AllowMultiple = true)]
    public class ServiceAccessAttribute : Attribute
    {
        /// <summary>
        /// 使用本特性将方法标记为对特定客户端访问开放，如不标记则客户端无法访问该方法，除非客户端为Local。
        /// </summary>
        public ServiceAccessAttribute(UnifiedSignatureServiceClientType clientType)
        {
            // Stores the client type given in the attribute usage. The property's public setter
            // also lets callers set or change it afterwards.
            this.ClientType = clientType;
        }
        /// <summary>
        /// 获取或设置指定客户端，若不设置则特性无作用。
        /// </summary>
        public UnifiedSignatureServiceClientType ClientType { get; set; }
    }

}
