using System;
using System.IO;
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
            // FileMode.Create overwrites an existing file, and ReadWrite sharing lets other
            // handles open it meanwhile.
            Stream stream = File.Open(filename, System.IO.FileMode.Create, System.IO.FileAccess.Write, System.IO.FileShare.ReadWrite);
            var bFormatter = new BinaryFormatter();
            bFormatter.Serialize(stream, objectToSerialize);
            stream.Close();
        }

        public ObjectToSerialize DeSerializeObject(string filename, ref string txtCode)
        {
            ObjectToSerialize objectToSerialize = null;

            try
            {
                using (Stream stream = File.Open(filename, FileMode.Open))
                {
                    var bFormatter = new BinaryFormatter();
                    objectToSerialize = (ObjectToSerialize)bFormatter.Deserialize(stream);
                }
            }
            catch (Exception ex)
            {
                // On any failure the exception message goes to txtCode and null is returned; on
                // success txtCode is left untouched.
                txtCode = ex.Message;
            }
            return objectToSerialize;
        }
    } //Serializer

    [Serializable]
    public class cSaveItem
    {
        public string Name { get; set; }
        public string Type { get; set; }
        /// <summary>
        /// The runtime type held here must itself be serializable, or BinaryFormatter throws.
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
