/*
 * Holds the main and DRC output modes and writes them as two u32 values, main first.
 */
using BraraTia.SoundMaker.Framework.Preview.Communications;

namespace LORVELIN.ProtocolSound
{
    /// <summary>
    /// 出力モードの設定(8 バイト: メイン出力とDRC出力のモード)です。
    /// </summary>
    public struct ToolSoundOutputModeParameters
    {
        /// <summary>
        /// 書き込まれるバイト数
        /// </summary>
        public const int Size = 8;

        public ToolSoundOutputMode mainOutputMode;
        public ToolSoundOutputMode drcOutputMode;

        /// <summary>
        /// 書き込みます。
        /// </summary>
        public void Write(ProtocolSoundWriter writer)
        {
            // The order is fixed: main, then DRC, giving the 8 bytes that Size counts.
            writer.Write((uint)mainOutputMode);
            writer.Write((uint)drcOutputMode);
        }
    }
}
