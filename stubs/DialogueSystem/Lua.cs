// Stand-in for the Dialogue System (asset store dialogue library): real Lua (MoonSharp), the Actor/Item/Location/Variable tables.
using System;
using System.Collections.Generic;
using System.Globalization;
using MoonSharp.Interpreter;

namespace PixelCrushers.DialogueSystem
{
    /// <summary>LogInfo echoes every Lua call and conversation start and end.</summary>
    public static class DialogueDebug
    {
        public static bool LogInfo = false;
    }

    /// <summary>The Lua environment shared by every conversation.</summary>
    public static class Lua
    {
        /// <summary>A Lua value; "no value" for nil, a missing entry or a failed call.</summary>
        public struct Result
        {
            private readonly DynValue value;
            public Result(DynValue value) { this.value = value; }

            public static Result NoValue { get { return new Result(null); } }
            public bool HasReturnValue { get { return value != null && !value.IsNil(); } }
            public bool IsString { get { return HasReturnValue && value.Type == DataType.String; } }
            public bool IsBool { get { return HasReturnValue && value.Type == DataType.Boolean; } }

            public string AsString
            {
                get
                {
                    if (!HasReturnValue) return string.Empty;
                    if (value.Type == DataType.Boolean) return value.Boolean ? "true" : "false";
                    if (value.Type == DataType.Number) return value.Number.ToString(CultureInfo.InvariantCulture);
                    return value.CastToString() ?? value.ToPrintString();
                }
            }

            public bool AsBool { get { return IsBool && value.Boolean; } }
        }

        private static Script script;
        private static readonly Dictionary<string, string> statuses = new Dictionary<string, string>();

        /// <summary>The MoonSharp script, made with empty tables on first use.</summary>
        public static Script Environment
        {
            get
            {
                if (script == null) Reset();
                return script;
            }
        }

