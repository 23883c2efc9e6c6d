/*
 * Pairs two containers with the same ID: Edit holds values being changed before the OK/NG choice,
 * and Current holds the values actually assigned. Subclasses create both members for a global,
 * per-player or per-track scope, and TrackVariableContainerSetsCafe builds one track set for each
 * track of a player.
 */
using System;

namespace BraraTia.SoundMaker.Preview
{
    /// <summary>
    /// シーケンスサウンドで利用する変数コンテナのセットを管理します。
    /// </summary>
    public class SeqVariableContainerSetCafe
    {
        SeqVariableContainerCafe _edit;    // 編集中の変数コンテナ（OK/NG 選択前）
        SeqVariableContainerCafe _current; // 実際に割当済みの変数コンテナ



        /// <summary>
        /// 編集中の変数コンテナ（OK/NG 選択前）を取得します。
        /// </summary>
        public SeqVariableContainerCafe Edit
        {
            get { return _edit; }
        }

        /// <summary>
        /// 実際に割当済みの変数コンテナを取得します。
        /// </summary>
        public SeqVariableContainerCafe Current
        {
            get { return _current; }
        }



        /// <summary>
        /// Both containers are required, and the pair is set once and then exposed read-only.
        /// </summary>
        protected void Initialize(SeqVariableContainerCafe edit, SeqVariableContainerCafe current)
        {
            if (null == edit)
            {
                throw new ArgumentNullException("edit");
            }
            if (null == current)
            {
                throw new ArgumentNullException("current");
            }

            _edit = edit;
            _current = current;
        }
    }



    /// <summary>
    /// グローバル変数コンテナのセットを管理します。
    /// </summary>
    public class GlobalVariableContainerSetCafe : SeqVariableContainerSetCafe
    {
        public GlobalVariableContainerSetCafe()
        {
            // These are two separate instances, so changing Edit never touches Current. Both start
            // with every variable invalid.
            Initialize(new GlobalVariableContainerCafe(), new GlobalVariableContainerCafe());
        }
    }
    /// <summary>
    /// シーケンスサウンド固有のローカル変数コンテナのセットを管理します。
    /// </summary>
    public class LocalVariableContainerSetCafe : SeqVariableContainerSetCafe
    {
        public LocalVariableContainerSetCafe(PreviewPlayerCafe player)
        {
            // LocalVariableContainerIDCafe rejects a null player with ArgumentNullException.
            Initialize(new LocalVariableContainerCafe(player), new LocalVariableContainerCafe(player));
        }
    }
    /// <summary>
    /// シーケンストラックのローカル変数コンテナのセットを管理します。
    /// </summary>
    public class TrackVariableContainerSetCafe : SeqVariableContainerSetCafe
    {
        public TrackVariableContainerSetCafe(PreviewPlayerCafe player, uint trackNo)
        {
            if (null == player)
            {
                throw new ArgumentNullException("player");
            }

            // Each container builds its own ID; the two IDs compare equal though they are
            // different objects.
            Initialize(new TrackVariableContainerCafe(player, trackNo), new TrackVariableContainerCafe(player, trackNo));
        }
    }

    /// <summary>
    /// シーケンスサウンドで利用するトラック単位の変数コンテナのセットを管理します。
    /// </summary>
    public class TrackVariableContainerSetsCafe
    {
        TrackVariableContainerSetCollectionCafe _containers = new TrackVariableContainerSetCollectionCafe();



        public TrackVariableContainerSetsCafe(PreviewPlayerCafe player)
        {
            if (null == player)
            {
                throw new ArgumentNullException("player");
            }

            // Builds tracks 0 to TrackCount − 1 (0 to 15), so Items[n] is the set for track n.
            for (uint i = 0; i < SeqVariableContainerCafe.TrackCount; ++i)
            {
                _containers.Add(new TrackVariableContainerSetCafe(player, i));
            }
        }



        /// <summary>
        /// 管理する変数コンテナのセットを取得します。
        /// </summary>
        public TrackVariableContainerSetCollectionCafe Items
        {
            get { return _containers; }
        }
    }



    /// <summary>
    /// An index-based list of track sets; position matches track number as filled by
    /// TrackVariableContainerSetsCafe.
    /// </summary>
    public class TrackVariableContainerSetCollectionCafe : System.Collections.ObjectModel.Collection<TrackVariableContainerSetCafe>
    {
    }
}
