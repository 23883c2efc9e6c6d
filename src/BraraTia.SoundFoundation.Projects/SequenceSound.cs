/*
 * A sequence sound that stores its file path, file type, start label, channel priority and four
 * bank slot names as parameters, with typed properties over them. Each of the four
 * SoundSetBankReference objects is bound to one of the parameters "SoundSetBank0" to
 * "SoundSetBank3". The slot names therefore live in the same dictionary as the other values. On
 * each call, SoundSetBanks resolves those names by climbing Parent to the root and scanning every
 * SoundSetBank below it.
 */
using System.Collections.Generic;
using System.Linq;

namespace BraraTia.SoundFoundation.Projects
{
    /// <summary>
    /// シーケンスサウンドです。4 つのバンクスロットでサウンドセットバンクを名前で参照します。
    /// </summary>
    public class SequenceSound : Sound
    {
        /// <summary>
        /// バンクスロットの数です。
        /// </summary>
        public const int BankCount = 4;

        /// <summary>
        /// The array's length is fixed at BankCount and it is exposed as an IList, so Add or Remove
        /// on SoundSetBankReferences throws NotSupportedException.
        /// </summary>
        private readonly SoundSetBankReference[] _bankReferences = new SoundSetBankReference[BankCount];

        /// <summary>
        /// インスタンスを初期化します。
        /// </summary>
        public SequenceSound()
        {
            Parameters["FilePath"] = string.Empty;
            Parameters["FileType"] = SequenceSoundFileType.Text;
            Parameters["StartPosition"] = string.Empty;
            Parameters["ChannelPriority"] = 64;

            for (int i = 0; i < BankCount; i++)
            {
                // Slot i uses the parameter named "SoundSetBank" + i; for example, slot 2 reads
                // "SoundSetBank2".
                Parameters["SoundSetBank" + i] = string.Empty;
                _bankReferences[i] = new SoundSetBankReference(Parameters, "SoundSetBank" + i);
            }
        }

        /// <summary>
        /// シーケンスファイルの絶対パス (パラメータ "FilePath") を取得または設定します。
        /// </summary>
        public string FilePath
        {
            get { return (string)Parameters["FilePath"]; }
            set { Parameters["FilePath"] = value; }
        }

        /// <summary>
        /// シーケンスファイルの種類 (パラメータ "FileType") を取得または設定します。
        /// </summary>
        public SequenceSoundFileType FileType
        {
            get { return (SequenceSoundFileType)Parameters["FileType"]; }
            set { Parameters["FileType"] = value; }
        }

        /// <summary>
        /// 再生を始めるラベル (パラメータ "StartPosition") を取得または設定します。
        /// </summary>
        public string StartPosition
        {
            get { return (string)Parameters["StartPosition"]; }
            set { Parameters["StartPosition"] = value; }
        }

        /// <summary>
        /// チャンネルプライオリティ (パラメータ "ChannelPriority") を取得または設定します。
        /// </summary>
        public int ChannelPriority
        {
            get { return (int)Parameters["ChannelPriority"]; }
            set { Parameters["ChannelPriority"] = value; }
        }

        /// <summary>
        /// 4 つのバンクスロットを取得します (要素数は固定です)。
        /// </summary>
        public IList<SoundSetBankReference> SoundSetBankReferences
        {
            get { return _bankReferences; }
        }

        /// <summary>
        /// 各バンクスロットが参照するサウンドセットバンクを、プロジェクト全体から名前で探して取得します。
        /// 未使用のスロットや見つからない名前は null です。
        /// </summary>
        public IList<SoundSetBank> SoundSetBanks
        {
            get
            {
                // Climbs to the topmost ancestor so banks anywhere in the tree are found. A sound
                // with no parent searches only its own descendants.
                var root = (Component)this;
                while (root.Parent != null)
                {
                    root = root.Parent;
                }

                // Banks are gathered once per call in document order. When several banks share a
                // name, the first in that order wins, and an empty slot name matches nothing and
                // gives null.
                var banks = root.Descendants().OfType<SoundSetBank>().ToArray();
                return _bankReferences
                    .Select(reference => banks.FirstOrDefault(bank => reference.TargetName.Length > 0 && bank.Name == reference.TargetName))
                    .ToArray();
            }
        }
    }
}
