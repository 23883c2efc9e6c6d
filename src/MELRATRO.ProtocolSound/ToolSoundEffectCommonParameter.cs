using System;
using BraraTia.SoundMaker.Framework.Preview.Communications;

namespace MELRATRO.ProtocolSound
{
    /// <summary>
    /// エフェクトパラメータの共通部分です。
    /// 1 アイテムは共通部分 12 バイトと種別ごとの値（4 バイトずつ）を 0 で埋めて 56 バイトにしたものです。
    /// </summary>
    public struct ToolSoundEffectCommonParameter
    {
        /// <summary>
        /// 1 アイテムのバイト数
        /// </summary>
        public const int Size = 56;

        public ToolSoundAuxBusType busType;
        public uint effectIndex;
        public ToolSoundEffectType effectType;

        /// <summary>
        /// 共通部分と種別ごとの値を書き込み、Size バイトまで 0 で埋めます。
        /// </summary>
        /// <param name="writer">書き込みストリーム</param>
        /// <param name="values">種別ごとの値（float は ToUInt32 で変換したもの）</param>
        public void Write(ProtocolSoundWriter writer, params uint[] values)
        {
            writer.Write((uint)this.busType);
            writer.Write(this.effectIndex);
            writer.Write((uint)this.effectType);

            foreach (uint value in values)
            {
                writer.Write(value);
            }

            for (int i = 3 + values.Length; i < Size / 4; i++)
            {
                writer.Write(0u);
            }
        }

        /// <summary>
        /// float をビット列のまま uint にします。
        /// </summary>
        public static uint ToUInt32(float value)
        {
            return BitConverter.ToUInt32(BitConverter.GetBytes(value), 0);
        }
    }
}
