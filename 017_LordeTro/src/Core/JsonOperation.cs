/*
 * Event argument types: one wraps an HttpWebRequest given at construction, the other holds a
 * failure's exception, outcome and start and end times, which assembly code sets field by field.
 */
using System;
using System.Net;

namespace Core
{
    internal class WebRequestEventArgs : EventArgs
    {
        internal HttpWebRequest RequestValue;

        internal WebRequestEventArgs(HttpWebRequest httpWebRequest)
        {
            this.RequestValue = httpWebRequest;
        }
        /// <summary>
        /// Read-only public view of the request passed to the constructor.
        /// </summary>
        public HttpWebRequest Request
        {
            get { return RequestValue; }
        }
    }

    internal class RequestFailedEventArgs : EventArgs
    {
        #region Field

        internal Exception ErrorValue;
        internal Mode OutcomeValue;
        internal DateTime StartTime;
        internal DateTime EndTime;
        #endregion

        /// <summary>
        /// Sets nothing, so callers must fill the internal fields; only Outcome and Error are
        /// public.
        /// </summary>
        internal RequestFailedEventArgs()
        {
        }

        #region Property

        public Mode Outcome
        {
            get { return OutcomeValue; }
        }
        public Exception Error
        {
            get { return ErrorValue; }
        }
        #endregion
    }
}
