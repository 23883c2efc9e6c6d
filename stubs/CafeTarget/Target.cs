// Cafe 開発機のサウンドビューワの代替: プレビュープレイヤと変数の状態。
using System.Collections.Generic;
using System.Linq;

namespace CafeTarget
{
    /// <summary>
    /// ビューワの状態です。プレイヤ番号ごとにラベル・状態・ローカル変数・トラック変数を、ほかにグローバル変数を持ちます。
    /// </summary>
    public class Target
    {
        // プレイヤの状態(ツールの PreviewPlayerState と同じ番号)
        public const uint Disabled = 0;
        public const uint Stopped = 1;
        public const uint Preparing = 2;
        public const uint Playing = 3;
        public const uint Paused = 4;

        // 変数の種類(ツールの SeqVariableType と同じ番号)
        public const uint Global = 1;
        public const uint Local = 2;
        public const uint Track = 3;

        public const int VariableCount = 16;
        public const int TrackCount = 16;

        /// <summary>
        /// 値を設定しないことを表す変数の値
        /// </summary>
        public const int Unset = 32768;

        private static readonly string[] StateNames = { "Disabled", "Stopped", "Preparing", "Playing", "Paused" };

        private readonly SortedDictionary<uint, Player> _players = new SortedDictionary<uint, Player>();
        private readonly int[] _global = new int[VariableCount];

        /// <summary>
        /// プレビュープレイヤ 1 つの状態
        /// </summary>
        private class Player
        {
            public string Label = string.Empty;
            public uint State = Disabled;
            public readonly int[] Local = new int[VariableCount];
            public readonly int[][] Tracks = Enumerable.Range(0, TrackCount).Select(i => new int[VariableCount]).ToArray();
        }

        /// <summary>
        /// 状態の名前です。
        /// </summary>
        public static string StateName(uint state)
        {
            return state < StateNames.Length ? StateNames[state] : state.ToString();
        }

        /// <summary>
        /// すべてのプレイヤを止めます。
        /// </summary>
        public void Reset()
        {
            lock (_players)
            {
                foreach (Player player in _players.Values)
                {
                    player.State = player.Label.Length == 0 ? Disabled : Stopped;
                }
            }
        }

        /// <summary>
        /// ラベルを設定します(サウンドが変わるので止まります)。
        /// </summary>
        public uint SetLabel(uint index, string label)
        {
            lock (_players)
            {
                Player player = Get(index);
                player.Label = label;
                player.State = label.Length == 0 ? Disabled : Stopped;
                return player.State;
            }
        }

        /// <summary>
        /// 再生します(サウンドが無ければ何もしません)。
        /// </summary>
        public uint Play(uint index)
        {
            lock (_players)
            {
                Player player = Get(index);
                if (player.State != Disabled)
                {
                    player.State = Playing;
                }
                return player.State;
            }
        }

        /// <summary>
        /// 再生中なら一時停止し、一時停止中なら再開します。
        /// </summary>
        public uint Pause(uint index)
        {
            lock (_players)
            {
                Player player = Get(index);
                if (player.State == Playing)
                {
                    player.State = Paused;
                }
                else if (player.State == Paused)
                {
                    player.State = Playing;
                }
                return player.State;
            }
        }

        /// <summary>
        /// 停止します。
        /// </summary>
        public uint Stop(uint index)
        {
            lock (_players)
            {
                Player player = Get(index);
                if (player.State != Disabled)
                {
                    player.State = Stopped;
                }
                return player.State;
            }
        }

        /// <summary>
        /// 番号 0 から知っている最大の番号までのプレイヤの状態です。
        /// </summary>
        public uint[] States()
        {
            lock (_players)
            {
                uint count = _players.Count == 0 ? 0 : _players.Keys.Last() + 1;
                var states = new uint[count];
                foreach (KeyValuePair<uint, Player> pair in _players)
                {
                    states[pair.Key] = pair.Value.State;
                }
                return states;
            }
        }

        /// <summary>
        /// 変数コンテナの値を取得します(写しを返します)。
        /// </summary>
        public int[] GetVariables(uint type, uint index, uint trackNo)
        {
            lock (_players)
            {
                return (int[])Variables(type, index, trackNo).Clone();
            }
        }

        /// <summary>
        /// 変数コンテナに値を設定します。Unset の値は変えません。
        /// </summary>
        public void SetVariables(uint type, uint index, uint trackNo, int[] values)
        {
            lock (_players)
            {
                int[] variables = Variables(type, index, trackNo);
                for (int i = 0; i < VariableCount; i++)
                {
                    if (values[i] != Unset)
                    {
                        variables[i] = values[i];
                    }
                }
            }
        }

        private int[] Variables(uint type, uint index, uint trackNo)
        {
            switch (type)
            {
                case Global:
                    return _global;
                case Local:
                    return Get(index).Local;
                case Track:
                    return Get(index).Tracks[trackNo % TrackCount];
                default:
                    return new int[VariableCount];
            }
        }

        private Player Get(uint index)
        {
            Player player;
            if (!_players.TryGetValue(index, out player))
            {
                player = new Player();
                _players.Add(index, player);
            }
            return player;
        }
    }
}
