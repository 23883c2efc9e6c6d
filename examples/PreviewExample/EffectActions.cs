/*
 * Console commands that edit one shared EffectParameterCollectionCafe and hand it to MCSSound for
 * sending. Each per-set command parses BUS and INDEX into an EffectIDCafe through GetSet, which
 * finds or creates the set and attaches the collection. The command then changes the set's
 * selected effect and prints it with Print. Values are written by reflection on the selected
 * effect's public properties, so any writable property name is accepted. Saving and loading go
 * through the collection itself, and effect-send only requests a send from MCSSound.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using BraraTia.SoundMaker.Preview;
using BraraTia.SoundMaker.Preview.MCS;
using MELRATRO.ProtocolSound;

namespace PreviewExample
{
    /// <summary>
    /// エフェクトの操作（種類の選択・プリセット・値の設定・XML の保存と読み込み・ターゲットへの送信）
    /// </summary>
    public static class EffectActions
    {
        /// <summary>
        /// エディタが持つエフェクトパラメータセット（MCSSound に渡して送らせます）
        /// </summary>
        private static readonly EffectParameterCollectionCafe _sets = new EffectParameterCollectionCafe();

        /// <summary>
        /// 操作を登録する
        /// </summary>
        public static void Register(IDictionary<string, Action<string[]>> actions)
        {
            // effect-select BUS INDEX KIND : バスとインデックスのエフェクトの種類を選ぶ
            actions["effect-select"] = args =>
            {
                EffectParameterSetCafe set = GetSet(args);
                // The kind name is matched case-insensitively; an unknown name makes Enum.Parse
                // throw, although GetSet has already added the set if it was new.
                set.Select((ToolSoundEffectType)Enum.Parse(typeof(ToolSoundEffectType), args[2], true));
                Print(set);
            };

            // effect-preset BUS INDEX KEY : 選択中のエフェクトにシステムプリセットを読み込む
            actions["effect-preset"] = args =>
            {
                EffectParameterSetCafe set = GetSet(args);
                // The preset is loaded into the currently selected effect, so run effect-select
                // first when the kind should change.
                EffectSystemPresetLoaderCafe.Instance.Load(args[2], set.Selected);
                Print(set);
            };

            // effect-set BUS INDEX NAME VALUE : 選択中のエフェクトの値を一つ設定する
            actions["effect-set"] = args =>
            {
                EffectParameterSetCafe set = GetSet(args);
                // GetProperty without binding flags matches public properties by exact,
                // case-sensitive name.
                PropertyInfo property = set.Selected.GetType().GetProperty(args[2]);

                if (property == null || !property.CanWrite)
                {
                    Console.WriteLine("effect: {0} has no value {1}", set.Selected.EffectType, args[2]);
                    return;
                }

                // Enum values parse case-insensitively by name. All other types go through
                // Convert.ChangeType with the invariant culture, so "0.5" sets a float to 0.5
                // whatever the system locale is.
                object value = property.PropertyType.IsEnum
                    ? Enum.Parse(property.PropertyType, args[3], true)
                    : Convert.ChangeType(args[3], property.PropertyType, CultureInfo.InvariantCulture);
                property.SetValue(set.Selected, value);
                Print(set);
            };

            // effect-save FILE / effect-load FILE : セットを XML に保存する / 読み込む
            actions["effect-save"] = args =>
            {
                _sets.Save(args[0]);
                Console.WriteLine("effect saved {0} set(s) to {1}", _sets.Count, args[0]);
            };

            actions["effect-load"] = args =>
            {
                _sets.Load(args[0]);
                // Load fills the same collection object; Attach makes sure MCSSound refers to it
                // even when no earlier command attached it.
                Attach();

                foreach (EffectParameterSetCafe set in _sets)
                {
                    Print(set);
                }
            };

            // effect-send : 前回の送信から変わっていればターゲットへ送る（ビューアモードでは監視でも送られます）
            actions["effect-send"] = args =>
            {
                // Without an MCSSound instance there is nothing to send through, so the command
                // stops here.
                if (!Attach())
                {
                    Console.WriteLine("effect: no MCSSound");
                    return;
                }

                MCSSound.Instance.SetEffectParameters();
                Console.WriteLine("effect send requested");
            };
        }

        /// <summary>
        /// セットを MCSSound に渡す（既に渡していれば何もしない）
        /// </summary>
        private static bool Attach()
        {
            MCSSound sound = MCSSound.Instance;

            if (sound == null)
            {
                return false;
            }

            // Compares references, so the assignment is skipped when MCSSound already holds this
            // collection; it happens only the first time, or after something else replaced it.
            if (sound.EffectParameters != _sets)
            {
                sound.EffectParameters = _sets;
            }

            return true;
        }

        /// <summary>
        /// 引数のバスとインデックスのセットを返す（無ければ作る）
        /// </summary>
        private static EffectParameterSetCafe GetSet(string[] args)
        {
            // Both the bus name (case-insensitive) and the index must parse, or the command throws
            // before any set is looked up or created.
            EffectIDCafe id = new EffectIDCafe(
                (ToolSoundAuxBusType)Enum.Parse(typeof(ToolSoundAuxBusType), args[0], true),
                uint.Parse(args[1], CultureInfo.InvariantCulture));
            EffectParameterSetCafe set = _sets.Find(id);

            // A missing set is created and added, so every per-set command on a new BUS INDEX pair
            // leaves a set in the collection.
            if (set == null)
            {
                set = new EffectParameterSetCafe(id);
                _sets.Add(set);
            }

            // Attaching here means MCSSound sees the collection as soon as any per-set command
            // runs.
            Attach();
            return set;
        }

        /// <summary>
        /// セットの選択中のエフェクトと値を表示する
        /// </summary>
        private static void Print(EffectParameterSetCafe set)
        {
            EffectParameterCafe parameter = set.Selected;
            // DeclaredOnly limits the listing to writable properties declared on the concrete
            // effect type and leaves out inherited ones; values are formatted with the invariant
            // culture.
            IEnumerable<string> values = parameter.GetType()
                .GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)
                .Where(p => p.CanWrite)
                .Select(p => string.Format(CultureInfo.InvariantCulture, " {0}={1}", p.Name, p.GetValue(parameter)));

            // Prints one line: "effect", the bus, the index and the effect type, followed by a "
            // Name=Value" pair for each listed property.
            Console.WriteLine(
                "effect {0} {1} {2}{3}",
                set.ID.BusType, set.ID.EffectIndex, parameter.EffectType, string.Concat(values));
        }
    }
}
