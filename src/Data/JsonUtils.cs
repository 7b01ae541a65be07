using Newtonsoft.Json;
using System.Runtime.Serialization.Json;
using System.IO;

namespace VistingDoctor.Data
{
    public static class JsonUtils
    {
        /// <summary>
        /// Object to JSON.
        /// </summary>
        /// <returns>The object as JSON.</returns>
        public static string ObjectToJson(this object o)
        {
            // Writing uses DataContractJsonSerializer, so data contract attributes decide the
            // output. Dictionaries are written as plain JSON objects, the form Json.NET reads back.
            MemoryStream stream = new MemoryStream();

            DataContractJsonSerializer ser = new DataContractJsonSerializer(o.GetType(), new DataContractJsonSerializerSettings { UseSimpleDictionaryFormat = true });
            ser.WriteObject(stream, o);

            // Rewind first, or ReadToEnd starts at the end and returns an empty string.
            stream.Position = 0;
            StreamReader sr = new StreamReader(stream);

            return sr.ReadToEnd();
        }

        /// <summary>
        /// Jsons to object.
        /// </summary>
        /// <returns>The to object.</returns>
        /// <typeparam name="T">The 1st type parameter.</typeparam>
        public static T JsonToObject<T>(this string o)
        {
            // Reading uses Json.NET, a different serializer from the writer above.
            return JsonConvert.DeserializeObject<T>(o);
        }
    }
}
