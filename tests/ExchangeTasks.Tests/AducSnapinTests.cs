using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using LordeTro.ExchangeTasks.Models;
using LordeTro.ExchangeTasks.UserControls.PropertySheets;
using LordeTro.ExchangeTasks2013.AducSnapin.MMC;
using LordeTro.ExchangeTasks2013.AducSnapin.Models;
using LordeTro.ExchangeTasks2013.AducSnapin.PropertyPages;
using LordeTro.Mmc.Interfaces;
using LordeTro.Mmc.Structs;
using Microsoft.ManagementConsole;
using Xunit;
using ComTypes = System.Runtime.InteropServices.ComTypes;

namespace ExchangeTasks.Tests
{
    /// <summary>
    /// The snap-in (007) as the console runs it: the namespace extension is created and initialized
    /// once, which opens its WCF service over the recipient store and connects the on-premises
    /// connection; the tests then act on its nodes, views and the other two extensions.
    /// </summary>
    [Collection("WinForms")]
    public class AducSnapinTests : IClassFixture<AducSnapinTests.Snapin>
    {
        private readonly Snapin _snapin;

        public AducSnapinTests(Snapin snapin)
        {
            _snapin = snapin;
        }

        [Fact]
        public void RootNode_ShowsTheGettingStartedView_AndTheConnections()
        {
            var root = _snapin.Root;
            Assert.Equal("Exchange Tasks 2013", root.DisplayName);
            Assert.Equal(typeof(WelcomeControl), ((FormViewDescription)root.ViewDescriptions[0]).ControlType);
            Assert.Equal(new[] { "Create", "About", "Licensing" }, root.ActionsPaneItems.OfType<SyncAction>().Select(a => (string)a.Tag));
            Assert.Contains(root.Children, n => n.DisplayName == "Exchange On Premise" && n.Children.Single().DisplayName == "Disconnected Mailboxes");
        }

        [Fact]
        public void Connection_CreateEditAndDelete_KeepsTheSavedConnectionsInStep()
        {
            Ui.Run(() =>
            {
                var root = _snapin.Root;
                int before = root.Children.Count;
                using (var dialogs = new Dialogs(f =>
                {
                    if (f.GetType().Name == "ConnectionForm")
                    {
                        var name = Dialogs.Find<TextBox>(f, "textBoxConnectionName");
                        name.Text = name.Text == "Tests Online" ? "Tests Online (edited)" : "Tests Online";
                        Dialogs.Find<TextBox>(f, "textBoxUserName").Text = "admin@contoso.local";
                        Dialogs.Find<TextBox>(f, "textBoxPassword").Text = "P@ssw0rd";
                        Dialogs.Click(f, "buttonOK");
                    }
                    else Dialogs.Click(f, "Yes");
                }))
                {
                    Sdk.Do(root, "DoSyncAction", Sdk.Action(root.ActionsPaneItems, "Create"), Sdk.New<SyncStatus>());
                    var node = root.Children.Last();
                    Assert.Equal(before + 1, root.Children.Count);
                    var saved = (ConnectionCollection)Sdk.Get(node, "ConnectionCollection");
                    Assert.Equal(LordeTro.ExchangeTasks.ConnectionType.Online, saved.SettingsCollection.Single(c => c.Name == "Tests Online").ConnectionType);

                    var view = Sdk.View(node);
                    Sdk.Do(view, "DoSyncAction", Sdk.Action(view.ActionsPaneItems, "Edit"), Sdk.New<SyncStatus>());
                    Assert.Equal("Tests Online (edited)", node.DisplayName);
                    Assert.Contains(saved.SettingsCollection, c => c.Name == "Tests Online (edited)");

                    Sdk.Do(node, "DoDelete", Sdk.New<SyncStatus>());
                    Assert.Equal(before, root.Children.Count);
                    Assert.DoesNotContain(saved.SettingsCollection, c => c.Name.StartsWith("Tests Online"));
                    Assert.Equal(3, dialogs.Shown.Count);
                }
            });
        }

