using System.IO;
using System.Xml.Serialization;
using Microsoft.Xna.Framework.Storage;

namespace Chopin
{
    /// <summary>
    /// Saves and loads objects as XML files in a title's container on a storage device.
    /// </summary>
    public static class StorageHelper
    {
        public static void SaveObject(StorageDevice device, string titleName, string fileName, object value)
        {
            using (StorageContainer container = device.OpenContainer(titleName))
            using (FileStream stream = File.Create(Path.Combine(container.Path, fileName)))
            {
                new XmlSerializer(value.GetType()).Serialize(stream, value);
            }
        }

        /// <summary>
        /// The object read back, or null when nothing was saved under that name.
        /// </summary>
        public static T LoadObject<T>(StorageDevice device, string titleName, string fileName) where T : class
        {
            using (StorageContainer container = device.OpenContainer(titleName))
            {
                string path = Path.Combine(container.Path, fileName);
                if (!File.Exists(path))
                {
                    return null;
                }

                using (FileStream stream = File.OpenRead(path))
                {
                    return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
                }
            }
        }
    }
}
