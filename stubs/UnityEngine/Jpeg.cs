// The engine stand-in's JPEG writer, not a Unity API: it turns a Texture2D's pixels into a baseline JPEG file
// (JFIF, YCbCr without subsampling, one uniform fine quantizer, fixed-length Huffman codes), for EncodeToJPG.
using System;
using System.IO;

namespace UnityEngine
{
    static class Jpeg
    {
        const int Quantizer = 2;

        static readonly int[] zigzag = MakeZigzag();
        static readonly float[,] cosines = MakeCosines();
        static readonly byte[] acSymbols = MakeAcSymbols();

        /// <summary>Natural (row-major) index of each coefficient in zigzag order.</summary>
        static int[] MakeZigzag()
        {
            var order = new int[64];
            var n = 0;
            for (var s = 0; s < 15; s++)
                for (var i = 0; i <= s; i++)
                {
                    var row = s % 2 == 1 ? i : s - i;
                    var col = s - row;
                    if (row < 8 && col < 8)
                        order[n++] = row * 8 + col;
                }
            return order;
        }

        static float[,] MakeCosines()
        {
            var c = new float[8, 8];
            for (var u = 0; u < 8; u++)
                for (var x = 0; x < 8; x++)
                    c[u, x] = (float)((u == 0 ? Math.Sqrt(0.5) : 1.0) / 2 * Math.Cos((2 * x + 1) * u * Math.PI / 16));
            return c;
        }

        /// <summary>End of block, sixteen zeros, then every zero run with every size up to 10 bits.</summary>
        static byte[] MakeAcSymbols()
        {
            var symbols = new byte[162];
            symbols[0] = 0x00;
            symbols[1] = 0xF0;
            var n = 2;
            for (var run = 0; run < 16; run++)
                for (var size = 1; size <= 10; size++)
                    symbols[n++] = (byte)(run << 4 | size);
            return symbols;
        }

        internal static byte[] Encode(Color32[] pixels, int width, int height)
        {
            var acCode = new int[256];
            for (var i = 0; i < acSymbols.Length; i++)
                acCode[acSymbols[i]] = i;
            using (var stream = new MemoryStream())
            {
                var bits = new BitWriter(stream);
                Header(stream, width, height);
                var previousDc = new int[3];
                var block = new float[64];
                for (var by = 0; by < (height + 7) / 8; by++)
                    for (var bx = 0; bx < (width + 7) / 8; bx++)
                        for (var component = 0; component < 3; component++)
                        {
                            for (var y = 0; y < 8; y++)
                                for (var x = 0; x < 8; x++)
                                {
                                    var px = Math.Min(bx * 8 + x, width - 1);
                                    var py = Math.Min(by * 8 + y, height - 1);
                                    // Texture rows run from the bottom up; the image's from the top down.
                                    block[y * 8 + x] = Channel(pixels[(height - 1 - py) * width + px], component) - 128f;
                                }
                            EncodeBlock(bits, block, ref previousDc[component], acCode);
                        }
                bits.Flush();
                stream.WriteByte(0xFF);
                stream.WriteByte(0xD9);
                return stream.ToArray();
            }
        }

        static float Channel(Color32 c, int component)
        {
            switch (component)
            {
                case 0: return 0.299f * c.r + 0.587f * c.g + 0.114f * c.b;
                case 1: return -0.168736f * c.r - 0.331264f * c.g + 0.5f * c.b + 128f;
                default: return 0.5f * c.r - 0.418688f * c.g - 0.081312f * c.b + 128f;
            }
        }

