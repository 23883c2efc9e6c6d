/*
 * Builds a preview voice for one note-on event by walking a bank file from instrument to key
 * region to velocity region to wave file, then sets pitch, volume and pan from the velocity
 * region. If any step finds nothing, the constructor returns early and Channel and WaveInfo stay
 * null. GetInt supplies defaults for absent or non-numeric parameters, and these defaults also set
 * the range bounds used in the lookup.
 */
using System;
using System.IO;
using System.Linq;
using BraraTia.SoundFoundation.FileFormats.BraraTiaIntermediate;
using BraraTia.SoundMaker.FileFormats;
using BraraTia.SoundRuntime;

namespace BraraTia.SoundMaker.Preview
{
    /// <summary>
    /// シーケンスのノート 1 つを、バンクのインストルメントの波形で鳴らすプレビューチャンネルです。
    /// </summary>
    public class PreviewSequenceChannelCafe : PreviewChannelCafe
    {
        private readonly ChannelCafe _channel;
        private readonly WaveInfo _waveInfo;

        /// <summary>
        /// バンクから、プログラム番号・キー・ベロシティに合うベロシティリージョンを探してチャンネルを作ります。
        /// 見つからないときは Channel が null になります。
        /// </summary>
        public PreviewSequenceChannelCafe(string bankFilePath, ref NoteOnInfo noteOnInfo, ChannelCafe.RendererType rendererType)
        {
            int programNo = noteOnInfo.prgNo;
            int key = noteOnInfo.key;
            int velocity = noteOnInfo.velocity;

            var bankFileInfo = BankFileManagerCafe.Instance.LoadFile(bankFilePath);
            // Takes the first enabled instrument whose ProgramNo matches; an instrument without
            // ProgramNo counts as program 0.
            var instrument = bankFileInfo.XmlBank.Body.Bank.Items.Cast<XmlInstrument>()
                .FirstOrDefault(item => XmlInstrumentParameterAccessor.IsInstrumentEnabled(item) &&
                                        GetInt(item, "ProgramNo", 0) == programNo);
            // Bounds are inclusive and default to the full 0–127 range, so a region with no limits
            // matches any key; the ?. chain carries a null from a failed step through to waveFile.
            var keyRegion = instrument?.Items.Cast<XmlKeyRegion>()
                .FirstOrDefault(item => GetInt(item, "KeyMin", 0) <= key && key <= GetInt(item, "KeyMax", 127));
            var velocityRegion = keyRegion?.Items.Cast<XmlVelocityRegion>()
                .FirstOrDefault(item => GetInt(item, "VelocityMin", 0) <= velocity && velocity <= GetInt(item, "VelocityMax", 127));
            var waveFile = velocityRegion?.Parameters.FirstOrDefault(item => item.Name == "FilePath")?.XmlValue;
            if (string.IsNullOrEmpty(waveFile))
            {
                return;
            }

            // The wave path in the bank is resolved against the bank file's folder.
            var waveFileInfo = WaveFileManagerCafe.Instance.LoadFile(Path.Combine(Path.GetDirectoryName(bankFilePath), waveFile));
            if (waveFileInfo == null)
            {
                return;
            }

            // At most the first two channels of the file are used.
            _waveInfo = waveFileInfo.ToWaveInfo(0, Math.Min(waveFileInfo.WaveFile.ChannelCount, 2));
            _channel = new ChannelCafe(rendererType);

            // リージョンの原音キーからノートのキーへ音程を変え、音量はリージョン・ベロシティ・プレイヤーの積にします。
            _channel.SetPitch((float)Math.Pow(2.0, (key - GetInt(velocityRegion, "OriginalKey", 60)) / 12.0));
            // Example: Volume 127, velocity 64 and a note volume of 1.0 give 1 × 64/127 ≈ 0.50.
            _channel.SetUserVolume(GetInt(velocityRegion, "Volume", 127) / 127f * velocity / 127f * noteOnInfo.volume);
            // Pan 64 maps to 0 and 127 maps to 1; 0 would give -64/63, so Max clamps it to -1.
            _channel.SetPan(Math.Max(-1f, (GetInt(velocityRegion, "Pan", 64) - 64) / 63f));
        }

        /// <summary>
        /// チャンネルを取得します。
        /// </summary>
        public override ChannelCafe Channel
        {
            get { return _channel; }
        }

        /// <summary>
        /// 波形情報を取得します。
        /// </summary>
        protected override WaveInfo WaveInfo
        {
            get { return _waveInfo; }
        }

        /// <summary>
        /// 整数のパラメータを取得します。ないときは既定値を返します。
        /// </summary>
        private static int GetInt(XmlComponent component, string name, int defaultValue)
        {
            int value;
            var parameter = component.Parameters.FirstOrDefault(item => item.Name == name);
            return parameter != null && int.TryParse(parameter.XmlValue, out value) ? value : defaultValue;
        }
    }
}
