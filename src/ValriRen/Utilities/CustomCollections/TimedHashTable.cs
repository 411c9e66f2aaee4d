using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;

namespace ValriRen.Utilities.CustomCollections
{
    /// <summary>
    /// Provides a custom extended version of the Hashtable class with additional
    /// functionality that allows the class to determine if identifiers have not
    /// been accessed for a specified amount of time.  This class could be very
    /// useful in server applications where it is required that connections be 
    /// monitored for activity.
    /// </summary>
    public class TimedHashTable : Hashtable
    {
        // arbitraty timer
        private System.Threading.Timer _timer;

        public delegate void TimeExpiredDelegate(
            object sender,
            TimeExpiredEventArgs e);
        public delegate void AfterTimeExpiredDelegate(
            object sender,
            EventArgs e);

        /// <summary>
        /// stores expiration times of each entry.  Allows for different
        /// times for each entry.
        /// </summary>
        private Hashtable _expiration_times = new Hashtable();
        /// <summary>
        /// Applies only to deadlines set after a change; existing entries keep theirs.
        /// </summary>
        private TimeSpan _ExpirationTime = new TimeSpan(0, 0, 60); //defaults to 60 seconds
        private int _CheckInterval = 1000; //defaults to 1000 milliseconds or 1 second

        public int CheckInterval
        {
            get { return (_CheckInterval); }
            // Read when the timer is first created and at the end of each check, so a change
            // after the first Add applies from the next check on.
            set { _CheckInterval = value; }
        }
        public TimeSpan ExpirationTime
        {
            get { return (_ExpirationTime); }
            set
            {
                lock (SyncRoot)
                {
                    _ExpirationTime = value;
                }
            }
        }
        /// <summary>
        /// Raised when a _timer schedule timespan has passed for identifier
        /// </summary>
        public event TimeExpiredDelegate TimeExpired;
        /// <summary>
        /// Raised after a removal occurs so the classs using this one knows the removal has
        /// finished
        /// </summary>
        public event AfterTimeExpiredDelegate AfterTimeExpired;

        /// <summary>
        /// Eventarg passed to an event that stores the Key and Value of
        /// the time schedule identifer. A canceled value is used to
        /// determine if the timed removal should be prevented.  The
        /// consuming class should better set CancelRemoval to true within the
        /// handler for TimeExpiredDelegate.
        /// </summary>
        public class TimeExpiredEventArgs : EventArgs
        {
            private bool _cancelremoval;
            private object _key;
            private object _value;
            private DateTime _expirationtime;

            public bool CancelRemoval
            {
                get { return (_cancelremoval); }
                set { _cancelremoval = value; }
            }
            public object Key
            {
                get { return (_key); }
                set { _key = value; }
            }
            public object Value
            {
                get { return (_value); }
                set { _value = value; }
            }
            public DateTime ExpirationTime
            {
                get { return (_expirationtime); }
                set { _expirationtime = value; }
            }
            public TimeExpiredEventArgs()
            {
                CancelRemoval = false;
            }
        }
        /// <summary>
        /// Default constructor
        /// </summary>
        public TimedHashTable()
        {
        }

        /// <summary>
        /// Adds a new key and value, initializing it's schedule expiration time.
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public override void Add(object key, object value)
        {
            lock (SyncRoot)
            {
                // The deadline table is written first, so a duplicate key throws here before the
                // base table changes.
                _expiration_times.Add(key, DateTime.Now.Add(_ExpirationTime));
                base.Add(key, value);
                // Timer creation runs under SyncRoot, so two writers cannot both start one.
                _InitializeTimer();
            }
        }

        /// <summary>
        /// Removes a key value pair.  Also removes the identifier from the
        /// schedule expiration times.
        /// </summary>
        /// <param name="key"></param>
        public override void Remove(object key)
        {
            lock (SyncRoot)
            {
                _expiration_times.Remove(key);
                base.Remove(key);
            }
        }

