// Engine stand-in: art and sound placeholders — a texture keeps its PNG's size, a clip its WAV's length.
using System;
using System.IO;

namespace UnityEngine
{
    internal static class Placeholders
    {
        internal static Texture2D Texture(string file)
        {
            var b = File.ReadAllBytes(file);
            // PNG: width and height are big-endian ints at bytes 16 and 20
            int w = b.Length >= 24 ? (b[16] << 24) | (b[17] << 16) | (b[18] << 8) | b[19] : 1;
            int h = b.Length >= 24 ? (b[20] << 24) | (b[21] << 16) | (b[22] << 8) | b[23] : 1;
            return new Texture2D(w, h);
        }

        internal static AudioClip Clip(string file)
        {
            var b = File.ReadAllBytes(file);
            // WAV: channels at 22, sample rate at 24, bits per sample at 34, then the "data" chunk
            int channels = BitConverter.ToInt16(b, 22), rate = BitConverter.ToInt32(b, 24), bits = BitConverter.ToInt16(b, 34);
            int data = 0;
            for (int i = 12; i + 8 <= b.Length; i += 8 + BitConverter.ToInt32(b, i + 4))
                if (b[i] == 'd' && b[i + 1] == 'a' && b[i + 2] == 't' && b[i + 3] == 'a') { data = BitConverter.ToInt32(b, i + 4); break; }
            int samples = data / Math.Max(1, channels * bits / 8);
            return AudioClip.Create(Path.GetFileNameWithoutExtension(file), samples, channels, rate, false);
        }
    }
}
