/*
 * Reads the command at a given offset of a loaded sequence file straight from memory and turns it
 * into track-allocation flags. Bit 0 is always set. When the opcode is the allocate-track command,
 * its two operand bytes supply the higher bits: bytes FE 12 34 give 0x00000001 | 0x1200 | 0x34 =
 * 0x1235.
 */
using System.Runtime.InteropServices;
using BraraTia.ToolDevelopmentKit;
using SoundRuntimeCafe = BraraTia.SoundRuntime;

namespace BraraTia.SoundMaker
{
    /// <summary>
    /// SeqFileReaderの拡張メソッドのクラス
    /// </summary>
    internal static class SeqFileReaderCafeExtension
    {
        private const byte Command_MmlAllocTrack = 0xFE;

        /// <summary>
        /// 指定されたオフセットからアロケートトラックを実行するコマンドを取得します。
        /// </summary>
        /// <param name="reader">シーケンスファイルのリーダー</param>
        /// <param name="commandOffset">取得したいコマンドのファイル先頭からのオフセット</param>
        /// <returns>アロケートトラックを実行するコマンド</returns>
        public static uint GetAllocateTrackFlags( this SoundRuntimeCafe.SeqFileReaderCafe reader, long commandOffset )
        {
            Ensure.Argument.NotNull( reader );
            Ensure.Argument.True( commandOffset >= 0 );

            // ポインタから命令を取得
            var pointer = reader.GetBaseAddress().ToInt64();
            // All three bytes are read before the opcode is checked, so offset through offset + 2
            // must lie in readable memory.
            var commandByte1 = Marshal.ReadByte( (System.IntPtr)( pointer + commandOffset + 0 ) ); // トラックを割り当て実行した命令
            var commandByte2 = Marshal.ReadByte( (System.IntPtr)( pointer + commandOffset + 1 ) );
            var commandByte3 = Marshal.ReadByte( (System.IntPtr)( pointer + commandOffset + 2 ) );

            // コマンドが見つからなければすべてのトラックを割り当てる
            if ( Command_MmlAllocTrack != commandByte1 )
            {
                // Any other opcode yields just the allocate bit, 0x00000001.
                return 1;                            // AllocTrack
            }

            // Allocトラックフラグを返す
            return 0x00000001u         | // AllocTrack
                   ( (uint)commandByte2 << 8 ) | // Channel High
                   ( commandByte3 );       // Channel Low
        }
    }
}
