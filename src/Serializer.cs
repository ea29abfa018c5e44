/*
 * Converts save objects to and from Base64 text using BinaryFormatter so they fit in profile
 * strings. Reading installs a binder that resolves only the listed types.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;

public class Serializer
{
    // Restricts deserialization to the save data types.
    class SaveDataBinder : SerializationBinder
    {
        /// <summary>
        /// Every type named in the stream passes through here, and an unknown or disallowed type
        /// aborts the whole read with a SerializationException.
        /// </summary>
        public override Type BindToType(string assemblyName, string typeName)
        {
            Type type = Type.GetType(typeName + ", " + assemblyName);
            if (type == null || !IsAllowed(type))
            {
                throw new SerializationException("Type not allowed in save data: " + typeName);
            }
            return type;
        }

        /// <summary>
        /// Arrays and List&lt;T&gt; are checked by their element type, recursively, so Block[,] and
        /// List&lt;int&gt; pass while other containers do not.
        /// </summary>
        static bool IsAllowed(Type type)
        {
            if (type.IsArray)
            {
                return IsAllowed(type.GetElementType());
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                return IsAllowed(type.GetGenericArguments()[0]);
            }
            return type.IsPrimitive || type == typeof(string) || type == typeof(Block) || type == typeof(LevelData) || type == typeof(ProfileData);
        }
    }

    public static string SerializeObject<T>(T objectToSerialize)
    {
        BinaryFormatter bFormatter = new BinaryFormatter();
        MemoryStream stream = new MemoryStream();
        try
        {
            bFormatter.Serialize(stream, objectToSerialize);
            // ToArray copies the whole buffer no matter where Position is.
            stream.Position = 0;

            return System.Convert.ToBase64String(stream.ToArray());
        }
        finally
        {
            stream.Close();
        }
    }

    public static T DeserializeObject<T>(string str)
    {
        BinaryFormatter bFormatter = new BinaryFormatter();
        bFormatter.Binder = new SaveDataBinder();
        // Text that is not valid Base64 throws a FormatException before the formatter reads
        // anything.
        byte[] bytes = System.Convert.FromBase64String(str);
        MemoryStream stream = new MemoryStream(bytes);
        try
        {
            return (T)bFormatter.Deserialize(stream);
        }
        finally
        {
            stream.Close();
        }
    }
}
