/*
 * Reads the header and label table of a binary sequence from a big-endian stream and exposes the
 * labels keyed by name. Parse checks the four-byte signature and skips the file size, timebase and
 * data-start fields. It reads the label count, then reads each label as a 32-bit offset followed
 * by an ASCII name prefixed with a one-byte length.
 */
using System.Collections.ObjectModel;
using System.IO;
using System.Text;
using BraraTia.SoundFoundation.Core.IO;
using BraraTia.ToolDevelopmentKit.Collections;

namespace BraraTia.SoundFoundation.FileFormats.BraraTiaBinary
{
    /// <summary>
    /// バイナリシーケンスのヘッダとラベル表を読むクラスです。
    /// </summary>
    public class SequenceSoundBinaryReader
    {
        private LabelInfoList _labelInfos = new LabelInfoList();

        /// <summary>
        /// ラベル名で引けるラベルの一覧を取得します。
        /// </summary>
        public IKeyedList<string, LabelInfo> LabelInfos
        {
            get { return _labelInfos; }
        }

        /// <summary>
        /// バイナリシーケンスを解析し、ラベルの一覧を作ります。
        /// </summary>
        public void Parse(BigEndianBinaryReader reader)
        {
            if (Encoding.ASCII.GetString(reader.ReadBytes(4)) != "FSEQ")
            {
                throw new InvalidDataException("not a binary sequence");
            }
            reader.ReadUInt32();                // ファイルサイズ
            reader.ReadUInt16();                // タイムベース
            var count = reader.ReadUInt16();
            reader.ReadUInt32();                // データ開始位置

            // Labels go into a new list that replaces the old one only after the loop. A Parse
            // that throws midway therefore leaves the previous labels in place.
            var labelInfos = new LabelInfoList();
            for (var i = 0; i < count; i++)
            {
                var offset = reader.ReadUInt32();
                var name = Encoding.ASCII.GetString(reader.ReadBytes(reader.ReadByte()));
                // KeyedCollection keys must be unique, so a repeated label name makes Add throw
                // ArgumentException.
                labelInfos.Add(new LabelInfo(name, offset));
            }
            _labelInfos = labelInfos;
        }

        /// <summary>
        /// ラベル名をキーとするラベルの一覧です。
        /// </summary>
        private class LabelInfoList : KeyedCollection<string, LabelInfo>, IKeyedList<string, LabelInfo>
        {
            protected override string GetKeyForItem(LabelInfo item)
            {
                return item.Name;
            }
        }
    }
}
