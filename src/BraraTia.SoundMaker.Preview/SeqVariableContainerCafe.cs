/*
 * Keeps a fixed-size list of sequence variables under a container ID and moves their values to and
 * from the protocol sound structures. Each variable's change handler marks the container dirty and
 * tries to raise the container's ValueChanged through the preview manager's invoke control.
 * Callers changing many variables bracket the changes with LockVariableChangedEvent and
 * UnlockVariableChangedEvent, so one notification goes out at unlock instead of one per variable;
 * Read does this itself. Write sends either the ID header alone or the header with the values, and
 * GetWritableSize reports the matching size.
 */
using System;
using BraraTia.SoundMaker.Framework.Preview.Communications;

using MELRATRO.ProtocolSound;

namespace BraraTia.SoundMaker.Preview
{
    /// <summary>
    /// シーケンスサウンドで利用する変数コンテナを表現します。
    /// </summary>
    public class SeqVariableContainerCafe
    {
        public const uint InvalidTrackNo = 0xFFFFFFFFU;

        /// <summary>
        /// Also the upper bound that the ID class accepts for track numbers, and the number of
        /// track sets built per player.
        /// </summary>
        public const UInt32 TrackCount = 16;
        public const UInt32 DefaultVariableCount = 16;
        public const UInt32 MaxVariableCount = 128;

        bool _variableChangedEventLocked = false;
        /// <summary>
        /// Records a change that has not been reported yet. It stays set until a dispatch gets
        /// through.
        /// </summary>
        bool _variableChangedDirty = false;

        SeqVariableContainerIDCafe _id = SeqVariableContainerIDCafe.InvalidID;
        SeqVariableCollectionCafe _variables = new SeqVariableCollectionCafe();



        public SeqVariableContainerCafe(SeqVariableContainerIDCafe id)
            : this(id, SeqVariableCafe.InvalidValue, DefaultVariableCount)
        {
        }

        public SeqVariableContainerCafe(SeqVariableContainerIDCafe id, Int32 initValue)
            : this(id, initValue, DefaultVariableCount)
        {
        }

        /// <summary>
        /// Creates variableCount variables numbered from 0, each starting at initValue. A null ID
        /// throws before anything is built.
        /// </summary>
        public SeqVariableContainerCafe(SeqVariableContainerIDCafe id, Int32 initValue, uint variableCount)
        {
            if (null == id)
            {
                throw new ArgumentNullException();
            }

            Initialize(id, variableCount, initValue);
        }



        /// <summary>
        /// 変数コンテナ ID を取得します。
        /// </summary>
        public SeqVariableContainerIDCafe ID
        {
            get { return _id; }
        }

        /// <summary>
        /// 変数のコレクションを反復処理するための列挙子を取得します。
        /// </summary>
        public SeqVariableCollectionCafe Variables
        {
            get { return _variables; }
        }

        /// <summary>
        /// この変数コンテナに含まれるシーケンスサウンド変数の値が変更されたときに発生します。
        /// このイベントは、変数の値が変更されるたびに発生します。変数の変更が特定のネットワーク処理を引き起こす場合、
        /// そのタイミングを調整しなければならないことに注意してください。
        /// このイベントは、変数の変更を複数回行う場合に発生回数とパフォーマンスのオーバーヘッドが増加する原因となります。
        /// これを避けるためには、LockVariableChangedEvent メソッドおよび UnlockVariableChangedEvent メソッドを利用してイベント発生回数を調整します。
        /// </summary>
        public event EventHandler ValueChanged;



        /// <summary>
        /// The size matches what Write produces for the same flag: the header structure alone, or
        /// the whole container.
        /// </summary>
        public int GetWritableSize(bool withoutSeqVariables)
        {
            int size;
            if (withoutSeqVariables)
            {
                size = ToolSoundSeqVariableContainerHeader.Size;
            }
            else
            {
                size = ToolSoundSeqVariableContainer.Size;
            }

            return size;
        }

