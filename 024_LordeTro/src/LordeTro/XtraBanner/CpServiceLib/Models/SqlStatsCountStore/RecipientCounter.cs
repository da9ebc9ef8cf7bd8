/*
 * Maps the count for one recipient within one campaign time unit; the two foreign keys together
 * form the primary key, so each pair has one row.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace LordeTro.XtraBanner.CpServiceLib.Models.SqlStatsCountStore
{
    public class RecipientCounter
    {
        [Key]
        [ForeignKey("CampaignTimeUnit")]
        [Column(Order = 0)]
        public int CampaignTimeUnitId { get; set; }
        public virtual CampaignTimeUnit CampaignTimeUnit { get; set; }

        [Key]
        [ForeignKey("Recipient")]
        [Column(Order = 1)]
        public int RecipientId { get; set; }
        public virtual Recipient Recipient { get; set; }

        public int Counter { get; set; }
    }
}
