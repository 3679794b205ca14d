/*
 * Integration tests that run an external usage-server process once per test class, drive
 * Grasshopper documents and API calls against it, and check what it stores or answers. The fixture
 * launches the server under mono, passing a temp records file and a latest-version string. It
 * blocks until the server prints its first line, and on dispose it kills the process and deletes
 * the file. Tests read records back by parsing each line of that file. Both test classes sit in
 * one collection, so their tests never run in parallel.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Emu.Data;
using Emu.Grasshopper;
using Emu.HTTP;
using Grasshopper.Kernel;
using Xunit;

namespace Emu.Tests
{
    /// <summary>Runs the usage-server stand-in (built with the tests) on localhost:5000 for the class's tests.</summary>
    public sealed class UsageServerFixture : IDisposable
    {
        internal readonly string Records = Path.GetTempFileName();
        internal const string Latest = "9.8.7";
        readonly Process server;

        public UsageServerFixture()
        {
            // The server path comes from the test assembly's folder by swapping the
            // tests/Emu.Tests segment for stubs/UsageServer, so both projects must share the same
            // output layout below those folders.
            string exe = Path.Combine(Path.GetDirectoryName(new Uri(typeof(UsageServerFixture).Assembly.CodeBase).LocalPath)
                .Replace(Path.Combine("tests", "Emu.Tests"), Path.Combine("stubs", "UsageServer")), "UsageServer.exe");
            server = Process.Start(new ProcessStartInfo("mono", $"\"{exe}\" \"{Records}\" {Latest}") { UseShellExecute = false, RedirectStandardOutput = true });
            // Reading stdout on a separate task lets the start-up wait time out after 30 seconds.
            // A null line means the process closed its output without printing, which counts as a
            // failed start.
            var listening = Task.Run(() => server.StandardOutput.ReadLine());
            if (!listening.Wait(30000) || listening.Result == null) throw new Exception("usage server did not start: " + exe);
        }

        public void Dispose() { server.Kill(); server.WaitForExit(5000); File.Delete(Records); }
    }

    [Collection("UsageServer")]
    public class UsageLogTests : IClassFixture<UsageServerFixture>
    {
        readonly UsageServerFixture server;
        public UsageLogTests(UsageServerFixture server) { this.server = server; }

        /// <summary>
        /// Each line of the records file is one JSON object. The file is reread on every call, so
        /// polling loops see records added since the last read.
        /// </summary>
        IEnumerable<Dictionary<string, object>> Records() => File.ReadAllLines(server.Records)
            .Select(line => (Dictionary<string, object>)HTTP.HTTP.DynamicDeserialize(line));

        [Fact]
        public void RemovingComponentSendsAcceptedRecordWithItsHits()
        {
            var doc = new GH_Document();
            var info = doc.Add<GH_PluginInfo>();
            var inDocument = Stopwatch.StartNew();
            // Three solutions should yield numberOfHits of 3. The stopwatch starts after Add, so
            // its reading is a lower bound on the component's time in the document.
            for (int i = 0; i < 3; i++) doc.NewSolution(true);
            Thread.Sleep(50);
            inDocument.Stop();
            doc.RemoveObject(info, false);

            // The record is sent fire-and-forget: wait for the server to keep it.
            Dictionary<string, object> record = null;
            // Polls every 100 ms for up to 20 seconds and matches on the type's full name, since
            // the file may also hold records from other tests.
            for (var watch = Stopwatch.StartNew(); record == null && watch.ElapsedMilliseconds < 20000; Thread.Sleep(100))
                record = Records().FirstOrDefault(r => (string)r["commandName"] == typeof(GH_PluginInfo).FullName);
            Assert.NotNull(record);
            Assert.Equal(3, record["numberOfHits"]);
            Assert.Equal((int)ReturnStatus.Success, record["returnStatus"]);
            Assert.Equal(EmuPlugin.Version.ToString(), record["version"]);
            // The run time counts from when the component was added.
            Assert.InRange(Convert.ToInt64(record["timeElapsed"]), inDocument.ElapsedMilliseconds, 86400000L);
        }

        [Fact]
        public void WrongTokenIsRefusedAndReportedInvalid()
        {
            // The unique command name keeps the record check below from matching entries written
            // by other tests.
            string json = Serialization.SerializeJson<LogEntity>(new LogEntity { CommandName = "WrongToken", Token = "0", TimeStamp = "", TimeZoneOffset = "", IP = "", Version = "", ID = "" });
            Assert.Equal("", HTTP.HTTP.POST(Connection.url + "DataLog", json));
            Assert.DoesNotContain(Records(), r => (string)r["commandName"] == "WrongToken");
            Assert.False(ApiGate.GetVersionValid(HTTP.HTTP.DynamicDeserialize(HTTP.HTTP.POST(Connection.url + "VersionCheck", json))));
        }

        [Fact]
        public void VersionCheckGivesServersLatestVersionAndValidity()
        {
            var meta = new EmuMetadata { Guid = Guid.NewGuid().ToString(), Version = EmuPlugin.Version.ToString() };
            Assert.Equal(new Version(UsageServerFixture.Latest), ApiGate.GetGrasshopper5Version(meta));
            Assert.True(ApiGate.GetVersionValid(ApiGate.GetVersionJson(meta)));
            // A hand-built response naming gh5 version 1.0 must count as invalid, in contrast to
            // the server's own answer above.
            Assert.False(ApiGate.GetVersionValid(HTTP.HTTP.DynamicDeserialize("{\"versions\":{\"gh5\":\"1.0\"}}")));
        }

        /// <summary>Adds a component as the first of the session, so that it checks for updates.</summary>
        internal static void AddFirstComponent()
        {
            // Reflection resets the private static flag, so the next added component acts as the
            // session's first whatever tests ran before.
            typeof(GH_EmuComponent).GetField("_firstToBeAdded", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, true);
            new GH_Document().Add<CircularSection>();
        }

        // The server reports a newer version; under Mono the update window can't be shown.
        [Fact]
        public void AddingFirstComponentWhenNewerVersionIsOutThrowsNothing() => AddFirstComponent();
    }

    /// <summary>Shares the server's collection, so it runs while no server is up.</summary>
    [Collection("UsageServer")]
    public class NoUsageServerTests
    {
        /// <summary>
        /// Passes only if the update check on the first component tolerates the failed connection
        /// without throwing.
        /// </summary>
        [Fact]
        public void AddingFirstComponentWithoutServerThrowsNothing() => UsageLogTests.AddFirstComponent();
    }
}