        /// <summary>
        /// プロトコルサウンド通信インターフェイスから情報を取得し、
        /// この変数コンテナに反映します。
        /// </summary>
        /// <param name="reader">通信インターフェイスを表現するオブジェクト</param>
        public void Read(ProtocolSoundReader reader)
        {
            var src = new ToolSoundSeqVariableContainer();

            src.Read(reader);

            Validate(src);

            // Locking collapses up to 16 change events into one notification at unlock.
            LockVariableChangedEvent();
            {
                // Only the first DefaultVariableCount (16) entries are exchanged, here and in
                // ToStruct, whatever count the container was built with.
                for (int i = 0; i < DefaultVariableCount; ++i)
                {
                    _variables[i].Value = src.variables[i];
                }
            }
            UnlockVariableChangedEvent();
        }

        /// <summary>
        /// プロトコルサウンド通信インターフェイスに
        /// この変数コンテナの情報を書き込みます。
        /// </summary>
        /// <param name="writer">通信インターフェイスを表現するオブジェクト</param>
        public void Write(ProtocolSoundWriter writer, bool withoutSeqVariables)
        {
            if (null == writer)
            {
                throw new ArgumentNullException("writer");
            }

            if (withoutSeqVariables)
            {
                ToStructWithoutVariables().Write(writer);
            }
            else
            {
                ToStruct().Write(writer);
            }
        }



        /// <summary>
        /// 値の変更通知イベントをロックします。
        /// </summary>
        public void LockVariableChangedEvent()
        {
            _variableChangedEventLocked = true;
        }

        /// <summary>
        /// 値の変更通知イベントをアンロックします。
        /// </summary>
        public void UnlockVariableChangedEvent()
        {
            // Locking does not nest: one unlock ends any number of lock calls, and unlocking an
            // unlocked container does nothing.
            if (!_variableChangedEventLocked)
            {
                return;
            }

            _variableChangedEventLocked = false;

            if (_variableChangedDirty)
            {
                DispatchValueChangedEvent();
            }
        }



        private void Initialize(SeqVariableContainerIDCafe id, uint variableCount, Int32 initValue)
        {

            _variables.Clear();

            for (uint i = 0; i < variableCount; ++i)
            {
                var v = new SeqVariableCafe(i, initValue);
                // The subscription lets any variable's value change mark the whole container
                // dirty.
                v.ValueChanged += OnVariableValueChanged;

                _variables.Add(v);
            }

            _id = id;
        }

        private void Validate(ToolSoundSeqVariableContainer target)
        {
            return; //補正しない
        }

        private ToolSoundSeqVariableContainerHeader ToStructWithoutVariables()
        {
            // Only the ID fields go here; ToStruct adds the values.
            return new ToolSoundSeqVariableContainerHeader()
            {
                variableType = _id.Type,
                previewPlayerIndex = _id.PreviewPlayerIndex,
                trackNo = _id.TrackNo,
            };
        }

        private ToolSoundSeqVariableContainer ToStruct()
        {
            var comm = new ToolSoundSeqVariableContainer();

            comm.header = ToStructWithoutVariables();

            for (int i = 0; i < DefaultVariableCount; ++i)
            {
                comm.variables[i] = _variables[i].Value;
            }

            return comm;
        }

        private void DispatchValueChangedEvent()
        {
            if (_variableChangedEventLocked)
            {
                return;
            }

            // The event runs through InvokeControl's Invoke with this container as sender.
            if (_variableChangedDirty && ValueChanged != null)
            {
                // Without an invoke control, the method returns before clearing the dirty flag, so
                // a later dispatch reports the change.
                if (null == PreviewManagerCafe.Instance.InvokeControl)
                {
                    return;
                }

                PreviewManagerCafe.Instance.InvokeControl.Invoke(
                    ValueChanged,
                    new object[] { this, new EventArgs() }
                );
            }

            // This point is also reached when nobody subscribes, so changes made with no listener
            // are not reported later.
            _variableChangedDirty = false;
        }



        private void OnVariableValueChanged(object sender, EventArgs e)
        {
            _variableChangedDirty = true;

            DispatchValueChangedEvent();
        }
    }
}
