/*
 * Three states a link reports, from Disconnected to Connected.
 */
namespace BraraTia.SoundMaker.Framework.Preview.Communications
{
    /// <summary>
    /// リンクの接続状態です。
    /// </summary>
    public enum ConnectionState
    {
        Disconnected,
        Connecting,
        Connected,
    }
}
