/*
 * Writes an object graph to a file with the binary formatter and reads it back. Reading goes
 * through a binder that admits only this assembly's types and plain values. SerializeObject
 * creates the file or overwrites it. DeSerializeObject never throws: on any failure it returns
 * null and reports the exception message through the ref string.
 */
using System;
using System.Drawing;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace CydaZo
{
    public class Serializer
    {
        public Serializer()
        {

        }
        public void SerializeObject(string filename, ObjectToSerialize objectToSerialize)
        {
            // FileMode.Create truncates an existing file, and FileShare.ReadWrite lets other
            // handles read or write it while it is being written.
            Stream stream = File.Open(filename, System.IO.FileMode.Create, System.IO.FileAccess.Write, System.IO.FileShare.ReadWrite);
            var bFormatter = new BinaryFormatter();
            bFormatter.Serialize(stream, objectToSerialize);
            stream.Close();
        }

        public ObjectToSerialize DeSerializeObject(string filename, ref string txtCode)
        {
            // Stays null when opening or reading fails, so callers must check for null before
            // using the result.
            ObjectToSerialize objectToSerialize = null;

            try
            {
                using (Stream stream = File.Open(filename, FileMode.Open))
                {
                    // The binder is asked about every type named in the stream, so one rejected
                    // type aborts the whole read through the catch below.
                    var bFormatter = new BinaryFormatter { Binder = new SaveTreeBinder() };
                    objectToSerialize = (ObjectToSerialize)bFormatter.Deserialize(stream);
                }
            }
            catch (Exception ex)
            {
                txtCode = ex.Message;
            }
            return objectToSerialize;
        }
    } //Serializer

    /// <summary>
    /// A file is read back only as the types a saved tree holds: this program's own, and plain
    /// values (numbers, text, points and arrays of them). Any other type named in the file stops
    /// the read.
    /// </summary>
    sealed class SaveTreeBinder : SerializationBinder
    {
        public override Type BindToType(string assemblyName, string typeName)
        {
            var type = Type.GetType(typeName + ", " + assemblyName);
            // An array is judged by its element type, so PointF[] passes because PointF does. An
            // unresolvable name gives null and is rejected.
            var element = type != null && type.IsArray ? type.GetElementType() : type;
            if (element != null && (element.Assembly == typeof(Serializer).Assembly || element.IsPrimitive || element == typeof(string) || element == typeof(PointF)))
                return type;
            throw new SerializationException("A project file does not hold the type " + typeName);
        }
    }

    [Serializable]
    public class cSaveItem
    {
        public string Name { get; set; }
        public string Type { get; set; }
        /// <summary>
        /// Reading back succeeds only if the runtime type of Value passes SaveTreeBinder.
        /// </summary>
        public object Value { get; set; }

        public cSaveItem(string name, string type, object value)
        {
            Name = name;
            Type = type;
            Value = value;
        }
    }
}
