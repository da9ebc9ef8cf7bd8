using System;
using System.Threading.Tasks;
using LordeTro.Shared.Infrastructure;
using LordeTro.UnifiedSignature.PreviewPortal.Models;

namespace LordeTro.UnifiedSignature.PreviewPortal.Pages
{
    /// <summary>
    /// This page is the base page for all subsequent pages built for 
    /// the Unified Signature Service Preview Portal.
    /// </summary>
    public class BasePage : System.Web.UI.Page
    {
        /// <summary>
        /// This runs before Page_Load, so every derived page sees a fresh IsLoggedIn on each
        /// request.
        /// </summary>
        protected override void OnPreLoad(EventArgs e)
        {
            //Determine if we're logged in
            var blnSigned = Connect();

            // Call the base class
            base.OnPreLoad(e);
        }

        /// <summary>
        /// Call this method to connect the active session to the Unified Signature Service.
        /// returns TRUE
        /// if connect attempt was successful, FALSE if not.
        /// </summary>
        /// <returns></returns>
        protected bool Connect()
        {
            try
            {
                // LongRunning asks the scheduler for a dedicated thread, so the initialization
                // does not tie up a request pool thread.
                var t = new Task(UnifiedSignatureServicePreviewPortal.Instance.InitializeUnifiedSignatureServicePreviewPortal, TaskCreationOptions.LongRunning);
                t.Start();
                Logger.Instance.WriteToLogFile(string.Format("{0}Connecting to Unified Signature Service.", "Connect: "), EventSeverity.Information);

                // Wait returns false after 30 seconds without cancelling the task, which keeps
                // running; an exception from the task surfaces here as AggregateException.
                IsLoggedIn = t.Wait(new TimeSpan(0, 0, 0, 30));

                return IsLoggedIn;
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, "Error logging in");
                IsLoggedIn = false;
                return IsLoggedIn;
            }
        }

        /// <summary>
        /// Gets or sets whether the session is 
        /// connected to the Unified Signature Service.
        /// </summary>
        public bool IsLoggedIn
        {
            // The session holds a bool; comparing its ToString() with "True" makes a missing value
            // read as false.
            get { return (Session["loginState"] == null ? "" : Session["loginState"].ToString()) == true.ToString(); }
            set { Session["loginState"] = value; }
        }
    }
}
