// Replacement for the engine's utility library (CommonLang): collections, cloning, random and reflection helpers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace CommonLang
{
    public static class CUtils
    {
        public static List<T> CloneList<T>(List<T> list) where T : ICloneable
        {
            return list == null ? null : list.Select(e => (T)e.Clone()).ToList();
        }

        public static T TryClone<T>(T obj) where T : class, ICloneable
        {
            return obj == null ? null : (T)obj.Clone();
        }

        /// <summary>
        /// True with a chance of percent/100.
        /// </summary>
        public static bool RandomPercent(this Random random, float percent)
        {
            return random.NextDouble() * 100 < percent;
        }

        public static string ListToString<T>(IEnumerable<T> list, string sep, string prefix, string suffix)
        {
            return prefix + string.Join(sep, list) + suffix;
        }
    }

    public static class CMath
    {
        /// <summary>
        /// A random point within range of (x, y).
        /// </summary>
        public static void RandomPosInCycle(Random random, float x, float y, float range, out float rx, out float ry)
        {
            double angle = random.NextDouble() * Math.PI * 2;
            double distance = random.NextDouble() * range;
            rx = x + (float)(Math.Cos(angle) * distance);
            ry = y + (float)(Math.Sin(angle) * distance);
        }
    }

    public class HashMap<K, V> : Dictionary<K, V>
    {
        public HashMap()
        {
        }

        public HashMap(IDictionary<K, V> map) : base(map)
        {
        }

        public V Get(K key)
        {
            V value;
            TryGetValue(key, out value);
            return value;
        }

        public void Put(K key, V value)
        {
            this[key] = value;
        }

        public V RemoveByKey(K key)
        {
            V value;
            Remove(key, out value);
            return value;
        }
    }

    /// <summary>
    /// Lines of "key sep value", in file order; blank lines and lines starting with # are skipped.
    /// </summary>
    public class Properties : IEnumerable<KeyValuePair<string, string>>
    {
        private readonly List<KeyValuePair<string, string>> mEntries = new List<KeyValuePair<string, string>>();

        public void ParseText(string text, string sep)
        {
            foreach (string raw in text.Split('\n'))
            {
                string line = raw.Trim();
                int index = line.IndexOf(sep);
                if (line.Length == 0 || line.StartsWith("#") || index < 0)
                    continue;
                mEntries.Add(new KeyValuePair<string, string>(line.Substring(0, index).Trim(), line.Substring(index + sep.Length).Trim()));
            }
        }

        public IEnumerator<KeyValuePair<string, string>> GetEnumerator()
        {
            return mEntries.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}

namespace CommonLang.Collection
{
    public static class ReflectionUtil
    {
        /// <summary>
        /// Every non-abstract subclass of type in the assembly.
        /// </summary>
        public static IEnumerable<Type> GetNoneVirtualSubTypes(Type type, Assembly assembly)
        {
            return assembly.GetTypes().Where(t => !t.IsAbstract && t != type && type.IsAssignableFrom(t));
        }

        public static object CreateInstance(Type type)
        {
            return Activator.CreateInstance(type);
        }
    }
}

namespace CommonLang.Concurrent
{
    public class AtomicFloat
    {
        private float mValue;

        public float Value
        {
            get { lock (this) { return mValue; } }
        }

        public float AddAndGet(float delta)
        {
            lock (this) { return mValue += delta; }
        }

        public float GetAndSet(float value)
        {
            lock (this)
            {
                float old = mValue;
                mValue = value;
                return old;
            }
        }
    }
}
