/*
 * Holds one numbered sequence variable and a check flag. Its value is kept within a signed 16-bit
 * range or set to a sentinel meaning no value, and only a checked variable with a real value
 * counts as enabled. Setting a new value raises ValueChanged, which containers use to collect
 * change notifications.
 */
using System;

namespace BraraTia.SoundMaker.Preview
{
    /// <summary>
    /// シーケンスサウンドで利用する単一の変数を表現します。
    /// </summary>
    public class SeqVariableCafe
    {
        public const Int32 DefaultValue = -1;
        /// <summary>
        /// This is one above MaxValue, so it never collides with a real value; the setter exempts
        /// it from the range check.
        /// </summary>
        public const Int32 InvalidValue = 32768;
        public const UInt32 InvalidVariableNo = 0xFFFFFFFF;

        public const Int32 MaxValue = 32767;
        public const Int32 MinValue = -32768;
        public const UInt32 MaxVariableNo = 0xFFFFFFFF;

        Boolean _checked = false;

        UInt32 _no = InvalidVariableNo;
        Int32 _value = InvalidValue;



        /// <summary>
        /// A variable created without a value starts as invalid and so is not enabled.
        /// </summary>
        public SeqVariableCafe(uint no) : this(no, InvalidValue)
        {
        }
        public SeqVariableCafe(uint no, Int32 value)
        {
            _no = no;
            Value = value;
        }



        /// <summary>
        /// 変数番号を取得します。
        /// </summary>
        public UInt32 No
        {
            get { return _no; }
        }

        /// <summary>
        /// 変数の値を取得または設定します。
        /// </summary>
        public Int32 Value
        {
            get { return _value; }

            set
            {
                // Assigning the current value raises no event, so the constructor raises nothing
                // when given InvalidValue, since the field already holds it.
                if (value == _value) { return; }

                if (InvalidValue != value)
                {
                    // Out-of-range values throw, e.g. 40000 or -40000.
                    if (value > MaxValue) { throw new ArgumentOutOfRangeException(); }
                    if (value < MinValue) { throw new ArgumentOutOfRangeException(); }
                }

                _value = value;

                if (ValueChanged != null)
                {
                    ValueChanged(this, new EventArgs());
                }
            }
        }

        /// <summary>
        /// チェックされているかを取得または設定します。
        /// </summary>
        public Boolean Checked
        {
            get { return _checked; }
            // Changing Checked raises no event; only Value does.
            set
            {
                if (value == _checked) { return; }

                _checked = value;
            }
        }

        /// <summary>
        /// 変数の値が有効かを取得します。
        /// 有効と判定されるには、チェックされていて、値が無効値でない必要があります。
        /// </summary>
        public Boolean Enabled
        {
            get
            {
                if (!_checked) { return false; }

                return (InvalidValue == _value) ? false : true;
            }
        }

        /// <summary>
        /// 変数の値が変更されたときに発生します。
        /// </summary>
        public event EventHandler ValueChanged;
    }
}
