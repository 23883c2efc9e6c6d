namespace BraraTia.SoundFoundation.Projects
{
    /// <summary>
    /// ストリームサウンドのトラックです。1 つの波形ファイルを指します。
    /// </summary>
    public class StreamSoundTrack : Component
    {
        /// <summary>
        /// インスタンスを初期化します。
        /// </summary>
        public StreamSoundTrack()
        {
            Parameters["FilePath"] = string.Empty;
            Parameters["Volume"] = 127;
            Parameters["ChannelCount"] = 1;
            Parameters["PreviewSoloPlay"] = false;
            Parameters["PreviewMute"] = false;
        }

        /// <summary>
        /// 波形ファイルの絶対パス (パラメータ "FilePath") を取得または設定します。
        /// </summary>
        public string FilePath
        {
            get { return (string)Parameters["FilePath"]; }
            set { Parameters["FilePath"] = value; }
        }

        /// <summary>
        /// トラックの音量 (パラメータ "Volume"、0～127) を取得または設定します。
        /// </summary>
        public int Volume
        {
            get { return (int)Parameters["Volume"]; }
            set { Parameters["Volume"] = value; }
        }

        /// <summary>
        /// 波形ファイルのチャンネル数 (パラメータ "ChannelCount") を取得または設定します。
        /// </summary>
        public int ChannelCount
        {
            get { return (int)Parameters["ChannelCount"]; }
            set { Parameters["ChannelCount"] = value; }
        }

        /// <summary>
        /// プレビューでソロ再生するかどうか (パラメータ "PreviewSoloPlay") を取得または設定します。
        /// </summary>
        public bool PreviewSoloPlay
        {
            get { return (bool)Parameters["PreviewSoloPlay"]; }
            set { Parameters["PreviewSoloPlay"] = value; }
        }

        /// <summary>
        /// プレビューでミュートするかどうか (パラメータ "PreviewMute") を取得または設定します。
        /// </summary>
        public bool PreviewMute
        {
            get { return (bool)Parameters["PreviewMute"]; }
            set { Parameters["PreviewMute"] = value; }
        }
    }
}
