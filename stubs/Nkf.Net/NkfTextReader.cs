// Stand-in for Nkf.Net's NkfTextReader (not served): a text reader over a file whose encoding it
// detects, as JobManager reads the header line of milling files: a byte order mark (UTF-8, UTF-16,
// UTF-32), else UTF-8 when the file's first bytes are valid UTF-8, else Shift-JIS (else the system's
// default encoding). The file is opened at the first read.
using System;
using System.IO;
using System.Text;

namespace Nkf.Net
{
    public class NkfTextReader : TextReader
    {
        private const int SampleSize = 64 * 1024;
        private const int ShiftJisCodePage = 932;
        private readonly string _path;
        private StreamReader _reader;

        public NkfTextReader(string path)
        {
            _path = path;
        }

        private StreamReader Reader => _reader ?? (_reader = Open());

        public override string ReadLine() => Reader.ReadLine();

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _reader?.Dispose();
            }
            base.Dispose(disposing);
        }

        private StreamReader Open()
        {
            var stream = new FileStream(_path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            var sample = new byte[SampleSize];
            int length = 0, read;
            while (length < sample.Length && (read = stream.Read(sample, length, sample.Length - length)) > 0)
            {
                length += read;
            }
            stream.Position = 0;
            return new StreamReader(stream, DetectEncoding(sample, length, length < SampleSize), true);
        }

        /// <summary>The encoding of text without a byte order mark (StreamReader itself follows a mark).</summary>
        private static Encoding DetectEncoding(byte[] sample, int length, bool isWholeFile)
        {
            try
            {
                // A sample cut inside a character is not invalid: only a whole file must end complete.
                new UTF8Encoding(false, true).GetDecoder().GetCharCount(sample, 0, length, isWholeFile);
                return new UTF8Encoding(false);
            }
            catch (DecoderFallbackException)
            {
            }
            try
            {
                return Encoding.GetEncoding(ShiftJisCodePage);
            }
            catch (Exception exception) when (exception is ArgumentException || exception is NotSupportedException)
            {
                return Encoding.Default;
            }
        }
    }
}
