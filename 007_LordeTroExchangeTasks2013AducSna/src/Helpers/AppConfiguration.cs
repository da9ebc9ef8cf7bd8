/*
 * Reads one named setting from the applicationSettings group of this assembly's own configuration
 * file. It searches every section in that group and returns the value's inner XML text, or an
 * empty string if nothing matches.
 */
using System;
using System.Reflection;
using System.Configuration;

namespace LordeTro.ExchangeTasks2013.AducSnapin.Helpers
{
    internal class AppConfiguration
    {
        internal static string GetConfigParam(string param)
        {
            string result = string.Empty;
            // OpenExeConfiguration with a path loads the .config file that sits beside that
            // assembly, so settings come from this assembly's file and not from the host process's
            // file.
            var config = ConfigurationManager.OpenExeConfiguration(Assembly.GetAssembly(typeof(AppConfiguration)).Location);
            var group = config.GetSectionGroup("applicationSettings");
            if (group != null)
            {
                foreach (var sec in group.Sections)
                {
                    var clientSection = (ClientSettingsSection)sec;
                    foreach (SettingElement setting in clientSection.Settings)
                    {
                        // Names are compared ignoring case. The loop never breaks, so when several
                        // sections hold the name, the last match wins.
                        if (String.Compare(setting.Name, param, StringComparison.OrdinalIgnoreCase) == 0)
                        { 
                        result = setting.Value.ValueXml.InnerText;
                        }
                    }
                }
            }
            return result;
        }
    }
}
