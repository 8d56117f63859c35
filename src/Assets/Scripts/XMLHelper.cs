/*
 * Static helpers that write an object to a file as XML and read one back from a file or from a
 * Resources text asset. Each method catches its own exceptions, so callers never see a failure.
 * Writes and deletes only log, and reads return default(T), which is null for the level classes.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

using UnityEngine;

namespace Assets.Scripts
{
    public class XMLHelper
    {
        public XMLHelper() { }

        public static void Serialize<T>(T obj, string fileName)
        {
            try
            {
                XmlSerializer writer = new XmlSerializer(typeof(T));

                // FileMode.Create replaces an existing file, so a save overwrites the previous
                // contents.
                using (FileStream file = new FileStream(fileName, System.IO.FileMode.Create))
                {
                    writer.Serialize(file, obj);
                }
            }
            catch (Exception ex)
            {
                Debug.Log("Serialize" + ex);
            }
        }

        public static T DeserializeObject<T>(string fileName)
        {
            try
            {
                XmlSerializer reader = new XmlSerializer(typeof(T));

                // A missing file makes FileMode.Open throw, which lands in the catch and yields
                // default(T).
                using (FileStream file = new FileStream(fileName, FileMode.Open))
                using (XmlReader xmlReader = XmlReader.Create(file, CreateSafeReaderSettings()))
                {
                    return (T)reader.Deserialize(xmlReader);
                }
            }
            catch (Exception ex)
            {
                Debug.Log("DeserializeObject" + ex);
            }

            return default(T);
        }

        private static bool IsFileExist(string fileName)
        {
            return File.Exists(fileName);
        }

        public static void RemoveFile(string fileName)
        {
            try
            {
                if (IsFileExist(fileName))
                {
                    File.Delete(fileName);
                }
            }
            catch (Exception ex)
            {
                Debug.Log("RemoveFile" + ex);
            }
        }


        /// <summary>
        /// Loads a text asset by Resources path. A missing asset, a non-text asset or bad XML all
        /// end in the empty catch, which returns default(T) without logging anything.
        /// </summary>
        public static T DeserializeFromResources<T>(string path)
        {
            try
            {
                TextAsset assetObj = (TextAsset)Resources.Load(path);

                using (TextReader tr = new StringReader(assetObj.text))
                using (XmlReader xmlReader = XmlReader.Create(tr, CreateSafeReaderSettings()))
                {
                    XmlSerializer deserializer = new XmlSerializer(typeof(T));
                    return (T)deserializer.Deserialize(xmlReader);
                }
            }
            catch { }

            return default(T);
        }

        /// <summary>
        /// Reader settings used by both readers: a DOCTYPE makes reading throw, and no resolver is
        /// set for external resources.
        /// </summary>
        private static XmlReaderSettings CreateSafeReaderSettings()
        {
            XmlReaderSettings settings = new XmlReaderSettings();
            settings.DtdProcessing = DtdProcessing.Prohibit;
            settings.XmlResolver = null;
            return settings;
        }
    }
}