        static void EncodeBlock(BitWriter bits, float[] block, ref int previousDc, int[] acCode)
        {
            var rows = new float[64];
            for (var y = 0; y < 8; y++)
                for (var u = 0; u < 8; u++)
                {
                    var sum = 0f;
                    for (var x = 0; x < 8; x++)
                        sum += cosines[u, x] * block[y * 8 + x];
                    rows[y * 8 + u] = sum;
                }
            var quantized = new int[64];
            for (var v = 0; v < 8; v++)
                for (var u = 0; u < 8; u++)
                {
                    var sum = 0f;
                    for (var y = 0; y < 8; y++)
                        sum += cosines[v, y] * rows[y * 8 + u];
                    quantized[v * 8 + u] = (int)Math.Round(sum / Quantizer);
                }

            var dc = quantized[0];
            var diff = dc - previousDc;
            previousDc = dc;
            var category = Category(diff);
            bits.Write(category, 4);
            bits.Write(Magnitude(diff, category), category);

            var run = 0;
            for (var k = 1; k < 64; k++)
            {
                var value = quantized[zigzag[k]];
                if (value == 0)
                {
                    run++;
                    continue;
                }
                for (; run > 15; run -= 16)
                    bits.Write(acCode[0xF0], 8);
                var size = Category(value);
                bits.Write(acCode[run << 4 | size], 8);
                bits.Write(Magnitude(value, size), size);
                run = 0;
            }
            if (run > 0)
                bits.Write(acCode[0x00], 8);
        }

        static int Category(int value)
        {
            var magnitude = Math.Abs(value);
            var category = 0;
            for (; magnitude > 0; magnitude >>= 1)
                category++;
            return category;
        }

        static int Magnitude(int value, int category)
        {
            return value >= 0 ? value : value + (1 << category) - 1;
        }

        static void Header(Stream s, int width, int height)
        {
            Write(s, 0xFF, 0xD8);
            Write(s, 0xFF, 0xE0, 0, 16, (byte)'J', (byte)'F', (byte)'I', (byte)'F', 0, 1, 1, 0, 0, 1, 0, 1, 0, 0);
            Write(s, 0xFF, 0xDB, 0, 67, 0);
            for (var i = 0; i < 64; i++)
                s.WriteByte(Quantizer);
            Write(s, 0xFF, 0xC0, 0, 17, 8, (byte)(height >> 8), (byte)height, (byte)(width >> 8), (byte)width, 3,
                1, 0x11, 0, 2, 0x11, 0, 3, 0x11, 0);
            Write(s, 0xFF, 0xC4, 0, 2 + 17 + 12 + 17 + 162);
            // Luminance and chrominance share one DC table (4-bit codes) and one AC table (8-bit codes).
            s.WriteByte(0x00);
            for (var length = 1; length <= 16; length++)
                s.WriteByte((byte)(length == 4 ? 12 : 0));
            for (var category = 0; category < 12; category++)
                s.WriteByte((byte)category);
            s.WriteByte(0x10);
            for (var length = 1; length <= 16; length++)
                s.WriteByte((byte)(length == 8 ? acSymbols.Length : 0));
            s.Write(acSymbols, 0, acSymbols.Length);
            Write(s, 0xFF, 0xDA, 0, 12, 3, 1, 0x00, 2, 0x00, 3, 0x00, 0, 63, 0);
        }

        static void Write(Stream s, params byte[] bytes)
        {
            s.Write(bytes, 0, bytes.Length);
        }

        class BitWriter
        {
            readonly Stream stream;
            int buffer;
            int count;

            public BitWriter(Stream stream)
            {
                this.stream = stream;
            }

            public void Write(int value, int length)
            {
                for (var i = length - 1; i >= 0; i--)
                {
                    buffer = buffer << 1 | (value >> i & 1);
                    if (++count == 8)
                        Emit();
                }
            }

            void Emit()
            {
                stream.WriteByte((byte)buffer);
                if (buffer == 0xFF)
                    stream.WriteByte(0);
                buffer = 0;
                count = 0;
            }

            /// <summary>Pads the last byte with one bits.</summary>
            public void Flush()
            {
                while (count > 0)
                    Write(1, 1);
            }
        }
    }
}
