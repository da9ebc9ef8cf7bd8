using System;
using System.Collections.Generic;
using System.Threading;
using LordeTro.Shared.Infrastructure;

namespace LordeTro.XtraBanner.Common.Models.Reporting
{
    /// <summary>
    /// Bounded buffer of message records waiting to be sent to the service. Callers lock the
    /// collection itself while they send and clear it, so Add waits meanwhile. While it is full,
    /// new records are dropped and counted; the overflow-exit handler gets that count once Clear
    /// makes room again.
    /// </summary>
    public class MessageRecordCollection
    {
        private readonly List<MessageRecord> _records;
        private readonly int _capacity;
        private UpdateDelegate _updateTrigger;
        private int _updateInterval;
        private OverflowEventHandler _overflowStart;
        private OverflowEventHandler _overflowExit;
        private bool _raiseOverflowEvents;
        private bool _isOverflowing;
        private int _missed;

        public MessageRecordCollection(int capacity)
        {
            _capacity = capacity;
            _records = new List<MessageRecord>(capacity);
        }

        /// <summary>
        /// Every time the count reaches a multiple of the update interval, the update trigger runs
        /// on a pool thread, so the caller of Add does not wait for the send.
        /// </summary>
        public void Add(string siteId, string messageId, DateTime timeStamp, string sender, string recipient, Guid campaignId, SkipReason skipReason)
        {
            var overflowStarted = false;
            var triggerUpdate = false;
            lock (this)
            {
                if (_records.Count >= _capacity)
                {
                    _missed++;
                    overflowStarted = !_isOverflowing;
                    _isOverflowing = true;
                }
                else
                {
                    _records.Add(new MessageRecord
                    {
                        SiteId = siteId,
                        MessageId = messageId,
                        TimeStamp = timeStamp,
                        Sender = sender,
                        Recipient = recipient,
                        CampaignId = campaignId,
                        SkipReason = skipReason
                    });
                    triggerUpdate = _updateTrigger != null && _updateInterval > 0 && _records.Count % _updateInterval == 0;
                }
            }

            if (overflowStarted)
                RaiseOverflowEvent(_overflowStart, 0);
            if (triggerUpdate)
                ThreadPool.QueueUserWorkItem(RunUpdateTrigger);
        }

        public int Count()
        {
            lock (this)
            {
                return _records.Count;
            }
        }

        /// <summary>
        /// Ends an overflow: the exit handler is told how many records were missed.
        /// </summary>
        public void Clear()
        {
            bool overflowEnded;
            int missed;
            lock (this)
            {
                _records.Clear();
                overflowEnded = _isOverflowing;
                missed = _missed;
                _isOverflowing = false;
                _missed = 0;
            }

            if (overflowEnded)
                RaiseOverflowEvent(_overflowExit, missed);
        }

        /// <summary>
        /// A copy, so sending it does not race with later adds.
        /// </summary>
        public List<MessageRecord> GetMessageCollection()
        {
            lock (this)
            {
                return new List<MessageRecord>(_records);
            }
        }

        public void SetUpdateTrigger(UpdateDelegate updateTrigger)
        {
            _updateTrigger = updateTrigger;
        }

        /// <summary>
        /// Number of records after which the update trigger runs; 0 or less never runs it.
        /// </summary>
        public void SetUpdateInterval(int updateCount)
        {
            _updateInterval = updateCount;
        }

        public void SetOverflowEvents(OverflowEventHandler overflowStart, OverflowEventHandler overflowExit, bool raiseEvents)
        {
            _overflowStart = overflowStart;
            _overflowExit = overflowExit;
            _raiseOverflowEvents = raiseEvents;
        }

        private void RaiseOverflowEvent(OverflowEventHandler handler, int missed)
        {
            if (_raiseOverflowEvents && handler != null)
                handler(this, new OverflowEventArgs(missed));
        }

        private void RunUpdateTrigger(object state)
        {
            try
            {
                var trigger = _updateTrigger;
                if (trigger != null)
                    trigger();
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, "MessageRecordCollection.RunUpdateTrigger");
            }
        }
    }
}
