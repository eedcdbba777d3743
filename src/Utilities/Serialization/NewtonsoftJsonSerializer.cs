using System;
using System.IO;
using Newtonsoft.Json;

namespace Aldevel.DynamicsPlugins.Utilities.Serialization
{
    /// <summary>
    /// Implementation of the serializer interface using the <see cref="JsonConvert"/> library.
    /// </summary>
    public class NewtonsoftJsonSerializer : ISerializer
    {
        private readonly JsonSerializer m_JsonSerializer;

        /// <summary>
        /// Initializes a new instance of the <see cref="NewtonsoftJsonSerializer"/> class.
        /// </summary>
        public NewtonsoftJsonSerializer()
        {
            // One default-settings serializer per instance is used for stream reads; string
            // methods use JsonConvert's global defaults instead.
            m_JsonSerializer = new JsonSerializer();
        }

        /// <summary>
        /// Deserializes the an object from stream.
        /// </summary>
        /// <typeparam name="T">The type of the object to deserialize.</typeparam>
        /// <param name="p_Stream">The stream.</param>
        /// <returns>The deserialized object.</returns>
        public T DeserializeObjectFromStream<T>(Stream p_Stream) where T : class
        {
            // Disposing the readers also closes p_Stream, so the caller cannot reuse it
            // afterwards.
            using (var streamReader = new StreamReader(p_Stream))
            using (JsonReader jsonReader = new JsonTextReader(streamReader))
            {
                // Empty input yields null rather than an exception.
                return m_JsonSerializer.Deserialize<T>(jsonReader);
            }
        }

        /// <summary>
        /// Deserializes an object from string.
        /// </summary>
        /// <typeparam name="T">The type of the object to deserialize.</typeparam>
        /// <param name="p_String">The JSON string.</param>
        /// <returns>The deserialized object.</returns>
        public T DeserializeObjectFromString<T>(string p_String) where T : class
        {
            // A null string throws ArgumentNullException from JsonConvert; the text "null" yields
            // null.
            return JsonConvert.DeserializeObject<T>(p_String);
        }

        /// <summary>
        /// Serializing to a stream is not supported.
        /// </summary>
        /// <typeparam name="T">The type of object serialized.</typeparam>
        /// <param name="p_Stream">The output stream.</param>
        /// <param name="p_Object">The object to serialize.</param>
        /// <exception cref="System.NotSupportedException">Always thrown.</exception>
        public void SerializeToStream<T>(Stream p_Stream, T p_Object)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Serializes the specified object to a JSON string.
        /// </summary>
        /// <typeparam name="T">The type of the object to serialize.</typeparam>
        /// <param name="p_Object">The object to serialize.</param>
        /// <returns>The JSON string.</returns>
        public string SerializeToString<T>(T p_Object)
        {
            return JsonConvert.SerializeObject(p_Object);
        }
    }
}
