/*
 * Marks with temporary parameters which enabled tracks of a stream sound a preview plays and which
 * it mutes, and removes those marks again. RemovePlayParameter clears both marks from every track,
 * enabled or not.
 */
using System.Linq;
using BraraTia.SoundFoundation.Projects;

namespace BraraTia.SoundMaker.Preview
{
    /// <summary>
    /// ストリームサウンドのプレビューで再生するトラックとミュートするトラックに一時パラメータを付け外しします。
    /// </summary>
    public static class PreviewStreamSound
    {
        /// <summary>
        /// 再生するトラックを表す一時パラメータの名前です。
        /// </summary>
        private const string PlayTrackKey = "PreviewPlayTrack@Temporary";

        /// <summary>
        /// ミュートするトラックを表す一時パラメータの名前です。
        /// </summary>
        private const string MuteTrackKey = "PreviewMuteTrack@Temporary";

        /// <summary>
        /// 再生するトラック（ソロのトラックがあればソロのトラック、なければ有効なすべてのトラック）と、
        /// ミュートするトラックに一時パラメータを付けます。
        /// </summary>
        public static void AddPlayParameter(StreamSound sound)
        {
            // Disabled tracks are left out, so they never get either mark.
            var tracks = sound.Children.OfType<StreamSoundTrack>().Where(track => track.IsEnabled).ToArray();
            var solo = tracks.Any(track => track.PreviewSoloPlay);

            foreach (var track in tracks)
            {
                // Example: enabled tracks A (solo), B, and C (muted) give the play mark to A only
                // and the mute mark to C, because muting is checked regardless of solo.
                if (!solo || track.PreviewSoloPlay)
                {
                    track.Parameters[PlayTrackKey] = true;
                }
                if (track.PreviewMute)
                {
                    track.Parameters[MuteTrackKey] = true;
                }
            }
        }

        /// <summary>
        /// AddPlayParameter で付けた一時パラメータを外します。
        /// </summary>
        public static void RemovePlayParameter(StreamSound sound)
        {
            foreach (var track in sound.Children.OfType<StreamSoundTrack>())
            {
                track.Parameters.Remove(PlayTrackKey);
                track.Parameters.Remove(MuteTrackKey);
            }
        }
    }
}
