/*
 * Asks the viewer for preview player state as header-only packet type 835. The constructor rejects
 * a null collection, and Send returns silently when CommManager reports no connection. Write
 * clears Viewer.GetSoundInformationPacket.Received; that viewer-side class uses the same type
 * number and sets the flag again when it reads the reply. Compress accepts any following request
 * of this class, so repeated requests waiting in the tool queue collapse into the one already
 * queued. Read throws if it is called.
 */
using System;

using BraraTia.SoundMaker.Framework.Preview.Communications;
using BraraTia.SoundMaker.Framework.Preview.Communications.Tool;
using BraraTia.SoundMaker.Framework.Preview.Communications.Error;

using MELRATRO.ProtocolSound;

namespace BraraTia.SoundMaker.Preview.MCS.Tool.Sound
{
    /// <summary>
    /// サウンドプレヴュー情報取得パケット
    /// </summary>
    public class GetSoundInformationPacket : ToolSoundPacket
    {
        #region Public Properties
        /// <summary>
        /// パケットタイプ
        /// </summary>
        public override UInt16 PacketType
        {
            // Must equal the viewer-side GetSoundInformationPacket type (835) for the reply to be
            // routed back.
            get { return 835; }
        }

        /// <summary>
        /// パケットサイズ
        /// </summary>
        public override UInt16 Size
        {
            // Size 0 means the header carries no body.
            get { return 0; }
        }
        #endregion

        #region Private Fields
        /// <summary>
        /// サウンドプレヴュー情報
        /// </summary>
        private PreviewPlayerInformationCollectionCafe _informations;
        #endregion

        #region Constructor
        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="informations">サウンドプレヴュー情報を保持するリスト</param>
        public GetSoundInformationPacket(PreviewPlayerInformationCollectionCafe informations)
        {
            if (informations == null)
            {
                // The null check runs before any packet is queued, so Send with a null collection
                // throws even when connected.
                throw new ArgumentNullException("informations");
            }
            this._informations = informations;
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// 送信
        /// </summary>
        /// <param name="informations">サウンドプレヴュー情報を保持するリスト</param>
        public static void Send(PreviewPlayerInformationCollectionCafe informations)
        {
            // connectしていない時は無視
            if (!CommManager.Instance.IsConnected)
            {
                // With no connection the request is dropped, not queued.
                return;
            }

            ToolPacket.SendPacket(new GetSoundInformationPacket(informations));
        }
        
        /// <summary>
        /// 圧縮
        /// </summary>
        /// <param name="nextPacket">パケット</param>
        /// <returns>圧縮可能ならtrue;直ぐ前のパケットにnextPacketを加えたらtrue</returns>
        public override bool Compress(BraraTia.SoundMaker.Framework.Preview.Communications.Tool.ToolPacket nextPacket)
        {
            // The type is the only test; the newer packet's collection is ignored and the queued
            // packet keeps its own.
            return (nextPacket is GetSoundInformationPacket);
        }

        /// <summary>
        /// 読み込み
        /// </summary>
        /// <param name="reader">ビューワからの読み込み</param>
		/// <param name="header">ビューワからの読み込み時ヘッダー</param>
        public override void Read(ProtocolSoundReader reader, CommPacketHeader header)
        {
            // This class is only ever written, never read.
            throw new Exception("unexpected call function");
        }

        /// <summary>
        /// 書き込み
        /// </summary>
        /// <param name="writer">ビューワへの書き込み</param>
        /// <returns>ヘッダー</returns>
        public override CommPacketHeader Write(ProtocolSoundWriter writer)
        {
            // The flag is cleared before the header is written.
            Viewer.GetSoundInformationPacket.Received = false;
            // ヘッダー
            CommPacketHeader header = CreateHeader();
            header.Write(writer);

            return header;
        }

        #endregion
    }
}
