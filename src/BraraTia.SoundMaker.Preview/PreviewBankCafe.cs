/*
 * Holds one preview bank slot: the SoundSetBank assigned to it, an open bank service reference for
 * that bank, and a lookup from program number to instrument. Assigning Item opens the new bank
 * before releasing the old one, moves the parameter-change subscription across, rebuilds the
 * lookup and raises ItemChanged. The collection class is a plain list of such slots.
 */
namespace BraraTia.SoundMaker.Preview
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using BraraTia.SoundFoundation.Core;
    using BraraTia.SoundFoundation.Core.Parameters;
    using BraraTia.SoundFoundation.Projects;
    using BraraTia.SoundMaker.Framework;

    public class PreviewBankCafe
    {
        /// <summary>
        /// 無効なバンク番号を示す最大値です。
        /// </summary>
        public const uint InvalidIndex = uint.MaxValue;

        private PreviewBankManagerCafe parent;

        private SoundSetBank item;

        private BankServiceReference bankServiceReference;

        private uint index;

        private Dictionary<int, Instrument> instrumentMap = new Dictionary<int, Instrument>();

        public PreviewBankCafe(PreviewBankManagerCafe parent, uint index)
        {
            if (parent == null)
            {
                throw new ArgumentNullException("parent");
            }

            this.parent = parent;
            this.index = index;
        }

        public event EventHandler ItemChanged;

        public PreviewBankManagerCafe Parent
        {
            get
            {
                return this.parent;
            }
        }

        public uint Index
        {
            get
            {
                return this.index;
            }
        }

        public SoundSetBank Item
        {
            get
            {
                return this.item;
            }

            set
            {
                this.Attach(value);
            }
        }

        /// <summary>
        /// Bankがセットされているかどうかを取得します。
        /// </summary>
        public bool IsEnabled
        {
            get
            {
                return this.item != null;
            }
        }

        public void Reset()
        {
            this.Attach(null);
        }

        /// <summary>
        /// Returns null when no bank is attached or when no instrument has that program number.
        /// </summary>
        public Instrument GetInstrument(int programNo)
        {
            Instrument instrument = null;
            this.instrumentMap.TryGetValue(programNo, out instrument);
            return instrument;
        }

        protected virtual void OnItemChanged(EventArgs e)
        {
            if (this.ItemChanged != null)
            {
                this.ItemChanged(this, e);
            }
        }

        private void Attach(SoundSetBank newItem)
        {
            // Assigning the bank already held does nothing and raises no event.
            if (newItem == this.item)
            {
                return;
            }

            BankServiceReference newRef = null;

            if (newItem != null)
            {
                try
                {
                    // If opening the new bank throws, Attach returns here with the old bank,
                    // reference and subscription untouched and no ItemChanged raised.
                    newRef = ApplicationBase.Instance.BankServices.OpenItem(newItem.FilePath);
                }
                catch (Exception)
                {
                    return;
                }
            }

            if (this.item != null)
            {
                this.item.Parameters.ParameterValueChanged -= this.UpdateInstrumentMap;
            }

            // The old reference is closed only after the new one opened. For a null newItem the
            // slot ends up empty with a cleared lookup.
            if (this.bankServiceReference != null)
            {
                this.bankServiceReference.Close();
                this.bankServiceReference = null;
            }

            this.item = newItem;
            if (this.item != null)
            {
                this.item.Parameters.ParameterValueChanged += this.UpdateInstrumentMap;
                this.bankServiceReference = newRef;
            }

            // The event is raised after the lookup has been rebuilt, so handlers already see the
            // new instruments.
            this.UpdateInstrumentMap();
            this.OnItemChanged(new EventArgs());
        }

        private void UpdateInstrumentMap()
        {
            instrumentMap.Clear();
            if (item == null || bankServiceReference == null)
            {
                return;
            }
            // When several instruments share a program number, the first one listed wins: program
            // numbers 0, 5, 5 give two entries, with the earlier instrument kept for 5.
            foreach (var instrument in bankServiceReference.Target.Instruments)
            {
                if (!instrumentMap.ContainsKey(instrument.ProgramNo))
                {
                    instrumentMap.Add(instrument.ProgramNo, instrument);
                }
            }
        }

        private void UpdateInstrumentMap(object sender, ParameterEventArgs e)
        {
            // Only changes to the parameter keyed "ProgramNo" rebuild the lookup; other parameter
            // changes leave it as it is.
            if (e.Key != "ProgramNo")
            {
                return;
            }

            this.UpdateInstrumentMap();
        }
    }

    public class PreviewBankCollectionCafe : Collection<PreviewBankCafe>
    {
        public PreviewBankCollectionCafe()
        {
        }
    }
}
