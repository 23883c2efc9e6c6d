/*
 * Carries one preview player's settings and serializes them in a fixed order. Write emits the 40
 * scalar fields in declaration order, then one byte per track for mute, then one float per track
 * for volume. With four bytes per scalar, that gives Size = 40 × 4 + 16 + 16 × 4 = 240 bytes.
 * Reordering the fields or the Write calls changes the byte layout.
 */
using BraraTia.SoundMaker.Framework.Preview.Communications;

namespace LORVELIN.ProtocolSound
{
    /// <summary>
    /// プレビュープレイヤのパラメータ(240 バイト)です。
    /// 40 個の 4 バイト値を宣言の順に、続いてトラックのミュート 16 バイト(1 なら消音)、トラックの音量 16 個の float です。
    /// </summary>
    public class ToolSoundPreviewPlayerParameter
    {
        /// <summary>
        /// トラック数
        /// </summary>
        public const int TrackCount = 16;

        /// <summary>
        /// 書き込まれるバイト数
        /// </summary>
        public const int Size = 40 * 4 + TrackCount + TrackCount * 4;

        public uint previewPlayerIndex;
        public float volume;
        public float pitch;
        public float pan;
        public float surroundPan;
        public float mainPan;
        public float mainSurroundPan;
        public float drcPan;
        public float drcSurroundPan;
        public float lpfFrequency;
        public ToolSoundBiquadType biquadType;
        public float biquadValue;
        public uint startOffsetTime;
        /// <summary>
        /// The output enable flags are ints and go through the int overload, like the fade frame
        /// counts.
        /// </summary>
        public int mainOutEnabled;
        public int drcOutEnabled;
        public int remote0OutEnabled;
        public int remote1OutEnabled;
        public int remote2OutEnabled;
        public int remote3OutEnabled;
        public float mainOutVolume;
        public float drcOutVolume;
        public float remote0OutVolume;
        public float remote1OutVolume;
        public float remote2OutVolume;
        public float remote3OutVolume;
        public float mainSend;
        public float effectAuxASend;
        public float effectAuxBSend;
        public float effectAuxCSend;
        public float mainMainSend;
        public float mainEffectAuxASend;
        public float mainEffectAuxBSend;
        public float mainEffectAuxCSend;
        public float drcMainSend;
        public float drcEffectAuxASend;
        public float drcEffectAuxBSend;
        public float drcEffectAuxCSend;
        public int fadeInFrames;
        public int fadeOutFrames;
        public int pauseFadeFrames;
        /// <summary>
        /// These are public fields. Write needs tracksMute to hold at least TrackCount entries and
        /// writes every element of tracksVolume, so both arrays must keep length 16 for Size to
        /// hold.
        /// </summary>
        public bool[] tracksMute = new bool[TrackCount];
        public float[] tracksVolume = new float[TrackCount];

        /// <summary>
        /// 書き込みます。
        /// </summary>
        public void Write(ProtocolSoundWriter writer)
        {
            writer.Write(previewPlayerIndex);
            writer.Write(volume);
            writer.Write(pitch);
            writer.Write(pan);
            writer.Write(surroundPan);
            writer.Write(mainPan);
            writer.Write(mainSurroundPan);
            writer.Write(drcPan);
            writer.Write(drcSurroundPan);
            writer.Write(lpfFrequency);
            // The enum is written as its u32 value, so None goes out as 0.
            writer.Write((uint)biquadType);
            writer.Write(biquadValue);
            writer.Write(startOffsetTime);
            writer.Write(mainOutEnabled);
            writer.Write(drcOutEnabled);
            writer.Write(remote0OutEnabled);
            writer.Write(remote1OutEnabled);
            writer.Write(remote2OutEnabled);
            writer.Write(remote3OutEnabled);
            writer.Write(mainOutVolume);
            writer.Write(drcOutVolume);
            writer.Write(remote0OutVolume);
            writer.Write(remote1OutVolume);
            writer.Write(remote2OutVolume);
            writer.Write(remote3OutVolume);
            writer.Write(mainSend);
            writer.Write(effectAuxASend);
            writer.Write(effectAuxBSend);
            writer.Write(effectAuxCSend);
            writer.Write(mainMainSend);
            writer.Write(mainEffectAuxASend);
            writer.Write(mainEffectAuxBSend);
            writer.Write(mainEffectAuxCSend);
            writer.Write(drcMainSend);
            writer.Write(drcEffectAuxASend);
            writer.Write(drcEffectAuxBSend);
            writer.Write(drcEffectAuxCSend);
            writer.Write(fadeInFrames);
            writer.Write(fadeOutFrames);
            writer.Write(pauseFadeFrames);
            // Each track's flag becomes exactly one byte: 1 for muted, 0 otherwise.
            var mute = new byte[TrackCount];
            for (int i = 0; i < TrackCount; i++)
            {
                mute[i] = (byte)(tracksMute[i] ? 1 : 0);
            }
            writer.Write(mute);
            // Unlike the mute loop, this writes as many elements as the array has.
            foreach (float value in tracksVolume)
            {
                writer.Write(value);
            }
        }
    }
}
