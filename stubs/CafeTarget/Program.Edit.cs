// Cafe 開発機のサウンドランタイムのリアルタイム編集(SndEdit)の代替: sync / ctrl / func チャンネルと、その入力行。
using System;
using System.IO;

namespace CafeTarget
{
    public static partial class Program
    {
        /// <summary>
        /// realtime-edit の sync(MCS_54086)・func(MCS_54087)・ctrl(MCS_54088)チャンネルを追加し、
        /// その操作の入力行("heartbeat on|off"、"handle N LABEL STATE")を受け付けます。
        /// </summary>
        static partial void AddEditChannels(HostIOServer server, Target target)
        {
            var edit = new EditChannels();
            server.AddChannel("MCS_54086", edit.ServeSync);
            server.AddChannel("MCS_54087", EditChannels.ServeFunc);
            server.AddChannel("MCS_54088", edit.ServeCtrl);
            Console.SetIn(new EditInput(Console.In, edit));
        }

        /// <summary>
        /// 標準入力の行を先に見て、realtime-edit の操作の行を取り除きます(残りの行は Main が読みます)。
        /// </summary>
        private class EditInput : TextReader
        {
            private readonly TextReader _inner;
            private readonly EditChannels _edit;

            public EditInput(TextReader inner, EditChannels edit)
            {
                _inner = inner;
                _edit = edit;
            }

            public override string ReadLine()
            {
                string line;
                while ((line = _inner.ReadLine()) != null && _edit.Command(line))
                {
                }
                return line;
            }
        }
    }
}
