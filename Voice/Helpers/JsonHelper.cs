/*
 * Converts objects to and from JSON text with DataContractJsonSerializer, using UTF-8 for the
 * string-to-byte conversion in both directions.
 */
using System;
using System.IO;
using System.Text;
using System.Runtime.Serialization.Json;
namespace Voice.Helpers
{
    public class JsonHelper
    {
        public static string GetJson<T>(T obj)
        {
            DataContractJsonSerializer json = new DataContractJsonSerializer(obj.GetType());
            using (MemoryStream stream = new MemoryStream())
            {
                json.WriteObject(stream, obj);
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }
        public static T ParseFromJson<T>(string szJson)
        {
            // This instance only supplies the runtime type for the serializer, so T needs a public
            // parameterless constructor; the object returned is the one read from the stream.
            T obj = Activator.CreateInstance<T>();
            using (MemoryStream ms = new MemoryStream(Encoding.UTF8.GetBytes(szJson)))
            {
                DataContractJsonSerializer serializer = new DataContractJsonSerializer(obj.GetType());
                return (T)serializer.ReadObject(ms);
            }
        }
    }
}
