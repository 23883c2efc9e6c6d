/*
 * Lets the framework's ProtocolSoundReader read MCS traffic by wrapping the given stream in an
 * MCSStream.
 */
using BraraTia.SoundMaker.Framework.Preview.Communications;
using System.IO;
using System.Net.Sockets;

namespace BraraTia.Cafe.Preview.MCS
{
    /// <summary>
    /// フレームワーク側で ProtocolSoundReader での受信に MCSStream を使える様に拡張します。
    /// </summary>
    public class MCSProtocolSoundReader : ProtocolSoundReader
    {
        /// <summary>
        /// leaveOpen, false by default, is passed to MCSStream along with the stream.
        /// </summary>
        public MCSProtocolSoundReader( Stream stream, bool leaveOpen = false)
            : base( new MCSStream( stream, leaveOpen ) ){}
    }
}
