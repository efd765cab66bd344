using System;
using System.IO;

namespace ContentBuilder
{
    /// <summary>
    /// Writes XNB files as MonoGame's ContentManager reads them: "XNB", platform 'd' (DesktopGL), version 5, flags, size,
    /// then the type readers, no shared resources and the root object.
    /// </summary>
    internal static class Xnb
    {
        #region Type readers

        private const string Texture2DReader = "Microsoft.Xna.Framework.Content.Texture2DReader, Microsoft.Xna.Framework.Graphics";
        private const string SoundEffectReader = "Microsoft.Xna.Framework.Content.SoundEffectReader, Microsoft.Xna.Framework";
        private const string ByteArrayReader = "Microsoft.Xna.Framework.Content.ArrayReader`1[[System.Byte, mscorlib]], Microsoft.Xna.Framework";
        private const string ByteReader = "Microsoft.Xna.Framework.Content.ByteReader, Microsoft.Xna.Framework";
        private const string VideoReader = "Microsoft.Xna.Framework.Content.VideoReader, ChompyChompChomp";

        #endregion

        /// <summary>
        /// The flag of an XNB file whose content is LZ4-compressed.
        /// </summary>
        private const byte Lz4 = 0x40;

        /// <summary>
        /// The colour of every texel: slate grey at 35%, premultiplied (R, G, B, A): boxes show on the white the game clears to, and stacked ones stay lighter than dark text.
        /// </summary>
        private static readonly byte[] Fill = { 38, 42, 49, 89 };

        /// <summary>
        /// Writes a blank texture: one mip level of the fill colour (SurfaceFormat.Color), LZ4-compressed. The content is the
        /// header and one texel as literals, then one match 4 bytes back that repeats that texel to the end.
        /// </summary>
        internal static byte[] Texture(int width, int height)
        {
            int texelBytes = width * height * 4;
            byte[] literals = Content(new[] { Texture2DReader }, writer =>
            {
                writer.Write(0);
                writer.Write(width);
                writer.Write(height);
                writer.Write(1);
                writer.Write(texelBytes);
                writer.Write(Fill);
            });
            int matchLength = texelBytes - Fill.Length;
            if (matchLength < 4)
            {
                throw new InvalidDataException("a texture needs 2 texels");
            }

            using (var stream = new MemoryStream())
            using (var writer = new BinaryWriter(stream))
            {
                writer.Write((byte)((Math.Min(literals.Length, 15) << 4) | Math.Min(matchLength - 4, 15)));
                WriteLength(writer, literals.Length - 15);
                writer.Write(literals);
                writer.Write((ushort)Fill.Length);
                WriteLength(writer, matchLength - 4 - 15);
                writer.Flush();
                return File(Lz4, stream.ToArray(), literals.Length + matchLength);
            }
        }

        /// <summary>
        /// Writes a tenth of a second of silence: 16-bit mono PCM at 22050 Hz.
        /// </summary>
        internal static byte[] Sound()
        {
            const int Rate = 22050;
            const int Samples = Rate / 10;
            return File(0, Content(new[] { SoundEffectReader }, writer =>
            {
                writer.Write(18);
                writer.Write((short)1);
                writer.Write((short)1);
                writer.Write(Rate);
                writer.Write(Rate * 2);
                writer.Write((short)2);
                writer.Write((short)16);
                writer.Write((short)0);
                writer.Write(Samples * 2);
                writer.Write(new byte[Samples * 2]);
                writer.Write(0);
                writer.Write(Samples);
                writer.Write(100);
            }), 0);
        }

        /// <summary>
        /// Writes a byte[].
        /// </summary>
        internal static byte[] Bytes(byte[] bytes)
        {
            return File(0, Content(new[] { ByteArrayReader, ByteReader }, writer =>
            {
                writer.Write(bytes.Length);
                writer.Write(bytes);
            }), 0);
        }

        /// <summary>
        /// Writes the splash screen's stand-in for a Video, read by the game's own VideoReader.
        /// </summary>
        internal static byte[] Video(int milliseconds, int width, int height)
        {
            return File(0, Content(new[] { VideoReader }, writer =>
            {
                writer.Write(milliseconds);
                writer.Write(width);
                writer.Write(height);
            }), 0);
        }

        /// <summary>
        /// Writes the content of an XNB file: its type readers (version 0), no shared resources and the root object, read by the first reader.
        /// </summary>
        private static byte[] Content(string[] readers, Action<BinaryWriter> writeRoot)
        {
            using (var stream = new MemoryStream())
            using (var writer = new BinaryWriter(stream))
            {
                writer.Write7BitEncodedInt(readers.Length);
                foreach (string reader in readers)
                {
                    writer.Write(reader);
                    writer.Write(0);
                }

                writer.Write7BitEncodedInt(0);
                writer.Write7BitEncodedInt(1);
                writeRoot(writer);
                writer.Flush();
                return stream.ToArray();
            }
        }

        /// <summary>
        /// Puts the XNB header before the content.
        /// </summary>
        /// <param name="flags">0, or Lz4 for compressed content.</param>
        /// <param name="content">The content, compressed or not.</param>
        /// <param name="contentLength">The length of the content once decompressed.</param>
        private static byte[] File(byte flags, byte[] content, int contentLength)
        {
            using (var stream = new MemoryStream())
            using (var writer = new BinaryWriter(stream))
            {
                int headerLength = flags == 0 ? 10 : 14;
                writer.Write(new[] { (byte)'X', (byte)'N', (byte)'B', (byte)'d', (byte)5, flags });
                writer.Write(headerLength + content.Length);
                if (flags != 0)
                {
                    writer.Write(contentLength);
                }

                writer.Write(content);
                writer.Flush();
                return stream.ToArray();
            }
        }

        /// <summary>
        /// Writes the rest of an LZ4 length whose 4 bits in the token are all set (15); nothing when the length fitted in them.
        /// </summary>
        private static void WriteLength(BinaryWriter writer, int length)
        {
            if (length < 0)
            {
                return;
            }

            for (; length >= 255; length -= 255)
            {
                writer.Write((byte)255);
            }

            writer.Write((byte)length);
        }
    }
}