        [Fact]
        public void StartUp_AStoredDirSyncConnection_IsTheOneNonOnlineConnection_SoNoDefaultIsAdded()
        {
            foreach (var kind in new[] { LordeTro.ExchangeTasks.ConnectionType.DirSyncNativeSchema, LordeTro.ExchangeTasks.ConnectionType.DirSyncExtendedSchema })
            {
                var stored = new ConnectionCollection();
                stored.SettingsCollection.Add(new ConnectionSettings { Name = "DirSync", ConnectionType = kind });
                // Start-up adds the default on-premises connection, and Create refuses a second non-Online one, by this.
                Assert.True((bool)Sdk.Get(stored, "ContainsOnPremiseConnection"));
            }
        }

        [Fact]
        public void Connection_DisconnectThenConnect_SwapsTheAction_AndRefusesDeleteWhileConnected()
        {
            Ui.Run(() =>
            {
                var node = _snapin.OnPremise;
                var view = Sdk.View(node);
                Assert.Equal("Disconnect", view.ActionsPaneItems.OfType<SyncAction>().First().Tag);
                using (var dialogs = new Dialogs(f => Dialogs.Click(f, "OK")))
                {
                    Sdk.Do(node, "DoDelete", Sdk.New<SyncStatus>());
                    Assert.Single(dialogs.Shown);
                }
                Assert.Contains(node, _snapin.Root.Children);

                Sdk.Do(view, "DoSyncAction", Sdk.Action(view.ActionsPaneItems, "Disconnect"), Sdk.New<SyncStatus>());
                Assert.False((bool)Sdk.Get(node, "IsConnected"));
                Sdk.Do(view, "DoSyncAction", Sdk.Action(view.ActionsPaneItems, "Connect"), Sdk.New<SyncStatus>());
                Ui.WaitFor(() => (bool)Sdk.Get(node, "IsConnected"));
                Assert.Equal("Disconnect", view.ActionsPaneItems.OfType<SyncAction>().First().Tag);
                Assert.Equal("Exchange On Premise", node.DisplayName);
            });
        }

        [Fact]
        public void DisconnectedMailboxes_ConnectCleanUpAndPurge_ThroughTheService()
        {
            Ui.Run(() =>
            {
                var view = (DisconnectedMailboxesFormView)Sdk.View(_snapin.OnPremise.Children.Single());
                var control = (DisconnectedMailboxesControl)view.Control;
                using (Ui.Host(control))
                using (new Dialogs(f =>
                {
                    if (f.GetType().Name == "ConnectMailboxParameters")
                    {
                        Dialogs.Find<Label>(f, "labelTargetAccount").Tag = "Paul Young";
                        Dialogs.Click(f, "buttonOK");
                    }
                    else Dialogs.Click(f, "Yes");
                }))
                {
                    var list = Ui.Find<ListView>(control, "listViewNoFlickerMailboxes");
                    Func<string[]> rows = () => list.Items.Cast<ListViewItem>().Select(i => i.Text + "/" + i.SubItems[1].Text).ToArray();
                    Assert.Equal(new[] { "Old Employee/DB02" }, rows());
                    Assert.Equal(2, Ui.Find<ComboBox>(control, "comboBoxStatisticsDatabase").Items.Count);

                    list.Items[0].Selected = true;
                    Sdk.Do(view, "DoSyncSelectionAction", Sdk.Action(view.SelectionData.ActionsPaneItems, "Connect"), Sdk.New<SyncStatus>());
                    Assert.Empty(rows());
                    var store = new StoreConnection();
                    Assert.Equal("UserMailbox", store.Read("Paul Young").GetProperty("RecipientTypeDetails"));

                    // Paul Young's mailbox is removed again; the clean-up finds it disconnected.
                    store.RunCommand("Disable-Mailbox -Identity 'Paul Young'");
                    Sdk.Do(view, "DoSyncAction", Sdk.Action(view.ActionsPaneItems, "Cleanup Databases on All Servers"), Sdk.New<SyncStatus>());
                    Assert.Equal(new[] { "Paul Young/DB02" }, rows());

                    list.Items[0].Selected = true;
                    Sdk.Do(view, "DoSyncSelectionAction", Sdk.Action(view.SelectionData.ActionsPaneItems, "Purge"), Sdk.New<SyncStatus>());
                    Assert.Empty(rows());
                }
            });
        }

