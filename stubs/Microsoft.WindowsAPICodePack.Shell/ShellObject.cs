// Stand-in for Microsoft.WindowsAPICodePack's shell objects (not served): a file's System.Media.Duration
// property, which DWXCamera reads from its recorded videos. Where the Windows shell reads it from the
// file's metadata, this reads the movie header of the MP4 file (moov/mvhd): 100-nanosecond ticks.
using System;
using System.IO;
using System.Text;

namespace Microsoft.WindowsAPICodePack.Shell
{
    public class ShellObject : IDisposable
    {
        private ShellObject(string path)
        {
            Properties = new ShellProperties(path);
        }

        public ShellProperties Properties { get; }

        public static ShellObject FromParsingName(string parsingName)
        {
            // Only an existing file is accepted, so a folder or another shell parsing name throws
            // here, while the library's FromParsingName also opens folders.
            if (!File.Exists(parsingName))
            {
                throw new FileNotFoundException("No such file.", parsingName);
            }
            return new ShellObject(parsingName);
        }

        /// <summary>
        /// Empty, since this stub opens no native shell item; the library's ShellObject releases
        /// its native shell item on Dispose.
        /// </summary>
        public void Dispose()
        {
        }
    }

    public class ShellProperties
    {
        internal ShellProperties(string path)
        {
            System = new ShellSystemProperties(path);
        }

        public ShellSystemProperties System { get; }
    }

    public class ShellSystemProperties
    {
        internal ShellSystemProperties(string path)
        {
            Media = new ShellMediaProperties(path);
        }

        public ShellMediaProperties Media { get; }
    }

    public class ShellMediaProperties
    {
        private const ulong TicksPerSecond = 10000000;
        private readonly string _path;

        internal ShellMediaProperties(string path)
        {
            _path = path;
        }

        /// <summary>The media's duration in 100-nanosecond ticks (a ulong), null when the file holds no movie header.</summary>
        public ShellProperty Duration => new ShellProperty(ReadDuration);

        private object ReadDuration()
        {
            using (var reader = new BinaryReader(new FileStream(_path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
            {
                if (!FindBox(reader, reader.BaseStream.Length, "moov", out var movieEnd) || !FindBox(reader, movieEnd, "mvhd", out _))
                {
                    return null;
                }
                var version = reader.ReadByte();
                reader.ReadBytes(version == 1 ? 3 + 16 : 3 + 8); // flags, creation and modification times
                var timeScale = ReadBigEndian(reader, 4);
                var duration = ReadBigEndian(reader, version == 1 ? 8 : 4);
                if (timeScale == 0)
                {
                    return null;
                }
                return duration / timeScale * TicksPerSecond + duration % timeScale * TicksPerSecond / timeScale;
            }
        }

        /// <summary>Moves to the body of the first box of the type before <paramref name="end"/>.</summary>
        private static bool FindBox(BinaryReader reader, long end, string type, out long boxEnd)
        {
            var stream = reader.BaseStream;
            while (stream.Position + 8 <= end)
            {
                var start = stream.Position;
                var size = (long)ReadBigEndian(reader, 4);
                var boxType = Encoding.ASCII.GetString(reader.ReadBytes(4));
                if (size == 1)
                {
                    size = (long)ReadBigEndian(reader, 8);
                }
                else if (size == 0)
                {
                    size = end - start;
                }
                boxEnd = start + size;
                if (boxType == type)
                {
                    return true;
                }
                if (size < 8)
                {
                    break;
                }
                stream.Position = boxEnd;
            }
            boxEnd = end;
            return false;
        }

        private static ulong ReadBigEndian(BinaryReader reader, int byteCount)
        {
            ulong value = 0;
            for (var i = 0; i < byteCount; i++)
            {
                value = value << 8 | reader.ReadByte();
            }
            return value;
        }
    }

    public class ShellProperty
    {
        private readonly Func<object> _read;

        internal ShellProperty(Func<object> read)
        {
            _read = read;
        }

        public object ValueAsObject => _read();
    }
}
