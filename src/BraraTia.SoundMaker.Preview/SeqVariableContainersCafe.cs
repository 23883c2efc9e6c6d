/*
 * Container subclasses that build their own ID from the scope (global, player, or player and
 * track) and hold the default 16 variables. Without an explicit initial value, every variable
 * starts at InvalidValue, so none is enabled until it is given a value and checked.
 */
using System;

namespace BraraTia.SoundMaker.Preview
{
    /// <summary>
    /// IDが固定の変数コンテナを表現します。
    /// </summary>
    public class GlobalVariableContainerCafe : SeqVariableContainerCafe
    {
        public GlobalVariableContainerCafe()
            :
            this(SeqVariableCafe.InvalidValue)
        {
        }
        /// <summary>
        /// Every global container gets an ID equal to every other, so at most one fits in a keyed
        /// container collection.
        /// </summary>
        public GlobalVariableContainerCafe(Int32 initValue)
            :
            base(new GlobalVariableContainerIDCafe(), initValue)
        {
        }
    }
    /// <summary>
    /// IDがプレビュープレイヤー単位の変数コンテナを表現します。
    /// </summary>
    public class LocalVariableContainerCafe : SeqVariableContainerCafe
    {
        public LocalVariableContainerCafe(PreviewPlayerCafe player)
            :
            this(player, SeqVariableCafe.InvalidValue)
        {
        }
        public LocalVariableContainerCafe(PreviewPlayerCafe player, Int32 initValue)
            :
            base(new LocalVariableContainerIDCafe(player), initValue)
        {
        }
    }
    /// <summary>
    /// IDがプレビュープレイヤー、トラック単位の変数コンテナを表現します。
    /// </summary>
    public class TrackVariableContainerCafe : SeqVariableContainerCafe
    {
        public TrackVariableContainerCafe(PreviewPlayerCafe player, uint trackNo)
            :
            this(player, trackNo, SeqVariableCafe.InvalidValue)
        {
        }
        public TrackVariableContainerCafe(PreviewPlayerCafe player, uint trackNo, Int32 initValue)
            :
            base(new TrackVariableContainerIDCafe(player, trackNo), initValue)
        {
        }
    }
}
