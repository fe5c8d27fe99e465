// The start: what a new process gives the game (its static fields as at launch), and the `save` command's view of the save files.
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Text.Json.Nodes;
using Ire;
using UnityEngine;

namespace IrePlayer
{
    public static class ProcessState
    {
        /// <summary>The game's static fields as a freshly started player has them: cleared, then each type's
        /// initializer run again (types with a static readonly field keep theirs: those are never reassigned).</summary>
        public static void Fresh()
        {
            const BindingFlags all = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            foreach (var t in typeof(GameCore).Assembly.GetTypes())
            {
                var fields = t.ContainsGenericParameters ? new FieldInfo[0] : t.GetFields(all).Where(f => !f.IsLiteral).ToArray();
                if (fields.Length == 0 || fields.Any(f => f.IsInitOnly)) continue;
                foreach (var f in fields) f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
                if (t.TypeInitializer == null) continue;
                var init = new DynamicMethod("cctor", null, Type.EmptyTypes, t.Module, true); // reflection won't run a type initializer twice
                var il = init.GetILGenerator();
                il.Emit(OpCodes.Call, t.TypeInitializer);
                il.Emit(OpCodes.Ret);
                init.Invoke(null, null);
            }
        }

        /// <summary>Each tag of the two save files (Easy Save 2 stand-in files in the data folder); a saved object
        /// (BinaryFormatter blob) is shown by its content: inventory items as index x count, equipped ones marked.</summary>
        public static void PrintSaves()
        {
            foreach (var file in new[] { "ApplicationData", SaveDataMgr.userdataKey })
            {
                var path = Path.Combine(Application.persistentDataPath, file);
                if (!File.Exists(path)) { Console.WriteLine(file + ": none"); continue; }
                Console.WriteLine(file + ":");
                foreach (var tag in JsonNode.Parse(File.ReadAllBytes(path))["tags"].AsObject())
                {
                    var text = tag.Value?.ToJsonString() ?? "null";
                    if (text.StartsWith("\"AAEAAAD/////")) text = Describe(Util.ByteArrayToObject(Convert.FromBase64String((string)tag.Value)));
                    Console.WriteLine("  " + tag.Key + " = " + text);
                }
            }
        }

        static string Describe(object o)
        {
            if (o is InventoryMgr inv)
            {
                var equipped = inv.GetEquippedItems().Select(d => d.inven_sn).ToList();
                var items = Enum.GetValues(typeof(ItemCategory)).Cast<ItemCategory>().Distinct().SelectMany(c => inv.GetCategoryItems(c)?.Values ?? Enumerable.Empty<InventoryData>());
                return "items " + string.Join(", ", items.Select(d => d.item_index + " x" + d.item_count + (equipped.Contains(d.inven_sn) ? " (equipped)" : "")));
            }
            if (o is QuestRecorder q) return "QuestRecorder rank " + q.Rank + ", " + Math.Round(q.PlaySecond) + " s, potions " + q.UsePortionCount + ", deaths " + q.DeathCount
                + ", revives " + q.ReviveCount + ", gold " + q.Gold + ", shards " + q.Memoryshard + ", drops " + string.Join(" ", q.Drop_Items.Values.Select(d => d.index + " x" + d.count))
                + (q.KillCorrupts.Count > 0 ? ", rivals killed " + string.Join(" ", q.KillCorrupts) : "");
            if (o is IDictionary dict) return "{" + string.Join(", ", dict.Keys.Cast<object>().Select(k => k + ": " + dict[k])) + "}";
            if (o is IEnumerable list) return "[" + string.Join(", ", list.Cast<object>()) + "]";
            return o?.GetType().Name ?? "null";
        }
    }
}
