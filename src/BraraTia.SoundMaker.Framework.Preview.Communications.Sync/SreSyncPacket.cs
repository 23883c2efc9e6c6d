using System;

namespace BraraTia.SoundMaker.Framework.Preview.Communications.Sync
{
    /// <summary>
    /// リアルタイム編集の同期(ハートビート)のタイムアウトを管理します。
    /// 最後のハートビートから TimeOut ミリ秒たつと DoTimeOut が true になります。
    /// </summary>
    public static class SreSyncPacket
    {
        private static volatile int _lastSyncTick = Environment.TickCount;
        private static volatile int _timeOut = 3000;

        /// <summary>
        /// タイムアウトまでの時間[ms](既定 3000)
        /// </summary>
        public static int TimeOut
        {
            get { return _timeOut; }
            set { _timeOut = value; }
        }

        /// <summary>
        /// 最後のハートビートからタイムアウト時間が過ぎたか
        /// </summary>
        public static bool DoTimeOut
        {
            get { return unchecked(Environment.TickCount - _lastSyncTick) > _timeOut; }
        }

        /// <summary>
        /// タイムアウトの計測をやり直します(接続時とハートビート受信時)。
        /// </summary>
        public static void ResetTimeOut()
        {
            _lastSyncTick = Environment.TickCount;
        }
    }
}
