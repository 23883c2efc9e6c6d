/*
 * Tracks whether the viewer's effect parameters need sending. Replacing the set, changing the
 * device type, or a change event from the set raises a flag. SetEffectParameters sends the set
 * with the device type only when the flag is up and a connection exists, then lowers the flag.
 */
using System;
using BraraTia.SoundMaker.Framework.Preview.Communications;
using BraraTia.SoundMaker.Preview.MCS.Tool.Sound;

namespace BraraTia.SoundMaker.Preview.MCS
{
    /// <summary>
    /// ビューワへエフェクトパラメータを送る部分です。
    /// </summary>
    public partial class MCSSound
    {
        private EffectParameterCollectionCafe _effectParameters;
        private uint _effectDeviceType;
        /// <summary>
        /// Volatile, so a value written on one thread is read fresh on another.
        /// </summary>
        private volatile bool _effectParametersChanged;

        /// <summary>
        /// ビューワへ送るエフェクトパラメータセットです（ホストが渡します）。
        /// </summary>
        public EffectParameterCollectionCafe EffectParameters
        {
            get { return _effectParameters; }
            set
            {
                // The handler moves from the old set to the new one, so changes in a replaced set
                // no longer raise the flag.
                if (_effectParameters != null)
                {
                    _effectParameters.EffectParameterChanged -= OnEffectParameterChanged;
                }

                _effectParameters = value;

                if (_effectParameters != null)
                {
                    _effectParameters.EffectParameterChanged += OnEffectParameterChanged;
                }

                // Raised even when the same instance or null is assigned; with null,
                // SetEffectParameters still returns early.
                _effectParametersChanged = true;
            }
        }

        /// <summary>
        /// エフェクトデバイスのタイプです（そのままビューワへ送ります）。
        /// </summary>
        public uint EffectDeviceType
        {
            get { return _effectDeviceType; }
            set
            {
                if (_effectDeviceType != value)
                {
                    _effectDeviceType = value;
                    _effectParametersChanged = true;
                }
            }
        }

        /// <summary>
        /// 前回の送信から後にエフェクトパラメータが変わっていれば、ビューワへ送ります。
        /// 接続していないときは何も送らず、次に接続しているときに送ります。
        /// </summary>
        public void SetEffectParameters()
        {
            if (_effectParameters == null || !_effectParametersChanged)
            {
                return;
            }

            if (CommManager.Instance == null || !CommManager.Instance.IsConnected)
            {
                return;
            }

            // Cleared before sending, so a change arriving during the send raises it again and is
            // sent next time; while disconnected it stays up for the next connected call.
            _effectParametersChanged = false;
            SetEffectParametersPacket.Send(_effectParameters, _effectDeviceType);
        }

        private void OnEffectParameterChanged(object sender, EventArgs e)
        {
            _effectParametersChanged = true;
        }
    }
}
