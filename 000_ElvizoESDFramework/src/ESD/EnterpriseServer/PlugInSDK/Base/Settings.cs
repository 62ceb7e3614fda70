using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using log4net;

namespace Elvizo.ESD.EnterpriseServer.PlugInSDK.Base
{
    /// <summary>
    /// The user's settings of the program (window sizes and places, chosen tabs, refresh
    /// intervals, ...), kept by key in Settings.xml under the user's application-data folder. Every
    /// save writes the file, so settings survive the program.
    /// </summary>
    public static class Settings
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(Settings));

        private static readonly object sync = new object();

        private static readonly string settingsFile = Path.Combine(
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), Path.Combine("Elvizo", "ESD")),
            "Settings.xml");

        private const string RootElement = "settings";
        private const string SettingElement = "setting";
        private const string KeyAttribute = "key";

        /// <summary>
        /// The settings read from the file, loaded on first use.
        /// </summary>
        private static Dictionary<string, string> values;

        /// <summary>
        /// Returns the text saved under the key, or the default when there is none.
        /// </summary>
        public static string LoadSetting(string key, string defaultValue)
        {
            string value;
            return TryGetValue(key, out value) ? value : defaultValue;
        }

        /// <summary>
        /// Returns the whole number saved under the key, or the default when there is none or it
        /// is not a number.
        /// </summary>
        public static int LoadIntSetting(string key, int defaultValue)
        {
            string text;
            int value;
            if (TryGetValue(key, out text) && int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
            {
                return value;
            }
            return defaultValue;
        }

        /// <summary>
        /// Returns the flag saved under the key, or the default when there is none or it is not a
        /// flag.
        /// </summary>
        public static bool LoadBoolSetting(string key, bool defaultValue)
        {
            string text;
            bool value;
            if (TryGetValue(key, out text) && bool.TryParse(text, out value))
            {
                return value;
            }
            return defaultValue;
        }

        /// <summary>
        /// Returns the object saved under the key as the given type, or null when there is none or
        /// it can't be read as that type.
        /// </summary>
        public static object LoadObjectSetting(string key, Type type)
        {
            string text;
            if (!TryGetValue(key, out text))
            {
                return null;
            }

            try
            {
                using (StringReader reader = new StringReader(text))
                {
                    return new XmlSerializer(type).Deserialize(reader);
                }
            }
            catch (InvalidOperationException e)
            {
                log.Warn(string.Format("Setting {0} can't be read as {1}", key, type), e);
                return null;
            }
        }

        /// <summary>
        /// Saves a value under the key: numbers, flags, text and enumeration values as text, any
        /// other object as its XML form.
        /// </summary>
        public static void SaveSetting(string key, object value)
        {
            string text = null;
            if (value is IConvertible)
            {
                text = Convert.ToString(value, CultureInfo.InvariantCulture);
            }
            else if (value != null)
            {
                using (StringWriter writer = new StringWriter(CultureInfo.InvariantCulture))
                {
                    new XmlSerializer(value.GetType()).Serialize(writer, value);
                    text = writer.ToString();
                }
            }

            lock (sync)
            {
                Load();
                if (text == null)
                {
                    values.Remove(key);
                }
                else
                {
                    values[key] = text;
                }
                Store();
            }
        }

        private static bool TryGetValue(string key, out string value)
        {
            lock (sync)
            {
                Load();
                return values.TryGetValue(key, out value);
            }
        }

        /// <summary>
        /// Reads the settings file once; a missing or unreadable file gives no settings.
        /// </summary>
        private static void Load()
        {
            if (values != null)
            {
                return;
            }

            values = new Dictionary<string, string>();
            if (!File.Exists(settingsFile))
            {
                return;
            }

            try
            {
                XmlDocument document = new XmlDocument();
                document.Load(settingsFile);
                foreach (XmlElement element in document.DocumentElement.GetElementsByTagName(SettingElement))
                {
                    values[element.GetAttribute(KeyAttribute)] = element.InnerText;
                }
            }
            catch (Exception e)
            {
                log.Warn("The settings file " + settingsFile + " can't be read; starting without settings", e);
            }
        }

        /// <summary>
        /// Writes all settings to the file; when that fails they stay for this run only.
        /// </summary>
        private static void Store()
        {
            try
            {
                XmlDocument document = new XmlDocument();
                XmlElement root = document.CreateElement(RootElement);
                document.AppendChild(root);
                foreach (KeyValuePair<string, string> entry in values)
                {
                    XmlElement element = document.CreateElement(SettingElement);
                    element.SetAttribute(KeyAttribute, entry.Key);
                    element.InnerText = entry.Value;
                    root.AppendChild(element);
                }

                Directory.CreateDirectory(Path.GetDirectoryName(settingsFile));
                document.Save(settingsFile);
            }
            catch (Exception e)
            {
                log.Warn("The settings file " + settingsFile + " can't be written", e);
            }
        }
    }
}
