/*
 * Base for error replies to tool packets. Create receives the header and the tool packet being
 * answered but ignores both, so callers must handle a null result.
 */
using BraraTia.SoundMaker.Framework.Preview.Communications.Tool;

namespace BraraTia.SoundMaker.Framework.Preview.Communications.Error
{
    /// <summary>
    /// ツールパケットへのエラー応答の基底です。
    /// </summary>
    public abstract class ErrorPacket : CommPacket
    {
        /// <summary>
        /// エラー応答のパケットを作成します。エラー応答を返すツールパケットはまだ無いので、常に null(呼び出し側がペイロードを読み捨てます)です。
        /// </summary>
        public static ErrorPacket Create(CommPacketHeader header, ToolPacket packet)
        {
            return null;
        }
    }
}
