// Replacement for the engine's utility library (CommonLang.IO, CommonLang.Protocol): the message codec, binary streams and file access.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using CommonLang.IO.Attribute;

namespace CommonLang.IO.Attribute
{
    [AttributeUsage(AttributeTargets.Class)]
    public class MessageTypeAttribute : System.Attribute
    {
        public readonly int MessageID;

        public MessageTypeAttribute(int id)
        {
            MessageID = id;
        }
    }
}

namespace CommonLang.Protocol
{
    public interface IMessage : CommonLang.IO.IExternalizable
    {
        int MessageID { get; set; }
    }
}

namespace CommonLang.IO
{
    public interface IExternalizable
    {
        void WriteExternal(IOutputStream output);
        void ReadExternal(IInputStream input);
    }

    /// <summary>
    /// Maps the [MessageType] ids of the loaded assemblies' types to those types.
    /// </summary>
    public class MessageCodec
    {
        private Dictionary<int, Type> mTypes = new Dictionary<int, Type>();
        private Dictionary<Type, int> mIDs = new Dictionary<Type, int>();

        private void Scan()
        {
            foreach (Type type in AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes()))
            {
                MessageTypeAttribute attr = (MessageTypeAttribute)System.Attribute.GetCustomAttribute(type, typeof(MessageTypeAttribute), false);
                if (attr != null)
                {
                    mTypes[attr.MessageID] = type;
                    mIDs[type] = attr.MessageID;
                }
            }
        }

        public int GetID(Type type)
        {
            if (!mIDs.ContainsKey(type))
                Scan();
            return mIDs[type];
        }

        public Type GetType(int id)
        {
            if (!mTypes.ContainsKey(id))
                Scan();
            Type type;
            if (!mTypes.TryGetValue(id, out type))
                throw new Exception("Unknown message type : " + id);
            return type;
        }
    }

    public interface IOutputStream
    {
        void PutS32(int value);
        void PutS64(long value);
        void PutU8(byte value);
        void PutF32(float value);
        void PutBool(bool value);
        void PutUTF(string value);
        void PutBytes(byte[] value);
        void PutEnum8<T>(T value) where T : Enum;
        void PutExt<T>(T value) where T : IExternalizable;
        void PutArray<T>(T[] array, Action<T> put);
        void PutList<T>(IList<T> list, Action<T> put);
        void PutExtList<T>(IList<T> list) where T : IExternalizable;
    }

    public interface IInputStream
    {
        int GetS32();
        long GetS64();
        byte GetU8();
        float GetF32();
        bool GetBool();
        string GetUTF();
        byte[] GetBytes();
        T GetEnum8<T>() where T : Enum;
        T GetExt<T>() where T : IExternalizable, new();
        object GetExtAny();
        T[] GetArray<T>(Func<T> get);
        List<T> GetList<T>(Func<T> get);
        List<T> GetExtList<T>() where T : IExternalizable, new();
    }

    public class OutputStream : IOutputStream
    {
        private readonly BinaryWriter mWriter;
        private readonly MessageCodec mCodec;

        public OutputStream(Stream stream, MessageCodec codec)
        {
            mWriter = new BinaryWriter(stream, Encoding.UTF8, true);
            mCodec = codec;
        }

        public void PutS32(int value) { mWriter.Write(value); }
        public void PutS64(long value) { mWriter.Write(value); }
        public void PutU8(byte value) { mWriter.Write(value); }
        public void PutF32(float value) { mWriter.Write(value); }
        public void PutBool(bool value) { mWriter.Write(value); }

        /// <summary>
        /// Length -1 stands for null.
        /// </summary>
        public void PutBytes(byte[] value)
        {
            PutS32(value == null ? -1 : value.Length);
            if (value != null)
                mWriter.Write(value);
        }

        public void PutUTF(string value)
        {
            PutBytes(value == null ? null : Encoding.UTF8.GetBytes(value));
        }

        public void PutEnum8<T>(T value) where T : Enum
        {
            PutU8(Convert.ToByte(value));
        }

        /// <summary>
        /// The type id (0 for null), then the object.
        /// </summary>
        public void PutExt<T>(T value) where T : IExternalizable
        {
            PutS32(value == null ? 0 : mCodec.GetID(value.GetType()));
            if (value != null)
                value.WriteExternal(this);
        }

        public void PutArray<T>(T[] array, Action<T> put)
        {
            PutList<T>(array, put);
        }

        public void PutList<T>(IList<T> list, Action<T> put)
        {
            PutS32(list.Count);
            foreach (T e in list)
                put(e);
        }

        public void PutExtList<T>(IList<T> list) where T : IExternalizable
        {
            PutList<T>(list, e => e.WriteExternal(this));
        }
    }

    public class InputStream : IInputStream
    {
        private readonly BinaryReader mReader;
        private readonly MessageCodec mCodec;

        public InputStream(Stream stream, MessageCodec codec)
        {
            mReader = new BinaryReader(stream, Encoding.UTF8, true);
            mCodec = codec;
        }

        public int GetS32() { return mReader.ReadInt32(); }
        public long GetS64() { return mReader.ReadInt64(); }
        public byte GetU8() { return mReader.ReadByte(); }
        public float GetF32() { return mReader.ReadSingle(); }
        public bool GetBool() { return mReader.ReadBoolean(); }

        public byte[] GetBytes()
        {
            int length = GetS32();
            return length < 0 ? null : mReader.ReadBytes(length);
        }

        public string GetUTF()
        {
            byte[] bytes = GetBytes();
            return bytes == null ? null : Encoding.UTF8.GetString(bytes);
        }

        public T GetEnum8<T>() where T : Enum
        {
            return (T)Enum.ToObject(typeof(T), GetU8());
        }

        public T GetExt<T>() where T : IExternalizable, new()
        {
            return (T)GetExtAny();
        }

        public object GetExtAny()
        {
            int id = GetS32();
            if (id == 0)
                return null;
            IExternalizable value = (IExternalizable)Activator.CreateInstance(mCodec.GetType(id));
            value.ReadExternal(this);
            return value;
        }

        public T[] GetArray<T>(Func<T> get)
        {
            return GetList<T>(get).ToArray();
        }

        public List<T> GetList<T>(Func<T> get)
        {
            int count = GetS32();
            List<T> list = new List<T>(count);
            for (int i = 0; i < count; i++)
                list.Add(get());
            return list;
        }

        public List<T> GetExtList<T>() where T : IExternalizable, new()
        {
            return GetList<T>(() =>
            {
                T e = new T();
                e.ReadExternal(this);
                return e;
            });
        }
    }

    public static class IOUtil
    {
        public static byte[] ObjectToBin(MessageCodec codec, IExternalizable msg)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                new OutputStream(ms, codec).PutExt(msg);
                return ms.ToArray();
            }
        }

        public static T BinToObject<T>(MessageCodec codec, byte[] data)
        {
            using (MemoryStream ms = new MemoryStream(data))
            {
                return (T)new InputStream(ms, codec).GetExtAny();
            }
        }
    }

    public static class Resource
    {
        public static string FormatPath(string path)
        {
            return path.Replace('\\', '/');
        }

        /// <summary>
        /// The file's text, or null when the file is absent.
        /// </summary>
        public static string LoadAllText(string path)
        {
            return File.Exists(path) ? File.ReadAllText(path) : null;
        }

        public static byte[] LoadData(string path)
        {
            return File.Exists(path) ? File.ReadAllBytes(path) : null;
        }
    }
}
