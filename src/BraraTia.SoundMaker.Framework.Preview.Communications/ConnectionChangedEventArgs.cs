/*
 * Carries the name of a link and its new ConnectionState as event data; MCSSound compares Link
 * against known link names to pick which event to raise.
 */
using System;

namespace BraraTia.SoundMaker.Framework.Preview.Communications
{
    /// <summary>
    /// リンクの接続状態の変化を表すイベントデータです。
    /// </summary>
    public class ConnectionChangedEventArgs : EventArgs
    {
        /// <summary>
        /// リンク名と新しい状態を指定して作成します。
        /// </summary>
        public ConnectionChangedEventArgs(string link, ConnectionState state)
        {
            // Both values are stored as given, without checks, and the private setters keep them
            // fixed afterwards.
            Link = link;
            State = state;
        }

        /// <summary>
        /// 状態が変わったリンクの名前です。
        /// </summary>
        public string Link { get; private set; }

        /// <summary>
        /// 新しい状態です。
        /// </summary>
        public ConnectionState State { get; private set; }
    }
}
