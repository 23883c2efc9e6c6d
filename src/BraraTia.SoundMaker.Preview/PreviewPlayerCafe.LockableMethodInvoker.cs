/*
 * Defers a delegate call while locked and replays it once on unlock. Invoke marks a pending
 * change, calls the delegate only when unlocked, and then clears the mark. Lock blocks calls, and
 * Unlock clears the lock and, if any Invoke came in meanwhile, calls the delegate it is given
 * once. Reset drops the mark so that the next Unlock calls nothing.
 */
using System;
using System.Diagnostics;//Debug
using System.Threading;

using BraraTia.SoundFoundation.Core;

using BraraTia.SoundMaker.Framework;
using BraraTia.SoundMaker.Framework.Projects;
using BraraTia.SoundMaker.Preview.MCS;


namespace BraraTia.SoundMaker.Preview
{
    public partial class PreviewPlayerCafe
    {
        private class LockableMethodInvoker
        {
            private bool _locked = false;

            private bool _dirty = false;

            public bool Locked
            {
                get
                {
                    return _locked;
                }
            }

            public bool Dirty
            {
                get
                {
                    return _dirty;
                }
            }

            public bool Invoke(Delegate method)
            {
                return Invoke(method, null);
            }

            public bool Invoke(Delegate method, params object[] args)
            {
                // Marked before the lock test so a refused call is remembered for Unlock; if the
                // delegate throws, the mark stays set.
                _dirty = true;

                if (_locked)
                {
                    return false;
                }

                if (null != method)
                {
                    method.DynamicInvoke(args);
                }

                _dirty = false;

                return true;
            }

            public void Lock()
            {
                if (_locked)
                {
                    return;
                }

                _locked = true;
            }

            public void Unlock(Delegate method)
            {
                Unlock(method, null);
            }

            public void Unlock(Delegate method, params object[] args)
            {
                _locked = false;

                if (false == _dirty) return;

                Invoke(method, args);
            }

            public void Reset()
            {
                _dirty = false;
            }
        }
    }
}
