/*
 * Maps the count for one agent within one campaign time unit.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace LordeTro.XtraBanner.CpServiceLib.Models.SqlStatsCountStore
{
    public class AgentCounter
    {
        /// <summary>
        /// With AgentId this forms the composite primary key, ordered by Column Order, so each time
        /// unit and agent pair has one row.
        /// </summary>
        [Key]
        [ForeignKey("CampaignTimeUnit")]
        [Column(Order = 0)]
        public int CampaignTimeUnitId { get; set; }
        public virtual CampaignTimeUnit CampaignTimeUnit { get; set; }

        [Key]
        [ForeignKey("Agent")]
        [Column(Order = 1)]
        public int AgentId { get; set; }
        public virtual Agent Agent { get; set; }

        public int Counter { get; set; }
    }
}
