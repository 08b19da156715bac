/*
 * Covers the remaining library helpers, mostly one test each. They cover the strong and
 * weak-reference caches, lock and stopwatch scopes, and SQL-to-CLR type mapping. They also cover
 * subnet-mask conversion, the key=value configuration file, enum localization from resources and
 * splitting a SAM account name. Each test builds its own objects. Only the configuration test
 * touches the disk, through a temp file with a unique name that it deletes at its end.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Resources;
using System.Threading;
using Alvovio.VELMERIX.Reusables;
using Alvovio.VELMERIX.Reusables.Caching;
using Alvovio.VELMERIX.Reusables.ComponentModel;
using Alvovio.VELMERIX.Reusables.Diagnostics;
using Alvovio.VELMERIX.Reusables.MyComponents;
using Alvovio.VELMERIX.Reusables.Security;
using Alvovio.VELMERIX.Reusables.Sql;
using Xunit;

namespace Security.Tests
{
    /// <summary>
    /// The enum whose names the localizer and display-name tests look up in the
    /// Security.Tests.TestStrings resources.
    /// </summary>
    public enum Color { Red, Green }

    public class LibraryTests
    {
        [Fact]
        public void CacheKeepsTheLatestValueUntilFlushed()
        {
            // Adding under an existing key replaces the value instead of throwing. After Flush the
            // lookup fails and sets the out value to null.
            ICache<string, string> cache = new InMemoryCache<string, string>();
            cache.Add("k", "one");
            cache.Add("k", "two");
            string value;
            Assert.True(cache.Retrieve("k", out value));
            Assert.Equal("two", value);

            cache.Flush();
            Assert.False(cache.Retrieve("k", out value));
            Assert.Null(value);
        }

        [Fact]
        public void WeakCacheForgetsCollectedValues()
        {
            ICache<string, object> cache = new InMemoryWeakReferenceCache<string, object>();
            var kept = new object();
            cache.Add("kept", kept);
            // The dropped value is created on another thread so that no local of this method keeps
            // it reachable. Two collections around WaitForPendingFinalizers then give the
            // collector the chance to reclaim it.
            var thread = new Thread(() => cache.Add("dropped", new object()));
            thread.Start();
            thread.Join();
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();

            object value;
            // A count of 1 means collected entries leave the count as well as the lookups.
            Assert.Equal(1, cache.Count);
            Assert.False(cache.Retrieve("dropped", out value));
            Assert.Null(value);
            Assert.True(cache.Retrieve("kept", out value));
            Assert.Same(kept, value);
            // KeepAlive keeps kept reachable up to this line, so the collections above cannot
            // reclaim it.
            GC.KeepAlive(kept);
        }

        [Fact]
        public void LockScopesHoldTheLockForTheirBlock()
        {
            // Each Acquire call returns a scope whose disposal releases that lock. The nesting
            // checks that the write lock, taken through the static overload on the same
            // ReaderWriterLockSlim, can be entered under the upgradeable read lock and is released
            // before it.
            using (var operation = new ReaderWriterLockOperation())
            {
                var slim = operation.ReaderWriterLockSlim;
                using (operation.AcquireReadLock())
                    Assert.True(slim.IsReadLockHeld);
                using (operation.AcquireUpgradeableReadLock())
                {
                    Assert.True(slim.IsUpgradeableReadLockHeld);
                    using (ReaderWriterLockOperation.AcquireWriteLock(slim))
                        Assert.True(slim.IsWriteLockHeld);
                    Assert.False(slim.IsWriteLockHeld);
                }
                Assert.False(slim.IsUpgradeableReadLockHeld);
                Assert.False(slim.IsReadLockHeld);
            }
        }

        [Fact]
        public void TimeScopesRunTheStopwatchOnlyInsideIncludedTime()
        {
            // IncludeTime runs the keeper's stopwatch for its block. ExcludeTime pauses it for the
            // inner block and it resumes on exit.
            var keeper = new TimeKeeper();
            using (keeper.IncludeTime())
            {
                Assert.True(keeper.StopWatch.IsRunning);
                using (keeper.ExcludeTime())
                    Assert.False(keeper.StopWatch.IsRunning);
                Assert.True(keeper.StopWatch.IsRunning);
            }
            Assert.False(keeper.StopWatch.IsRunning);

            // The static overloads do the same on a caller's Stopwatch. The 20 ms sleep inside
            // included time must show as at least 15 ms elapsed, which leaves a 5 ms margin.
            var stopwatch = new Stopwatch();
            using (TimeKeeper.IncludeTime(stopwatch))
            {
                Thread.Sleep(20);
                using (TimeKeeper.ExcludeTime(stopwatch))
                    Assert.False(stopwatch.IsRunning);
            }
            Assert.False(stopwatch.IsRunning);
            Assert.True(stopwatch.ElapsedMilliseconds >= 15);
        }

        [Fact]
        public void SqlTypesMapToClrTypes()
        {
            // Timestamp maps to byte[]. A type with no entry, such as Xml, gives null instead of
            // throwing.
            Assert.Equal(typeof(long), SqlDataTypeConverter.Convert(SqlDbType.BigInt));
            Assert.Equal(typeof(DateTime), SqlDataTypeConverter.Convert(SqlDbType.DateTime2));
            Assert.Equal(typeof(byte[]), SqlDataTypeConverter.Convert(SqlDbType.Timestamp));
            Assert.Null(SqlDataTypeConverter.Convert(SqlDbType.Xml));
        }

        [Fact]
        public void SubnetMasksConvertBothWays()
        {
            // A /20 prefix is twenty one-bits. The third octet holds four of them, 11110000 or
            // 240, so the mask is 255.255.240.0. The three-argument form joins an address and its
            // mask as address/prefix.
            Assert.Equal("255.255.240.0", IPv4SubnetMaskConvertor.Convert(20));
            Assert.Equal(32, IPv4SubnetMaskConvertor.Convert("255.255.255.255"));
            Assert.Equal("10.0.0.0/8", IPv4SubnetMaskConvertor.Convert("10.0.0.0", "255.0.0.0"));

            string address, mask;
            // The out overload splits address/prefix. /26 is two bits past /24, so the last octet
            // is 128+64 = 192.
            Assert.True(IPv4SubnetMaskConvertor.Convert("192.168.1.0/26", out address, out mask));
            Assert.Equal("192.168.1.0", address);
            Assert.Equal("255.255.255.192", mask);
        }

        [Fact]
        public void SubnetMasksOutsideTheTableAreRejected()
        {
            Assert.Equal(string.Empty, IPv4SubnetMaskConvertor.Convert(33));
            Assert.Equal(0, IPv4SubnetMaskConvertor.Convert("255.0.255.0"));
            string address, mask;
            Assert.False(IPv4SubnetMaskConvertor.Convert("10.0.0.0/x", out address, out mask));
            Assert.False(IPv4SubnetMaskConvertor.Convert("10.0.0.0/40", out address, out mask));
        }

        [Fact]
        public void ConfigurationFileIsCreatedReadUpdatedInPlaceAndAppended()
        {
            // A GUID name keeps the file unique, and the first write creates the missing file.
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".cfg");
            new KeyValueBasedConfigurationFile(path).WriteValue("Host", "db");
            Assert.True(File.Exists(path));

            // This content tests parsing. The comment line survives, spaces around key and value
            // are trimmed, and key match ignores case by default. Only the first = splits, so
            // Name=a=b gives a=b.
            File.WriteAllText(path, "# settings\n  PORT = 80\nName=a=b\n");
            var file = new KeyValueBasedConfigurationFile(path);
            string value;
            Assert.True(file.GetValue("port", out value));
            Assert.Equal("80", value);
            Assert.True(file.GetValue("Name", out value));
            Assert.Equal("a=b", value);
            // With case-sensitive search, Port misses PORT, and the given default comes back
            // through value.
            Assert.False(file.GetValue("Port", out value, "none", ignoreCaseForSearchingKey: false));
            Assert.Equal("none", value);

            // An existing key's line is rewritten in place as Port=8080, with the new key case,
            // and a new key is appended. The untouched lines keep their \n endings, and only the
            // appended line ends with Environment.NewLine.
            file.WriteValue("Port", "8080");
            file.WriteValue("Extra", "1");
            Assert.Equal("# settings\nPort=8080\nName=a=b\nExtra=1" + Environment.NewLine, File.ReadAllText(path));

            // When the last line has no line break, one is added before the appended line.
            File.WriteAllText(path, "Host=db");
            new KeyValueBasedConfigurationFile(path).WriteValue("Port", "80");
            Assert.Equal("Host=db" + Environment.NewLine + "Port=80" + Environment.NewLine, File.ReadAllText(path));
            File.Delete(path);
        }

        [Fact]
        public void EnumLocalizerTranslatesBothWaysAndFallsBackToTheName()
        {
            // Names that have a resource translate both ways. A name without one falls back to
            // itself, and an unknown localized string throws.
            var localizer = new EnumLocalizer<Color>(new ResourceManager("Security.Tests.TestStrings", typeof(LibraryTests).Assembly));
            Assert.Equal("Rot", localizer.GetLocalizedString(Color.Red));
            Assert.Equal("Green", localizer.GetLocalizedString("Green"));
            Assert.Equal(Color.Red, localizer.GetEnumValue("Rot"));
            Assert.Throws<ArgumentOutOfRangeException>(() => localizer.GetEnumValue("Blau"));
            // The type argument must be an enum, so int throws ArgumentException.
            Assert.Throws<ArgumentException>(() => new EnumLocalizer<int>(new ResourceManager(typeof(LibraryTests))));
        }

        [Fact]
        public void DisplayNameComesFromTheAssemblysResources()
        {
            // The attribute reads the named assembly's resources. When the assembly cannot be
            // found, DisplayName falls back to the resource key.
            Assert.Equal("Rot", new LocalizableDisplayNameAttribute("Security.Tests", "Security.Tests.TestStrings", "Color.Red").DisplayName);
            Assert.Equal("Color.Red", new LocalizableDisplayNameAttribute("No.Such.Assembly", "X", "Color.Red").DisplayName);
        }

        [Fact]
        public void SamAccountNameSplitsAtTheBackslash()
        {
            string user, domain;
            SAMAccount.GetUserNameAndDomainName(@"CORP\alice", out user, out domain);
            Assert.Equal("alice", user);
            Assert.Equal("CORP", domain);

            SAMAccount.GetUserNameAndDomainName("alice@corp.example", out user, out domain);
            Assert.Equal(string.Empty, user + domain);
        }
    }
}
