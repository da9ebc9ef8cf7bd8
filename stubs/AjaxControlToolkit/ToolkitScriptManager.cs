// Stand-in for AjaxControlToolkit.ToolkitScriptManager (AjaxControlToolkit web control library).
// The real one is a ScriptManager that also combines the toolkit's scripts; the pages need only
// the ScriptManager part (partial rendering for their UpdatePanels), which Mono's own provides.
using System.Web.UI;

namespace AjaxControlToolkit
{
    public class ToolkitScriptManager : ScriptManager
    {
    }
}
