// Stand-in for the Windows Script Host object model, a Windows COM library not on this machine:
// only what Program.cs calls. It loads a Shell Link (.lnk) file and writes it back with a new
// icon location, every other byte kept.
using System;
using System.IO;
using System.Text;

namespace IWshRuntimeLibrary
{
    public interface IWshShortcut
    {
        string IconLocation { get; set; }
        void Save();
    }

    public class WshShellClass
    {
        public object CreateShortcut(string pathLink)
        {
            return new WshShortcut(pathLink);
        }
    }

    public class WshShortcut : IWshShortcut
    {
        private const int FlagsOffset = 0x14;
        private const uint HasIconLocation = 0x40, IsUnicode = 0x80;

        private readonly string path;
        private readonly byte[] data;
        private readonly uint flags;
        private readonly Encoding encoding;
        private readonly int iconStart, iconEnd;

        public string IconLocation { get; set; }

        public WshShortcut(string path)
        {
            this.path = path;
            data = File.ReadAllBytes(path);
            flags = BitConverter.ToUInt32(data, FlagsOffset);
            bool unicode = (flags & IsUnicode) != 0;
            encoding = unicode ? Encoding.Unicode : Encoding.Default;
            int pos = 0x4C;
            if ((flags & 0x1) != 0) // HasLinkTargetIDList
                pos += 2 + BitConverter.ToUInt16(data, pos);
            if ((flags & 0x2) != 0) // HasLinkInfo
                pos += (int)BitConverter.ToUInt32(data, pos);
            // The name, relative path, working directory and arguments, then the icon location.
            for (uint flag = 0x4; flag <= HasIconLocation; flag <<= 1)
            {
                iconStart = pos;
                if ((flags & flag) != 0)
                    pos += 2 + BitConverter.ToUInt16(data, pos) * (unicode ? 2 : 1);
            }
            iconEnd = pos;
            if (iconEnd > iconStart)
                IconLocation = encoding.GetString(data, iconStart + 2, iconEnd - iconStart - 2);
        }

        public void Save()
        {
            var stream = new MemoryStream();
            stream.Write(data, 0, iconStart);
            stream.Write(BitConverter.GetBytes((ushort)IconLocation.Length), 0, 2);
            byte[] icon = encoding.GetBytes(IconLocation);
            stream.Write(icon, 0, icon.Length);
            stream.Write(data, iconEnd, data.Length - iconEnd);
            byte[] link = stream.ToArray();
            BitConverter.GetBytes(flags | HasIconLocation).CopyTo(link, FlagsOffset);
            File.WriteAllBytes(path, link);
        }
    }
}
