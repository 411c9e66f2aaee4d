/*
 * Tests TimedHashTable, which removes entries once their deadlines pass. A background check runs
 * every CheckInterval milliseconds and raises TimeExpired for each expired key, where a handler
 * can set CancelRemoval to keep the entry. AfterTimeExpired follows the check. Writes through Add
 * or the indexer, and AdjustExpirationTime, set a key's deadline. The tests wait on events and
 * sleeps, so their timings stay well above CheckInterval.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using ValriRen.Utilities.CustomCollections;
using Xunit;

namespace Tests.ValriRen
{
    public class TimedHashTableTests
    {
        [Fact]
        public void EntriesExpireAfterTheirTimeUnlessRemovalIsCancelled()
        {
            // Checks run every 50 ms, and entries expire 200 ms after they are written.
            TimedHashTable table = new TimedHashTable { CheckInterval = 50, ExpirationTime = TimeSpan.FromMilliseconds(200) };
            List<object> expired = new List<object>();
            int after = 0;
            ManualResetEvent done = new ManualResetEvent(false);
            table.TimeExpired += (s, e) =>
            {
                lock (expired) expired.Add(e.Key);
                // Only "keep" cancels its removal. Its deadline is then pushed to
                // DateTime.MaxValue so it is not reported again.
                e.CancelRemoval = (string)e.Key == "keep";
                if (e.CancelRemoval)
                {
                    table.AdjustExpirationTime(e.Key, DateTime.MaxValue);
                }
            };
            // Counts AfterTimeExpired calls and signals the first one. The test expects exactly
            // one, because both keys expire in the same check.
            table.AfterTimeExpired += (s, e) => { Interlocked.Increment(ref after); done.Set(); };

            table.Add("keep", 1);
            table.Add("drop", 2);
            // Adjusting a key that was never added does not create it, as the later ContainsKey
            // check shows.
            table.AdjustExpirationTime("late", TimeSpan.FromHours(1));
            Assert.True(done.WaitOne(5000));
            // Waits through several more checks to show that nothing is reported twice.
            Thread.Sleep(300);

            Assert.True(table.ContainsKey("keep"));
            Assert.False(table.ContainsKey("drop"));
            Assert.False(table.ContainsKey("late"));
            // The keys are sorted before comparing, so the test does not depend on the order the
            // handler saw them.
            lock (expired) Assert.Equal(new object[] { "drop", "keep" }, expired.ToArray().OrderBy(k => k));
            Assert.Equal(1, after);
        }

        [Fact]
        public void AnEntryRefreshedDuringACheckIsKept()
        {
            // With a one-hour default, only the two keys set to a past time can expire.
            TimedHashTable table = new TimedHashTable { CheckInterval = 50, ExpirationTime = TimeSpan.FromHours(1) };
            List<object> expired = new List<object>();
            ManualResetEvent done = new ManualResetEvent(false);
            // Both entries expire in the same check; the first one's handler writes the other.
            table.TimeExpired += (s, e) =>
            {
                lock (expired) expired.Add(e.Key);
                // Each handler writes the other key through the indexer. That write gives the
                // other key a fresh deadline, so it is spared in the same check and only one key
                // is reported.
                table[(string)e.Key == "a" ? "b" : "a"] = 0;
            };
            table.AfterTimeExpired += (s, e) => done.Set();
            table.Add("a", 1);
            table.Add("b", 2);
            table.AdjustExpirationTime("a", DateTime.Now.AddSeconds(-1));
            table.AdjustExpirationTime("b", DateTime.Now.AddSeconds(-1));

            Assert.True(done.WaitOne(5000));
            Thread.Sleep(300);
            lock (expired) Assert.Single(expired);
            Assert.Single(table);
        }

        [Fact]
        public void WritesAndAdjustmentsMoveTheDeadline()
        {
            // The default lifetime is 300 ms. Both keys are then moved to about one second: "a"
            // relative to now, "b" as an absolute time.
            TimedHashTable table = new TimedHashTable { CheckInterval = 50, ExpirationTime = TimeSpan.FromMilliseconds(300) };
            table.Add("a", 1);
            table.AdjustExpirationTime("a", TimeSpan.FromSeconds(1));
            table["b"] = 2;
            table.AdjustExpirationTime("b", DateTime.Now.AddSeconds(1));
            // At 500 ms both keys have passed the 300 ms default but are kept, because the
            // adjusted deadlines apply.
            Thread.Sleep(500);
            Assert.True(table.ContainsKey("a"));
            Assert.True(table.ContainsKey("b"));
            Thread.Sleep(1200);
            Assert.Equal(0, table.Count);
            // Adding a duplicate key throws ArgumentException.
            Assert.Throws<ArgumentException>(() => { table.Add("c", 1); table.Add("c", 2); });
        }
    }
}
