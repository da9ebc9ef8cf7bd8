/*
 * Wraps an IPropertySheetControl user control as an MMC property page: the constructor sizes and
 * styles the control, and OnInitialize links it to the parent sheet before loading its data. Apply
 * and OK call the control's ApplyChanges only when the page is dirty, and an Invalid result keeps
 * the sheet open. RefreshObjectProperties reloads the AducObject from Exchange by running a
 * Get-SingleRecipient cmdlet and feeding each result to the object.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Microsoft.ManagementConsole;

using LordeTro.ExchangeTasks;
using LordeTro.ExchangeTasks.Interfaces;
using LordeTro.ExchangeTasks2013.AducSnapin.Models;
using LordeTro.ExchangeTasks2013.AducSnapin.Properties;
using LordeTro.Mmc.Models;
using LordeTro.Shared.Domain;
using LordeTro.Shared.Domain.PowerShell;
using LordeTro.Shared.Infrastructure.Interfaces;

namespace LordeTro.ExchangeTasks2013.AducSnapin.PropertyPages
{
  public class CustomPropertyPage : PropertyPage, ExchangeTasks.Interfaces.IPropertyPage
  {
    private readonly IPropertySheetControl _control;
    private readonly AducObject _aducObject;
    private readonly IExchangeConnection _exchangeConnection;
    private readonly IUserInteraction _ui;

    public IExchangeObject RefreshObjectProperties()
    {
      // An object of Unknown type is not queried, and the caller gets null rather than the object.
      if (_aducObject == null || _aducObject.RecipientDisplayType == RecipientType.Unknown)
      {
        return null;
      }

      var command = new CmdletCommand(_aducObject.Id, "Get-SingleRecipient", "Get-SingleRecipient", ExchangeTasks.Properties.Settings.Default.ExchangeVersion);
      var results = _exchangeConnection.RunCmdlet(command, checkConnection: true, instanceId: null);

      // Each result is applied in turn, so later rows are applied after earlier ones; with no
      // results, the object comes back unchanged.
      foreach (var r in results)
      {
        _aducObject.PopulateProperties(r, _exchangeConnection);
      }

      return _aducObject;
    }

    public void Close()
    {
    }

    public CustomPropertyPage(IPropertySheetControl propertySheetControl, AducObject aducObject, IExchangeConnection exchangeConnection, IUserInteraction userInteraction)
    {
      // The control is cast to UserControl below for layout and for the page's Control property,
      // so any other implementation is rejected up front.
      if (!(propertySheetControl is UserControl))
      {
        throw new InvalidCastException("the propertySheetControl parameter must be of type System.Windows.Forms.UserControl.");
      }

      _control = propertySheetControl;
      _exchangeConnection = exchangeConnection;
      _aducObject = aducObject;
      _ui = userInteraction;

      const string pageTagTitle = "≡";

      Title = pageTagTitle + " " + _control.DisplayName;

      var pageControl = (UserControl)_control;
      pageControl.Width = 462;
      pageControl.Height = 409;
      pageControl.AutoScaleMode = AutoScaleMode.Dpi;
      pageControl.Dock = DockStyle.Fill;
      pageControl.BackgroundImage = (Image)Resources.PropertySheetBackground;
      pageControl.BackgroundImageLayout = ImageLayout.None;
      pageControl.BackColor = Application.RenderWithVisualStyles ? SystemColors.Window : SystemColors.Control;

      Control = pageControl;
    }

    protected override void OnInitialize()
    {
      // Pending window messages are processed before the control is linked to the sheet.
      Application.DoEvents();

      // Only an MmcUserInteraction can be bound to the parent sheet; with any other
      // implementation, the control keeps whatever UI it already had.
      if (_ui is MmcUserInteraction)
      {
        ((MmcUserInteraction)_ui).SetPropertySheet(ParentSheet);
        _control.SetUi(_ui);
      }

      _control.RefreshData();
    }
    protected override bool OnApply()
    {
      // Returning false stops the sheet from closing; a page that is not dirty skips ApplyChanges
      // entirely.
      if (Dirty && _control.ApplyChanges() == NotifyResult.Invalid)
      {
        return false;
      }

      return true;
    }

    protected override bool OnOK()
    {
      return OnApply();
    }

    protected override bool QueryCancel()
    {
      return true;
    }

    protected override void OnCancel()
    {
    }

    protected override void OnDestroy()
    {
    }

    /// <summary>
    /// This explicit implementation lets controls set or clear the MMC page's dirty flag through
    /// the IPropertyPage interface.
    /// </summary>
    bool IPropertyPage.Dirty
    {
      get { return this.Dirty; }
      set { this.Dirty = value; }
    }
  }
}
