/*
 * Subclasses that fix the variable type of a container ID. Global IDs always use player 0 and
 * track 0, Local IDs take a player's index, and Track IDs add a track number; the base Initialize
 * validates all of them.
 */
namespace BraraTia.SoundMaker.Preview
{
    public class GlobalVariableContainerIDCafe : SeqVariableContainerIDCafe
    {
        public GlobalVariableContainerIDCafe()
        {
            base.Initialize( SeqVariableType.Global, 0, 0 );
        }
    }

    public class LocalVariableContainerIDCafe : SeqVariableContainerIDCafe
    {
        /// <summary>
        /// The null check gives a named exception before player.Index is read.
        /// </summary>
        public LocalVariableContainerIDCafe( PreviewPlayerCafe player )
        {
            if( null == player )
            {
                throw new System.ArgumentNullException( "player" );
            }

            base.Initialize( SeqVariableType.Local, player.Index, 0 );
        }
        /// <summary>
        /// The index overloads build an equal ID from the number alone; Initialize rejects
        /// uint.MaxValue.
        /// </summary>
        public LocalVariableContainerIDCafe( uint previewPlayerIndex )
        {
            base.Initialize( SeqVariableType.Local, previewPlayerIndex, 0 );
        }
    }

    public class TrackVariableContainerIDCafe : SeqVariableContainerIDCafe
    {
        public TrackVariableContainerIDCafe( PreviewPlayerCafe player, uint trackNo )
        {
            if( null == player )
            {
                throw new System.ArgumentNullException( "player" );
            }

            base.Initialize( SeqVariableType.Track, player.Index, trackNo );
        }
        public TrackVariableContainerIDCafe( uint previewPlayerIndex, uint trackNo )
        {
            base.Initialize( SeqVariableType.Track, previewPlayerIndex, trackNo );

        }
    }
}
