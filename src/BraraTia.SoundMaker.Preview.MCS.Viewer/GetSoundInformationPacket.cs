/*
 * Handles the viewer's reply to packet type 835 using two static members that tool-side code
 * shares. Target is the collection whose entries receive the reported state. Received starts true
 * and is cleared by the tool-side GetSoundInformationPacket.Write, then set again here. Read first
 * reads the item container header. With no Target it skips the rest of the body; otherwise it
 * reads each item and copies its state into the Target entry with the same index.
 */
using System;

using BraraTia.SoundMaker.Framework.Preview.Communications;
using BraraTia.SoundMaker.Framework.Preview.Communications.Viewer;

using MELRATRO.ProtocolSound;

namespace BraraTia.SoundMaker.Preview.MCS.Viewer
{
    /// <summary>
    /// データを送ります
    /// </summary>
    public class GetSoundInformationPacket : ViewerPacket
    {
        #region プロパティ
        /// <summary>
        /// サウンド情報を保持するコレクション
        /// </summary>
        public static PreviewPlayerInformationCollectionCafe Target
        {
            get { return GetSoundInformationPacket._informations; }
            set { GetSoundInformationPacket._informations = value; }
        }

        /// <summary>
        /// パケットがレシーブされたらtrue
        /// </summary>
        public static bool Received
        {
            get { return GetSoundInformationPacket._received; }
            set { GetSoundInformationPacket._received = value; }
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// パケットタイプ
        /// </summary>
        public override UInt16 PacketType
        {
            // Same type number as the tool-side request, so Create picks this class for the reply.
            get { return 835; }
        }

        #endregion

        #region 内部変数
        /// <summary>
        /// プレビュープレーヤー情報を保持する
        /// </summary>
        private static PreviewPlayerInformationCollectionCafe _informations = null;

        /// <summary>
        /// パケットがレシーブされたらtrue
        /// </summary>
        private static bool _received = true;
        #endregion


        #region Methods
        /// <summary> 
        /// 読み取り
        /// </summary> 
        /// <param name="reader">ビューワからの読み込み用ストリーム</param>
		/// <param name="header">ビューワからの読み込み時ヘッダー</param>
        public override void Read(ProtocolSoundReader reader, CommPacketHeader header)
        {
            // 受信完了
            _received = true;

            // The container header gives itemCount, which controls how many items follow.
            ToolSoundItemContainer itemContainer = new ToolSoundItemContainer();
            itemContainer.Read(reader);

            // Mapの指定がなければ読み捨て
            if (_informations == null)
            {
                // The container header was already read, so only the remaining header.Size minus
                // ToolSoundItemContainer.Size bytes are skipped. This keeps the stream aligned for
                // the next header.
                reader.ReadBytes((int)header.Size - ToolSoundItemContainer.Size);
                return;
            }

            // Every item is read, even those missing from Target, so the reader ends at the end of
            // the body.
            for (uint i = 0; i < itemContainer.itemCount; i++)
            {
                ToolSoundPreviewSoundInfomation src = new ToolSoundPreviewSoundInfomation();
                src.Read(reader);

                // The item's position i is the key. Items with no matching entry are read and
                // ignored.
                if (_informations.Contains(i))
                {
                    _informations[i].State = src.state;
                }
            }
        }
        #endregion
    }
}
