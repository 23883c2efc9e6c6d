/*
 * Forwards a changed sound parameter to every preview player of the shared preview manager, and
 * does nothing when either the sound or the player manager is missing.
 */
using BraraTia.SoundFoundation.Projects;

namespace BraraTia.SoundMaker.Preview
{
    /// <summary>
    /// プレビュープレイヤへの操作をまとめたクラス
    /// </summary>
    public static class PreviewPlayerOperator
    {
        /// <summary>
        /// サウンドのパラメータ変更を、そのサウンドを持つプレビュープレイヤに反映する
        /// </summary>
        /// <param name="parameterName">変更されたパラメータ名</param>
        /// <param name="sound">対象のサウンド(null なら何もしない)</param>
        public static void SetParameter(string parameterName, Sound sound)
        {
            PreviewPlayerManagerCafe manager = PreviewManagerCafe.Instance.PreviewPlayerManager;

            if (sound == null || manager == null)
            {
                return;
            }

            // Each player is called with the same name and sound, whatever it is playing.
            foreach (IPreviewPlayer player in manager.PreviewPlayers)
            {
                player.SetParameter(parameterName, sound);
            }
        }
    }
}
