using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace LordeTro.XtraBanner.CpServiceLib.Models.SqlStatsCountStore
{
    /// <summary>
    /// Per time unit and sender there is one counter row.
    /// </summary>
    public class SenderCounter
    {
        /// <summary>
        /// The composite key is the time unit and sender ids, in this order.
        /// </summary>
        [Key]
        [ForeignKey("CampaignTimeUnit")]
        [Column(Order = 0)]
        public int CampaignTimeUnitId { get; set; }
        public virtual CampaignTimeUnit CampaignTimeUnit { get; set; }

        [Key]
        [ForeignKey("Sender")]
        [Column(Order = 1)]
        public int SenderId { get; set; }
        public virtual Sender Sender { get; set; }

        public int Counter { get; set; }
    }
}
