// Part of the camera server stand-in: the video it records between START RECORDING and STOP
// RECORDING, written as the plainest MP4 that a player and the shell's duration reader take. The
// frames, each a JPEG, go into one media data box as they come; Finish writes the movie box after
// them: one video track ('jpeg' samples, one chunk) at the camera's frame rate, whose movie header
// (mvhd) holds the duration, the frame count in frames of 1/fps s.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace RALTEMEXServer
{
    internal sealed class Mp4Recording
    {
        private readonly FileStream file;
        private readonly List<int> frameSizes = new List<int>();
        private readonly int fps;
        private readonly int width;
        private readonly int height;
        private readonly long mediaStart;

        public Mp4Recording(string path, int fps, int width, int height)
        {
            this.fps = fps;
            this.width = width;
            this.height = height;
            file = File.Create(path);
            Write(Box("ftyp", Text("isom"), U32(0x200), Text("isom"), Text("mp41")));
            // The media data box's 64-bit size follows its type; Finish sets it.
            Write(U32(1), Text("mdat"), new byte[8]);
            mediaStart = file.Position;
        }

        public void Add(byte[] jpeg)
        {
            file.Write(jpeg, 0, jpeg.Length);
            frameSizes.Add(jpeg.Length);
        }

        public void Finish()
        {
            var end = file.Position;
            file.Position = mediaStart - 8;
            Write(U64(end - mediaStart + 16));
            file.Position = end;

            var count = frameSizes.Count;
            var matrix = Concat(U32(0x10000), U32(0), U32(0), U32(0), U32(0x10000), U32(0), U32(0), U32(0), U32(0x40000000));
            var sampleEntry = Box("jpeg", new byte[6], U16(1), new byte[16], U16(width), U16(height), U32(0x480000), U32(0x480000), U32(0), U16(1), new byte[32], U16(24), U16(0xFFFF));
            Write(Box("moov",
                FullBox("mvhd", 0, U32(0), U32(0), U32(fps), U32(count), U32(0x10000), U16(0x100), new byte[10], matrix, new byte[24], U32(2)),
                Box("trak",
                    FullBox("tkhd", 3, U32(0), U32(0), U32(1), U32(0), U32(count), new byte[16], matrix, U32(width << 16), U32(height << 16)),
                    Box("mdia",
                        FullBox("mdhd", 0, U32(0), U32(0), U32(fps), U32(count), U16(0x55C4), U16(0)),
                        FullBox("hdlr", 0, U32(0), Text("vide"), new byte[12], Text("Video\0")),
                        Box("minf",
                            FullBox("vmhd", 1, new byte[8]),
                            Box("dinf", FullBox("dref", 0, U32(1), FullBox("url ", 1))),
                            Box("stbl",
                                FullBox("stsd", 0, U32(1), sampleEntry),
                                FullBox("stts", 0, U32(1), U32(count), U32(1)),
                                FullBox("stsc", 0, U32(1), U32(1), U32(count), U32(1)),
                                FullBox("stsz", 0, U32(0), U32(count), Concat(frameSizes.Select(size => U32(size)).ToArray())),
                                FullBox("stco", 0, U32(1), U32(mediaStart))))))));
            file.Dispose();
        }

        private void Write(params byte[][] parts)
        {
            var bytes = Concat(parts);
            file.Write(bytes, 0, bytes.Length);
        }

        private static byte[] Box(string type, params byte[][] body)
        {
            var content = Concat(body);
            return Concat(U32(content.Length + 8), Text(type), content);
        }

        private static byte[] FullBox(string type, int flags, params byte[][] body)
        {
            return Box(type, U32(flags), Concat(body));
        }

        private static byte[] Concat(params byte[][] parts)
        {
            return parts.SelectMany(part => part).ToArray();
        }

        private static byte[] Text(string text)
        {
            return Encoding.ASCII.GetBytes(text);
        }

        private static byte[] U16(int value)
        {
            return new[] { (byte)(value >> 8), (byte)value };
        }

        private static byte[] U32(long value)
        {
            return Concat(U16((int)(value >> 16)), U16((int)value));
        }

        private static byte[] U64(long value)
        {
            return Concat(U32(value >> 32), U32(value));
        }
    }
}
