/*
 * Entity Framework entity for a host, keyed by Id, whose host name is limited to 240 characters.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace LordeTro.XtraBanner.CpServiceLib.Models.SqlStatsCountStore
{
    public class Agent
    {
        [Key()]
        public int Id { get; set; }
        [StringLength(240)]
        public string HostName { get; set; }

        /// <summary>
        /// Virtual so Entity Framework can lazy-load this agent's counter rows.
        /// </summary>
        public virtual ICollection<AgentCounter> AgentCounters { get; set; }
    }
}
