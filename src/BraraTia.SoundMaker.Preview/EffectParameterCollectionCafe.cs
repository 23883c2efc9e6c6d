/*
 * Holds one EffectParameterSetCafe per effect ID, writes the selected effect of every set to an
 * XML file, reads such a file back and relays change notifications. Load looks up each set by ID
 * through Find and adds a missing one. That Add runs InsertItem, so the event is raised before the
 * values are read. The four overridden collection hooks keep one subscription to each contained
 * set, so EffectParameterChanged reports both membership changes and edits inside any set.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Xml;
using MELRATRO.ProtocolSound;

namespace BraraTia.SoundMaker.Preview
{
    /// <summary>
    /// エフェクトパラメータセットのコレクション
    /// （ビューアへ送る単位で、XML ファイルに保存・読み込みできます）
    /// </summary>
    public class EffectParameterCollectionCafe : Collection<EffectParameterSetCafe>
    {
        /// <summary>
        /// セットの追加・削除、またはいずれかのセットのエフェクトが変更された場合に送出されるイベント
        /// </summary>
        public event EventHandler EffectParameterChanged;

        /// <summary>
        /// 指定 ID のセットを返します。無ければ null を返します。
        /// </summary>
        /// <param name="id">エフェクト ID</param>
        public EffectParameterSetCafe Find(EffectIDCafe id)
        {
            // Searches linearly in list order, so with duplicate IDs the first match wins; an
            // empty collection returns null.
            foreach (EffectParameterSetCafe set in this)
            {
                if (set.ID == id)
                {
                    return set;
                }
            }

            return null;
        }

        /// <summary>
        /// 各セットの選択中のエフェクトパラメータを XML ファイルに保存します。
        /// </summary>
        /// <param name="filePath">保存先のファイルパス</param>
        public void Save(string filePath)
        {
            XmlWriterSettings settings = new XmlWriterSettings() { Indent = true };

            using (XmlWriter writer = XmlWriter.Create(filePath, settings))
            {
                // The root element name must match the one Load reads; an empty collection writes
                // only this empty element.
                writer.WriteStartElement("EffectParameterSets");

                foreach (EffectParameterSetCafe set in this)
                {
                    set.Selected.WriteXml(writer);
                }

                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Save で保存した XML ファイルを読み込み、ID ごとのセットでエフェクトを選択して値を設定します。
        /// 無い ID のセットは追加します。
        /// </summary>
        /// <param name="filePath">読み込むファイルパス</param>
        public void Load(string filePath)
        {
            using (XmlReader reader = XmlReader.Create(filePath))
            {
                reader.MoveToContent();
                reader.ReadStartElement("EffectParameterSets");

                // The loop relies on ReadXml consuming the whole element, so the next check sees
                // the following sibling; any other element name or the closing root tag ends the
                // loop.
                while (reader.IsStartElement("EffectParameter"))
                {
                    EffectIDCafe id = new EffectIDCafe(
                        (ToolSoundAuxBusType)ParseInt(reader, "BusType"),
                        (uint)ParseInt(reader, "Index"));
                    // All three attributes are required: ParseInt throws when one is missing or
                    // not an integer, which stops the load partway with earlier sets already
                    // updated.
                    ToolSoundEffectType effectType = (ToolSoundEffectType)ParseInt(reader, "EffectType");

                    EffectParameterSetCafe set = Find(id);

                    if (set == null)
                    {
                        set = new EffectParameterSetCafe(id);
                        Add(set);
                    }

                    set.Select(effectType).ReadXml(reader);
                }
            }
        }

        protected override void InsertItem(int index, EffectParameterSetCafe item)
        {
            base.InsertItem(index, item);
            item.EffectParameterChanged += OnEffectParameterChanged;
            OnEffectParameterChanged(item, EventArgs.Empty);
        }

        protected override void SetItem(int index, EffectParameterSetCafe item)
        {
            // Detaches the set being replaced before overwriting it; otherwise it would keep
            // raising this collection's event.
            this[index].EffectParameterChanged -= OnEffectParameterChanged;
            base.SetItem(index, item);
            item.EffectParameterChanged += OnEffectParameterChanged;
            OnEffectParameterChanged(item, EventArgs.Empty);
        }

        protected override void RemoveItem(int index)
        {
            // Reads the item before base.RemoveItem, because after it this index holds the next
            // element.
            EffectParameterSetCafe item = this[index];
            item.EffectParameterChanged -= OnEffectParameterChanged;
            base.RemoveItem(index);
            OnEffectParameterChanged(item, EventArgs.Empty);
        }

        protected override void ClearItems()
        {
            foreach (EffectParameterSetCafe item in this)
            {
                item.EffectParameterChanged -= OnEffectParameterChanged;
            }

            base.ClearItems();
            // The sender here is the collection, not a set, since several sets can leave at once.
            OnEffectParameterChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// EffectParameter 要素の属性を整数で読み込む
        /// </summary>
        private static int ParseInt(XmlReader reader, string name)
        {
            return int.Parse(reader.GetAttribute(name), CultureInfo.InvariantCulture);
        }

        private void OnEffectParameterChanged(object sender, EventArgs e)
        {
            // Copies the delegate so that an unsubscribe between the null check and the call
            // cannot leave it null.
            EventHandler handler = this.EffectParameterChanged;

            if (handler != null)
            {
                handler(sender, e);
            }
        }
    }
}
