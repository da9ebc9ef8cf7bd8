using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using LordeTro.Forms.Forms;
using LordeTro.Forms.Models;
using LordeTro.Forms.UserControls;
using LordeTro.Shared.Domain;
using LordeTro.Shared.Domain.Interfaces;
using LordeTro.Shared.Domain.Models.ObjectSearchers;
using Xunit;

namespace Shared.Tests
{
    [Collection("WinForms")]
    public class FormsTests
    {
        private static List<IObjectSearchResult> Directory()
        {
            return new List<IObjectSearchResult>
            {
                new Entry("1", "Alice Adams", ObjectClasses.User, "corp.example.com/Users/Alice Adams"),
                new Entry("2", "Sales", ObjectClasses.Group, "corp.example.com/Groups/Sales"),
                new Entry("3", "Bob Brown", ObjectClasses.User, "corp.example.com/Users/Bob Brown"),
                new Entry("4", "Berlin Office", ObjectClasses.Contact, "corp.example.com/Contacts/Berlin Office"),
            };
        }

        [Fact]
        public void ObjectSearchForm_SearchesTheCollectionForTheTextAndReturnsTheChosenObject()
        {
            var searcher = new CollectionSearcher(Directory());
            IObjectSearchResult chosen = null;
            Ui.Run(() =>
            {
                Ui.When<ObjectSearchForm>(f => true, form =>
                {
                    var toolStrip = Ui.Find<ToolStrip>(form, "toolStrip");
                    toolStrip.Items.Find("txtSearchString", true).Single().Text = "^B";
                    toolStrip.Items.Find("tsStart", true).Single().PerformClick();
                    var grid = Ui.Find<DataGridView>(form, "dgResults");
                    Ui.When<ObjectSearchForm>(f => grid.Rows.Count == 2 && toolStrip.Items.Find("tsStart", true).Single().Text == "Find", f =>
                    {
                        Assert.Equal(new[] { "Bob Brown", "Berlin Office" }, grid.Rows.Cast<DataGridViewRow>().Select(r => r.Cells["colName"].Value));
                        grid.ClearSelection();
                        grid.Rows[1].Selected = true;
                        Ui.Find<Button>(form, "btnOk").PerformClick();
                    });
                });
                chosen = ObjectSearchForm.GetObject(null, searcher, false);
            });

            Assert.Equal("^B", searcher.Filter);
            Assert.Equal("4", chosen.Id);
        }

        [Fact]
        public void ObjectSearchForm_AutostartsInTheFirstScopeAndReturnsEverySelectedRow()
        {
            List<IObjectSearchResult> chosen = null;
            Ui.Run(() =>
            {
                Ui.When<ObjectSearchForm>(f => Ui.Find<DataGridView>(f, "dgResults").Rows.Count == 2, form =>
                {
                    Ui.Find<DataGridView>(form, "dgResults").SelectAll();
                    Ui.Find<Button>(form, "btnOk").PerformClick();
                });
                chosen = ObjectSearchForm.GetObjects(null, new CollectionSearcher(Directory()), true,
                    new[] { "corp.example.com/Users", "corp.example.com/Groups" }).ToList();
            });

            Assert.Equal(new[] { "1", "3" }, chosen.Select(o => o.Id).OrderBy(id => id));
        }

        [Fact]
        public void FormsUserInteraction_ShowProgress_ShowsTheWholeStatusAndTheBarInTheDialog()
        {
            Ui.Run(() =>
            {
                var ui = new FormsUserInteraction("Exchange Tasks");
                try
                {
                    ui.ShowProgress("Connecting", "Reading mailboxes of the Sales group", "", false, 0);
                    var form = Application.OpenForms.OfType<ProgressForm>().Single();
                    var status = Ui.Find<Label>(form, "lblStatus");
                    Assert.Equal("Reading mailboxes of the Sales group", status.Text);
                    Assert.True(status.Width >= status.PreferredWidth);
                    Assert.True(status.Parent.ClientRectangle.Contains(status.Bounds));

                    ui.ShowProgress("Connecting", "", "", true, 40);
                    var bar = Ui.Find<ProgressBar>(form, "progressBar1");
                    Assert.True(bar.Visible);
                    Assert.True(bar.Parent.ClientRectangle.Contains(bar.Bounds));
                }
                finally
                {
                    ui.ShowProgress("", "", "", false, 0, 0, false);
                }
            });
        }

        [Fact]
        public void FormsUserInteraction_ShowUrl_AsksWhetherToOpenTheAddress()
        {
            string question = null;
            Button no = null;
            Ui.Run(() =>
            {
                // Closed without a Yes, so nothing is opened.
                Ui.When<CustomMessage>(f => true, form =>
                {
                    question = Ui.Find<Label>(form, "lblMessage").Text;
                    no = Ui.Button(form, "No");
                    form.Close();
                });
                new FormsUserInteraction("About").ShowUrl("http://localhost/");
            });

            Assert.Equal("Open the web page in your browser?", question);
            Assert.NotNull(no);
        }

        [Fact]
        public void SortableBindingList_SortsByAnyPropertyBothWays_WithNullsFirstWhenAscending()
        {
            var list = new SortableBindingList<IObjectSearchResult>
            {
                new Entry("1", "Carol", ObjectClasses.User, null),
                new Entry("2", null, ObjectClasses.Group, null),
                new Entry("3", "Alice", ObjectClasses.Contact, null),
            };
            var resets = 0;
            list.ListChanged += (s, e) => { if (e.ListChangedType == ListChangedType.Reset) resets++; };
            var name = TypeDescriptor.GetProperties(typeof(IObjectSearchResult))["DisplayName"];
            IBindingList bindingList = list;

            bindingList.ApplySort(name, ListSortDirection.Ascending);
            Assert.Equal(new[] { "2", "3", "1" }, list.Select(o => o.Id));

            bindingList.ApplySort(name, ListSortDirection.Descending);
            Assert.Equal(new[] { "1", "3", "2" }, list.Select(o => o.Id));
            Assert.True(bindingList.IsSorted);
            Assert.Equal(2, resets);
        }

        [Fact]
        public void NumericTextBox_LetsThroughDigitsOneSeparatorAndBackspace_AndSpaceOnlyWhenAllowed()
        {
            Ui.Run(() =>
            {
                var separator = Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator[0];
                var box = new KeyBox();

                Assert.True(box.Press('7'));
                Assert.True(box.Press(separator));
                box.Text = "7" + separator + "5";
                Assert.False(box.Press(separator));
                Assert.True(box.Press('\b'));
                Assert.False(box.Press('x'));
                Assert.False(box.Press(' '));
                box.AllowSpace = true;
                Assert.True(box.Press(' '));

                Assert.Equal(7.5m, box.DecimalValue);
                Assert.Equal(0, box.IntValue);
                box.Text = "42";
                Assert.Equal(42, box.IntValue);
            });
        }

        private sealed class KeyBox : NumericTextBox
        {
            /// <summary>Types one character; true when the box lets it through.</summary>
            public bool Press(char key)
            {
                var e = new KeyPressEventArgs(key);
                OnKeyPress(e);
                return !e.Handled;
            }
        }

        internal sealed class Entry : IObjectSearchResult
        {
            public Entry(string id, string name, ObjectClasses type, string info)
            {
                Id = id;
                DisplayName = name;
                Type = type;
                AdditionalDisplayInfo = info;
            }

            public string Id { get; set; }
            public string DisplayName { get; set; }
            public ObjectClasses Type { get; set; }
            public string AdditionalDisplayInfo { get; set; }
        }
    }
}
