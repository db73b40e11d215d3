// Stand-in for the Dialogue System for Unity (Pixel Crushers): its Lua environment, a real Lua interpreter (MoonSharp)
// holding the tables Variable, Item and Quest, the DialogueLua accessors and the save data that restores the tables.
using System.Globalization;
using System.Text;
using MoonSharp.Interpreter;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace PixelCrushers.DialogueSystem
{
    public static class Lua
    {
        internal static readonly string[] Tables = { "Variable", "Item", "Quest" };
        static Script environment;

        /// <summary>The one Lua environment of the process, as in the Dialogue System; created fresh on first use.</summary>
        internal static Script Environment { get { if (environment == null) Reset(); return environment; } }

        internal static void Reset()
        {
            environment = new Script(CoreModules.Preset_SoftSandbox);
            foreach (var name in Tables) environment.Globals[name] = new Table(environment);
        }

        /// <summary>Runs Lua code and answers what it returns; an error is logged and answers nil, as the Dialogue System does.</summary>
        public static Result Run(string luaCode)
        {
            try { return new Result(Environment.DoString(luaCode)); }
            catch (InterpreterException e)
            {
                Debug.LogWarning("Dialogue System: Lua code '" + luaCode + "' threw: " + e.DecoratedMessage);
                return new Result(DynValue.Nil);
            }
        }

        /// <summary>A Lua value read as C#; nil reads as "", 0 and false.</summary>
        public struct Result
        {
            readonly DynValue value;
            internal Result(DynValue value) { this.value = value; }

            internal bool IsNil => value == null || value.IsNil();
            public string AsString =>
                IsNil ? "" :
                value.Type == DataType.Boolean ? (value.Boolean ? "true" : "false") :
                value.Type == DataType.Number ? value.Number.ToString(CultureInfo.InvariantCulture) :
                value.CastToString() ?? "";
            public int AsInt => !IsNil && value.Type == DataType.Number ? (int)value.Number : int.TryParse(AsString, out int i) ? i : 0;
            public bool AsBool => !IsNil && value.Type == DataType.Boolean ? value.Boolean : string.Equals(AsString, "true", System.StringComparison.OrdinalIgnoreCase);
        }
    }

    /// <summary>Variables, item fields and quest fields in the Lua tables: Variable["name"], Item["item"].field, Quest["quest"].field.</summary>
    public static class DialogueLua
    {
        public static Lua.Result GetVariable(string variable) => new Lua.Result(Root("Variable").Get(Key(variable)));
        public static void SetVariable(string variable, object value) => Root("Variable").Set(Key(variable), DynValue.FromObject(Lua.Environment, value));

        public static Lua.Result GetItemField(string item, string field) => GetField("Item", item, field);
        public static void SetItemField(string item, string field, object value) => SetField("Item", item, field, value);
        public static Lua.Result GetQuestField(string quest, string field) => GetField("Quest", quest, field);
        public static void SetQuestField(string quest, string field, object value) => SetField("Quest", quest, field, value);

        /// <summary>The field for the current language ("State es" is kept as State_es) if the quest has it, else the plain field.</summary>
        public static Lua.Result GetLocalizedQuestField(string quest, string field)
        {
            var localized = GetField("Quest", quest, field + " " + Localization.Language);
            return localized.IsNil ? GetQuestField(quest, field) : localized;
        }

        // The Dialogue System turns names into table keys by replacing spaces and hyphens ("Entry 1 State" -> Entry_1_State).
        static string Key(string name) => name.Replace(' ', '_').Replace('-', '_');
        static Table Root(string table) => Lua.Environment.Globals.Get(table).Table;

        static Lua.Result GetField(string table, string element, string field)
        {
            var fields = Root(table).Get(Key(element)).Table;
            return new Lua.Result(fields == null ? DynValue.Nil : fields.Get(Key(field)));
        }

        static void SetField(string table, string element, string field, object value)
        {
            var root = Root(table);
            var fields = root.Get(Key(element)).Table;
            if (fields == null) root.Set(Key(element), DynValue.NewTable(fields = new Table(Lua.Environment)));
            fields.Set(Key(field), DynValue.FromObject(Lua.Environment, value));
        }
    }

    /// <summary>Save data: a Lua chunk that rebuilds the tables Variable, Item and Quest.</summary>
    public static class PersistentDataManager
    {
        /// <summary>Back to a fresh game: empty tables.</summary>
        public static void Reset() => Lua.Reset();

        /// <summary>Records the active scene in Variable "SavedLevelName" and answers e.g.
        /// Variable={["SavedLevelName"]="Level1", ["inventory"]="3,12,", }; Item={["item_weapon"]={["count"]=2, }, }; Quest={...}; </summary>
        public static string GetSaveData()
        {
            DialogueLua.SetVariable("SavedLevelName", SceneManager.GetActiveScene().name);
            var sb = new StringBuilder();
            foreach (var name in Lua.Tables)
            {
                sb.Append(name).Append('=');
                Write(sb, Lua.Environment.Globals.Get(name));
                sb.Append("; ");
            }
            return sb.ToString();
        }

        /// <summary>Runs the save data, then tells the scene's objects (OnApplyPersistentData).</summary>
        public static void ApplySaveData(string saveData)
        {
            Lua.Run(saveData);
            foreach (var go in Object.FindObjectsOfType<GameObject>()) go.SendMessage("OnApplyPersistentData");
        }

        static void Write(StringBuilder sb, DynValue v)
        {
            switch (v.Type)
            {
                case DataType.Table:
                    sb.Append('{');
                    foreach (var pair in v.Table.Pairs)
                    {
                        sb.Append('[');
                        Write(sb, pair.Key);
                        sb.Append("]=");
                        Write(sb, pair.Value);
                        sb.Append(", ");
                    }
                    sb.Append('}');
                    break;
                case DataType.String:
                    sb.Append('"').Append(v.String.Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\n", "\\n").Replace("\r", "\\r")).Append('"');
                    break;
                case DataType.Number: sb.Append(v.Number.ToString("R", CultureInfo.InvariantCulture)); break;
                case DataType.Boolean: sb.Append(v.Boolean ? "true" : "false"); break;
                default: sb.Append("nil"); break;
            }
        }
    }
}
