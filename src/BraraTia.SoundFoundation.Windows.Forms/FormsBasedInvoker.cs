using System.Windows.Forms;

namespace BraraTia.SoundFoundation.Windows.Forms
{
    /// <summary>
    /// Windows Forms のコントロール(UI スレッド)を処理の受け渡し先とするインボーカ
    /// </summary>
    public class FormsBasedInvoker
    {
        public FormsBasedInvoker(Control control)
        {
            Control = control;
        }

        /// <summary>
        /// 処理の受け渡し先のコントロール
        /// </summary>
        public Control Control { get; private set; }
    }
}
