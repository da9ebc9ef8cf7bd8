using System;
using System.Management.Automation.Runspaces;
using LordeTro.Shared.Infrastructure;

namespace LordeTro.Shared.Domain.Helpers
{
    /// <summary>
    /// Finds out whether PowerShell modules are installed.
    /// </summary>
    public static class ModuleDetect
    {
        public const string MsolModuleName = "MSOnline";

        /// <summary>
        /// Whether PowerShell lists the online directory module (MSOnline) as available.
        /// </summary>
        public static bool IsMsolModuleInstalled()
        {
            try
            {
                using (var runspace = RunspaceFactory.CreateRunspace())
                {
                    runspace.Open();
                    using (var pipeline = runspace.CreatePipeline())
                    {
                        var command = new Command("Get-Module");
                        command.Parameters.Add("ListAvailable", true);
                        command.Parameters.Add("Name", MsolModuleName);
                        pipeline.Commands.Add(command);
                        return pipeline.Invoke().Count > 0;
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, "ModuleDetect.IsMsolModuleInstalled", EventSeverity.Warning);
                return false;
            }
        }
    }
}
