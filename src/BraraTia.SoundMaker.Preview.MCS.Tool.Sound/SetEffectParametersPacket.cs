/*
 * Sends the effect parameters for one effect device type as packet type 840. The body is the
 * device type value, then a ToolSoundItemContainer header, then each set's Selected parameter.
 * Each parameter takes ToolSoundEffectCommonParameter.Size bytes. Size adds a fixed 16 bytes to
 * the parameters' total. Write clears Viewer.SetEffectParametersPacket.Received before writing.
 * Compress accepts any following packet of this class, so a newer packet is dropped whenever one
 * is already queued, whatever its device type or values.
 */
using System;

using BraraTia.SoundMaker.Framework.Preview.Communications;
using BraraTia.SoundMaker.Framework.Preview.Communications.Tool;
using BraraTia.SoundMaker.Framework.Preview.Communications.Error;

using MELRATRO.ProtocolSound;

namespace BraraTia.SoundMaker.Preview.MCS.Tool.Sound
{
    /// <summary>
    /// 効果エフェクトパラメータの設定パケット
    /// </summary>
    class SetEffectParametersPacket : ToolSoundPacket
    {
        #region Private Fields
        /// <summary>
        /// 送信する効果エフェクトパラメータのコレクション
        /// </summary>
        EffectParameterCollectionCafe _parameterSets;

        /// <summary>
        /// エフェクトデバイスのタイプ
        /// </summary>
        uint _deviceTypeValue;
        #endregion

        #region Constructor
        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="parameterSets">送信するディレイパラメータのコレクション</param>
        public SetEffectParametersPacket(
            EffectParameterCollectionCafe parameterSets, uint deviceTypeValue)
        {
            // Only the references are kept; the values are read from the sets when Write runs.
            this._parameterSets = parameterSets;
            this._deviceTypeValue = deviceTypeValue;
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// パケットタイプ
        /// </summary>
        public override UInt16 PacketType
        {
            get { return 840; }
        }

        /// <summary>
        /// パケットサイズ
        /// </summary>
        public override UInt16 Size
        {
            // For example, with 3 parameter sets Size is 16 + 3 ×
            // ToolSoundEffectCommonParameter.Size. The result is truncated to UInt16.
            get { return (UInt16)( 16 + this.EffectParametersSize ); }
        }

        /// <summary>
        /// 効果エフェクトパラメータのサイズ
        /// </summary>
        private UInt16 EffectParametersSize
        {
            get
            {
                // Every set adds the same fixed size, matching the single itemSize written to the
                // container.
                return (UInt16)(ToolSoundEffectCommonParameter.Size * this._parameterSets.Count);
            }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// 送信
        /// </summary>
        /// <param name="parameterSets">送信する効果エフェクトパラメータのコレクション</param>
        public static void Send(
            EffectParameterCollectionCafe parameterSets, uint deviceTypeValue)
        {
            // connectしていない時は無視
            if (!CommManager.Instance.IsConnected)
            {
                // With no connection, nothing is queued.
                return;
            }

            ToolPacket.SendPacket(
                new SetEffectParametersPacket(parameterSets, deviceTypeValue));
        }

        /// <summary>
        /// 圧縮
        /// </summary>
        /// <param name="nextPacket">次に送られて来るパケット</param>
        /// <returns>圧縮可能ならtrue;直前のパケットにnextPacketを加えたらtrue</returns>
        public override bool Compress(ToolPacket nextPacket)
        {
            // 別のパケットなので圧縮不要
            if (!(nextPacket is SetEffectParametersPacket))
            {
                // Only a packet of another class keeps its place in the queue.
                return false;
            }

            // Device type and parameter values are not compared here.
            return true;
        }

        /// <summary>
        /// 読み込み
        /// </summary>
        /// <param name="reader">ビューワからの読み込み用ストリーム</param>
		/// <param name="header">ビューワからの読み込み時ヘッダー</param>
        public override void Read(ProtocolSoundReader reader, CommPacketHeader header)
        {
        }

        /// <summary>
        /// 書き込み
        /// </summary>
        /// <param name="writer">ビューワへの書き込み用ストリーム</param>
        /// <returns>ヘッダー</returns>
        public override CommPacketHeader Write(ProtocolSoundWriter writer)
        {
            // The flag is cleared before the header is written.
            Viewer.SetEffectParametersPacket.Received = false;
            // ヘッダー
            CommPacketHeader header = CreateHeader();
            header.Write(writer);

            // エフェクトデバイスのタイプ
            writer.Write(this._deviceTypeValue);

            // アイテムコンテナのヘッダー
            ToolSoundItemContainer container = new ToolSoundItemContainer();
            // The items follow the container header directly.
            container.offsetForData = ToolSoundItemContainer.Size;
            container.itemCount = (UInt32)this._parameterSets.Count;
            // A fixed itemSize is used, so the viewer can step through the items at equal offsets.
            container.itemSize = ToolSoundEffectCommonParameter.Size;
            container.Write(writer);

            // パラメータ
            foreach (EffectParameterSetCafe parameterSet in this._parameterSets)
            {
                // Only each set's Selected entry is sent, one per set, in collection order.
                parameterSet.Selected.Write(writer);
            }

            return header;
        }
        #endregion
    }
}
