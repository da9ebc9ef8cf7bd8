using System;
using System.Windows.Forms;
using LordeTro.ExchangeTasks.Interfaces;
using LordeTro.ExchangeTasks2013.AducSnapin.Models;

namespace LordeTro.ExchangeTasks2013.AducSnapin.PropertyPages
{
    /// <summary>
    /// This property page reloads a directory object's recipient details through the mail server
    /// connection.
    /// </summary>
    public class FindPropertyPage : IPropertyPage
    {
        /// <summary>
        /// The main user interface control
        /// </summary>
        private readonly IPropertySheetControl _control;

        /// <summary>
        /// The object that represents the current connection
        /// </summary>
        private readonly IExchangeConnection _exchangeConnection;

        private readonly AducObject _aducObject;

        private Shared.Infrastructure.Interfaces.IUserInteraction _ui;

        /// <summary>
        /// Constructor that takes the user control, the directory object and the connection
        /// </summary>
        /// <param name="propertySheetControl">the user control</param>
        /// <param name="exchangeConnection">The exchange server object that represents this snap-in instance</param>
        public FindPropertyPage(IPropertySheetControl propertySheetControl, AducObject aducObject, IExchangeConnection exchangeConnection, Shared.Infrastructure.Interfaces.IUserInteraction userInteraction)
        {
            // Setup casts the control to UserControl without checking, so the check is made here.
            // A wrong control fails when the page is built rather than later when it is shown.
            if (!(propertySheetControl is UserControl))
            {
                throw new InvalidCastException("the propertySheetControl parameter must be of type System.Windows.Forms.UserControl.");
            }

            _control = propertySheetControl;
            _exchangeConnection = exchangeConnection;
            _aducObject = aducObject;
            _ui = userInteraction;
        }

        /// <summary>
        /// Runs before the properties page is displayed
        /// </summary>
        public void Setup()
        {
            UserControl uc = (_control as UserControl);

            // The width is fixed at 462 before docking fills the sheet. The background is not
            // tiled, and the back colour follows visual styles so it matches the sheet.
            uc.Width = 462;
            uc.Dock = DockStyle.Fill;
            uc.BackgroundImage = LordeTro.ExchangeTasks2013.AducSnapin.Properties.Resources.PropertySheetBackground;
            uc.BackgroundImageLayout = ImageLayout.None;
            uc.BackColor = Application.RenderWithVisualStyles ? System.Drawing.SystemColors.Window : System.Drawing.SystemColors.Control;
        }

        /// <summary>
        ///  Indicates whether the page has unsaved changes
        /// </summary>
        public bool Dirty
        {
            get;
            set;
        }

        /// <summary>
        /// This method handles reloading the object / refreshing it's properties.
        /// </summary>
        /// <returns></returns>
        public IExchangeObject RefreshObjectProperties()
        {
            // Returns null without running any command when there is no directory object, or when
            // it is an AdditionalServiceAccount, which is not a connectable recipient. Callers
            // must handle a null result.
            if (_aducObject == null || //not object
                _aducObject.RecipientDisplayType == Shared.Domain.RecipientType.AdditionalServiceAccount) //not a connectable recipient
            {
                return null;
            }

            // The same name is passed twice to CmdletCommand, and the version comes from shared
            // settings, so every page asks the server in the same way.
            Shared.Domain.PowerShell.CmdletCommand cmd = new Shared.Domain.PowerShell.CmdletCommand(_aducObject.Id, "Get-SingleRecipient", "Get-SingleRecipient", LordeTro.ExchangeTasks.Properties.Settings.Default.ExchangeVersion);

            //retrieve object information
            foreach (Shared.Domain.Models.PsObj psObj in _exchangeConnection.RunCmdlet(cmd, true, null))
            {
                //populate properties based upon psObject
                _aducObject.PopulateProperties(psObj, _exchangeConnection);
            }

            return _aducObject;
        }

        /// <summary>
        /// Close connections and hooks
        /// </summary>
        public void Close()
        {
            // A null connection is allowed, so closing a page that never had a connection does
            // nothing.
            if(_exchangeConnection == null)
            {
                return;
            }
            
            //atempt to close the powershell and other connections
            if(_exchangeConnection is ExchangeConnection)
            {
                (_exchangeConnection as ExchangeConnection).Close();
            }
        }
    }
}
