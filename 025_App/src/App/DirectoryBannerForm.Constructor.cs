/*
 * Builds a Windows Forms dialog that edits a SiteConfig for the directory at a given root
 * location. The constructor runs in a fixed order: early setup on the form, InitializeComponent,
 * storing the root location, wiring help requests to HandleHelp, handing configData to the form,
 * and then tying each editor control to a part of configData through a pair of helper calls per
 * control. Afterwards, if the caller's permission set lacks one specific SitePermission, an extra
 * call runs on the form, saveButton2 gets a flag, and isReadOnly is set from a stored value.
 * ConfigData exposes the siteConfig field, and Text is read and written through helpers.
 */
using LordeTro.Mmc;

namespace App
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Forms;
    using LordeTro.XtraBanner.Common;
    using LordeTro.XtraBanner.Common.Models.Config;

    internal partial class DirectoryBannerForm : Form
    {
        /// <summary>
        /// Assigned only inside the permission branch at the end of the constructor; when that
        /// branch is skipped it keeps the default false.
        /// </summary>
        private readonly bool isReadOnly;
        /// <summary>
        /// Holds the siteRootLocation argument exactly as the constructor received it.
        /// </summary>
        private readonly string directoryName;
        /// <summary>
        /// Backing field for ConfigData; nothing in this file writes it directly.
        /// </summary>
        private SiteConfig siteConfig;
        private Button saveButton2;
        private NumericUpDown intervalNumeric;
        private DataGridView permissionsGrid;
        /// <summary>
        /// Receives configData as its data in the constructor, after the conditional DirectoryType
        /// adjustment has run.
        /// </summary>
        private BindingSource configBindingSource;
        private TextBox firstValue;
        private CheckBox includeSubfoldersCheck;
        private CheckBox overwriteCheck;
        private TextBox firstText;
        private RadioButton fileModeOption;
        private RadioButton centerAlignRadio;
        private RadioButton rightAlignRadio;
        private TextBox captionTextBox;
        private TextBox sizeToTextBox;
        private TextBox descriptionTextBox;
        private TextBox dateTextBox;
        private TextBox colorTextBox;
        private TextBox backColorTextBox;
        private RadioButton secondOption;
        private RadioButton enabledRadio;
        private RadioButton bottomPositionRadio;
        private ComboBox addressTypeCombo;
        private TextBox descriptionBox;
        private RadioButton autoPlayRadio;
        private NumericUpDown delayNumeric;
        private MaskedTextBox fromTimeMaskedBox;
        private MaskedTextBox endDateMaskedBox;
        private NumericUpDown limitUpDown;

        /// <summary>
        /// configData feeds every binding below and must not be null, since several helpers
        /// dereference parts of it. sitePermissions is enumerated once by Contains; a null sequence
        /// makes LINQ throw ArgumentNullException.
        /// </summary>
        internal DirectoryBannerForm(SiteConfig configData, IEnumerable<SitePermission> sitePermissions, string siteRootLocation)
        {
            // Runs before InitializeComponent, so it acts on the form before the designer code
            // sets anything up.
            ControlBinder.Invoke(this, SignalMasks.Invoke());
            // Every control field used from here on is read only after this call.
            InitializeComponent();
            this.directoryName = siteRootLocation;
            // Combines a shared value from SingletonHolder88 with the root location, so whatever
            // it sets on the form depends on which directory is being edited.
            InstanceHolder086.Execute(this, InstanceHolder015.Invoke(SingletonHolder88.Invoke(), siteRootLocation));
            // Help requests on the form are routed to HandleHelp.
            RouteCatalog.Invoke(this, new HelpEventHandler(this.HandleHelp));
            Yonder.Invoke(this, configData);
            // This check runs after configData has been handed to the form, and before any control
            // is bound. Any DirectoryType change made inside the block is therefore already in
            // place when the bindings below read their values.
            if (ConditionProxy.Execute(InstanceHolder084.Invoke(this)))
            {
                MarkerType058.Execute(enabledRadio, EmbeddedBinaryReader.ReadInt32(7240) != 0);
                // Compares the current directory type, cast to int, with a stored number. Only on
                // an exact match is it replaced at the next step by the DirectoryType cast from
                // another stored number.
                if ((int)StaticHolder021.Execute(Holder053.Execute(InstanceHolder084.Invoke(this))) == EmbeddedBinaryReader.ReadInt32(7244))
                {
                    AssignProxy.Execute(Holder053.Execute(InstanceHolder084.Invoke(this)), (DirectoryType)EmbeddedBinaryReader.ReadInt32(7248));
                }
            }
            Holder138.Execute(configBindingSource, configData);
            // Gives the permissions grid a fixed string setting before the address grid is
            // refreshed.
            SelfInstanceHolder20.Execute(permissionsGrid, EmbeddedStringReader.ReadInternedString(26977));
            StaticHolder044.Execute(addressTypeCombo, EmbeddedBinaryReader.ReadInt32(7252));
            // Called after the combo box is set, so the refresh sees the combo's new state.
            RefreshAddressGrid();
            // Each editor control below gets the same two steps. First, a call on the object that
            // SelfInstanceHolder10 returns for the control. Second, a call passing a property
            // string, a part of configData, and a member string. The property string depends only
            // on the kind of control: one for numerics, one for text and masked boxes, one for
            // check boxes and radios.
            InstanceHolder095.Execute(SelfInstanceHolder10.Execute(intervalNumeric));
            SelfInstanceHolder92.Execute(SelfInstanceHolder10.Execute(intervalNumeric), EmbeddedStringReader.ReadInternedString(27046), SourceProxy.Execute(configData), EmbeddedStringReader.ReadInternedString(27057));
            InstanceHolder095.Execute(SelfInstanceHolder10.Execute(firstText));
            // Text boxes from here to dateTextBox all read from the same part of configData, taken
            // through StaticHolder028; only the member string differs.
            SelfInstanceHolder92.Execute(SelfInstanceHolder10.Execute(firstText), EmbeddedStringReader.ReadInternedString(27080), StaticHolder028.Execute(configData), EmbeddedStringReader.ReadInternedString(27089));
            InstanceHolder095.Execute(SelfInstanceHolder10.Execute(firstValue));
            SelfInstanceHolder92.Execute(SelfInstanceHolder10.Execute(firstValue), EmbeddedStringReader.ReadInternedString(27080), StaticHolder028.Execute(configData), EmbeddedStringReader.ReadInternedString(27136));
            InstanceHolder095.Execute(SelfInstanceHolder10.Execute(captionTextBox));
            SelfInstanceHolder92.Execute(SelfInstanceHolder10.Execute(captionTextBox), EmbeddedStringReader.ReadInternedString(27080), StaticHolder028.Execute(configData), EmbeddedStringReader.ReadInternedString(27153));
            InstanceHolder095.Execute(SelfInstanceHolder10.Execute(descriptionTextBox));
            SelfInstanceHolder92.Execute(SelfInstanceHolder10.Execute(descriptionTextBox), EmbeddedStringReader.ReadInternedString(27080), StaticHolder028.Execute(configData), EmbeddedStringReader.ReadInternedString(27194));
            InstanceHolder095.Execute(SelfInstanceHolder10.Execute(sizeToTextBox));
            SelfInstanceHolder92.Execute(SelfInstanceHolder10.Execute(sizeToTextBox), EmbeddedStringReader.ReadInternedString(27080), StaticHolder028.Execute(configData), EmbeddedStringReader.ReadInternedString(27233));
            InstanceHolder095.Execute(SelfInstanceHolder10.Execute(dateTextBox));
            // Uses the same member string as firstValue on the same source, so both boxes are tied
            // to one member of one object.
            SelfInstanceHolder92.Execute(SelfInstanceHolder10.Execute(dateTextBox), EmbeddedStringReader.ReadInternedString(27080), StaticHolder028.Execute(configData), EmbeddedStringReader.ReadInternedString(27136));
            // Check boxes and radio buttons share a single property string, different from the one
            // used by text boxes.
            InstanceHolder095.Execute(SelfInstanceHolder10.Execute(overwriteCheck));
            SelfInstanceHolder92.Execute(SelfInstanceHolder10.Execute(overwriteCheck), EmbeddedStringReader.ReadInternedString(18354), StaticHolder028.Execute(configData), EmbeddedStringReader.ReadInternedString(27276));
            InstanceHolder095.Execute(SelfInstanceHolder10.Execute(includeSubfoldersCheck));
            SelfInstanceHolder92.Execute(SelfInstanceHolder10.Execute(includeSubfoldersCheck), EmbeddedStringReader.ReadInternedString(18354), StaticHolder028.Execute(configData), EmbeddedStringReader.ReadInternedString(27311));
            InstanceHolder095.Execute(SelfInstanceHolder10.Execute(centerAlignRadio));
            // centerAlignRadio and bottomPositionRadio use the same member string, but on
            // different sources (StaticHolder028 here, Holder053 later), so they do not refer to
            // the same value.
            SelfInstanceHolder92.Execute(SelfInstanceHolder10.Execute(centerAlignRadio), EmbeddedStringReader.ReadInternedString(18354), StaticHolder028.Execute(configData), EmbeddedStringReader.ReadInternedString(27340));
            InstanceHolder095.Execute(SelfInstanceHolder10.Execute(fileModeOption));
            SelfInstanceHolder92.Execute(SelfInstanceHolder10.Execute(fileModeOption), EmbeddedStringReader.ReadInternedString(18354), StaticHolder028.Execute(configData), EmbeddedStringReader.ReadInternedString(27361));
            InstanceHolder095.Execute(SelfInstanceHolder10.Execute(rightAlignRadio));
            SelfInstanceHolder92.Execute(SelfInstanceHolder10.Execute(rightAlignRadio), EmbeddedStringReader.ReadInternedString(18354), StaticHolder028.Execute(configData), EmbeddedStringReader.ReadInternedString(27386));
            InstanceHolder095.Execute(SelfInstanceHolder10.Execute(backColorTextBox));
            // From here on the source switches to the part of configData taken through Holder053,
            // the same accessor that the earlier DirectoryType check uses.
            SelfInstanceHolder92.Execute(SelfInstanceHolder10.Execute(backColorTextBox), EmbeddedStringReader.ReadInternedString(27080), Holder053.Execute(configData), EmbeddedStringReader.ReadInternedString(27425));
            InstanceHolder095.Execute(SelfInstanceHolder10.Execute(colorTextBox));
            SelfInstanceHolder92.Execute(SelfInstanceHolder10.Execute(colorTextBox), EmbeddedStringReader.ReadInternedString(27080), Holder053.Execute(configData), EmbeddedStringReader.ReadInternedString(27442));
            InstanceHolder095.Execute(SelfInstanceHolder10.Execute(bottomPositionRadio));
            SelfInstanceHolder92.Execute(SelfInstanceHolder10.Execute(bottomPositionRadio), EmbeddedStringReader.ReadInternedString(18354), Holder053.Execute(configData), EmbeddedStringReader.ReadInternedString(27340));
            InstanceHolder095.Execute(SelfInstanceHolder10.Execute(enabledRadio));
            SelfInstanceHolder92.Execute(SelfInstanceHolder10.Execute(enabledRadio), EmbeddedStringReader.ReadInternedString(18354), Holder053.Execute(configData), EmbeddedStringReader.ReadInternedString(27467));
            InstanceHolder095.Execute(SelfInstanceHolder10.Execute(secondOption));
            SelfInstanceHolder92.Execute(SelfInstanceHolder10.Execute(secondOption), EmbeddedStringReader.ReadInternedString(18354), Holder053.Execute(configData), EmbeddedStringReader.ReadInternedString(27510));
            InstanceHolder095.Execute(SelfInstanceHolder10.Execute(autoPlayRadio));
            // This is the only call with two extra arguments, a flag and a DataSourceUpdateMode.
            // That WinForms enum controls when a binding writes back to its source, so this
            // control's write-back timing is set explicitly, while the others keep whatever the
            // plain call gives.
            MarkerType051.Execute(SelfInstanceHolder10.Execute(autoPlayRadio), EmbeddedStringReader.ReadInternedString(18354), MarkerType071.Execute(configData), EmbeddedStringReader.ReadInternedString(27531), EmbeddedBinaryReader.ReadInt32(7256) != 0, (DataSourceUpdateMode)EmbeddedBinaryReader.ReadInt32(7260));
            InstanceHolder095.Execute(SelfInstanceHolder10.Execute(descriptionBox));
            // The source is one level deeper here: InstanceHolder033 applied to the MarkerType071
            // part. This nested object is shared by descriptionBox and both masked boxes.
            SelfInstanceHolder92.Execute(SelfInstanceHolder10.Execute(descriptionBox), EmbeddedStringReader.ReadInternedString(27080), InstanceHolder033.Execute(MarkerType071.Execute(configData)), EmbeddedStringReader.ReadInternedString(27578));
            InstanceHolder095.Execute(SelfInstanceHolder10.Execute(fromTimeMaskedBox));
            SelfInstanceHolder92.Execute(SelfInstanceHolder10.Execute(fromTimeMaskedBox), EmbeddedStringReader.ReadInternedString(27080), InstanceHolder033.Execute(MarkerType071.Execute(configData)), EmbeddedStringReader.ReadInternedString(27639));
            InstanceHolder095.Execute(SelfInstanceHolder10.Execute(endDateMaskedBox));
            SelfInstanceHolder92.Execute(SelfInstanceHolder10.Execute(endDateMaskedBox), EmbeddedStringReader.ReadInternedString(27080), InstanceHolder033.Execute(MarkerType071.Execute(configData)), EmbeddedStringReader.ReadInternedString(27694));
            InstanceHolder095.Execute(SelfInstanceHolder10.Execute(delayNumeric));
            // The two numerics bind directly to the MarkerType071 part, not to the nested object
            // used by the boxes just above.
            SelfInstanceHolder92.Execute(SelfInstanceHolder10.Execute(delayNumeric), EmbeddedStringReader.ReadInternedString(27046), MarkerType071.Execute(configData), EmbeddedStringReader.ReadInternedString(27773));
            InstanceHolder095.Execute(SelfInstanceHolder10.Execute(limitUpDown));
            SelfInstanceHolder92.Execute(SelfInstanceHolder10.Execute(limitUpDown), EmbeddedStringReader.ReadInternedString(27046), MarkerType071.Execute(configData), EmbeddedStringReader.ReadInternedString(27856));
            // Contains checks for one SitePermission value cast from a stored number. When the
            // caller lacks it, the three steps below run; otherwise the form keeps its full state
            // and isReadOnly stays false.
            if (!sitePermissions.Contains((SitePermission)EmbeddedBinaryReader.ReadInt32(7264)))
            {
                InstanceHolder092.Invoke(this);
                MarkerType058.Execute(saveButton2, EmbeddedBinaryReader.ReadInt32(7268) != 0);
                // Set last, after the form-level call and the save-button change, so other code
                // sees the flag only once both have run.
                this.isReadOnly = EmbeddedBinaryReader.ReadInt32(7272) != 0;
            }
        }

        /// <summary>
        /// Getter and setter use siteConfig directly; the private setter means only this class can
        /// replace the instance.
        /// </summary>
        internal SiteConfig ConfigData
        {
            get { return siteConfig; }
            private set { siteConfig = value; }
        }

        /// <summary>
        /// Sealed override of Text, so derived types cannot change it. Both reading and writing the
        /// caption go through StaticHolder120 and TextProxy, not through base.Text.
        /// </summary>
        public override sealed string Text
        {
            get { return StaticHolder120.Invoke(this); }
            set { TextProxy.Invoke(this, value); }
        }
    }
}
