using System;
using System.Reflection;

namespace LordeTro.UnifiedSignature.Portal
{
    /// <summary>The portal assembly's product name and version, as its attributes give them.</summary>
    internal static class AssemblyInfoHelper
    {
        public static string Product
        {
            get { return typeof(AssemblyInfoHelper).Assembly.GetCustomAttribute<AssemblyProductAttribute>()?.Product; }
        }

        public static Version SystemVersion
        {
            get { return typeof(AssemblyInfoHelper).Assembly.GetName().Version; }
        }
    }
}