        /// <summary>Throws the environment away: empty Actor, Item, Location, Variable tables and no statuses.</summary>
        public static void Reset()
        {
            if (script == null)
            {
                // MoonSharp takes the UnityEngine types here for Unity and prints a failed attempt at loading Unity assets: keep it quiet.
                System.IO.TextWriter output = Console.Out;
                Console.SetOut(System.IO.TextWriter.Null);
                try { System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Script).TypeHandle); }
                finally { Console.SetOut(output); }
            }
            script = new Script(CoreModules.Preset_SoftSandbox);
            statuses.Clear();
            foreach (string table in new[] { "Actor", "Item", "Location", "Variable" })
                script.Globals[table] = new Table(script);
            script.Globals["SetStatus"] = DynValue.NewCallback((ctx, args) =>
            {
                statuses[StatusKey(args[0], args[1])] = args.Count > 2 ? args[2].CastToString() ?? string.Empty : string.Empty;
                return DynValue.Nil;
            });
            script.Globals["GetStatus"] = DynValue.NewCallback((ctx, args) =>
            {
                string status;
                return DynValue.NewString(statuses.TryGetValue(StatusKey(args[0], args[1]), out status) ? status : string.Empty);
            });
        }

        private static string StatusKey(DynValue a, DynValue b) { return AssetKey(a) + "\u0001" + AssetKey(b); }

        private static string AssetKey(DynValue v)
        {
            if (v.Type == DataType.Table) v = v.Table.Get("Name");
            return v.CastToString() ?? string.Empty;
        }

        /// <summary>Runs Lua code; a Lua error is logged and gives a Result with no value.</summary>
        public static Result Run(string luaCode, bool debug = false)
        {
            if (string.IsNullOrEmpty(luaCode)) return Result.NoValue;
            if (debug) UnityEngine.Debug.Log("Dialogue System: Lua(" + luaCode + ")");
            try
            {
                return new Result(Environment.DoString(luaCode));
            }
            catch (Exception e)
            {
                string message = e is InterpreterException ? ((InterpreterException)e).DecoratedMessage ?? e.Message : e.Message;
                UnityEngine.Debug.LogWarning("Dialogue System: Lua code '" + luaCode + "' threw exception '" + message + "'");
                return Result.NoValue;
            }
        }

        /// <summary>True when the condition is empty or evaluates to a Lua true value; false on an error.</summary>
        public static bool IsTrue(string luaCondition)
        {
            if (string.IsNullOrEmpty(luaCondition) || luaCondition.Trim().Length == 0) return true;
            Result r = Run("return (" + luaCondition + ")");
            return r.HasReturnValue && !(r.IsBool && !r.AsBool);
        }

        internal static DynValue ToLua(object value)
        {
            if (value == null) return DynValue.Nil;
            if (value is string) return DynValue.NewString((string)value);
            if (value is bool) return DynValue.NewBoolean((bool)value);
            if (value is int || value is float || value is double || value is long)
                return DynValue.NewNumber(Convert.ToDouble(value, CultureInfo.InvariantCulture));
            return DynValue.FromObject(Environment, value);
        }
    }

    /// <summary>Reads and writes the Lua tables the database fills: Variable["x"], Actor["x"].field, Item["x"].field, Location["x"].field.</summary>
    public static class DialogueLua
    {
        public static string SpacesToUnderscores(string s) { return s == null ? string.Empty : s.Replace(' ', '_'); }
        public static string DoubleQuotesToSingle(string s) { return s == null ? string.Empty : s.Replace('"', '\''); }

        public static Lua.Result GetVariable(string variable)
        {
            return new Lua.Result(TableOf("Variable").Get(SpacesToUnderscores(variable)));
        }

        public static void SetVariable(string variable, object value)
        {
            TableOf("Variable").Set(SpacesToUnderscores(variable), Lua.ToLua(value));
        }

        public static Lua.Result GetActorField(string actor, string field) { return GetTableField("Actor", actor, field); }
        public static void SetActorField(string actor, string field, object value) { SetTableField("Actor", actor, field, value); }
        public static Lua.Result GetItemField(string item, string field) { return GetTableField("Item", item, field); }
        public static void SetItemField(string item, string field, object value) { SetTableField("Item", item, field, value); }
        public static Lua.Result GetQuestField(string quest, string field) { return GetTableField("Item", quest, field); }
        public static Lua.Result GetLocationField(string location, string field) { return GetTableField("Location", location, field); }
        public static void SetLocationField(string location, string field, object value) { SetTableField("Location", location, field, value); }

        /// <summary>A missing entry or field gives a Result with no value.</summary>
        public static Lua.Result GetTableField(string table, string element, string field)
        {
            DynValue entry = TableOf(table).Get(SpacesToUnderscores(element));
            if (entry.Type != DataType.Table) return Lua.Result.NoValue;
            return new Lua.Result(entry.Table.Get(SpacesToUnderscores(field)));
        }

        /// <summary>Sets a field, making the entry when it does not exist yet.</summary>
        public static void SetTableField(string table, string element, string field, object value)
        {
            Table t = TableOf(table);
            string key = SpacesToUnderscores(element);
            DynValue entry = t.Get(key);
            if (entry.Type != DataType.Table)
            {
                entry = DynValue.NewTable(Lua.Environment);
                entry.Table.Set("Name", DynValue.NewString(element ?? string.Empty));
                t.Set(key, entry);
            }
            entry.Table.Set(SpacesToUnderscores(field), Lua.ToLua(value));
        }

        /// <summary>The keys of a table's entries, in no particular order.</summary>
        internal static List<string> Keys(string table)
        {
            List<string> keys = new List<string>();
            foreach (TablePair pair in TableOf(table).Pairs) keys.Add(pair.Key.CastToString());
            return keys;
        }

        private static Table TableOf(string name)
        {
            return Lua.Environment.Globals.Get(name).Table;
        }

        /// <summary>Puts a database's actors, items, locations and variables into a fresh Lua environment.</summary>
        public static void InitializeFrom(DialogueDatabase database)
        {
            Lua.Reset();
            if (database == null) return;
            foreach (Actor a in database.actors) AddAsset("Actor", a);
            foreach (Item i in database.items) AddAsset("Item", i);
            foreach (Location l in database.locations) AddAsset("Location", l);
            foreach (Variable v in database.variables) SetVariable(v.Name, v.InitialValue);
        }

        private static void AddAsset(string table, Asset asset)
        {
            foreach (KeyValuePair<string, object> field in asset.fields) SetTableField(table, asset.Name, field.Key, field.Value);
        }
    }
}
