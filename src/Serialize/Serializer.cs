/*
 * Saves an ObjectToSerialize graph to a file with BinaryFormatter and reads it back, closing the
 * stream in both methods whether or not the call succeeds.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace Serialize {
    public class Serializer {
        public Serializer() {
        }

        public  void SerializeObject(string filename, ObjectToSerialize objectToSerialize) {
            // FileMode.Create replaces any existing file, and errors here reach the caller.
            Stream stream = File.Open(filename, FileMode.Create, FileAccess.Write, FileShare.ReadWrite);
            try {
                BinaryFormatter bFormatter = new BinaryFormatter();
                bFormatter.Serialize(stream, objectToSerialize);
            } finally {
                stream.Close();
            }
        }

        public  ObjectToSerialize DeSerializeObject(string filename, ref string txtCode) {
            ObjectToSerialize objectToSerialize = null;
            Stream stream = null;
            try {
                stream = File.Open(filename, FileMode.Open, FileAccess.Read);
                BinaryFormatter bFormatter = new BinaryFormatter();
                objectToSerialize = (ObjectToSerialize)bFormatter.Deserialize(stream);
            } catch (Exception ex) {
                // A failed open, read or cast returns null and puts the exception message in
                // txtCode, so callers must check for null.
                txtCode = ex.Message;
            } finally {
                if (stream != null) stream.Close();
            }
            return objectToSerialize;
        }
    }
}
