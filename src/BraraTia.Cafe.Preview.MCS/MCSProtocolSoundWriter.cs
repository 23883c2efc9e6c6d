/*
 * Lets ProtocolSoundWriter write through an MCSStream wrapped around the given stream; with the
 * default leaveOpen of false, disposing that wrapper also closes the given stream.
 */
using System.IO;
using BraraTia.SoundMaker.Framework.Preview.Communications;

namespace BraraTia.Cafe.Preview.MCS
{
    /// <summary>
    /// フレームワーク側で ProtocolSoundWriter での送信に MCSStream を使える様に拡張します(MCSProtocolSoundReader の対)。
    /// </summary>
    public class MCSProtocolSoundWriter : ProtocolSoundWriter
    {
        public MCSProtocolSoundWriter(Stream stream, bool leaveOpen = false)
            : base(new MCSStream(stream, leaveOpen))
        {
        }
    }
}
