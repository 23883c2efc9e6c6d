/*
 * Runs FormsApplicationCafe with the command-line arguments. When Run returns false, it asks
 * Windows Forms to exit and then returns from Main.
 */
using BraraTia.SoundMaker.Windows.Forms;
using System;
using System.Runtime.InteropServices;

namespace SoundProjectWaveExporterCafe {
    /// <summary>
    /// SoundProjectWaveExporterCafe アプリケーションのメイン クラス。
    /// </summary>
    static class SoundProjectWaveExporterCafe {
        /// <summary>
        /// アプリケーションのメイン エントリ ポイントです。
        /// </summary>
        [STAThread]
        static void Main(string[] args) {
            var app = new FormsApplicationCafe();
            if (app.Run(args) == false) {

                // ApplicationをStaティックメソッドで呼び出すと、アプリケーションが起動しなくなる不具合がWindows.Formsのバグだと報告されたが、
                // 再現シーンが見つけられないため、暫定対処としてComオブジェクトが開放時イベント当たりで例外が上がっても処理を継続するようにした
                // http://support.microsoft.com/kb/555908

                var bugcode = unchecked((Int32)0x800401FD);

                // An ExternalException from Exit is ignored only when its ErrorCode equals
                // bugcode; any other error code is rethrown.
                try {
                    System.Windows.Forms.Application.Exit();
                } catch (ExternalException e) {
                    if (e.ErrorCode != bugcode) {
                        throw;
                    }
                }

                return;
            }
        }
    }
}
