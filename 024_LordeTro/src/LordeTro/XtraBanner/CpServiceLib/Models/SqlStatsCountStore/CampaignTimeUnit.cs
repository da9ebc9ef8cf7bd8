/*
 * Maps one time unit of a campaign with its click total; the four collections reach the sender,
 * recipient, agent and skip-reason counter rows tied to this unit.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace LordeTro.XtraBanner.CpServiceLib.Models.SqlStatsCountStore
{
    public class CampaignTimeUnit
    {
        [Key]
        public int Id { get; set; }

        /// <summary>
        /// Plain value with no navigation property, so many rows can share one campaign.
        /// </summary>
        public Guid CampaignId { get; set; }


        public DateTime TimeUnit { get; set; }
        public int Clicks { get; set; }

        public virtual ICollection<SenderCounter> SenderCounters { get; set; }
        public virtual ICollection<RecipientCounter> RecipientCounters { get; set; }
        public virtual ICollection<AgentCounter> AgentCounters { get; set; }
        public virtual ICollection<SkipReasonCounter> SkipReasonCounters { get; set; }
    }
}
