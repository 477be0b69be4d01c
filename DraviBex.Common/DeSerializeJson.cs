/*
 * Writes an object to a JSON string and reads a typed object back from a JSON file, both with
 * DataContractJsonSerializer.
 */
using System.IO;
using System.Runtime.Serialization.Json;
using System.Text;

namespace DraviBex.Common
{
    /// <summary>
    /// JSON through the DataContractJsonSerializer.
    /// </summary>
    public class DeSerializeJson
    {
        public string SerializeJsonString(object value)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                // The serializer is built for the runtime type, so a null value throws here.
                new DataContractJsonSerializer(value.GetType()).WriteObject(stream, value);
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }

        public static T DeserializeJson<T>(string file)
        {
            // Errors opening or parsing the file pass to the caller.
            using (FileStream stream = File.OpenRead(file))
            {
                return (T)new DataContractJsonSerializer(typeof(T)).ReadObject(stream);
            }
        }
    }
}
