/*
 * Maps a sender address of up to 240 characters to an integer Id, linked to its SenderCounter
 * rows.
 */
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace LordeTro.XtraBanner.CpServiceLib.Models.SqlStatsCountStore
{
    public class Sender
    {
        [Key]
        public int Id { get; set; }
        [StringLength(240)]
        public string Address { get; set; }
        public virtual ICollection<SenderCounter> SenderCounters { get; set; }
    }
}
