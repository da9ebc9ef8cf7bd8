using System.Collections.Generic;
using System.Linq;
using LordeTro.XtraBanner.Common.Models.Rules;

namespace LordeTro.XtraBanner.Common.Models.Config
{
    public static class Extensions
    {
        public static IDictionary<System.Guid, IEnumerable<System.Guid>> GetIdHierarchy(
            this IEnumerable<Rule> rules)
        {
            var idHierarchy = new Dictionary<System.Guid, IEnumerable<System.Guid>>();

            foreach (var rule in rules)
            {
                if (rule == null) continue;

                IEnumerable<System.Guid> ruleCampaignIds = new List<System.Guid>();

                if ((rule.Campaigns != null) && (rule.Campaigns.Count > 0))
                {
                    ruleCampaignIds = rule.Campaigns.Select(c => c.Id).ToList();
                }

                idHierarchy.Add(rule.RuleId, ruleCampaignIds);
            }

            return idHierarchy;
        }
    }
}
