/*
 * Checks the plugin's start-up: PriorityLoad registers the category and writes, rereads or deletes
 * a JSON metadata file beside the assembly, and the info component reports the version and id
 * taken from it. A separate test checks the median and mean text of an integer parameter.
 */
using System.IO;
using Emu.Data;
using Emu.Grasshopper;
using Emu.HTTP;
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Xunit;

namespace Emu.Tests
{
    public class PluginTests
    {
        /// <summary>
        /// The metadata file sits beside the test assembly, so these tests change a real file on
        /// disk.
        /// </summary>
        static readonly string MetaPath = Path.Combine(Path.GetDirectoryName(typeof(EmuPlugin).Assembly.Location), "Emu.Grasshopper.json");

        static EmuMetadata ReadMeta() => Serialization.DeserializeJson<EmuMetadata>(File.ReadAllText(MetaPath));

        [Fact]
        public void PriorityLoadRegistersCategoryAndKeepsMetadata()
        {
            // The file is deleted first so that PriorityLoad writes a fresh one.
            File.Delete(MetaPath);
            Assert.Equal(GH_LoadingInstruction.Proceed, new EmuPlugin().PriorityLoad());
            Assert.Equal("E", Instances.ComponentServer.GetCategoryShortName("Emu"));
            var written = ReadMeta();
            Assert.Equal(EmuPlugin.Version.ToString(), written.Version);
            Assert.Equal(written.Guid, EmuPlugin.CurrentMetadataFile.Guid);

            // A later start reads the id back from the file.
            File.WriteAllText(MetaPath, File.ReadAllText(MetaPath).Replace(written.Guid, "11111111-2222-3333-4444-555555555555"));
            new EmuPlugin().PriorityLoad();
            Assert.Equal("11111111-2222-3333-4444-555555555555", EmuPlugin.CurrentMetadataFile.Guid);

            // An unreadable file is deleted.
            File.WriteAllText(MetaPath, "not json");
            new EmuPlugin().PriorityLoad();
            Assert.False(File.Exists(MetaPath));

            var doc = new GH_Document();
            var info = doc.Add<GH_PluginInfo>();
            doc.NewSolution(false);
            string text = info.First<string>(0);
            Assert.Contains("Version: " + EmuPlugin.Version, text);
            Assert.Contains("Id: " + EmuPlugin.CurrentMetadataFile.Guid, text);
        }

        [Fact]
        public void IntegerParameterShowsMedianAndMeanOfItsIntegers()
        {
            var integers = new MySimpleIntegerParameter();
            integers.AddVolatileDataList(new GH_Path(0), new[] { 10, 3, 5 });
            Assert.Equal("5", integers.MedianValue);
            // Sorted, the values are 3, 5, 10, so the median is 5; the mean is 18 / 3, shown with
            // two decimals.
            Assert.Equal("6.00", integers.MeanValue);
        }
    }
}
