using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using LordeTro.ExchangeTasks.Forms;
using LordeTro.ExchangeTasks.Interfaces;
using LordeTro.ExchangeTasks.Models.CustomTasks;
using LordeTro.ExchangeTasks.UserControls.CustomTasks;
using Xunit;
using TaskStatus = LordeTro.ExchangeTasks.Models.CustomTasks.TaskStatus;

namespace ExchangeTasks.Tests
{
    [Collection("WinForms")]
    public class CustomTaskTests
    {
        private const string TaskFile = @"<?xml version=""1.0"" encoding=""utf-8""?>
<CustomTask xmlns:xsi=""http://www.w3.org/2001/XMLSchema-instance"" xmlns:xsd=""http://www.w3.org/2001/XMLSchema"">
  <Name>Set Location</Name>
  <Scope>Recipient</Scope>
  <Category>Attributes</Category>
  <Author>Tests</Author>
  <Description>Sets the office location kept in custom attribute 1 of a mailbox.</Description>
  <Signed>{0}</Signed>
  <Fields>
    <BaseField xsi:type=""StringField"">
      <Type>String</Type>
      <Name>CustomAttribute1</Name>
      <DisplayName>Location</DisplayName>
      <SelectionType>UserChoice</SelectionType>
    </BaseField>
  </Fields>
  <ExecuteScriptBlock>Set-Mailbox -Identity $UB_Identity $AutoProperty.[CustomAttribute1]</ExecuteScriptBlock>
  <GetDataScriptBlock>Get-Mailbox -Identity $UB_Identity | Select-Object CustomAttribute1</GetDataScriptBlock>
  <IsApplicableScriptBlock>$UB_RecipientTypeDetails -eq 'UserMailbox'</IsApplicableScriptBlock>
</CustomTask>";

        private static string TasksFolder(bool signed)
        {
            var folder = Path.Combine(Path.GetTempPath(), "ExchangeTasks.Tests." + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "SetLocation.xml"), string.Format(TaskFile, signed ? "true" : "false"));
            File.WriteAllText(Path.Combine(folder, "Notes.xml"), "<Notes>not a task</Notes>");
            return folder;
        }

        [Fact]
        public void TaskEngine_LoadsTheTaskFile_KeepsItForTheMailbox_FillsItsFieldAndRunsIt()
        {
            var folder = TasksFolder(false);
            Ui.Run(() =>
            {
                var connection = new StoreConnection();
                var mailbox = new StoreObject("contoso.local/Users/John Smith");
                var user = new StoreObject("contoso.local/Users/Anna Lee");
                var ended = false;
                var analyzer = new TaskAnalyzeControl(TaskScope.Recipient, "", new IExchangeObject[] { mailbox, user }, true, connection, folder, new TestHost(), (s, e) => ended = true, null);
                Ui.WaitFor(() => ended);

                var task = analyzer.GetApplicableTasks().Single();
                Assert.Equal("Set Location", task.Name);
                Assert.True(task.IsApplicable(mailbox));
                Assert.False(task.IsApplicable(user));

                Assert.Equal(string.Empty, task.GetData(mailbox));
                var location = task.Fields.Single();
                Assert.Equal(connection.Read("contoso.local/Users/John Smith").GetProperty("CustomAttribute1"), location.Value);

                location.Value = "Building 9";
                location.SetParameter = true;
                var result = task.RunTask(mailbox);
                Assert.Equal(TaskStatus.Success, result.Status);
                Assert.Equal("Building 9", connection.Read("contoso.local/Users/John Smith").GetProperty("CustomAttribute1"));
            });
        }

        [Fact]
        public void TaskWizard_RunsTheChosenTaskWithTheTypedValue_AndShowsItsOutcomeInTheSummary()
        {
            var folder = TasksFolder(false);
            Ui.Run(() =>
            {
                var connection = new StoreConnection();
                var selected = new IExchangeObject[] { new StoreObject("contoso.local/Users/John Smith") };
                using (var form = new CustomTasksForm(TaskScope.Recipient, "", selected, connection, new TestHost(), folder, true))
                {
                    form.Show();
                    Ui.WaitFor(() => form.Controls.Find("listViewTasks", true).Any());
                    Ui.Find<Button>(form, "buttonNext").PerformClick();

                    Ui.Find<CheckBox>(form, "CB_CustomAttribute1").Checked = true;
                    Ui.Find<TextBox>(form, "CustomAttribute1").Text = "Building 11";
                    Ui.Find<Button>(form, "buttonApply").PerformClick();

                    Ui.WaitFor(() => form.Controls.Find("dataGridViewResults", true).Any());
                    var result = (TaskResult)Ui.Find<DataGridView>(form, "dataGridViewResults").Rows[0].DataBoundItem;
                    Assert.Equal(TaskStatus.Success, result.Status);
                }

                Assert.Equal("Building 11", connection.Read("contoso.local/Users/John Smith").GetProperty("CustomAttribute1"));
            });
        }

        [Fact]
        public void SignedTask_IsShownAsNotVerified()
        {
            var task = CustomTask.LoadTask(Path.Combine(TasksFolder(true), "SetLocation.xml"), null);
            Assert.True(task.Signed);
            Assert.False(task.SignatureValid);
        }
    }
}
