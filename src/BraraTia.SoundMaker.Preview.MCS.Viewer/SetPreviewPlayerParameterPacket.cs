/*
 * Handles the viewer's reply to packet type 850. Read discards the reply body, which is one Int32,
 * and then sets the static Received flag. The tool-side SetPreviewPlayerParameterPacket.Write
 * clears that flag before sending. Target is stored statically, and Read does not use it.
 */
using System;

using BraraTia.SoundMaker.Framework.Preview.Communications;
using BraraTia.SoundMaker.Framework.Preview.Communications.Viewer;

namespace BraraTia.SoundMaker.Preview.MCS.Viewer
{
    public class SetPreviewPlayerParameterPacket : ViewerPacket
    {
        #region プロパティ
        /// <summary>
        /// SetPreverPlayerParameterの対象となる SoundPreviewPlayer クラス
        /// </summary>
        public static PreviewPlayerCafe Target
        {
            // Static, so one target is shared by all instances of this packet.
            get { return _previewPlayer; }
            set { _previewPlayer = value; }
        }

        /// <summary>
        /// パケットがレシーブされたらtrue
        /// </summary>
        public static bool Received
        {
            // Starts true and is cleared only by the tool-side Write, so it reads false while a
            // parameter packet is waiting for its reply.
            get { return SetPreviewPlayerParameterPacket._received; }
            set { SetPreviewPlayerParameterPacket._received = value; }
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// パケットタイプ
        /// </summary>
        public override UInt16 PacketType
        {
            // Matches the tool-side packet type so Create routes the reply to this class.
            get { return 850; }
        }
        #endregion

        #region 内部変数
        /// <summary>
        /// SetPreverPlayerParameterの対象となる SoundPreviewPlayer クラス
        /// </summary>
        private static PreviewPlayerCafe _previewPlayer = null;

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
			// 応答パケットの本体を読み捨てる
            reader.ReadInt32();

            // 受信完了
            _received = true;
        }
        #endregion
    }
}
