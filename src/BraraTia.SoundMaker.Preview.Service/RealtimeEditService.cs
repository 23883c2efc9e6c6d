/*
 * Collects the names of sounds whose parameters change so they can be handed out in batches. The
 * constructor walks the project's stream, wave and sequence sounds, maps each parameter dictionary
 * to its sound and subscribes to its change event. The handler maps the sender back to its sound
 * and records the name once. TakeInvalidItems returns the recorded names and empties the list
 * under the same lock the handler uses. Instance is assigned only after all subscriptions are in
 * place.
 */
using System.Collections.Generic;
using System.Linq;
using BraraTia.SoundFoundation.Core.Parameters;
using BraraTia.SoundFoundation.Projects;
using BraraTia.SoundFoundation.Windows.Forms;
using BraraTia.SoundMaker.Framework;

namespace BraraTia.SoundMaker.Preview.Service
{
    /// <summary>
    /// リアルタイム編集サービス。開いているプロジェクトのサウンドのパラメータ変更を記録し、
    /// ターゲットの問い合わせ(QueryInvalidItem)に前回から変更されたサウンド名を渡します。
    /// </summary>
    public class RealtimeEditService
    {
        /// <summary>
        /// Keyed by parameter dictionary so the change handler can turn its sender back into the
        /// owning Sound.
        /// </summary>
        private readonly Dictionary<IParameterDictionary, Sound> _sounds = new Dictionary<IParameterDictionary, Sound>();
        private readonly List<string> _invalidItems = new List<string>();

        /// <summary>
        /// 開いているプロジェクトのサウンドの変更の記録を始め、このサービスを Instance にします。
        /// </summary>
        public RealtimeEditService(FormsBasedInvoker invoker)
        {
            Invoker = invoker;

            SoundProjectService project = ApplicationBase.Instance.ProjectService;
            IEnumerable<Sound> sounds = project.StreamSounds.Cast<Sound>().Concat(project.WaveSounds).Concat(project.SequenceSounds);
            foreach (Sound sound in sounds)
            {
                // The indexer overwrites a repeated key where Add would throw.
                _sounds[sound.Parameters] = sound;
                sound.Parameters.ParameterValueChanged += OnParameterValueChanged;
            }

            Instance = this;
        }

        /// <summary>
        /// 最後に作成されたサービス(同期パケットが参照する)
        /// </summary>
        public static RealtimeEditService Instance { get; private set; }

        /// <summary>
        /// UI スレッドへの受け渡し先
        /// </summary>
        public FormsBasedInvoker Invoker { get; private set; }

        /// <summary>
        /// 前回の呼び出し以降に変更されたサウンド名を取り出します(記録は空になります)。
        /// </summary>
        public string[] TakeInvalidItems()
        {
            lock (_invalidItems)
            {
                // Copying and clearing under one lock means a name recorded by the handler lands
                // in either this batch or the next.
                string[] items = _invalidItems.ToArray();
                _invalidItems.Clear();
                return items;
            }
        }

        /// <summary>
        /// サウンドのパラメータが変更されたときに、そのサウンド名を記録します。
        /// </summary>
        private void OnParameterValueChanged(object sender, ParameterEventArgs e)
        {
            // A sender that was not registered in the constructor makes this lookup throw
            // KeyNotFoundException.
            string name = _sounds[(IParameterDictionary)sender].Name;
            lock (_invalidItems)
            {
                // Three changes to the same sound before the next take yield a single entry.
                if (!_invalidItems.Contains(name))
                {
                    _invalidItems.Add(name);
                }
            }
        }
    }
}
