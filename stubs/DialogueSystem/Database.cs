// Stand-in for the Dialogue System (asset store dialogue library): the dialogue database, read from plain JSON.
// JSON: "actors", "items", "locations" (lists of fields), "variables" {name: value}, "conversations" with "entries"
// (entry 0 is START; "actor", "condition", "script", "links"). Other keys are fields; "<field> <LANG>" is its translation.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json;

namespace PixelCrushers.DialogueSystem
{
    /// <summary>A record with free fields.</summary>
    public class Asset
    {
        public int id;
        /// <summary>
        /// In this stub fields maps a field name straight to a bool, double, string or null, while
        /// the Dialogue System keeps a list of Field records, each holding a title, a text value
        /// and a type.
        /// </summary>
        public Dictionary<string, object> fields = new Dictionary<string, object>();

        public string Name { get { return Field("Name"); } set { fields["Name"] = value; } }

        /// <summary>A field as text, "" when missing.</summary>
        public string Field(string name)
        {
            object v;
            if (!fields.TryGetValue(name, out v) || v == null) return string.Empty;
            if (v is bool) return (bool)v ? "true" : "false";
            if (v is double) return ((double)v).ToString(CultureInfo.InvariantCulture);
            return v.ToString();
        }

        /// <summary>The field in the current language ("Dialogue Text EN") when not empty, else the field.</summary>
        public string LocalizedField(string name)
        {
            string lang = DialogueManager.CurrentLanguage;
            if (!string.IsNullOrEmpty(lang))
            {
                string localized = Field(name + " " + lang);
                if (localized != string.Empty) return localized;
            }
            return Field(name);
        }

        /// <summary>Sets the field, and its current-language version when there is one.</summary>
        public void SetLocalizedField(string name, string value)
        {
            fields[name] = value;
            string lang = DialogueManager.CurrentLanguage;
            if (!string.IsNullOrEmpty(lang) && fields.ContainsKey(name + " " + lang)) fields[name + " " + lang] = value;
        }
    }

    public class Actor : Asset
    {
        public bool IsPlayer;
        /// <summary>"Display Name" in the current language, else the name.</summary>
        public string LocalizedName
        {
            get { string n = LocalizedField("Display Name"); return n != string.Empty ? n : Name; }
        }
    }

    public class Item : Asset { }
    public class Location : Asset { }

    public class Variable : Asset
    {
        public object InitialValue;
    }

    public class Link
    {
        public int destinationDialogueID;
    }

    public class DialogueEntry : Asset
    {
        public int conversationID;
        public int ActorID;
        public bool isGroup;
        public string conditionsString = string.Empty;
        public string userScript = string.Empty;
        public List<Link> outgoingLinks = new List<Link>();

        public string Title { get { return LocalizedField("Title"); } set { SetLocalizedField("Title", value); } }
        public string DialogueText { get { return LocalizedField("Dialogue Text"); } set { SetLocalizedField("Dialogue Text", value); } }
        public string SubtitleText { get { return DialogueText; } }
        public string VideoFile { get { return LocalizedField("Video File"); } }
        public string Sequence { get { return Field("Sequence"); } }
        public bool HasResponseMenuSequence() { return Field("Response Menu Sequence").Trim() != string.Empty; }
    }

    public class Conversation : Asset
    {
        public List<DialogueEntry> dialogueEntries = new List<DialogueEntry>();

        public string Title { get { return Field("Title"); } }

        public DialogueEntry GetDialogueEntry(int entryID)
        {
            return dialogueEntries.Find(e => e.id == entryID);
        }
    }

    /// <summary>The dialogue database; an asset (a UnityEngine.Object), so a copied prefab keeps referring to it.</summary>
    public class DialogueDatabase : UnityEngine.Object
    {
        public List<Actor> actors = new List<Actor>();
        public List<Item> items = new List<Item>();
        public List<Location> locations = new List<Location>();
        public List<Variable> variables = new List<Variable>();
        public List<Conversation> conversations = new List<Conversation>();

