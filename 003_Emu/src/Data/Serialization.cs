/*
 * Converts objects to and from three formats: binary through BinaryFormatter (to a file or a byte
 * array), XML files through XmlSerializer, and JSON strings through DataContractJsonSerializer.
 * Each binary read attaches a WrittenTypesBinder, so every type name in the stream must pass its
 * allowlist before the formatter builds anything. The XML and JSON methods choose their contract
 * from T, except XML writing, which uses the object's runtime type. JsonWriter produces its file
 * text through SerializeJson.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml.Serialization;
using System.Runtime.Serialization.Json;


namespace Emu.Data
{
    /// <summary>
    /// Provides different methods to binary serialize and deserialize any serializable type, i.e. Emu.EmuModel.
    /// Binary can be written to a Filepath or a stream of Bytes. Allows for serialization of single objects, and
    /// in the last instance also lists of objects e.g. List<Emu.EmuModel>
    /// </summary>
    public static class Serialization
    {
        /// <summary>
        /// Method for binary serializing an arbitrary object to a File at a given path
        /// </summary>
        /// <param name="obj">Object</param>
        /// <param name="filePath">File Path</param>
        public static void BinaryFileSerialize(object obj, string filePath)
        {
            FileStream fileStream = null;
            try
            {
                // FileMode.Create makes a new file or truncates an existing one, so a failure
                // partway through can leave a partial file behind.
                fileStream = new FileStream(filePath, FileMode.Create);
                BinaryFormatter binaryFormatter = new BinaryFormatter();
                binaryFormatter.Serialize(fileStream, obj);
            }
            catch { throw; }
            finally
            {
                // The finally block closes the stream whether serialization succeeded or threw.
                // The rethrow above passes the original exception on unchanged.
                if (fileStream != null)
                {
                    fileStream.Close();
                }
            }
        }

        /// <summary>
        /// Method for binary deserializing an object from a File at a given path
        /// </summary>
        /// <param name="filePath">File Path</param>
        /// <returns></returns>
        public static T BinaryFileDeSerialize<T>(string filePath)
        {
            FileStream fileStream = null;
            object obj = null;

            try
            {
                // Checking first turns a missing file into a FileNotFoundException with this
                // message and the path, before any stream is opened.
                if (!File.Exists(filePath))
                {
                    throw new FileNotFoundException("The file that you wanted to deserialize does not exist", filePath);
                }
                fileStream = new FileStream(filePath, FileMode.Open);

                // Deserializeation
                BinaryFormatter binaryFormatter = new BinaryFormatter() { Binder = new WrittenTypesBinder() };
                obj = binaryFormatter.Deserialize(fileStream);
            }
            catch { throw; }
            finally
            {
                if (fileStream != null)
                {
                    fileStream.Close();
                }
            }
            // The cast throws InvalidCastException if the stored object is not a T. The stream is
            // already closed by then.
            return (T)obj;
        }

        /// <summary>
        /// Serializes an arbitrary object to Byte (array)
        /// </summary>
        /// <param name="obj">the object</param>
        /// <returns>the object converted to Byte (array)</returns>
        public static byte[] BinaryArraySerialize(object obj)
        {
            var stream = new MemoryStream();
            var formatter = new BinaryFormatter();
            formatter.Serialize(stream, obj);

            // ToArray copies the whole buffer no matter where the position is, so the returned
            // bytes are exactly what was serialized.
            stream.Seek(0, SeekOrigin.Begin);
            var rstVal = stream.ToArray();
            stream.Close();
            return rstVal;
        }
        /// <summary>
        /// Deserializes an object from Byte (array) into the given re
        /// </summary>
        /// <typeparam type="T"> the type of the returned object</typeparam>
        /// <param name="serializedObject">the serialized data</param>
        /// <returns>the re-constructed object</returns>
        public static T BinaryArrayDeSerialize<T>(byte[] serializedObject)
        {
            var stream = new MemoryStream();
            stream.Write(serializedObject, 0, serializedObject.Length);
            // Writing leaves the position at the end. Seeking back to 0 is needed so Deserialize
            // reads from the first byte instead of hitting the end of the stream.
            stream.Seek(0, SeekOrigin.Begin);

            var formatter = new BinaryFormatter() { Binder = new WrittenTypesBinder() };
            var obj = formatter.Deserialize(stream);
            stream.Close();
            return (T)obj;
        }

        /// <summary>
        /// Admits only the types that the binary files and arrays written here hold: Emu's own
        /// serializable types, primitives and strings, and arrays and lists of these. A stream that
        /// names any other type is refused before anything of it is built.
        /// </summary>
        private sealed class WrittenTypesBinder : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                // The formatter calls this for every type named in the stream. The name is
                // resolved using the assembly it was recorded with, and anything that does not
                // resolve is refused.
                Type type = Type.GetType(typeName + ", " + assemblyName);
                if (type == null || !Admitted(type))
                {
                    throw new SerializationException("The stream holds a type that Emu does not write: " + typeName);
                }
                return type;
            }

            private static bool Admitted(Type type)
            {
                // Arrays are judged by their element type, so int[][] is admitted through int.
                if (type.IsArray) return Admitted(type.GetElementType());
                // List<> is the only generic type allowed, and only when every type argument is
                // admitted itself. For example, List<List<string>> passes, but
                // Dictionary<string,int> is refused.
                if (type.IsGenericType) return type.GetGenericTypeDefinition() == typeof(List<>) && type.GetGenericArguments().All(Admitted);
                // Only types from Emu's own assembly, CLR primitives and string get through. Types
                // such as DateTime or decimal are not primitive and are refused.
                return type.Assembly == typeof(Serialization).Assembly || type.IsPrimitive || type == typeof(string);
            }
        }

        public static void XMLFileSerialize<T>(string filePath, T obj)
        {
            // XML serialization of the object
            XmlSerializer xmlSerializer = new XmlSerializer(obj.GetType());

            // The StreamWriter creates or overwrites the file. It is opened before the try block,
            // so an open failure needs no cleanup.
            TextWriter writer = new StreamWriter(filePath);

            try
            {
                xmlSerializer.Serialize(writer, obj);
            }
            catch { throw; }
            finally
            {
                if (writer != null)
                {
                    writer.Close();
                }
            }
        }

        /// <summary>
        /// This overload takes only a path and reads: it deserializes the file as T, exactly as
        /// XMLFileDeserialize does.
        /// </summary>
        public static T XMLFileSerialize<T>(string filePath)
        {
            // Deserialization of the XML file that should alredy containe the serialized model
            XmlSerializer xmlSerializer = new XmlSerializer(typeof(T));


            TextReader reader = new StreamReader(filePath);

            try
            {
                return (T)xmlSerializer.Deserialize(reader);
            }
            catch { throw; }
            finally
            {
                if (reader != null)
                {
                    reader.Close();
                }
            }
        }
        public static T XMLFileDeserialize<T>(string filePath)
        {
            // Deserialization of the XML file that should alredy containe the serialized model
            XmlSerializer xmlSerializer = new XmlSerializer(typeof(T));

            TextReader reader = new StreamReader(filePath);

            try
            {
                // The cast happens inside the try block, so the reader is closed in every case,
                // even when the content does not fit T.
                return (T)xmlSerializer.Deserialize(reader);
            }
            catch { throw; }
            finally
            {
                if (reader != null)
                {
                    reader.Close();
                }
            }
        }

        public static string SerializeJson<T>(object o)
        {
            MemoryStream stream = new MemoryStream();
            // The contract comes from T, not from o's runtime type, so members only on a derived
            // type of o are not written.
            DataContractJsonSerializer ser = new DataContractJsonSerializer(typeof(T));

            ser.WriteObject(stream, o);
            // The position is rewound after writing so the reader starts at the first byte. The
            // serializer writes UTF-8, which StreamReader reads by default.
            stream.Position = 0;
            StreamReader sr = new StreamReader(stream);
            return sr.ReadToEnd();
        }

        public static T DeserializeJson<T>(string json)
        {
            // The JSON string is encoded as UTF-8 to match what SerializeJson produces.
            MemoryStream stream = new MemoryStream(Encoding.UTF8.GetBytes(json));
            object obj = new DataContractJsonSerializer(typeof(T)).ReadObject(stream);
            stream.Close();

            return (T)obj;
        }
    }

}
