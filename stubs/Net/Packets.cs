// Stand-in for XNA 4.0 Microsoft.Xna.Framework.Net PacketReader and PacketWriter, which MonoGame DesktopGL lacks:
// a BinaryReader and a BinaryWriter, each over its own MemoryStream buffer. NetworkManager reaches into the
// writer's buffer through BaseStream (cast to MemoryStream), so that buffer must stay a MemoryStream.

namespace Microsoft.Xna.Framework.Net
{
    using System.IO;

    internal sealed class PacketReader : BinaryReader
    {
        internal PacketReader(int capacity) : base(new MemoryStream(capacity))
        {
        }

        internal int Length
        {
            get { return (int)this.BaseStream.Length; }
        }

        internal int Position
        {
            get { return (int)this.BaseStream.Position; }
            set { this.BaseStream.Position = value; }
        }
    }

    internal sealed class PacketWriter : BinaryWriter
    {
        internal PacketWriter(int capacity) : base(new MemoryStream(capacity))
        {
        }

        internal int Length
        {
            get { return (int)this.BaseStream.Length; }
        }
    }
}