        public Conversation GetConversation(string title) { return conversations.Find(c => c.Title == title); }
        public Conversation GetConversation(int id) { return conversations.Find(c => c.id == id); }
        public Actor GetActor(int id) { return actors.Find(a => a.id == id); }

        public static DialogueDatabase FromTextAsset(UnityEngine.TextAsset asset)
        {
            if (asset == null) return null;
            DialogueDatabase db = new DialogueDatabase();
            db.name = asset.name;
            using (JsonDocument doc = JsonDocument.Parse(asset.text, new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip }))
            {
                JsonElement root = doc.RootElement;
                foreach (JsonElement e in Array(root, "actors"))
                {
                    Actor a = Read(new Actor(), e, db.actors.Count + 1);
                    a.IsPlayer = e.TryGetProperty("isPlayer", out JsonElement p) && p.ValueKind == JsonValueKind.True;
                    db.actors.Add(a);
                }
                foreach (JsonElement e in Array(root, "items")) db.items.Add(Read(new Item(), e, db.items.Count + 1));
                foreach (JsonElement e in Array(root, "locations")) db.locations.Add(Read(new Location(), e, db.locations.Count + 1));
                if (root.TryGetProperty("variables", out JsonElement vars) && vars.ValueKind == JsonValueKind.Object)
                    foreach (JsonProperty v in vars.EnumerateObject())
                    {
                        Variable variable = new Variable { id = db.variables.Count + 1, InitialValue = Value(v.Value) };
                        variable.Name = v.Name;
                        db.variables.Add(variable);
                    }
                foreach (JsonElement c in Array(root, "conversations"))
                {
                    Conversation conv = Read(new Conversation(), c, db.conversations.Count + 1);
                    int convActorID = db.ActorRef(c, 0);
                    foreach (JsonElement e in Array(c, "entries"))
                    {
                        DialogueEntry entry = Read(new DialogueEntry(), e, conv.dialogueEntries.Count);
                        entry.conversationID = conv.id;
                        entry.ActorID = db.ActorRef(e, convActorID);
                        entry.conditionsString = Text(e, "condition");
                        entry.userScript = Text(e, "script");
                        foreach (JsonElement l in Array(e, "links"))
                            entry.outgoingLinks.Add(new Link { destinationDialogueID = l.GetInt32() });
                        conv.dialogueEntries.Add(entry);
                    }
                    db.conversations.Add(conv);
                }
            }
            return db;
        }

        private static readonly HashSet<string> structure = new HashSet<string> { "id", "isPlayer", "actor", "conversant", "condition", "script", "links", "entries" };

        private static T Read<T>(T asset, JsonElement e, int defaultId) where T : Asset
        {
            asset.id = e.TryGetProperty("id", out JsonElement id) ? id.GetInt32() : defaultId;
            foreach (JsonProperty p in e.EnumerateObject())
                if (!structure.Contains(p.Name)) asset.fields[p.Name] = Value(p.Value);
            return asset;
        }

        private int ActorRef(JsonElement e, int fallback)
        {
            if (!e.TryGetProperty("actor", out JsonElement v)) return fallback;
            Actor a = actors.Find(x => x.Name == v.GetString());
            if (a == null) throw new FormatException("Dialogue database: unknown actor '" + v.GetString() + "'");
            return a.id;
        }

        private static IEnumerable<JsonElement> Array(JsonElement e, string key)
        {
            if (e.TryGetProperty(key, out JsonElement a) && a.ValueKind == JsonValueKind.Array)
                foreach (JsonElement x in a.EnumerateArray()) yield return x;
        }

        private static string Text(JsonElement e, string key)
        {
            return e.TryGetProperty(key, out JsonElement v) && v.ValueKind == JsonValueKind.String ? v.GetString() : string.Empty;
        }

        private static object Value(JsonElement v)
        {
            switch (v.ValueKind)
            {
                case JsonValueKind.True: return true;
                case JsonValueKind.False: return false;
                case JsonValueKind.Number: return v.GetDouble();
                case JsonValueKind.String: return v.GetString();
                default: return null;
            }
        }
    }
}
