using LordeTro.ExchangeTasks;
using LordeTro.ExchangeTasks.UserControls.CustomTasks.TypeControls;
using Xunit;

namespace ExchangeTasks.Tests
{
    [Collection("WinForms")]
    public class DynamicFilterTests
    {
        [Fact]
        public void RuleWizard_ParsesTheConditionsOfAFilter_AndBuildsTheSameFilterAgain()
        {
            const string filter = "(StateOrProvince -eq 'WA') -and (Department -eq 'Sales') -and ((Company -eq 'Contoso') -or (Company -like 'Fab*')) -and (CustomAttribute3 -eq 'VIP')";
            Ui.Run(() =>
            {
                var wizard = new RuleWizardControl(null, new RecordingUi());
                wizard.Initialize(filter);
                Assert.Equal(filter, wizard.Value);
            });
        }

        [Fact]
        public void RuleWizard_ALikeValueBeforeAnEqualsValueOfTheSameAttribute_IsKept()
        {
            const string filter = "(Department -eq 'Sales') -and ((Company -like 'Fab*') -or (Company -eq 'Contoso'))";
            Ui.Run(() =>
            {
                var wizard = new RuleWizardControl(null, new RecordingUi());
                wizard.Initialize(filter);
                Assert.Equal(filter, wizard.Value);
            });
        }

        [Fact]
        public void IncludeRecipientsFilter_KeepsTheGroupClauseOnlyWhenAllFourGroupTypesAreThere()
        {
            const string groups = "(RecipientType -eq 'MailUniversalDistributionGroup') -or (RecipientType -eq 'MailUniversalSecurityGroup') -or (RecipientType -eq 'MailNonUniversalGroup') -or (RecipientType -eq 'DynamicDistributionGroup')";
            Assert.Equal(groups + " -or (RecipientType -eq 'MailUser')", Helpers.GetIncludeRecipientsFilter("(" + groups + " -or (RecipientType -eq 'MailUser'))"));
            Assert.Equal("(RecipientType -eq 'MailUser')", Helpers.GetIncludeRecipientsFilter("(RecipientType -eq 'MailUniversalDistributionGroup') -or (RecipientType -eq 'MailUser')"));
        }
    }
}
