/*
 * Reads a tabtoy table file. The file starts with the ASCII marker "TABTOY" and the version string,
 * then holds tagged values: each tag is an int32 of (type << 16) | field, followed by its value.
 * Numbers are little-endian (int32, float32), a bool is one byte, a string is an int32 byte count
 * followed by UTF-8 bytes. A struct is its tagged fields closed by the EndOfStruct tag.
 */
using System.IO;
using System.Text;

namespace tabtoy
{
    public enum StructTag
    {
        EndOfStruct = 0,
    }

    public class DataReader
    {
        public const string Marker = "TABTOY";
        public const string Version = "1.0";

        readonly BinaryReader reader;

        public DataReader(Stream stream)
        {
            reader = new BinaryReader(stream, Encoding.UTF8);
        }

        /// <summary>
        /// False when the stream does not start with the marker and this version.
        /// </summary>
        public bool ReadHeader()
        {
            if (Encoding.ASCII.GetString(reader.ReadBytes(Marker.Length)) != Marker)
            {
                return false;
            }
            return ReadString() == Version;
        }

        public int ReadTag()
        {
            return reader.ReadInt32();
        }

        public int ReadInt32()
        {
            return reader.ReadInt32();
        }

        public float ReadFloat()
        {
            return reader.ReadSingle();
        }

        public bool ReadBool()
        {
            return reader.ReadByte() != 0;
        }

        public string ReadString()
        {
            return Encoding.UTF8.GetString(reader.ReadBytes(reader.ReadInt32()));
        }

        public T ReadStruct<T>(DeserializeHandler<T> handler) where T : new()
        {
            var ins = new T();
            handler(ins, this);
            return ins;
        }
    }
}
