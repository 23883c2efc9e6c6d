/*
 * Identifies a variable container by variable type, preview player index and track number. It uses
 * value equality, so IDs built separately find the same container. Fields are fixed after
 * construction, which keeps the hash stable while an ID is a collection key. Initialize enforces
 * the same conditions that Valid checks, so an ID that passed Initialize is valid, while
 * InvalidID, built by the protected constructor without it, is not.
 */
using System;

namespace BraraTia.SoundMaker.Preview
{
    /// <summary>
    /// 変数コンテナを参照する場合に必要な情報を表現します。
    /// </summary>
    public class SeqVariableContainerIDCafe
    {
        /// <summary>
        /// Its player index stays uint.MaxValue, which Valid rejects. Containers hold it until
        /// Initialize assigns their real ID.
        /// </summary>
        public	static readonly SeqVariableContainerIDCafe	InvalidID = new SeqVariableContainerIDCafe();

        private SeqVariableType	_type;
        private	UInt32			_previewPlayerIndex = uint.MaxValue; // PreviewPlayer に対して持つ索引
        private	UInt32			_trackNo = uint.MaxValue;            // トラック変数の場合のみ使用されます。



        public SeqVariableContainerIDCafe( SeqVariableType type, UInt32 previewPlayerIndex, UInt32 trackNo )
        {
            Initialize( type, previewPlayerIndex, trackNo );
        }
        protected SeqVariableContainerIDCafe()
        {
        }



        /// <summary>
        /// 変数の種類を取得します。
        /// </summary>
        public SeqVariableType	Type
        {
            get { return _type; }
        }

        /// <summary>
        /// PreviewPlayer の内部索引を取得します。
        /// </summary>
        public UInt32			PreviewPlayerIndex
        {
            get { return _previewPlayerIndex; }
        }

        /// <summary>
        /// トラック番号を取得します。
        /// </summary>
        public UInt32			TrackNo
        {
            get { return _trackNo; }
        }

        /// <summary>
        /// 値の有効性を取得します。
        /// </summary>
        public bool Valid
        {
            get
            {
                if (SeqVariableType.None == _type) { return false; }
                if (uint.MaxValue == _previewPlayerIndex) { return false; }
                // Track numbers up to and including TrackCount pass, so 16 is accepted and 17
                // fails.
                if (SeqVariableContainerCafe.TrackCount < _trackNo) { return false; }

                return true;
            }
        }



        /// <summary>
        /// 2つの本インスタンスが等価かを判定します。
        /// </summary>
        public static bool operator ==( SeqVariableContainerIDCafe target1, SeqVariableContainerIDCafe target2 )
        {
            // Casting to object compares references, so these checks do not recurse into this
            // operator.
            if( null == (object)target1 && null == (object)target2 )
            {
                return true;
            }

            if( null == (object)target1 && null != (object)target2 )
            {
                return false;
            }

            if( null != (object)target1 )
            {
                return target1.Equals( target2 );
            }

            return ( target2.Equals( target1 ) );
        }
        /// <summary>
        /// 2つの本インスタンスが等価かを判定します。
        /// </summary>
        public static bool operator !=( SeqVariableContainerIDCafe target1, SeqVariableContainerIDCafe target2 )
        {
            return ( !( target1 == target2 ) );
        }
        /// <summary>
        /// 特定のオブジェクトが現在のオブジェクトと等しいかどうかを判断します。
        /// </summary>
        public override bool Equals( object obj )
        {
            if( null == obj || !( obj is SeqVariableContainerIDCafe ) )
            {
                return false;
            }

            var id = obj as SeqVariableContainerIDCafe;

            // All three fields must match. After Initialize, non-track types always store track 0,
            // so the track number never separates them.
            if( _type != id._type )
            {
                return false;
            }
            if( _previewPlayerIndex != id._previewPlayerIndex )
            {
                return false;
            }
            if( _trackNo != id._trackNo )
            {
                return false;
            }

            return true;
        }
        /// <summary>
        /// 既定のハッシュ関数として機能します。
        /// </summary>
        public override int GetHashCode()
        {
            // XOR of the three fields: player 1 and track 3 with type value t give t ^ 2. Equal
            // IDs therefore hash equally.
            return ( ( (int)_type ) ^
                     ( (int)_previewPlayerIndex ) ^
                     ( (int)_trackNo ) );
        }



        protected void				Initialize( SeqVariableType type,
                                                UInt32 playerIndex, UInt32 trackNo )
        {
            // Each check mirrors one in Valid; breaking it throws rather than producing an invalid
            // ID.
            if( SeqVariableType.None == type )
            {
                throw new ArgumentOutOfRangeException();
            }

            if( uint.MaxValue == playerIndex )
            {
                throw new ArgumentOutOfRangeException();
            }

            if( SeqVariableContainerCafe.TrackCount < trackNo )
            {
                throw new ArgumentOutOfRangeException();
            }
            
            this._type					= type;
            this._previewPlayerIndex	= playerIndex;
            // Non-track types store 0 whatever track number was passed, so two Local IDs for one
            // player compare equal whatever track number each was given.
            this._trackNo				= ( SeqVariableType.Track == type ) ? trackNo : 0;
        }
    }
}
