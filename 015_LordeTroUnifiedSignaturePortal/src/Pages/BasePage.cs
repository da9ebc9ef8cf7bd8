/*
 * Before each page load, connects to the signature service unless the session already records a
 * login. Connect runs the portal's initialization as a long-running task and waits up to 30
 * seconds, then stores the outcome in session state for derived pages to check.
 */
namespace LordeTro.UnifiedSignature.Portal.Pages
{
    using System;
    using System.Web.UI;

    using LordeTro.Shared.Infrastructure;
    using LordeTro.UnifiedSignature.Portal.Models;
    public class BasePage : Page
    {
        public BasePage()
        {
           
        }
        protected override void OnPreLoad(EventArgs e)
        {
            if (!IsLoggedIn)
            {
                var result = Connect();
            }
            base.OnPreLoad(e);
        }

        protected bool Connect()
        {
            try
            {
                var actionTask = new System.Threading.Tasks.Task(UnifiedSignatureServicePortal.Instance.InitializeUnifiedSignatureServicePortal, System.Threading.Tasks.TaskCreationOptions.LongRunning);
                actionTask.Start();
                Logger.Instance.WriteToLogFile(string.Format("{0}Connecting to Updater Service.", "Connect: "));
                // Wait returns false on timeout and leaves the task running. If the task faults,
                // Wait throws, and the catch turns that into false.
                IsLoggedIn = actionTask.Wait(new TimeSpan(0, 0, 0, 30));
                return IsLoggedIn;
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, "Error logging in");
                IsLoggedIn = false;
                return IsLoggedIn;
            }

        }

        public bool IsLoggedIn
        {
            // The bool is stored boxed, so ToString gives "True" or "False"; a missing key reads
            // as not logged in.
            get { return Session["loginState"]?.ToString() == "True"; }
            set { Session["loginState"] = value; }
        }

    }

}
