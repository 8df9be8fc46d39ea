using System;
using System.IO;
using System.Runtime.Serialization.Json;
using StringResources;

namespace SelvoLia.Models
{
    /// <summary>
    /// Keeps the studio data as JSON, through StudioConfig's data contract, in a folder of the
    /// program's own under the user's application-data folder.
    /// </summary>
    static class ConfigStorage
    {
        static readonly DataContractJsonSerializer Serializer = new DataContractJsonSerializer(typeof(StudioConfig));

        public static string GetConfigDirectory()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), StringTable.GetString053());
        }

        public static string GetConfigFilePath()
        {
            return Path.Combine(GetConfigDirectory(), StringTable.GetString054());
        }

        /// <summary>
        /// Creates the folder when needed. A failure throws, so the caller can report it.
        /// </summary>
        public static void Save(StudioConfig config)
        {
            Directory.CreateDirectory(GetConfigDirectory());
            using (var stream = File.Create(GetConfigFilePath()))
                Serializer.WriteObject(stream, config);
        }

        /// <summary>
        /// A missing or unreadable file gives an empty StudioConfig, which is not complete.
        /// </summary>
        public static StudioConfig Load()
        {
            try
            {
                using (var stream = File.OpenRead(GetConfigFilePath()))
                    return (StudioConfig)Serializer.ReadObject(stream) ?? new StudioConfig();
            }
            catch (Exception) { return new StudioConfig(); }
        }
    }
}
