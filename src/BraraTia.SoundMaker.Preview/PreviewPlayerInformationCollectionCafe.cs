/*
 * Keyed collection of player information entries, where each entry's key is the Index of its
 * preview player.
 */
using System;
using System.Collections.ObjectModel;

namespace BraraTia.SoundMaker.Preview
{
    /// <summary>
    /// プレビュープレイヤ情報のコレクション
    /// </summary>
    public class PreviewPlayerInformationCollectionCafe : KeyedCollection<uint, PreviewPlayerInformationCafe>
    {
        /// <summary>
        /// キー(音プレイヤのインデックス)を取得する
        /// </summary>
        /// <param name="item">対象となるプレビュープレイヤ情報</param>
        /// <returns>プレビュープレイヤ情報のキー(音プレイヤのインデックス)</returns>
        protected override uint GetKeyForItem(PreviewPlayerInformationCafe item)
        {
            // An entry with no player has no key, so adding one throws.
            if (item.PreviewPlayer == null)
            {
                throw new Exception("unexpected error");
            }

            // KeyedCollection rejects duplicate keys, so only one entry per player index can be
            // held.
            return item.PreviewPlayer.Index;
        }
    }
}
