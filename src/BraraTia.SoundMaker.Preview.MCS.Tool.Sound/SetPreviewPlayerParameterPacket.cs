/*
 * Sends the full playback settings of one preview player as packet type 850. Send returns when not
 * connected, and the constructor rejects a null player. Write reads the player's Paramters at
 * write time, not when the packet is built, and copies them into a ToolSoundPreviewPlayerParameter
 * written after the header. Because of that, Compress can safely drop a newer packet for the same
 * player: the queued packet will carry the latest values when it is written. Write also clears
 * Viewer.SetPreviewPlayerParameterPacket.Received, which the viewer-side class of the same type
 * sets when the reply arrives.
 */
using System;

using BraraTia.SoundMaker.Framework.Preview.Communications;
using BraraTia.SoundMaker.Framework.Preview.Communications.Tool;
using BraraTia.SoundMaker.Framework.Preview.Communications.Error;

using MELRATRO.ProtocolSound;
using LORVELIN.ProtocolSound;

namespace BraraTia.SoundMaker.Preview.MCS.Tool.Sound
{
    public class SetPreviewPlayerParameterPacket : ToolSoundPacket
    {
        #region Private Fields
        /// <summary>
        /// 送信先のプレビュープレーヤー
        /// </summary>
        private PreviewPlayerCafe _previewPlayer;
        #endregion

        #region Public Methods
        /// <summary>
        /// 送信
        /// </summary>
        /// <param name="previewPlayer"></param>
        public static void Send(PreviewPlayerCafe previewPlayer)
        {
            // connectしていない時は無視
            if (!CommManager.Instance.IsConnected)
            {
                // No connection means nothing is queued.
                return;
            }

            ToolPacket.SendPacket(
                new SetPreviewPlayerParameterPacket(previewPlayer));
        }
        #endregion

