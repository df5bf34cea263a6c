using System;
using System.IO;
using System.Runtime.Serialization.Json;

namespace VelvoLio.Utility
{
    public class DataContractJSONSerializationHelper
    {
        public static string Serialize(object objForSerialization)
        {

            // A null object yields an empty string instead of JSON text.
            if (objForSerialization == null)
                return string.Empty;
            // Built for the runtime type, not the declared parameter type.
            DataContractJsonSerializer jsonSerializer = new DataContractJsonSerializer(objForSerialization.GetType());
            using (MemoryStream memStreamObject = new MemoryStream())
            {
                jsonSerializer.WriteObject(memStreamObject, objForSerialization);
                byte[] json = new byte[memStreamObject.Length];
                // Rewinds after writing so the whole buffer is read back from the start.
                memStreamObject.Position = 0;
                memStreamObject.Read(json, 0, json.Length);
                return json.ToStringByUTF8Format();
            }

        }
        /// <summary>
        /// Writes at the stream's current position and leaves the stream open and unrewound.
        /// </summary>
        public static void Serialize(Stream streamObject, object objForSerialization)
        {
            if (objForSerialization == null || streamObject == null)
                return;
            DataContractJsonSerializer jsonSerializer = new DataContractJsonSerializer(objForSerialization.GetType());
            jsonSerializer.WriteObject(streamObject, objForSerialization);

        }

        public static object Deserialize(Stream streamObject, Type serializedObjectType)
        {
            // Returns null for null input; callers must cast the result themselves.
            if (serializedObjectType == null || streamObject == null)
                return null;
            DataContractJsonSerializer jsonSerializer = new DataContractJsonSerializer(serializedObjectType);
            return jsonSerializer.ReadObject(streamObject);
        }
    }
}