        [Fact]
        public void PropertyPages_OfTheSelectedObject_StopAtTheLicenceCheck()
        {
            Ui.Run(() =>
            {
                var extension = new AducPropertySheetExtension();
                Sdk.Do(extension, "DoInitialize");
                var item = ((IEnumerable<SharedDataItem>)Sdk.Get(extension.SharedData, "Items")).Single(i => i.ClipboardFormatId == "DSOBJECTNAMES");
                Sdk.Do(item, "SetData", DsObjectNames("LDAP://127.0.0.1/CN=Board Room,CN=Users,DC=contoso,DC=local", "user"));
                // The first Exchange page asks for the licence; the refused licence opens the
                // licensing dialog, whose form reads a table the project does not hold.
                var stop = Assert.Throws<NotSupportedException>(() => Sdk.Do(extension, "DoAddPropertyPages", new PropertyPageCollection()));
                Assert.Contains("ConstantTable", stop.Message);
                Sdk.Do(extension, "DoShutdown", Sdk.New<AsyncStatus>());
            });
        }

        [Fact]
        public void PropertyPages_BehindTheLicenceCheck_ReadAndWriteTheSelectedObjectThroughTheService()
        {
            Ui.Run(() =>
            {
                var selected = new AducObjectCollection(DsObjectNames("LDAP://127.0.0.1/CN=Board Room,CN=Users,DC=contoso,DC=local", "user")).Objects.Single();
                Assert.Equal(LordeTro.Shared.Domain.ObjectClasses.User, selected.Type);
                selected.Id = selected.Id.Substring(selected.Id.LastIndexOf('/') + 1);
                var connection = new ExchangeConnection(System.Diagnostics.Process.GetCurrentProcess().Id);
                foreach (var row in connection.GetRecipientProperties(selected)) selected.PopulateProperties(row, connection);

                var general = new PropertySheetGeneral();
                var ui = new RecordingUi();
                var page = new CustomPropertyPage(general, selected, connection, ui);
                Assert.True(general.Initialize(new[] { selected }, page, new TestHost(), connection));
                using (Ui.Host(general))
                {
                    Sdk.Do(page, "DoInitialize");
                    var alias = Ui.Find<TextBox>(general, "textBoxAliasValue");
                    Assert.Equal("boardroom", alias.Text);
                    Ui.Find<CheckBox>(general, "checkBoxAlias").Checked = true;
                    alias.Text = "board.room";
                    Assert.True(page.Dirty);
                    Assert.True((bool)Sdk.Do(page, "DoApply"));
                }
                Assert.Empty(ui.Shown);
                Assert.Equal("board.room", new StoreConnection().Read("Board Room").GetProperty("Alias"));
                connection.Close();
            });
        }

