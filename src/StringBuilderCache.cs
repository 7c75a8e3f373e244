/*
 * Keeps one reusable StringBuilder per thread. Acquire hands out the cached builder, emptied, when
 * it is large enough and otherwise allocates a new one; Release keeps a builder only if its
 * capacity is at most 512.
 */
using System;
using System.Text;

public static class StringBuilderCache
{
    private const Int32 MAX_BUILDER_SIZE = 512;

    /// <summary>
    /// The initializer runs on one thread only; other threads start with null and allocate on their
    /// first Acquire.
    /// </summary>
    [ThreadStatic]
    private static StringBuilder _cache = new StringBuilder();

    public static StringBuilder Acquire(int capacity = 256)
    {
        if (_cache != null && _cache.Capacity >= capacity) {
            var sb = _cache;
            // Clearing the slot stops the same builder from being handed out twice before it is
            // released.
            _cache = null;
            sb.Length = 0;
            return sb;
        }
        return new StringBuilder(capacity);
    }

    public static String GetStringAndRelease(StringBuilder sb)
    {
        var result = sb.ToString();
        Release(sb);
        return result;
    }

    public static void Release(StringBuilder sb)
    {
        if (sb.Capacity <= MAX_BUILDER_SIZE) {
            _cache = sb;
        }
    }
}