        #region Constructor
        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="previewPlayer">送信ツールのプレビュープレーヤー</param>
        public SetPreviewPlayerParameterPacket(PreviewPlayerCafe previewPlayer)
        {
            if (previewPlayer == null)
            {
                // Rejecting null here keeps every packet tied to a player, which Write and
                // Compress both rely on.
                throw new ArgumentNullException("previewPlayer");
            }

            this._previewPlayer = previewPlayer;
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// パケットタイプ
        /// </summary>
        public override UInt16 PacketType
        {
            // Must match the viewer-side SetPreviewPlayerParameterPacket type (850) so the reply
            // is routed to it.
            get { return 850; }
        }

        /// <summary>
        /// パケットサイズ
        /// </summary>
        public override UInt16 Size
        {
            // The body is exactly one ToolSoundPreviewPlayerParameter.
            get { return ToolSoundPreviewPlayerParameter.Size; }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// 圧縮
        /// </summary>
        /// <param name="nextPacket">次に送られて来るパケット</param>
        /// <returns>圧縮可能ならtrue;直前のパケットにnextPacketを加えたらtrue</returns>
        public override bool Compress(BraraTia.SoundMaker.Framework.Preview.Communications.Tool.ToolPacket nextPacket)
        {
            // 別のパケットなので圧縮不要
            if (!(nextPacket is SetPreviewPlayerParameterPacket))
            {
                // A packet of another class is never merged.
                return false;
            }

            SetPreviewPlayerParameterPacket packet
                = nextPacket as SetPreviewPlayerParameterPacket;
            // プレビュープレーヤーが違うので圧縮不要
            if (this._previewPlayer != packet._previewPlayer)
            {
                return false;
            }

            // Dropping the newer packet is fine because the queued packet reads the same player's
            // current values when written.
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
            Viewer.SetPreviewPlayerParameterPacket.Received = false;
            // ヘッダー
            CommPacketHeader header = CreateHeader();
            header.Write(writer);

            // プレビュープレーヤーパラメータ
            ToolSoundPreviewPlayerParameter parameter = new ToolSoundPreviewPlayerParameter();
            // プレビュープレーヤインデックス
            parameter.previewPlayerIndex = this._previewPlayer.Index;
            // サウンドパラメータ
            parameter.volume = this._previewPlayer.Paramters.Volume;
            // Each value is read from the player at this moment, so changes made while the packet
            // waited in the queue are included.
            parameter.pitch = this._previewPlayer.Paramters.Pitch;
            parameter.pan = this._previewPlayer.Paramters.Pan;
            parameter.surroundPan = this._previewPlayer.Paramters.SurroundPan;
            parameter.mainPan = this._previewPlayer.Paramters.MainPan;
            parameter.mainSurroundPan = this._previewPlayer.Paramters.MainSurroundPan;
            parameter.drcPan = this._previewPlayer.Paramters.DrcPan;
            parameter.drcSurroundPan = this._previewPlayer.Paramters.DrcSurroundPan;
            parameter.lpfFrequency = this._previewPlayer.Paramters.LpfFrequency;
            // The stored biquad type is converted to the protocol's biquad type before sending.
            parameter.biquadType = BiquadTypeConverter.ConvertToToolSoundBiquadType(
                this._previewPlayer.Paramters.BiquadType);
            parameter.biquadValue = this._previewPlayer.Paramters.BiquadValue;
            parameter.startOffsetTime = this._previewPlayer.Paramters.StartOffsetTime;
            // The Boolean Enabled is sent as an integer: true becomes 1 and false becomes 0.
            parameter.mainOutEnabled
                = this._previewPlayer.Paramters.MainOut.Enabled == true ? 1 : 0;
            parameter.drcOutEnabled
                = this._previewPlayer.Paramters.DrcOut.Enabled == true ? 1 : 0;
            // The protocol has one field per remote output, so the switch maps indices 0 to 3 to
            // the fields remote0 to remote3. RemoteOut must hold at least 4 entries.
            for (int i = 0; i < 4; ++i)
            {
                switch( i )
                {
                case 0:
                    // Same encoding as above: enabled becomes 1, disabled becomes 0.
                    parameter.remote0OutEnabled = (this._previewPlayer.Paramters.RemoteOut[i].Enabled == true) ? 1 : 0;
                    break;
                case 1:
                    parameter.remote1OutEnabled = (this._previewPlayer.Paramters.RemoteOut[i].Enabled == true) ? 1 : 0;
                    break;
                case 2:
                    parameter.remote2OutEnabled = (this._previewPlayer.Paramters.RemoteOut[i].Enabled == true) ? 1 : 0;
                    break;
                case 3:
                    parameter.remote3OutEnabled = (this._previewPlayer.Paramters.RemoteOut[i].Enabled == true) ? 1 : 0;
                    break;
                default:
                    break;
                }
            }
            // The main and DRC volumes are copied as they are; only the enabled flags were
            // converted.
            parameter.mainOutVolume = this._previewPlayer.Paramters.MainOut.Volume;
            parameter.drcOutVolume = this._previewPlayer.Paramters.DrcOut.Volume;
            // The remote output volumes use the same index-to-field mapping as the enabled flags
            // above.
            for (int i = 0; i < 4; ++i)
            {
                switch( i )
                {
                case 0:
                    parameter.remote0OutVolume
                        = this._previewPlayer.Paramters.RemoteOut[i].Volume;
                    break;
                case 1:
                    parameter.remote1OutVolume
                        = this._previewPlayer.Paramters.RemoteOut[i].Volume;
                    break;
                case 2:
                    parameter.remote2OutVolume
                        = this._previewPlayer.Paramters.RemoteOut[i].Volume;
                    break;
                case 3:
                    parameter.remote3OutVolume
                        = this._previewPlayer.Paramters.RemoteOut[i].Volume;
                    break;
                default:
                    break;
                }
            }
            // The send levels for the main, main-output and DRC-output paths are copied as they
            // are, for the main bus and aux A, B and C.
            parameter.mainSend = this._previewPlayer.Paramters.MainSend;
            parameter.effectAuxASend
                = this._previewPlayer.Paramters.EffectAuxASend;
            parameter.effectAuxBSend
                = this._previewPlayer.Paramters.EffectAuxBSend;
            parameter.effectAuxCSend
                = this._previewPlayer.Paramters.EffectAuxCSend;
            parameter.mainMainSend
                = this._previewPlayer.Paramters.MainMainSend;
            parameter.mainEffectAuxASend
                = this._previewPlayer.Paramters.MainEffectAuxASend;
            parameter.mainEffectAuxBSend
                = this._previewPlayer.Paramters.MainEffectAuxBSend;
            parameter.mainEffectAuxCSend
                = this._previewPlayer.Paramters.MainEffectAuxCSend;
            parameter.drcMainSend
                = this._previewPlayer.Paramters.DrcMainSend;
            parameter.drcEffectAuxASend
                = this._previewPlayer.Paramters.DrcEffectAuxASend;
            parameter.drcEffectAuxBSend
                = this._previewPlayer.Paramters.DrcEffectAuxBSend;
            parameter.drcEffectAuxCSend
                = this._previewPlayer.Paramters.DrcEffectAuxCSend;
            // The three fade frame counts are cast to int to fit the protocol fields.
            parameter.fadeInFrames 
                = (int)this._previewPlayer.Paramters.FadeInFrames;
            parameter.fadeOutFrames 
                = (int)this._previewPlayer.Paramters.FadeOutFrames;
            parameter.pauseFadeFrames
                = (int)this._previewPlayer.Paramters.PauseFadeFrames;
            // TracksParameter must hold at least ToolSoundPreviewPlayerParameter.TrackCount
            // entries.
            for (int i = 0; i < ToolSoundPreviewPlayerParameter.TrackCount; i++)
            {
                // Mute is the inverse of Enabled: an enabled track is sent with mute false.
                parameter.tracksMute[i]
                    = !this._previewPlayer.Paramters.TracksParameter[i].Enabled;
                parameter.tracksVolume[i]
                    = this._previewPlayer.Paramters.TracksParameter[i].Volume;
            }
            // The whole parameter structure is written in one call right after the header.
            parameter.Write(writer);

            return header;
        }
        #endregion

    }
}