        /// <summary>
        /// Reads or sets the value of a key identifier.
        /// </summary>
        /// <param name="key"></param>
        /// <returns>object representing the value of a key/value pair</returns>
        public override object this[object key]
        {
            get
            {
                // Reading does not refresh the deadline; only writes extend an entry's life.
                return base[key];
            }
            set
            {
                lock (SyncRoot)
                {
                    _expiration_times[key] = DateTime.Now.Add(_ExpirationTime);
                    base[key] = value;
                    _InitializeTimer();
                }
            }
        }

        /// <summary>
        /// Adjusts the expiration time of an identifer, usually to extend it
        /// </summary>
        /// <param name="key"></param>
        /// <param name="timespan"></param>
        public void AdjustExpirationTime(object key, TimeSpan timespan)
        {
            lock (SyncRoot)
            {
                // Unknown keys are ignored rather than added, so these adjustments never create a
                // deadline.
                if (_expiration_times.ContainsKey(key))
                {
                    DateTime time =
                        (DateTime)_expiration_times[key];
                    _expiration_times[key] =
                        time.Add(timespan);
                }
            }
        }
        /// <summary>
        /// Directly sets the expiration time of a key/value pair
        /// </summary>
        /// <param name="key"></param>
        /// <param name="datetime"></param>
        public void AdjustExpirationTime(object key, DateTime datetime)
        {
            lock (SyncRoot)
            {
                if (_expiration_times.ContainsKey(key))
                {
                    _expiration_times[key] =
                        datetime;
                }
            }
        }
        /// <summary>
        /// Initializes the timer if not already instantiated
        /// </summary>
        private void _InitializeTimer()
        {
            if (_timer == null)
            {
                _timer = new System.Threading.Timer(
                    new TimerCallback(_timer_tick));

                // First check comes one CheckInterval after creation, on a thread-pool thread. Each
                // check sets the next one when it ends, so two checks never run at once.
                _timer.Change(_CheckInterval, Timeout.Infinite);
            }
        }
        /// <summary>
        /// Executes each time the _timer interval is hit.  Any scheduled identifiers
        /// that have not been updated are removed from the key/value pairs, but
        /// only if the consuming class has not cancelled the removal.
        /// </summary>
        /// <param name="state"></param>
        private void _timer_tick(Object state) //<-- single parameter !!
        {
            // Expired keys are collected under the lock and handled outside it, so handlers can
            // change the table without changing the collection being enumerated.
            ArrayList expired_items = new ArrayList();

            lock (SyncRoot)
            {
                foreach (Object key in _expiration_times.Keys)
                {
                    DateTime expiration_time =
                        (DateTime)_expiration_times[key];
                    //>=0 means now is at or past expiration_time
                    if (DateTime.Compare(DateTime.Now, expiration_time) >= 0)
                    {
                        expired_items.Add(key);
                    }
                }
            }

            for (int i = 0; i < expired_items.Count; i++)
            {
                TimeExpiredEventArgs ea =
                    new TimeExpiredEventArgs();
                ea.CancelRemoval = false;
                ea.Key = expired_items[i];
                ea.Value = this[expired_items[i]];
                bool expired = false;
                bool refreshed = false;
                lock (SyncRoot)
                {
                    // The key may have been removed or given a later deadline between the two lock
                    // sections; then TimeExpired is not raised for it.
                    if (_expiration_times.Contains(expired_items[i]))
                    {
                        ea.ExpirationTime = (DateTime)_expiration_times[expired_items[i]];
                        refreshed = DateTime.Compare(DateTime.Now, ea.ExpirationTime) < 0;
                        expired = !refreshed;
                    }
                }
                // raise event related to identifier expiring
                if ((TimeExpired != null) && expired)
                {
                    TimeExpired(this, ea);
                }

                // remove identifier from table unless the cancel is set in the event handler, or
                // the entry was refreshed
                if (!ea.CancelRemoval && !refreshed)
                {
                    if (this.ContainsKey(expired_items[i]))
                    {
                        this.Remove(expired_items[i]);
                    }
                    if (AfterTimeExpired != null)
                    {
                        AfterTimeExpired(this, new EventArgs());
                    }
                }
            }
            _timer.Change(_CheckInterval, Timeout.Infinite);
        }
    }
}
