/*
 * Reads WAV and AIFF files. CreateInstance picks the kind from the 12-byte header. Open walks the
 * chunks after that header to fill a WaveFile with format, frame count and loop, and records where
 * the sample data lies. OpenDataStream copies those bytes into memory. The file stays open between
 * Open and OpenDataStream, so OpenDataStream must follow a successful Open and come before
 * Dispose. Open accepts only 8- or 16-bit samples, a nonzero frame size and a found data chunk.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace BraraTia.SoundFoundation.FileFormats.Wave
{
    /// <summary>
    /// 波形ファイル（WAV: RIFF WAVE 8/16 ビット PCM と smpl のループ、AIFF: マーカーと INST のループ）を読み込みます。
    /// </summary>
    public class WaveFileReader : IDisposable
    {
        private readonly bool _isAiff;
        private FileStream _stream;
        /// <summary>
        /// Stays 0 until a data or SSND chunk is seen; Open treats 0 as no sample data.
        /// </summary>
        private long _dataOffset;
        private long _dataLength;

        private WaveFileReader(bool isAiff)
        {
            _isAiff = isAiff;
        }

        /// <summary>
        /// ファイルの種類（WAV または AIFF）に合ったリーダーを作成します。
        /// </summary>
        /// <exception cref="FileNotFoundException">ファイルがない場合。FileName にパスが入ります。</exception>
        /// <exception cref="NotSupportedException">WAV でも AIFF でもない場合。</exception>
        public static WaveFileReader CreateInstance(string filePath)
        {
            if (!File.Exists(filePath))
            {
                throw new FileNotFoundException("file not found.", filePath);
            }

            // Only the id at bytes 0-3 and the form type at bytes 8-11 are used; the size at bytes
            // 4-7 is ignored. Bytes a short file does not fill stay zero and fall to the default
            // case.
            var header = new byte[12];
            using (var stream = File.OpenRead(filePath))
            {
                stream.Read(header, 0, header.Length);
            }

            // For example, a WAV file gives "RIFF" + "WAVE" = "RIFFWAVE".
            switch (Encoding.ASCII.GetString(header, 0, 4) + Encoding.ASCII.GetString(header, 8, 4))
            {
                case "RIFFWAVE":
                    return new WaveFileReader(false);

                case "FORMAIFF":
                    return new WaveFileReader(true);

                default:
                    throw new NotSupportedException("unsupported wave file: " + filePath);
            }
        }

        /// <summary>
        /// 波形ファイルを開き、形式を読み込みます。
        /// </summary>
        public WaveFile Open(string filePath)
        {
            // Closes any stream left by an earlier Open, so one reader can open several files in
            // turn.
            Dispose();
            _stream = File.OpenRead(filePath);
            // Skips the 12-byte header checked by CreateInstance, so the chunk loop starts at the
            // first subchunk.
            _stream.Position = 12;

            var reader = new BinaryReader(_stream);
            var waveFile = _isAiff ? ReadAiff(reader) : ReadWav(reader);

            if (waveFile.SampleBit != 8 && waveFile.SampleBit != 16)
            {
                throw new NotSupportedException("unsupported sample bit: " + waveFile.SampleBit);
            }

            // Bytes per frame. Stereo 16-bit gives 2 * 16 / 8 = 4, and zero channels gives 0,
            // which fails the check.
            var blockAlign = waveFile.ChannelCount * waveFile.SampleBit / 8;
            if (blockAlign <= 0 || _dataOffset == 0)
            {
                throw new InvalidDataException("invalid wave file: " + filePath);
            }

            // Clamps to the frames the data holds, dropping any partial frame. A WAV sets
            // FrameCount to long.MaxValue, so 40000 data bytes / 4 gives 10000 frames. An AIFF
            // header count larger than its data is cut the same way.
            waveFile.FrameCount = Math.Min(waveFile.FrameCount, _dataLength / blockAlign);
            // The loop end cannot lie past the last frame.
            waveFile.LoopEndFrame = Math.Min(waveFile.LoopEndFrame, waveFile.FrameCount);
            return waveFile;
        }

        /// <summary>
        /// 波形データ（ファイルのバイト順のままのサンプル列）を読むストリームを開きます。
        /// </summary>
        public Stream OpenDataStream()
        {
            // Loads the whole data chunk at once. Read may return fewer bytes than asked, so the
            // loop repeats until the buffer is full, and a file that ends early raises
            // EndOfStreamException.
            var data = new byte[_dataLength];
            _stream.Position = _dataOffset;
            for (var offset = 0; offset < data.Length;)
            {
                var count = _stream.Read(data, offset, data.Length - offset);
                if (count <= 0)
                {
                    throw new EndOfStreamException();
                }
                offset += count;
            }
            // writable false makes the returned stream read-only.
            return new MemoryStream(data, false);
        }

        /// <summary>
        /// ファイルを閉じます。
        /// </summary>
        public void Dispose()
        {
            if (_stream != null)
            {
                _stream.Dispose();
                _stream = null;
            }
        }

        /// <summary>
        /// WAV のチャンク（fmt、data、smpl）を読み込みます。
        /// </summary>
        private WaveFile ReadWav(BinaryReader reader)
        {
            var waveFile = new WaveFileWav();

            // Stops when fewer than 8 bytes remain, which is the size of a chunk id plus its
            // length field.
            while (_stream.Position + 8 <= _stream.Length)
            {
                var id = Encoding.ASCII.GetString(reader.ReadBytes(4));
                var size = reader.ReadUInt32();
                // start is the body's offset. The position is reset from start and size after the
                // switch, so each case may read only part of the body.
                var start = _stream.Position;

                switch (id)
                {
                    case "fmt ":
                        var formatTag = reader.ReadUInt16();
                        // Accepts PCM (1) and the extensible format tag (0xFFFE).
                        if (formatTag != 1 && formatTag != 0xFFFE)
                        {
                            throw new NotSupportedException("unsupported wave format: " + formatTag);
                        }
                        waveFile.ChannelCount = reader.ReadUInt16();
                        waveFile.SampleRate = reader.ReadInt32();
                        // Skips the average-bytes-per-second and block-align fields; Open
                        // recomputes the frame size itself.
                        reader.ReadInt32();
                        reader.ReadUInt16();
                        waveFile.SampleBit = reader.ReadUInt16();
                        break;

                    case "data":
                        _dataOffset = start;
                        // The length is capped at what remains in the file, so a truncated file
                        // with an oversized size field still reads. FrameCount is set to
                        // long.MaxValue so that Open's clamp derives it from this length.
                        _dataLength = Math.Min(size, _stream.Length - start);
                        waveFile.FrameCount = long.MaxValue;
                        break;

                    case "smpl":
                        // Skips seven 4-byte fields, reads the loop count and skips the
                        // sampler-data size. Only the first loop is used, after its 4-byte id and
                        // 4-byte type.
                        reader.ReadBytes(28);
                        var loopCount = reader.ReadInt32();
                        reader.ReadInt32();
                        if (loopCount > 0)
                        {
                            reader.ReadBytes(8);
                            waveFile.IsLoop = true;
                            waveFile.LoopStartFrame = reader.ReadUInt32();
                            // The stored end is the last sample played, so +1 makes LoopEndFrame
                            // exclusive: a start of 100 and an end of 1999 give LoopEndFrame 2000.
                            waveFile.LoopEndFrame = reader.ReadUInt32() + 1L;
                        }
                        break;
                }

                // Chunk bodies are padded to an even length, so a 13-byte chunk moves to start +
                // 14.
                _stream.Position = start + size + (size & 1);
            }

            return waveFile;
        }

        /// <summary>
        /// AIFF のチャンク（COMM、SSND、MARK、INST）を読み込みます。
        /// </summary>
        private WaveFile ReadAiff(BinaryReader reader)
        {
            var waveFile = new WaveFileAiff();
            var markers = new Dictionary<int, long>();
            var playMode = 0;
            var beginMarker = 0;
            var endMarker = 0;

            while (_stream.Position + 8 <= _stream.Length)
            {
                var id = Encoding.ASCII.GetString(reader.ReadBytes(4));
                // AIFF sizes and fields are big-endian, so they go through ReadBigEndian rather
                // than BinaryReader's little-endian reads.
                var size = (uint)ReadBigEndian(reader, 4);
                var start = _stream.Position;

                switch (id)
                {
                    case "COMM":
                        waveFile.ChannelCount = (short)ReadBigEndian(reader, 2);
                        waveFile.FrameCount = (uint)ReadBigEndian(reader, 4);
                        waveFile.SampleBit = (short)ReadBigEndian(reader, 2);
                        // The rate is an 80-bit extended float: a 15-bit exponent biased by 16383
                        // (sign bit masked off) and a 64-bit mantissa with an explicit integer
                        // bit. For 44100 Hz, the exponent is 16398 and the mantissa is 44100 *
                        // 2^48, so 44100 * 2^48 * 2^(15 - 63) = 44100.
                        var exponent = (int)(ReadBigEndian(reader, 2) & 0x7FFF);
                        var mantissa = ReadBigEndian(reader, 8);
                        waveFile.SampleRate = (int)Math.Round(mantissa * Math.Pow(2, exponent - 16383 - 63));
                        break;

                    case "SSND":
                        var offset = (uint)ReadBigEndian(reader, 4);
                        // The SSND body starts with a 4-byte offset and a 4-byte block size, so
                        // samples begin 8 bytes plus offset into the body. The length subtracts
                        // both and floors at 0. For example, size 1008 with offset 0 gives 1000
                        // bytes.
                        _dataOffset = start + 8 + offset;
                        _dataLength = Math.Max(0, Math.Min(size, _stream.Length - start) - 8 - offset);
                        break;

                    case "MARK":
                        var count = (int)ReadBigEndian(reader, 2);
                        for (var i = 0; i < count; i++)
                        {
                            var markerId = (short)ReadBigEndian(reader, 2);
                            // Marker positions are frame numbers keyed by marker id; a repeated id
                            // keeps the last position.
                            markers[markerId] = (uint)ReadBigEndian(reader, 4);
                            var nameLength = reader.ReadByte();
                            // Names are padded so the count byte plus the text is even. A length
                            // of 5 reads 5 bytes, and a length of 4 reads 4 + 1.
                            reader.ReadBytes(nameLength + (nameLength + 1) % 2);
                        }
                        break;

                    case "INST":
                        // Skips the 8 bytes of note, velocity and gain settings, then reads the
                        // sustain loop's play mode and its begin and end marker ids.
                        reader.ReadBytes(8);
                        playMode = (short)ReadBigEndian(reader, 2);
                        beginMarker = (short)ReadBigEndian(reader, 2);
                        endMarker = (short)ReadBigEndian(reader, 2);
                        break;
                }

                _stream.Position = start + size + (size & 1);
            }

            // This runs after the whole walk, so MARK and INST may come in either order. A loop
            // needs a nonzero play mode and both marker ids present in MARK.
            if (playMode != 0 && markers.ContainsKey(beginMarker) && markers.ContainsKey(endMarker))
            {
                waveFile.IsLoop = true;
                waveFile.LoopStartFrame = markers[beginMarker];
                waveFile.LoopEndFrame = markers[endMarker];
            }

            return waveFile;
        }

        /// <summary>
        /// ビッグエンディアンの符号なし整数を読み込みます。
        /// </summary>
        private static ulong ReadBigEndian(BinaryReader reader, int byteCount)
        {
            // Shifts each byte in from the right, so bytes 00 00 AC 44 give 0xAC44 = 44100.
            ulong value = 0;
            foreach (var b in reader.ReadBytes(byteCount))
            {
                value = (value << 8) | b;
            }
            return value;
        }
    }
}
