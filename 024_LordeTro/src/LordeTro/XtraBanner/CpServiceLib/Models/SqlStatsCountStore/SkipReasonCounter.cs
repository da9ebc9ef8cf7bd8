/*
 * Entity Framework row that holds one counter per campaign time unit and skip reason. The
 * composite primary key is CampaignTimeUnitId (order 0) followed by SkipReasonId (order 1).
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using LordeTro.XtraBanner.Common;

namespace LordeTro.XtraBanner.CpServiceLib.Models.SqlStatsCountStore
{
    public class SkipReasonCounter
    {
        [Column(Order = 0)]
        [Key()]
        [ForeignKey("CampaignTimeUnit")]
        public int CampaignTimeUnitId { get; set; }
        public virtual CampaignTimeUnit CampaignTimeUnit { get; set; }

        [Column(Order = 1)]
        [Key()]
        public byte SkipReasonId { get; set; }

        /// <summary>
        /// Not stored in the table; it casts the stored byte to and from the SkipReason enum.
        /// </summary>
        [NotMapped]
        public SkipReason SkipReason
        {
            get { return (SkipReason)SkipReasonId; }
            set { SkipReasonId = (byte)value; }
        }
        public int Counter { get; set; }
    }
}
