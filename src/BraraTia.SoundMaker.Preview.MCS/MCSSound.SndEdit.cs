/*
 * Raises SndEditConnectionChanged for state changes of the realtime-edit link. OnConnectionChanged
 * forwards every non-viewer link here, and changes of any other link are dropped; Raise handles
 * UI-thread dispatch.
 */
using System;
using BraraTia.Cafe.Preview.MCS;
using BraraTia.SoundMaker.Framework.Preview.Communications;

namespace BraraTia.SoundMaker.Preview.MCS
{
    /// <summary>
    /// リアルタイム編集(SndEdit)のリンクの接続状態の通知
    /// </summary>
    public partial class MCSSound
    {
        /// <summary>
        /// リアルタイム編集のリンクが繋がったとき・切れたときに発生します。
        /// </summary>
        public event EventHandler<ConnectionChangedEventArgs> SndEditConnectionChanged;

        /// <summary>
        /// リアルタイム編集のリンクなら SndEditConnectionChanged を発生させます。
        /// </summary>
        partial void OnOtherLinkChanged(ConnectionChangedEventArgs e)
        {
            if (e.Link == MCSSndEditLink.LinkName)
            {
                Raise(SndEditConnectionChanged, e);
            }
        }
    }
}
