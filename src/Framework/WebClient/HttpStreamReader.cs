/*
 * Reads an HTTP message from a network stream in two phases, the header once and then the body.
 * ReadHeader pulls chunks of up to 4096 bytes, splits them into ASCII lines on CRLF, folds
 * continuation lines onto the line before, and stops at the empty line. Any body bytes already
 * read in that last chunk are kept in a BodyBuffer. ReadBody drains that buffer before reading
 * from the stream, so callers see the body bytes in order. ReadHeader has to come first, or
 * ReadBody would return header bytes.
 */
using System;
using System.Text;
using System.Net.Sockets;
using System.Collections.Generic;

namespace LanleVan.Framework.WebClient
{
    public class HttpStreamReader
    {
        /// <summary>
        /// Holds body bytes that arrived in the same chunk as the end of the header; Offset counts
        /// how many have already been handed out.
        /// </summary>
        class BodyBuffer
        {
            public BodyBuffer() { Data = null; Offset = 0; }

            public int Offset;
            public byte[] Data;
            public int Size { get { return Data == null ? 0 : Data.Length; } }
        }

        private const int DefaultBuffSize = 4096;
        private NetworkStream _stream;
        private BodyBuffer _bodyBuffer;
        /// <summary>
        /// Set before any reading starts, so even a failed ReadHeader cannot be retried.
        /// </summary>
        private bool _headerParsed;

        public HttpStreamReader(NetworkStream stream)
        {
            if (stream == null)
            {
                throw new NullReferenceException("NetworkStream must not be an null reference!");
            }

            _bodyBuffer = null;
            _stream = stream;
            _headerParsed = false;
        }

        public List<string> ReadHeader()
        {
            if (_headerParsed)
            {
                throw new Exception("The HTTP header can only be read from the stream once!");
            }

            List<string> lines = new List<string>();
            StringBuilder lineBuffer = new StringBuilder();
            int lineCount = 0; // used to calculate the end of header (which is just CRLF)
            int start = 0; // start of the line
            byte lastByte = 0; // to track CR and LF. using DefaultASCIIEncoding will make each character a byte

            byte[] data = new byte[DefaultBuffSize];
            _headerParsed = true;
            while (true)
            {
                // A read may stop anywhere, even between a CR and its LF, so line state carries
                // across chunks.
                int size = _stream.Read(data, 0, DefaultBuffSize);
                if (size == 0)
                {
                    throw new Exception("The connection closed before the end of the HTTP header!");
                }
                // Text pending from earlier chunks is already in lineBuffer, so each chunk's own
                // text starts at index 0.
                start = 0;

                for (int i = 0; i < size; ++i)
                {
                    // Each byte is treated as one ASCII char.
                    char c = (char)(data[i]);
                    switch (c)
                    {
                        case '\n':
                        case '\r':
                            // need to check and see for CRLF
                            int next = i + 1;
                            bool splitLineEnd = (lastByte == 13 && c == '\n');       // \r from the previous read followed by \n
                            // lineEnd needs the LF inside this chunk. A CR that is the chunk's
                            // last byte is left for the splitLineEnd check on the next chunk.
                            bool lineEnd = (data[i] == 13 && next < size && data[next] == 10);      // \r followed by \n

                            if (splitLineEnd || lineEnd)
                            {
                                // append remaining data, and drop the \r kept from the previous read
                                lineBuffer.Append(Encoding.ASCII.GetString(data, start, i - start));
                                if (splitLineEnd)
                                {
                                    lineBuffer.Length -= 1;
                                }

                                // adjust indices
                                if (lineEnd)
                                {
                                    // Steps over the LF so scanning resumes after the pair.
                                    ++i;
                                }

                                start = i + 1;
                                // Two line ends with no other byte between them mark the blank
                                // line that ends the header, e.g. "Host: x\r\n\r\n" counts 1 and
                                // then 2.
                                ++lineCount;
                                // The final empty line is not added to lines.
                                if (lineCount == 2)
                                {
                                    // start now points past the blank line, so any bytes left in
                                    // this chunk belong to the body.
                                    CopyBodyDataToTempBuffer(data, start, size);
                                    return lines;
                                }

                                string line = lineBuffer.ToString();
                                // A line that starts with a space or tab is joined onto the
                                // previous one.
                                this.InsertLine(lines, ref line);
                                lineBuffer = new StringBuilder();
                            }
                            break;
                        default:
                            // Any other byte breaks the run of line ends.
                            lineCount = 0;
                            break;
                    }
                    // Kept for the split CRLF check against the first byte of the next chunk.
                    lastByte = data[i];
                }

                // Text after the last line end waits in lineBuffer for the next read; a trailing
                // CR is stored here and removed when its LF arrives.
                if (start < size)
                {
                    lineBuffer.Append(Encoding.ASCII.GetString(data, start, size - start));
                    start = 0;
                }
            }
        }

        /// <summary>
        /// While buffered body bytes remain, a call returns only from that buffer, possibly fewer
        /// than count bytes; after that, each call reads the stream directly.
        /// </summary>
        public int ReadBody(byte[] buffer, int offset, int count)
        {
            if (_bodyBuffer != null)
            {
                // copy over the data from the header buffer
                int remaining = _bodyBuffer.Size - _bodyBuffer.Offset;
                // E.g. 100 buffered bytes with Offset 30 and count 50: 50 bytes are copied and
                // Offset becomes 80. A second call with count 50 copies the last 20 and drops the
                // buffer.
                int bytesToCopy = count < remaining ? count : remaining;
                Buffer.BlockCopy(_bodyBuffer.Data, _bodyBuffer.Offset, buffer, offset, bytesToCopy);
                if (bytesToCopy < remaining)
                {
                    _bodyBuffer.Offset += bytesToCopy;
                }
                else
                {
                    _bodyBuffer = null;
                }
                return bytesToCopy;
            }
            return _stream.Read(buffer, offset, count);
        }

        private void CopyBodyDataToTempBuffer(byte[] buffer, int offset, int bufferLength)
        {
            // With no body bytes in this chunk, _bodyBuffer stays null and ReadBody goes straight
            // to the stream.
            if (offset >= bufferLength)
            {
                return;
            }
            _bodyBuffer = new BodyBuffer();
            // Sized to exactly the leftover bytes, e.g. a 1000-byte read whose header ends at 300
            // keeps 700.
            _bodyBuffer.Data = new byte[bufferLength - offset];
            Buffer.BlockCopy(buffer, offset, _bodyBuffer.Data, 0, _bodyBuffer.Size);
        }

        private bool IsLineContinuation(ref string line)
        {
            if (line.Length == 0)
            {
                return false;
            }
            char firstChar = line[0];
            // A leading space or tab marks a folded header line.
            return firstChar == ' ' || firstChar == '\t';
        }

        public void InsertLine(List<string> lines, ref string line)
        {
            // The first line is never treated as a continuation.
            if (lines.Count > 0 && IsLineContinuation(ref line))
            {
                int lastIndex = lines.Count - 1;
                // Drops only the first whitespace char and adds no separator, so "a" followed by "
                // b" becomes "ab".
                lines[lastIndex] = lines[lastIndex] + line.Substring(1);
            }
            else
            {
                lines.Add(line);
            }
        }
    }
}