        [Fact]
        public void ContextMenu_OffersTheTasksForTheSelection_AndTheTaskStopsAtTheLicenceCheck()
        {
            Ui.Run(() =>
            {
                var extension = new AducContextMenuExtension();
                Func<string, string, List<ContextMenuItem>> menu = (path, objectClass) =>
                {
                    var callback = new MenuCallback();
                    int allowed = (int)(MmcCtxMenu.CCM_INSERTIONALLOWED_NEW | MmcCtxMenu.CCM_INSERTIONALLOWED_TASK);
                    extension.AddMenuItems(new DsDataObject(DsObjectNames(path, objectClass)), callback, ref allowed);
                    return callback.Items;
                };
                var user = menu("LDAP://127.0.0.1/CN=John Smith,CN=Users,DC=contoso,DC=local", "user");
                Assert.Equal(new[] { "Exchange Tasks 2013...", "Exchange Tasks 2013 Reports...", "New Exchange Object..." }, user.Select(i => i.Name));
                Assert.Equal(CCM_NEW, user.Last().InsertionPointID);
                var container = menu("LDAP://127.0.0.1/CN=Users,DC=lordetro,DC=local", "container");
                Assert.Contains(container, i => i.Name == "Exchange Tasks 2013 (Child Objects)..." && i.CommandID == 4);

                var log = LordeTro.Shared.Infrastructure.Logger.Instance.LogFilePath;
                long start = File.Exists(log) ? new FileInfo(log).Length : 0;
                using (new Dialogs(f => { if (f.GetType().Name == "MessageBoxForm") Dialogs.Click(f, "OK"); }))
                {
                    // The report's licence check opens the licensing dialog, which cannot open
                    // (hidden table): the command ends with that error, shown and logged.
                    extension.Command(user.Single(i => i.Name.Contains("Reports")).CommandID, new DsDataObject(DsObjectNames("LDAP://127.0.0.1/CN=John Smith,CN=Users,DC=contoso,DC=local", "user")));
                }
                using (var reader = new StreamReader(new FileStream(log, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                {
                    reader.BaseStream.Seek(start, SeekOrigin.Begin);
                    Assert.Contains("[Critical] AducContextMenuExtension.Command", reader.ReadToEnd());
                }
            });
        }

        [Fact]
        public void AboutOpens_LicensingCannotOpen()
        {
            Ui.Run(() =>
            {
                var root = _snapin.Root;
                using (var dialogs = new Dialogs(f => f.Close()))
                {
                    Sdk.Do(root, "DoSyncAction", Sdk.Action(root.ActionsPaneItems, "About"), Sdk.New<SyncStatus>());
                    Assert.Single(dialogs.Shown);
                    // The licensing dialog reads a hidden table: the action ends without a dialog.
                    Sdk.Do(root, "DoSyncAction", Sdk.Action(root.ActionsPaneItems, "Licensing"), Sdk.New<SyncStatus>());
                    Assert.Single(dialogs.Shown);
                }
            });
        }

        private const uint CCM_NEW = 0x90000001;

        /// <summary>DSOBJECTNAMES for one object, as the directory-users console hands it over.</summary>
        private static byte[] DsObjectNames(string path, string objectClass)
        {
            var data = new MemoryStream();
            var writer = new BinaryWriter(data);
            writer.Write(new byte[16]);
            writer.Write(1);
            int nameOffset = 36, classOffset = nameOffset + ((path.Length + 1) * 2);
            writer.Write(new[] { 0, 0, nameOffset, classOffset }.SelectMany(BitConverter.GetBytes).ToArray());
            writer.Write(Encoding.Unicode.GetBytes(path + "\0" + objectClass + "\0"));
            return data.ToArray();
        }

        /// <summary>
        /// The console's side of the snap-in: the namespace extension initialized as the console
        /// initializes it, and shut down at the end.
        /// </summary>
        public sealed class Snapin : IDisposable
        {
            public Snapin()
            {
                Ui.Run(() =>
                {
                    var extension = new AducNamespaceExtension();
                    Sdk.Do(extension, "DoInitialize");
                    Root = extension.PrimaryNode.Children.Single();
                    Ui.WaitFor(() => Root.DisplayName == "Exchange Tasks 2013");
                    OnPremise = Root.Children.First(n => n.DisplayName.EndsWith("Exchange On Premise"));
                    Ui.WaitFor(() => (bool)Sdk.Get(OnPremise, "IsConnected"));
                });
            }

            public ScopeNode Root { get; private set; }

            public ScopeNode OnPremise { get; private set; }

            public void Dispose()
            {
                Ui.Run(() => Sdk.Do(Root.SnapIn, "DoShutdown", Sdk.New<AsyncStatus>()));
            }
        }

        /// <summary>What the console does for the snap-in: calls its internal and protected members, makes views.</summary>
        private static class Sdk
        {
            private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

            public static object Do(object target, string name, params object[] args)
            {
                var method = target.GetType().GetMethods(Members).First(m => m.Name == name && m.GetParameters().Length == args.Length);
                try
                {
                    return method.Invoke(target, args);
                }
                catch (TargetInvocationException ex)
                {
                    ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
                    throw;
                }
            }

            public static object Get(object target, string name)
            {
                var field = target.GetType().GetField(name, Members);
                return field != null ? field.GetValue(target) : target.GetType().GetProperty(name, Members).GetValue(target);
            }

            public static T New<T>()
            {
                return (T)Activator.CreateInstance(typeof(T), true);
            }

            public static SyncAction Action(ActionsPaneItemCollection items, string tag)
            {
                return items.OfType<SyncAction>().Single(a => (string)a.Tag == tag);
            }

            /// <summary>The node's default view with its control, made as the console makes it.</summary>
            public static FormView View(ScopeNode node)
            {
                var description = (FormViewDescription)node.ViewDescriptions[node.ViewDescriptions.DefaultIndex];
                var view = (FormView)Activator.CreateInstance(description.ViewType, true);
                typeof(Microsoft.ManagementConsole.View).GetProperty("ScopeNode").SetValue(view, node);
                var control = (Control)Activator.CreateInstance(description.ControlType, true);
                typeof(FormView).GetProperty("Control").SetValue(view, control);
                ((IFormViewControl)control).Initialize(view);
                Do(view, "DoInitialize", New<AsyncStatus>());
                return view;
            }
        }

        /// <summary>Answers each dialog that opens while it lives, and records their titles.</summary>
        private sealed class Dialogs : IDisposable
        {
            private readonly Timer _timer = new Timer { Interval = 100 };
            private readonly HashSet<Form> _seen = new HashSet<Form>(Application.OpenForms.Cast<Form>());
            public readonly List<string> Shown = new List<string>();

            public Dialogs(Action<Form> answer)
            {
                _timer.Tick += (s, e) =>
                {
                    foreach (var form in Application.OpenForms.Cast<Form>().Where(f => f.Visible && f.IsHandleCreated && _seen.Add(f)).ToList())
                    {
                        Shown.Add(form.Text);
                        form.BeginInvoke((MethodInvoker)(() => answer(form)));
                    }
                };
                _timer.Start();
            }

            public static T Find<T>(Form form, string name) where T : Control
            {
                return (T)form.Controls.Find(name, true).Single();
            }

            public static void Click(Form form, string nameOrText)
            {
                Func<Control, IEnumerable<Control>> all = null;
                all = c => c.Controls.Cast<Control>().SelectMany(x => new[] { x }.Concat(all(x)));
                all(form).OfType<Button>().First(b => b.Name == nameOrText || b.Text.Replace("&", "") == nameOrText).PerformClick();
            }

            public void Dispose()
            {
                _timer.Dispose();
            }
        }

        private sealed class MenuCallback : IContextMenuCallback
        {
            public readonly List<ContextMenuItem> Items = new List<ContextMenuItem>();

            public void AddItem(ref ContextMenuItem pItem)
            {
                Items.Add(pItem);
            }
        }

        /// <summary>The selection's data object: DSOBJECTNAMES in global memory.</summary>
        private sealed class DsDataObject : ComTypes.IDataObject
        {
            private readonly byte[] _names;

            public DsDataObject(byte[] names)
            {
                _names = names;
            }

            private static bool IsNames(ComTypes.FORMATETC format)
            {
                return format.cfFormat == (short)DataFormats.GetFormat("DSOBJECTNAMES").Id;
            }

            public void GetData(ref ComTypes.FORMATETC format, out ComTypes.STGMEDIUM medium)
            {
                if (!IsNames(format)) throw new COMException("DV_E_FORMATETC", unchecked((int)0x80040064));
                var memory = Marshal.AllocHGlobal(_names.Length);
                Marshal.Copy(_names, 0, memory, _names.Length);
                medium = new ComTypes.STGMEDIUM { tymed = ComTypes.TYMED.TYMED_HGLOBAL, unionmember = memory };
            }

            public int QueryGetData(ref ComTypes.FORMATETC format)
            {
                return IsNames(format) ? 0 : unchecked((int)0x80040064);
            }

            public void GetDataHere(ref ComTypes.FORMATETC format, ref ComTypes.STGMEDIUM medium) { throw new NotSupportedException(); }
            public int GetCanonicalFormatEtc(ref ComTypes.FORMATETC formatIn, out ComTypes.FORMATETC formatOut) { throw new NotSupportedException(); }
            public void SetData(ref ComTypes.FORMATETC formatIn, ref ComTypes.STGMEDIUM medium, bool release) { throw new NotSupportedException(); }
            public ComTypes.IEnumFORMATETC EnumFormatEtc(ComTypes.DATADIR direction) { throw new NotSupportedException(); }
            public int DAdvise(ref ComTypes.FORMATETC pFormatetc, ComTypes.ADVF advf, ComTypes.IAdviseSink adviseSink, out int connection) { throw new NotSupportedException(); }
            public void DUnadvise(int connection) { throw new NotSupportedException(); }
            public int EnumDAdvise(out ComTypes.IEnumSTATDATA enumAdvise) { throw new NotSupportedException(); }
        }
    }
}
