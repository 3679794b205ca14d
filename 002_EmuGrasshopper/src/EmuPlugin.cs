using System;
using System.Diagnostics;
using System.IO;
using Emu.HTTP;
using Emu.Data;
using System.Text;
using Emu.Grasshopper.Properties;
using GH_IO.Serialization;
using Grasshopper;
using Grasshopper.Getters;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Components;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Special;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;
using Emu;
using Emu.Grasshopper;

namespace Emu.Grasshopper
{
    /// <summary>
    /// Registers the Emu category and loads the plugin meta data at startup.
    /// </summary>
    public class EmuPlugin : GH_AssemblyPriority
    {
        
        #region Emu
        /// <inheritdoc/>
        public override GH_LoadingInstruction PriorityLoad()
        {
            Instances.ComponentServer.AddCategoryIcon("Emu", Resources.emuicon);
            Instances.ComponentServer.AddCategoryShortName("Emu", "E");
            Instances.ComponentServer.AddCategorySymbolName("Emu", 'E');
            // Metadata is loaded here, while the plugin loads, so CurrentMetadataFile normally
            // returns the stored id instead of a new one.
            LoadEmuMetadata();
            return GH_LoadingInstruction.Proceed;
        }

#region Emu Management

        private static EmuMetadata _meta;

        /// <summary>
        /// Saves a meta file in the form of a json file that
        /// tells Emu what version it is running and what its Unique identifier is.
        /// This method is called at startup.
        /// </summary>
        private void LoadEmuMetadata()
        {
            try
            {
                string path = String.Empty;
                if (GetEmuPluginFolder(out path))
                {
                    // The metadata file sits next to the assembly, or in the AppData fallback
                    // folder when the assembly location is empty.
                    path += @"\Emu.Grasshopper.json";

                    //If the file does not exist, create it.
                    if (!File.Exists(path))
                    {
                        EmuMetadata meta = CreateEmuMetadataFile();

                        _meta = meta;

                        // The id is kept in memory even when the save fails, so the current
                        // session stays consistent; the next start then makes a new id.
                        SaveMetafile(meta, path);

                        Debug.WriteLine($"Saved meta data file to {path}.");

                        return;
                    }

                    //The file exists, read it.
                    EmuMetadata meta2 = null;

                    // An unreadable file is deleted and _meta stays null, so the getter makes a
                    // new id and the next start writes a new file.
                    if (!TryReadEmuMetadata(path, out meta2))
                    {
                        Debug.WriteLine("Could not read meta data file. Deleting faulty file!!!");
                        //Delete faulty file.
                        if (!DeleteMetafile(path)) Debug.WriteLine("Deleting failed.");
                        Debug.WriteLine("File deleted.");

                        return;
                    }

                    Debug.WriteLine($"Read meta data file from {path}.");

                    _meta = meta2;
                }
            }
            catch (Exception e)
            {
                // Any failure is only logged, so loading the plugin never fails because of the
                // metadata file.
                Debug.WriteLine($"Could not save or create meta file\n"+ e.Message);
            }
        }

        /// <summary>
        /// Deletes the meta data file.
        /// </summary>
        /// <param name="path"></param>
        private bool DeleteMetafile(string path)
        {
            try
            {
                File.Delete(path);
                return true;
            }
            catch
            {
                return false;
            }
        }

        private bool SaveMetafile(EmuMetadata metaData, string path)
        {
            return JsonWriter.Write(metaData, path);
        }

        /// <summary>
        /// The current meta data file.
        /// </summary>
        public static EmuMetadata CurrentMetadataFile
        {
            get
            {
                // The metadata is created lazily when loading did not set it; this fallback is not
                // saved to disk.
                if(_meta == null) 
                    _meta = CreateEmuMetadataFile();

                return _meta;
            }
        }

        private static EmuMetadata CreateEmuMetadataFile()
        {
            var meta = new EmuMetadata();
            // The id is a new random GUID, so it only stays stable across sessions when it is read
            // back from the saved file.
            meta.Guid = Guid.NewGuid().ToString();
            meta.Version = Version.ToString();
            return meta;
        }

        private bool TryReadEmuMetadata(string path, out EmuMetadata metadata)
        {
            metadata = null;
            try
            {
                string jsonString = JsonReader.ReadJson(path);

                metadata = Serialization.DeserializeJson<EmuMetadata>(jsonString);

                // Deserializing valid JSON can still give null, for example the literal null,
                // which counts as a failed read.
                if (metadata == null)
                {
                    return false;
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Finds the path to the emu plugin.
        /// Returns true if correct directory is found.
        /// </summary>
        /// <returns></returns>
        private bool GetEmuPluginFolder(out string path)
        {
            path = this.GetType().Assembly.Location;

            // Assembly.Location is empty for assemblies loaded from bytes, so a folder under
            // roaming AppData is used instead.
            if (String.IsNullOrEmpty(path))
            {
                //Try to create a directory in and leave the Dll
                string appData = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
                appData += @"\Grasshopper\Libraries\Emu";
                path = appData;
                if (!Directory.Exists(appData))
                {
                    try
                    {
                        Directory.CreateDirectory(appData);
                        return true;
                    }
                    catch
                    {
                        return false;
                    }
                }
                // Proceed. Directory exists.
                return true;
            }
            else
            {
                //Aquired location
                path = Path.GetDirectoryName(path);
                return true;
            }
        }

        /// <summary>
        /// Returns the version of the current Emu plugin installation.
        /// </summary>
        /// <returns></returns>
        public static Version Version
        {
            get
            {
                return typeof(EmuPlugin).Assembly.GetName().Version;
            }
        }

        /// <summary>
        /// Returns data about the Emu plugin, for debugging purposes.
        /// </summary>
        /// <returns></returns>
        public static string EmuDescription()
        {
            var version = Version;
            StringBuilder sb = new StringBuilder();
            sb.Append("Emu Structural Solver Beta");
            sb.Append(Environment.NewLine);
            sb.Append($"Version: {version.ToString()}");
            sb.Append(Environment.NewLine);
            sb.Append($"Id: {CurrentMetadataFile.Guid}");
            sb.Append(Environment.NewLine);

            return sb.ToString();
        }

#endregion Emu Management

#endregion Emu

    }
}
