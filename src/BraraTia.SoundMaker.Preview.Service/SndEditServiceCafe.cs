/*
 * Declares a realtime edit service variant that adds no behaviour of its own; its only constructor
 * passes the given forms-based invoker straight to the RealtimeEditService base.
 */
using BraraTia.SoundMaker.Preview;
using BraraTia.SoundFoundation.Projects;
using BraraTia.SoundFoundation.FileFormats;
using BraraTia.SoundFoundation.FileFormats.BraraTiaIntermediate;
using BraraTia.SoundFoundation.Windows.Forms;

namespace BraraTia.SoundMaker.Preview.Service
{
    /// <summary>
    /// ＳＮＤーＥＤＩＴ いんたーふぇーす
    /// </summary>
    public class SndEditServiceCafe : RealtimeEditService
    {
        public SndEditServiceCafe(FormsBasedInvoker invoker)
            : base(invoker)
        {
        }
    }
}
