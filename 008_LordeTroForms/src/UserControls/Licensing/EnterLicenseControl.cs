/*
 * A control for entering a license key, by typing it or loading it from a file. OK cleans the
 * text's whitespace and hands it to the license manager's ReplaceLicense. Only a result whose
 * status is Valid raises ButtonClicked with Ok; any other result, or none, is shown as a message
 * in the red information label. Trial and Renew only raise ButtonClicked with their button type.
 */
using System;
using System.IO;
using System.Windows.Forms;
using LordeTro.Shared.Common;
using LordeTro.Shared.Infrastructure;
using LordeTro.Shared.Infrastructure.Interfaces;
using LordeTro.Shared.Infrastructure.Models;

namespace LordeTro.Forms.UserControls.Licensing
{
	/// <summary>
	/// User control that can be used for entering license keys.
	/// Is shown to the user when a new license key is requested, be
	/// it for activation purposes or for renewal purposes.
	/// </summary>
	public partial class EnterLicenseControl : UserControl
	{
		/// <summary>
		/// Initializes EnterLicenseControl.
		/// </summary>
		public EnterLicenseControl(ILicenseManager licenseManager, IUserInteraction userInteraction)
		{
			InitializeComponent();
			mLicenseManager = licenseManager;
			mUserInteraction = userInteraction;
		}
		
		/// <summary>
		/// Event is raised when one of the buttons in this control is clicked.
		/// </summary>
		public event ButtonClickEventHandler ButtonClicked
		{
			add
			{
				ButtonClickEventHandler handler;
				ButtonClickEventHandler oldValue = mButtonClickedHandler;

				// Retries until the compare-exchange finds the field still holding the delegate
				// the combine was built from, so a subscriber added at the same moment is kept.
				do
				{
					handler = oldValue;
					ButtonClickEventHandler newValue = (ButtonClickEventHandler) Delegate.Combine(handler, value);
					oldValue = System.Threading.Interlocked.CompareExchange<ButtonClickEventHandler>(ref mButtonClickedHandler, newValue, handler);
				}
				while (oldValue != handler);
			}
			remove
			{
				ButtonClickEventHandler handler;
				ButtonClickEventHandler oldValue = mButtonClickedHandler;

				do
				{
					handler = oldValue;
					// Delegate.Remove yields null once the last handler is gone, which the raise
					// sites test for.
					ButtonClickEventHandler newValue = (ButtonClickEventHandler) Delegate.Remove(handler, value);
					oldValue = System.Threading.Interlocked.CompareExchange<ButtonClickEventHandler>(ref mButtonClickedHandler, newValue, handler);
				}
				while (oldValue != handler);
			}
		}
		
		void OnClearButtonClick(object sender, EventArgs e)
		{
			mTxtLicense.Clear();
			mTxtLicense.Focus();			
		}
		
		void OnLoadLicenseFileButtonClick(object sender, EventArgs e)
		{
			OpenFileDialog dialog = new OpenFileDialog();
			dialog.Filter = Resources.Locale.FileFilterLicense;
			
			// A cancelled dialog leaves the current text untouched.
			if(dialog.ShowDialog(this) != DialogResult.OK)
				return;
			
			try {
				using (StreamReader streamReader = new StreamReader(dialog.FileName)) {
					mTxtLicense.Text = streamReader.ReadToEnd();
				}
			} catch (Exception ex) {
				// On a read failure the text box keeps its earlier contents and an error message
				// names the file and the cause.
				string details = 
					String.Format(Resources.Locale.ExFailedToLoadLicenseFile, dialog.FileName, ex.Message);
				mUserInteraction.ShowMessage(null, details, EventSeverity.Error, false);
			}
		}
		
		void OnCancelButtonClick(object sender, EventArgs e)
		{
			mTxtLicense.Text = String.Empty;
		}
		
		void OnOkButtonClick(object sender, EventArgs e)
		{
			string licenseKey = StringUtils.CleanWhiteSpace(mTxtLicense.Text);
			
			if(String.IsNullOrEmpty(licenseKey))
			{
				mLblInformation.Text = Resources.Locale.ExNoLicenseKeyEntered;
				mLblInformation.Visible = true;
				return;
			}
			
			// OK is re-enabled only on the failure paths below; after a valid key it stays
			// disabled.
			mBtnOk.Enabled = false;
			mLblInformation.Text = Resources.Locale.LabelValidatingLicenseKey;
			mLblInformation.Visible = true;
			
			// Lets the label repaint before ReplaceLicense runs on the UI thread.
			Application.DoEvents();
			
			LicenseInfo licenseInfo = mLicenseManager.ReplaceLicense(licenseKey);
			
			if(licenseInfo != null)
			{
				if(licenseInfo.LicenseStatusCode == LicenseInfo.Status.Valid)
				{
					if(mButtonClickedHandler != null)
						mButtonClickedHandler(this, ButtonType.Ok);
					return;
				}	
			}
			
			// A null result means the key was rejected outright; otherwise the status code is
			// shown, followed by the status message in parentheses when there is one.
			if(licenseInfo != null)
			{
				mLblInformation.Text
					= String.Format(
						Resources.Locale.LabelLicenseKeyStatus,
						Environment.NewLine,
						licenseInfo.LicenseStatusCode,
						String.IsNullOrEmpty(licenseInfo.LicenseStatusMessage) ? String.Empty : String.Format(" ({0})", licenseInfo.LicenseStatusMessage));
			}
			else
				mLblInformation.Text = Resources.Locale.ExInvalidLicenseKey;
			
			mLblInformation.Visible = true;
			mBtnOk.Enabled = true;
		}

		void OnRequestTrialButtonClick(object sender, EventArgs e)
		{
			if(mButtonClickedHandler != null)
				mButtonClickedHandler(this, ButtonType.Trial);
		}
		
		void OnRenewButtonClick(object sender, EventArgs e)
		{
			if(mButtonClickedHandler != null)
				mButtonClickedHandler(this, ButtonType.Renew);
		}
		
		private readonly ILicenseManager mLicenseManager;
		private readonly IUserInteraction mUserInteraction;
		/// <summary>
		/// Backing field for ButtonClicked, written by its accessors and read by the click
		/// handlers.
		/// </summary>
		private ButtonClickEventHandler mButtonClickedHandler;
	}
}
