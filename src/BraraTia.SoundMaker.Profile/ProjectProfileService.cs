/*
 * Counts note-on references per combination of bank number, program number, key and velocity; each
 * Count call adds one to that combination's total.
 */
using System.Collections.Generic;

namespace BraraTia.SoundMaker.Profile
{
    /// <summary>
    /// プロジェクトのプロファイル (計測) を行うサービスです。
    /// </summary>
    public class ProjectProfileService
    {
        /// <summary>
        /// 波形データの参照回数の計測です。
        /// </summary>
        public class MeasureWaveReferenceCount
        {
            /// <summary>
            /// 発音ごとに数えた、バンク・プログラム・キー・ベロシティごとの参照回数です。
            /// </summary>
            public class Data
            {
                /// <summary>
                /// Keys are value tuples, so equal components address the same entry.
                /// </summary>
                private readonly Dictionary<(int bankNo, int programNo, int key, int velocity), int> _counts =
                    new Dictionary<(int bankNo, int programNo, int key, int velocity), int>();

                /// <summary>
                /// 参照回数を (バンク番号, プログラム番号, キー, ベロシティ) ごとに取得します。
                /// </summary>
                public IReadOnlyDictionary<(int bankNo, int programNo, int key, int velocity), int> Counts
                {
                    // Returns the live dictionary as a read-only view, so later Count calls show
                    // up through it.
                    get { return _counts; }
                }

                /// <summary>
                /// 1 回の発音を数えます。
                /// </summary>
                public void Count(int bankNo, int programNo, int key, int velocity)
                {
                    var id = (bankNo, programNo, key, velocity);
                    int count;
                    // For a new key, TryGetValue leaves count at 0, so the first call stores 1.
                    _counts.TryGetValue(id, out count);
                    _counts[id] = count + 1;
                }
            }
        }
    }
}
