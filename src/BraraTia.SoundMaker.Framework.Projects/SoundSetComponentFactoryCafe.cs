/*
 * Maps each sound set XML element type to a new, empty component of the matching kind for the
 * sound set reader to fill. Wave and sequence sound sets have no class of their own and become
 * plain Component containers.
 */
using System;
using BraraTia.SoundFoundation.FileFormats.BraraTiaIntermediate;
using BraraTia.SoundFoundation.Projects;

namespace BraraTia.SoundMaker.Framework.Projects
{
    /// <summary>
    /// サウンドセットファイルの XML 要素に対応する Cafe 用のコンポーネントを作るファクトリです。
    /// </summary>
    public class SoundSetComponentFactoryCafe
    {
        /// <summary>
        /// XML 要素の種類に合うコンポーネントを作ります。ウェーブ/シーケンスサウンドセットは Component です。
        /// </summary>
        public Component Create(XmlComponent item)
        {
            switch (item)
            {
                case XmlStreamSound _: return new StreamSound();
                case XmlStreamSoundTrack _: return new StreamSoundTrack();
                case XmlWaveSoundSet _: return new Component();
                case XmlWaveSound _: return new WaveSound();
                case XmlSequenceSoundSet _: return new Component();
                case XmlSequenceSound _: return new SequenceSound();
                case XmlSoundSetBank _: return new SoundSetBank();
                // Any other element type throws ArgumentException naming that type.
                default: throw new ArgumentException("Unknown sound set item: " + item.GetType().Name, "item");
            }
        }
    }
}
