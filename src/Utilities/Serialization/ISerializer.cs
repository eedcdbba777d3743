using System.IO;

namespace Aldevel.DynamicsPlugins.Utilities.Serialization
{
    /// <summary>
    /// Defines a serializer of objects to and from strings and streams.
    /// </summary>
    public interface ISerializer
    {
        /// <summary>
        /// Deserializes an object from a stream.
        /// </summary>
        /// <typeparam name="T">The type of the object to deserialize.</typeparam>
        /// <param name="p_Stream">The stream.</param>
        /// <returns>The deserialized object.</returns>
        T DeserializeObjectFromStream<T>(Stream p_Stream) where T : class;

        /// <summary>
        /// Deserializes an object from a string.
        /// </summary>
        /// <typeparam name="T">The type of the object to deserialize.</typeparam>
        /// <param name="p_String">The serialized string.</param>
        /// <returns>The deserialized object.</returns>
        T DeserializeObjectFromString<T>(string p_String) where T : class;

        /// <summary>
        /// Serializes an object to a stream.
        /// </summary>
        /// <typeparam name="T">The type of the object to serialize.</typeparam>
        /// <param name="p_Stream">The output stream.</param>
        /// <param name="p_Object">The object to serialize.</param>
        void SerializeToStream<T>(Stream p_Stream, T p_Object);

        /// <summary>
        /// Serializes an object to a string.
        /// </summary>
        /// <typeparam name="T">The type of the object to serialize.</typeparam>
        /// <param name="p_Object">The object to serialize.</param>
        /// <returns>The serialized string.</returns>
        string SerializeToString<T>(T p_Object);
    }
}
