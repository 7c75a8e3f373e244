/*
 * Keeps an ordered list of key/value pairs that can be searched from either side. Every lookup,
 * Contains and Remove is a linear scan using Equals on the key (T) or the value (T2), and it stops
 * at the first match. The public size field is kept equal to the list count by Add, both Remove
 * overloads, RemoveAt and Clear. When T and T2 are the same type, the paired overloads are
 * ambiguous at the call site.
 */
using System.Collections.Generic;

//KeyValuePair<T,T2>在T等于某个数或T2等于某个数的时候会出现报错，所以重新写一个可以具体到判定T和T2是否相等的
namespace utls
{
    public class PairList<T, T2>
    {
        private List<KeyValuePair<T, T2>> list = new List<KeyValuePair<T, T2>>();
        /// <summary>
        /// Writable from outside, but only the methods here keep it equal to list.Count.
        /// </summary>
        public int size = 0;

        public PairList() { }

        /// <summary>
        /// A missing key returns default(T2), so a stored default value and an absent key look the
        /// same.
        /// </summary>
        public T2 this[T key]
        {
            get
            {
                int Index = IndexOf(key);
                if (Index != -1)
                    return list[Index].Value;
                else
                    return default(T2);
            }
        }

        public T this[T2 value]
        {
            get
            {
                int Index = IndexOf(value);
                if (Index != -1)
                    return list[Index].Key;
                else
                    return default(T);
            }
        }

        public int IndexOf(T t)
        {
            int index = -1;
            for (int i = 0, length = list.Count; i < length; i++)
            {
                // Equals is called on the stored key, so a null stored key throws
                // NullReferenceException when it is reached.
                if (list[i].Key.Equals(t))
                    return i;
            }
            return index;
        }

        public bool Contains(T t)
        {
            for (int i = 0, length = list.Count; i < length; i++)
            {
                if (list[i].Key.Equals(t))
                    return true;
            }
            return false;
        }

        public int IndexOf(T2 t)
        {
            int index = -1;
            for (int i = 0, length = list.Count; i < length; i++)
            {
                if (list[i].Value.Equals(t))
                    return i;
            }
            return index;
        }

        public bool Contains(T2 t)
        {
            for (int i = 0, length = list.Count; i < length; i++)
            {
                if (list[i].Value.Equals(t))
                    return true;
            }
            return false;
        }

        public void Add(T t1, T2 t2)
        {
            list.Add(new KeyValuePair<T, T2>(t1, t2));
            size++;
        }

        public bool Remove(T t1)
        {
            int index = IndexOf(t1);
            if (index != -1)
            {
                list.RemoveAt(index);
                size--;
            }
            return index != -1;
        }

        public bool Remove(T2 t2)
        {
            int index = IndexOf(t2);
            if (index != -1)
            {
                list.RemoveAt(index);
                size--;
            }
            return index != -1;
        }

        /// <summary>
        /// An out-of-range index throws inside List.RemoveAt before size changes, so size stays in
        /// step.
        /// </summary>
        public void RemoveAt(int index)
        {
            list.RemoveAt(index);
            size--;
        }

        public void Clear()
        {
            list.Clear();
            size = 0;
        }

        public KeyValuePair<T, T2> Get(int index)
        {
            return list[index];
        }
    }
}
