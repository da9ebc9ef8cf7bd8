/*
 * A property page that shows and replaces the thumbnail of one selected user or contact.
 * Initialize checks the selection and builds one cmdlet command. RefreshData runs that command in
 * "Get" mode and turns each output item into one image byte, and ApplyChanges reruns it in "Set"
 * mode with the chosen file path. The buttons change selectedFilePath and isPhotoExist,
 * updatePictureBox picks the image source from those two, and Changed tells the parent page only
 * after loading has finished and the sheet is dirty. Initialize must run first, because every
 * other method uses the command, connection and UI it stores.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using LordeTro.ExchangeTasks.Interfaces;
using LordeTro.Shared.Domain;
using LordeTro.Shared.Domain.Helpers;
using LordeTro.Shared.Domain.Models;
using LordeTro.Shared.Domain.PowerShell;
using LordeTro.Shared.Infrastructure;
using LordeTro.Shared.Infrastructure.Interfaces;
using LordeTro.ExchangeTasks.Properties;
namespace LordeTro.ExchangeTasks.UserControls.PropertySheets
{
	public partial class PropertySheetUserThumbnail : SheetControl, IPropertySheetControl
	{
		private IUserInteraction _ui;
		private IExchangeConnection _exchangeConnection;
		/// <summary>
		/// 10240 bytes, compared with the selected file's length in IsFileOK.
		/// </summary>
		private const long MAXFILESIZE = 10240L; // Max 10K file
		/// <summary>
		/// Compared with the number of items the get command returns, so more than 10 items are
		/// needed before a photo counts as present.
		/// </summary>
		private const long MINFILESIZE = 10L;    // Min 10 byte file
		private const string FUNCTIONGETIMAGE = "Get";
		private const string FUNCTIONSETIMAGE = "Set";
		private const string DIALOG_FILTER = "JPG/JPEG Files (*.jpg; *.jpeg)|*.jpeg;*.jpg";
		private const string DIALOG_TITLE = "Please select an image file for the user thumbnail.";
		/// <summary>
		/// Built once in Initialize and reused for both get and set; ThumbnailFunction and
		/// ThumbnailFullPath are overwritten before each run.
		/// </summary>
		private CmdletCommand runningCmdlet;
		/// <summary>
		/// Set by Change and Remove, cleared by RefreshData and Current; ApplyChanges runs the set
		/// command only while it is true.
		/// </summary>
		private bool isDirty;

        /// <summary>
        /// Decides in updatePictureBox whether the default image or a real photo is shown.
        /// </summary>
        private bool isPhotoExist;
        private byte[] userThumbnail;
		/// <summary>
		/// Stays false until RefreshData finishes, so Changed calls made during the first load
		/// leave the parent page clean.
		/// </summary>
		private bool _isLoaded;
		private IPropertyPage _parent;
		/// <summary>
		/// An empty path makes updatePictureBox draw the bytes read from the server instead of a
		/// file.
		/// </summary>
		private string selectedFilePath = "";
		private string userDn = "";
		private string objectId = "";

		public override string DisplayName
		{
			get
			{
				return Resources.PROPSHEET_TITLE_USER_THUMBNAIL;
			}
		}

		public PropertySheetUserThumbnail()
		{
			InitializeComponent();
		}

		public override bool Initialize(IEnumerable<IExchangeObject> selectedObjects, IPropertyPage parent, IExchangeTasksHost exchangeTasksHost, IExchangeConnection exchangeConnection)
		{
			// Only a single selected object is supported; null or several objects decline the
			// page.
			if ((selectedObjects == null) || selectedObjects.Count() != 1) {
				return false;
			}

            //Check for license
            if (!exchangeTasksHost.LicenseManager.ValidateLicense("", true)) return false;

			var exObject = selectedObjects.First();
			this.userDn = exObject.OriginalDistinguishedName ?? String.Empty;
			this.objectId = exObject.Id;
			this._parent = parent;
			this._ui = exchangeTasksHost.Ui;
            _exchangeConnection = exchangeConnection;
			// A null name was already replaced by String.Empty above, so this test catches both
			// cases.
			if ((this.userDn == String.Empty)) {
				return false;
			}

            if (exchangeConnection.ConnectionType == ConnectionType.Online)
				return false;

			if (((exObject.Type != ObjectClasses.User) && (exObject.Type != ObjectClasses.Contact))) {
				return false;
			}

			//Specify the command to run
			this.runningCmdlet = new CmdletCommand(this.objectId, "GetSetUserThumbnail", "GetSetUserThumbnail", Properties.Settings.Default.ExchangeVersion) {
				CmdletParameters = {
					["DistinguishedName"] = { CmdletParameterValue = this.userDn },
					["OriginatingServer"] = { CmdletParameterValue = exchangeConnection.OriginatingServer }
				}
			};
			//Attach the connection credentials if available
			if ((!String.IsNullOrEmpty(exchangeConnection.UserName) && !String.IsNullOrEmpty(exchangeConnection.Password))) {
				// The stored password is decrypted only to build the credential parameter.
				this.runningCmdlet.CmdletParameters["Credential"].CmdletParameterValue = PsHelpers.GetPsCredential(exchangeConnection.UserName, CredManUtils.DecryptBytes(exchangeConnection.Password));
			}

            //check for group policy
            bool isLicenseValid  = exchangeTasksHost.LicenseManager.ValidateLicense("GPO", true);
            // Removing before adding keeps a repeated Initialize from attaching the help handler
            // twice.
            HelpRequested -= OnHelpRequested;
            HelpRequested += OnHelpRequested;
            // The page is allowed when the policy is Enabled or NotConfigured; any other setting
            // returns false.
            return ((GroupPolicy.CheckPolicySetting(isLicenseValid, "\\Property Pages", "User Thumbnail Property Page") == GroupPolicySettings.Enabled)
                    || (GroupPolicy.CheckPolicySetting(isLicenseValid, "\\Property Pages", "User Thumbnail Property Page") == GroupPolicySettings.NotConfigured));
		}

		/// <summary>
		/// The flags are set after loading, so the Changed calls made while loading do not mark the
		/// parent dirty.
		/// </summary>
		public override void RefreshData()
		{
			//Refresh and populate the values of the controls
			this.LoadCurrentUserThumbnail();
            buttonChange.Focus();
			this.isDirty = false;
			this._isLoaded = true;
		}

		public override NotifyResult ApplyChanges()
		{
			// With nothing changed, the picture is only redrawn and no command runs.
			if (!this.isDirty) {
			    updatePictureBox();
			    return NotifyResult.NoError;
			}
            
            this.runningCmdlet.CmdletParameters["ThumbnailFunction"].CmdletParameterValue = FUNCTIONSETIMAGE;
            // This holds the chosen file, or an empty string after Remove.
            this.runningCmdlet.CmdletParameters["ThumbnailFullPath"].CmdletParameterValue = selectedFilePath;
            this.runningCmdlet.IsScript = true;
            this.runningCmdlet.IsBackwardsCompatible = true;

            try {
                _exchangeConnection.RunCmdlet(runningCmdlet);
				//Check for errors
                IEnumerable<string> cmdletErrors = _exchangeConnection.GetErrors(null);
				// A non-null error collection counts as failure; each error is appended on its own
				// line to the message.
				if ((cmdletErrors != null)) {
					var errorMesg = "";
					foreach (var err in cmdletErrors) {
						errorMesg = errorMesg + err + Environment.NewLine;
					}
					_ui.ShowMessage(null, Resources.PROPERTY_SHEET_FAILED_APPLY + errorMesg, EventSeverity.Error);
                    return NotifyResult.Invalid;
				}
            } catch (Exception e) {
				_ui.ShowMessage(null, Resources.PROPERTY_SHEET_FAILED_APPLY + e.Message, EventSeverity.Error);
				return NotifyResult.Invalid;
			}

			return NotifyResult.NoError;
		}

		public override void SetUi(IUserInteraction userInteraction)
		{
			this._ui = userInteraction;
		}

		private void LoadCurrentUserThumbnail()
		{
			try {

				this.runningCmdlet.CmdletParameters["ThumbnailFunction"].CmdletParameterValue = FUNCTIONGETIMAGE;
				// In get mode the current working directory is passed as the path.
				this.runningCmdlet.CmdletParameters["ThumbnailFullPath"].CmdletParameterValue = Environment.CurrentDirectory;
                this.runningCmdlet.IsScript = true;
                this.runningCmdlet.IsBackwardsCompatible = true;
                IEnumerable<PsObj> cmdletOutput = _exchangeConnection.RunCmdlet(runningCmdlet);
				//Check for errors
                var cmdletErrors = _exchangeConnection.GetErrors(null);
				if ((cmdletErrors != null)) {
					var errorMesg = "";
					foreach (var err in cmdletErrors) {
						errorMesg = errorMesg + err + Environment.NewLine;
					}
					_ui.ShowMessage(null, Resources.PROPERTY_SHEET_FAILED_APPLY + errorMesg, EventSeverity.Error);
				} else {
					//Load the user thumbnail
					isPhotoExist = false;
					// For example, 11 output items set isPhotoExist and allocate 11 bytes, while
					// 10 or fewer leave the default image.
					if ((cmdletOutput.Count() > MINFILESIZE)) {
						isPhotoExist = true;
						this.userThumbnail = new byte[cmdletOutput.Count()];
						int i = 0;
						foreach (PsObj o in cmdletOutput) {
							byte b;
							// i advances only on a successful parse, so skipped items leave zero
							// bytes at the end of the array.
							if (Byte.TryParse(o.Value, out b)) {
								this.userThumbnail[i++] = b;
							}
						}
					}
				}
                // Runs after both the error and the success path, so the box always reflects the
                // current flags.
                updatePictureBox();


			} catch (Exception errorException) {
				// Failures are only logged; the page stays open with whatever image it last
				// showed.
				Logger.Instance.WriteException(errorException, "LoadCurrentUserThumbnail");
			}
		}

		private void buttonLoadCurrent_Click(object sender, EventArgs e)
		{
			// Clearing the path makes updatePictureBox draw the server bytes again and discards
			// the chosen file.
			this.selectedFilePath = string.Empty;
			this.LoadCurrentUserThumbnail();
            isDirty = false;
            Changed();
		}

        /// <summary>
        /// A missing file, including an empty path, counts as OK; otherwise the size must be at
        /// most 10240 bytes, so a 12000-byte file fails.
        /// </summary>
        private bool IsFileOK()
        {
            bool isFileOk = true;
		    if (!File.Exists(selectedFilePath)) return isFileOk;

		        var fileInfo = new FileInfo(selectedFilePath);
		            isFileOk = isFileOk && fileInfo.Length <= MAXFILESIZE;

            if (isFileOk) {Changed();}
            return isFileOk;
        }

		private void buttonChange_Click(object sender, EventArgs e)
		{
            var openFileDialog = new OpenFileDialog{ Filter = DIALOG_FILTER, Title = DIALOG_TITLE};
			if ((openFileDialog.ShowDialog() == DialogResult.OK)) {
				this.selectedFilePath = openFileDialog.FileName;
				isPhotoExist = true;
				this.isDirty = updatePictureBox();
				// The sheet becomes dirty only when the image loads and the file is within the
				// size limit.
				this.isDirty &= IsFileOK();
            }

            Changed();
		}

		private void buttonRemove_Click(object sender, EventArgs e)
		{
		    selectedFilePath = string.Empty;
			this.isPhotoExist = false;
            updatePictureBox();
			// Remove marks the sheet dirty, so ApplyChanges runs the set command with an empty
			// path.
			this.isDirty = true;
			Changed();
		}

		/// <summary>
		/// Returns false when loading the chosen source failed, after replacing the picture with
		/// the load-error image.
		/// </summary>
		private bool updatePictureBox()
		{
			var bError = false;
			pictureBoxUserThumbnail.SizeMode = PictureBoxSizeMode.Zoom;
			if (!this.isPhotoExist) {
				// no user photo, use the default 
				try {
					pictureBoxUserThumbnail.Image = Resources.NoThumbnail;
				} catch (Exception e) {
					Logger.Instance.WriteToLogFile(string.Format(Resources.PROPERTYSHEET_NOTHUMBNAIL_LOAD_ERROR, e.Message));
					bError = true;
				}
			} else if (!(string.IsNullOrEmpty(this.selectedFilePath))) {
				try {
					// load image from file
					pictureBoxUserThumbnail.ImageLocation = this.selectedFilePath;
					pictureBoxUserThumbnail.Load();
                } catch (Exception e) {
					Logger.Instance.WriteToLogFile(string.Format(Resources.PROPERTYSHEET_SELECTEDTHUMBNAIL_LOAD_ERROR, e.Message));
					bError = true;
				}
			} else {
				// load image from user mailbox
				try {
					pictureBoxUserThumbnail.Image = new Bitmap(byteArrayToImage(this.userThumbnail));
				} catch (Exception e) {
					Logger.Instance.WriteToLogFile(string.Format(Resources.PROPERTYSHEET_RECIPIENTTHUMBNAIL_LOAD_ERROR, e.Message));
					bError = true;					
				}
			}

            lblImageWarning.ForeColor = Color.Black;
			// The size check runs on every redraw; with an empty path it passes, so no message
			// appears.
			if (!IsFileOK()) {
                _ui.ShowMessage(null, Resources.PROPERTYSHEET_THUMBNAIL_IMAGE_ERROR, EventSeverity.Error);
			}

			if (bError) {
				try {
					pictureBoxUserThumbnail.Image = Resources.ThumnailLoadError;
				} catch (Exception e) {
					Logger.Instance.WriteToLogFile(string.Format(Resources.PROPERTYSHEET_NOTHUMBNAIL_LOAD_ERROR, e.Message));
				}
			}
            Changed();
			return !bError;
		}

		private Image byteArrayToImage(byte[] byteArrayIn)
		{
			// A null, empty or non-image array throws here, and updatePictureBox catches and logs
			// it.
			return Image.FromStream(new MemoryStream(byteArrayIn));
		}

        /// <summary>
        /// This hides the base Changed and only ever sets the parent's Dirty flag, never clears it.
        /// </summary>
        private new void Changed()
        {
            if (!_isLoaded) {
                return;
            }

            if ((_parent != null)) {
                if (isDirty) {
		            _parent.Dirty = true;
				}
            }
        }

        private void OnHelpRequested(object sender, HelpEventArgs hlpevent)
        {
            _ui.ShowHelp("PropertySheetUserThumbnail.htm");
            // Marking the event handled stops the default help handling after this page's topic is
            // shown.
            hlpevent.Handled = true;
        }

	}
}
