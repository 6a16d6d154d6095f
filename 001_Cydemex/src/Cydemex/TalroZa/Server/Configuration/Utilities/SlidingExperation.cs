using System;

namespace Cydemex.TalroZa.Server.Configuration.Utilities
{
    /// <summary>
    /// Lets a check run at most once per interval.
    /// </summary>
    internal class SlidingExperation
    {
        private readonly TimeSpan interval;
        private readonly Action onExpired;
        private DateTime expires;

        public SlidingExperation(TimeSpan interval)
            : this(interval, null)
        {
        }

        public SlidingExperation(TimeSpan interval, Action onExpired)
        {
            this.interval = interval;
            this.onExpired = onExpired;
            this.expires = DateTime.Now.Add(interval);
        }

        /// <summary>
        /// True once each time the interval has passed; the action then runs and a new interval
        /// starts.
        /// </summary>
        public bool HasExpired()
        {
            lock (this)
            {
                if (DateTime.Now < expires)
                    return false;
                expires = DateTime.Now.Add(interval);
            }
            if (onExpired != null)
                onExpired();
            return true;
        }
    }
}
