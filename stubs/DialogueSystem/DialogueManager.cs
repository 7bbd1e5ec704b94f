// Stand-in for the Dialogue System (asset store dialogue library): the conversation runner, observers, quests, triggers.
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

namespace PixelCrushers.DialogueSystem
{
    public class EmphasisSetting
    {
        public Color color = Color.white;
        public bool bold, italic, underline;
    }

    /// <summary>A line's text with its [em#] tags taken out.</summary>
    public class FormattedText
    {
        public string text;
        public EmphasisSetting[] emphases = new EmphasisSetting[0];
        public FormattedText(string text) { this.text = text ?? string.Empty; }
        public static FormattedText Parse(string raw) { return new FormattedText(Regex.Replace(raw ?? string.Empty, @"\[/?em\d\]", string.Empty)); }
    }

    /// <summary>Who speaks or listens: the database actor and the scene transform given to StartConversation.</summary>
    public class CharacterInfo
    {
        public int id;
        public string nameInDatabase = string.Empty;
        public string Name = string.Empty;
        public bool IsPlayer;
        public Transform transform;
    }

    public class Subtitle
    {
        public CharacterInfo speakerInfo, listenerInfo;
        public FormattedText formattedText;
        public string sequence = string.Empty;
        public string responseMenuSequence = string.Empty;
        public DialogueEntry dialogueEntry;
    }

    public class Response
    {
        public FormattedText formattedText;
        public DialogueEntry destinationEntry;
        public bool enabled = true;
        public Response(FormattedText formattedText, DialogueEntry destinationEntry, bool enabled = true)
        {
            this.formattedText = formattedText; this.destinationEntry = destinationEntry; this.enabled = enabled;
        }
    }

    /// <summary>What the DialogueManager drives. The UI moves on with DialogueManager.OnContinue / ChooseResponse.</summary>
    public interface IDialogueUI
    {
        void Open();
        void Close();
        void ShowSubtitle(Subtitle subtitle);
        void HideSubtitle(Subtitle subtitle);
        void ShowResponses(Subtitle subtitle, Response[] responses, float timeout);
        void HideResponses();
        void ShowAlert(string message, float duration);
        void HideAlert();
    }

    public enum LuaWatchFrequency { EveryUpdate, EveryDialogueEntry, EndOfConversation }

    public delegate void LuaChangedDelegate(LuaWatchItem luaWatchItem, Lua.Result newValue);

    /// <summary>Watches a Lua expression; the handler is told when its value differs from the one last seen.</summary>
    public class LuaWatchItem
    {
        public string luaExpression;
        public LuaWatchFrequency frequency;
        public LuaChangedDelegate luaChangedHandler;
        private string lastSeen;

        public LuaWatchItem(string luaExpression, LuaWatchFrequency frequency, LuaChangedDelegate luaChangedHandler)
        {
            this.luaExpression = luaExpression; this.frequency = frequency; this.luaChangedHandler = luaChangedHandler;
            lastSeen = Key(Lua.Run("return " + luaExpression));
        }

        public void Check()
        {
            Lua.Result value = Lua.Run("return " + luaExpression);
            string key = Key(value);
            if (key == lastSeen) return;
            lastSeen = key;
            if (luaChangedHandler != null) luaChangedHandler(this, value);
        }

        private static string Key(Lua.Result r)
        {
            return r.HasReturnValue ? (r.IsString ? "s:" : r.IsBool ? "b:" : "n:") + r.AsString : "nil";
        }
    }

    public enum QuestState { Unassigned, Active, Success, Failure, Abandoned }

    /// <summary>Quests are Item entries with a State field ("unassigned", "active", "success", "failure", "abandoned").</summary>
    public static class QuestLog
    {
        public delegate void QuestChangedDelegate(string title, QuestState newState);

        public static void AddQuestStateObserver(string title, LuaWatchFrequency frequency, QuestChangedDelegate questChangedHandler)
        {
            DialogueManager.AddLuaObserver("Item[\"" + DialogueLua.SpacesToUnderscores(title) + "\"].State", frequency,
                (item, value) => { if (questChangedHandler != null) questChangedHandler(title, StringToState(value.AsString)); });
        }

        public static QuestState GetQuestState(string title) { return StringToState(DialogueLua.GetQuestField(title, "State").AsString); }
        public static void SetQuestState(string title, QuestState state) { DialogueLua.SetQuestField(title, "State", StateToString(state)); }

        public static string GetQuestDescription(string title)
        {
            Lua.Result r = DialogueLua.GetQuestField(title, "Description");
            return r.HasReturnValue ? r.AsString : null;
        }

        public static string[] GetAllQuests()
        {
            List<string> quests = new List<string>();
            foreach (string key in DialogueLua.Keys("Item"))
                if (DialogueLua.GetItemField(key, "State").HasReturnValue)
                {
                    Lua.Result name = DialogueLua.GetItemField(key, "Name");
                    quests.Add(name.HasReturnValue ? name.AsString : key);
                }
            quests.Sort(string.CompareOrdinal);
            return quests.ToArray();
        }

        public static QuestState StringToState(string s)
        {
            switch ((s ?? string.Empty).Trim().ToLowerInvariant())
            {
                case "active": return QuestState.Active;
                case "success": return QuestState.Success;
                case "failure": return QuestState.Failure;
                case "abandoned": return QuestState.Abandoned;
                default: return QuestState.Unassigned;
            }
        }

        public static string StateToString(QuestState state) { return state.ToString().ToLowerInvariant(); }
    }

    /// <summary>
    /// Runs conversations from its database (databaseFile, JSON) through its dialogue UI (dialogueUI, an IDialogueUI
    /// component such as NGUIDialogueUI) and gives localized text from localizedTextFile (CSV: KEY,FR,EN,DE...).
    /// </summary>
    public class DialogueManager : MonoBehaviour
    {
        public TextAsset databaseFile;
        public TextAsset localizedTextFile;
        public MonoBehaviour dialogueUI;

        private static DialogueManager instance;
        private static DialogueDatabase masterDatabase;
        private static readonly List<LuaWatchItem> observers = new List<LuaWatchItem>();

        private DialogueDatabase database;
        private IDialogueUI uiOverride;
        private Dictionary<string, Dictionary<string, string>> localizedText;
        private List<string> textLanguages = new List<string>();

        // The running conversation.
        private Conversation conversation;
        private Transform convActor, convConversant;
        private DialogueEntry currentEntry;
        private Subtitle currentSubtitle;
        private List<DialogueEntry> nextEntries;
        private Response[] currentResponses;
        private bool waitingForContinue;
        private int token;

        private static string language;

        /// <summary>The language set by SetLanguage; until then NGUI's current Localization.language.</summary>
        public static string CurrentLanguage { get { return language ?? Localization.language ?? string.Empty; } }

        public static DialogueManager Instance
        {
            get
            {
                if (instance == null) instance = FindObjectOfType<DialogueManager>();
                return instance;
            }
        }

        public static DialogueDatabase MasterDatabase
        {
            get
            {
                if (Instance != null) instance.Load();
                return masterDatabase;
            }
        }

        /// <summary>The UI conversations go to: the one set here (tests), else the dialogueUI component.</summary>
        public static IDialogueUI DialogueUI
        {
            get
            {
                if (Instance == null) return null;
                if (instance.uiOverride != null) return instance.uiOverride;
                return instance.dialogueUI != null ? instance.dialogueUI as IDialogueUI : null;
            }
            set { if (Instance != null) instance.uiOverride = value; }
        }

        public static bool IsConversationActive { get { return Instance != null && instance.conversation != null; } }
        public static Conversation CurrentConversation { get { return IsConversationActive ? instance.conversation : null; } }
        public static DialogueEntry CurrentEntry { get { return IsConversationActive ? instance.currentEntry : null; } }

        /// <summary>A new manager (a level scene) starts with no observers and follows NGUI's language until SetLanguage.</summary>
        void Awake()
        {
            if (instance != null && instance != this) return;
            instance = this;
            observers.Clear();
            language = null;
            Load();
        }

        void OnDestroy()
        {
            if (instance != this) return;
            conversation = null;
            observers.Clear();
            instance = null;
        }

        void Update()
        {
            CheckObservers(LuaWatchFrequency.EveryUpdate);
        }

        /// <summary>Reads the database (once) into a fresh Lua environment, and the localized text table.</summary>
        private void Load()
        {
            if (database != null || databaseFile == null) return;
            database = DialogueDatabase.FromTextAsset(databaseFile);
            masterDatabase = database;
            DialogueLua.InitializeFrom(database);
            localizedText = new Dictionary<string, Dictionary<string, string>>();
            if (localizedTextFile != null) ReadLocalizedText(localizedTextFile.text);
        }

        private void ReadLocalizedText(string csv)
        {
            string[] lines = csv.Replace("\r\n", "\n").Split('\n');
            List<string> header = null;
            foreach (string line in lines)
            {
                if (line.Trim().Length == 0) continue;
                List<string> cells = SplitCsv(line);
                if (header == null) { header = cells; textLanguages = cells.GetRange(1, cells.Count - 1); continue; }
                for (int i = 1; i < cells.Count && i < header.Count; i++)
                {
                    if (!localizedText.ContainsKey(header[i])) localizedText[header[i]] = new Dictionary<string, string>();
                    localizedText[header[i]][cells[0]] = cells[i];
                }
            }
        }

        private static List<string> SplitCsv(string line)
        {
            List<string> cells = new List<string>();
            System.Text.StringBuilder cell = new System.Text.StringBuilder();
            bool quoted = false;
            for (int i = 0; i < line.Length; i++)
            {
                char c = line[i];
                if (quoted)
                {
                    if (c == '"' && i + 1 < line.Length && line[i + 1] == '"') { cell.Append('"'); i++; }
                    else if (c == '"') quoted = false;
                    else cell.Append(c);
                }
                else if (c == '"') quoted = true;
                else if (c == ',') { cells.Add(cell.ToString()); cell.Length = 0; }
                else cell.Append(c);
            }
            cells.Add(cell.ToString());
            return cells;
        }

        // ---------------------------------------------------------------- language

        /// <summary>Fields named "&lt;field&gt; &lt;language&gt;" are used when present (e.g. "Dialogue Text EN").</summary>
        public static void SetLanguage(string language)
        {
            DialogueManager.language = language ?? string.Empty;
        }

        /// <summary>The key's text in the current language (the table's first language when it has no such column); the key when missing.</summary>
        public static string GetLocalizedText(string key)
        {
            if (Instance == null) return key;
            instance.Load();
            if (instance.textLanguages.Count == 0) return key;
            string lang = instance.localizedText.ContainsKey(CurrentLanguage) ? CurrentLanguage : instance.textLanguages[0];
            string text;
            return instance.localizedText.TryGetValue(lang, out Dictionary<string, string> table) && table.TryGetValue(key, out text) ? text : key;
        }

        // ---------------------------------------------------------------- observers

        public static void AddLuaObserver(string luaExpression, LuaWatchFrequency frequency, LuaChangedDelegate luaChangedHandler)
        {
            observers.Add(new LuaWatchItem(luaExpression, frequency, luaChangedHandler));
        }

        public static void RemoveLuaObserver(string luaExpression)
        {
            observers.RemoveAll(o => o.luaExpression == luaExpression);
        }

        public static void RemoveAllObservers()
        {
            observers.Clear();
        }

        private static void CheckObservers(LuaWatchFrequency frequency)
        {
            foreach (LuaWatchItem item in observers.ToArray())
                if (item.frequency == frequency && observers.Contains(item)) item.Check();
        }

        // ---------------------------------------------------------------- alerts

        public static void ShowAlert(string message)
        {
            ShowAlert(message, Mathf.Max(3f, (message ?? string.Empty).Length * 0.08f));
        }

        public static void ShowAlert(string message, float duration)
        {
            IDialogueUI ui = DialogueUI;
            if (ui != null) ui.ShowAlert(message, duration);
            else Debug.Log("Dialogue System alert: " + message);
        }

        // ---------------------------------------------------------------- conversations

        public static bool ConversationHasValidEntry(string title)
        {
            if (MasterDatabase == null) return false;
            Conversation conv = masterDatabase.GetConversation(title);
            return conv != null && FirstEntries(conv).Count > 0;
        }

        public static void StartConversation(string title) { StartConversation(title, null, null); }
        public static void StartConversation(string title, Transform actor) { StartConversation(title, actor, null); }

        /// <summary>Starts at the first entry linked from START (entry 0) whose condition holds; nothing when none does.</summary>
        public static void StartConversation(string title, Transform actor, Transform conversant)
        {
            if (Instance == null || MasterDatabase == null) { Debug.LogWarning("Dialogue System: no DialogueManager to start '" + title + "'"); return; }
            if (IsConversationActive) { Debug.LogWarning("Dialogue System: '" + title + "' not started, a conversation is active"); return; }
            Conversation conv = masterDatabase.GetConversation(title);
            if (conv == null) { Debug.LogWarning("Dialogue System: no conversation '" + title + "'"); return; }
            List<DialogueEntry> first = FirstEntries(conv);
            if (first.Count == 0) { if (DialogueDebug.LogInfo) Debug.Log("Dialogue System: '" + title + "' has no valid entry"); return; }
            instance.Begin(conv, actor, conversant, first);
        }

        /// <summary>Moves past the subtitle on screen (what the continue button does).</summary>
        public static void OnContinue()
        {
            if (IsConversationActive) instance.Continue();
        }

        /// <summary>Chooses the response at this index of the menu on screen.</summary>
        public static void ChooseResponse(int index)
        {
            if (IsConversationActive) instance.Choose(index);
        }

        public static void ChooseResponse(Response response)
        {
            if (IsConversationActive && instance.currentResponses != null) instance.Choose(Array.IndexOf(instance.currentResponses, response));
        }

        public static void StopConversation()
        {
            if (IsConversationActive) instance.End();
        }

        private static List<DialogueEntry> FirstEntries(Conversation conv)
        {
            DialogueEntry start = conv.GetDialogueEntry(0);
            if (start != null) return ValidLinks(start);
            return conv.dialogueEntries.FindAll(e => Lua.IsTrue(e.conditionsString));
        }

        private static List<DialogueEntry> ValidLinks(DialogueEntry entry)
        {
            List<DialogueEntry> valid = new List<DialogueEntry>();
            foreach (Link link in entry.outgoingLinks)
            {
                Conversation conv = masterDatabase.GetConversation(link.destinationConversationID);
                DialogueEntry dest = conv == null ? null : conv.GetDialogueEntry(link.destinationDialogueID);
                if (dest != null && Lua.IsTrue(dest.conditionsString)) valid.Add(dest);
            }
            return valid;
        }

        private void Begin(Conversation conv, Transform actor, Transform conversant, List<DialogueEntry> first)
        {
            conversation = conv;
            convActor = actor;
            convConversant = conversant;
            currentSubtitle = null;
            token++;
            if (DialogueDebug.LogInfo) Debug.Log("Dialogue System: starting conversation '" + conv.Title + "'");
            IDialogueUI ui = DialogueUI;
            if (ui != null) ui.Open();
            Proceed(first);
        }

        /// <summary>Several valid player entries make a response menu; otherwise the first valid entry comes next.</summary>
        private void Proceed(List<DialogueEntry> candidates)
        {
            if (candidates == null || candidates.Count == 0) { End(); return; }
            List<DialogueEntry> players = candidates.FindAll(e => IsPlayer(e.ActorID));
            if (players.Count >= 2)
            {
                currentResponses = players.ConvertAll(e => new Response(FormattedText.Parse(e.ResponseButtonText), e)).ToArray();
                IDialogueUI ui = DialogueUI;
                if (ui != null) ui.ShowResponses(currentSubtitle, currentResponses, 0);
                return;
            }
            Enter(candidates[0]);
        }

        /// <summary>Runs the entry's script, tells the observers, then shows it (a group entry is passed through).</summary>
        private void Enter(DialogueEntry entry)
        {
            int myToken = token;
            currentEntry = entry;
            Lua.Run(entry.userScript, DialogueDebug.LogInfo);
            CheckObservers(LuaWatchFrequency.EveryDialogueEntry);
            if (myToken != token || conversation == null) return;
            nextEntries = ValidLinks(entry);
            if (entry.isGroup) { Proceed(nextEntries); return; }
            currentSubtitle = MakeSubtitle(entry);
            waitingForContinue = true;
            IDialogueUI ui = DialogueUI;
            if (ui != null) ui.ShowSubtitle(currentSubtitle);
        }

        private void Continue()
        {
            if (!waitingForContinue) return;
            waitingForContinue = false;
            int myToken = token;
            IDialogueUI ui = DialogueUI;
            if (ui != null) ui.HideSubtitle(currentSubtitle);
            if (myToken == token && conversation != null) Proceed(nextEntries);
        }

        private void Choose(int index)
        {
            if (currentResponses == null || index < 0 || index >= currentResponses.Length || !currentResponses[index].enabled) return;
            DialogueEntry chosen = currentResponses[index].destinationEntry;
            currentResponses = null;
            IDialogueUI ui = DialogueUI;
            if (ui != null) ui.HideResponses();
            Enter(chosen);
        }

        private void End()
        {
            if (DialogueDebug.LogInfo && conversation != null) Debug.Log("Dialogue System: ending conversation '" + conversation.Title + "'");
            conversation = null;
            currentEntry = null;
            currentResponses = null;
            nextEntries = null;
            waitingForContinue = false;
            token++;
            IDialogueUI ui = DialogueUI;
            if (ui != null) ui.Close();
            CheckObservers(LuaWatchFrequency.EndOfConversation);
        }

        private bool IsPlayer(int actorID)
        {
            Actor a = database.GetActor(actorID);
            return a != null && a.IsPlayer;
        }

        private Subtitle MakeSubtitle(DialogueEntry entry)
        {
            return new Subtitle
            {
                speakerInfo = Character(entry.ActorID),
                listenerInfo = Character(entry.ConversantID),
                formattedText = FormattedText.Parse(entry.SubtitleText),
                sequence = entry.Sequence,
                responseMenuSequence = entry.ResponseMenuSequence,
                dialogueEntry = entry
            };
        }

        private CharacterInfo Character(int actorID)
        {
            Actor a = database.GetActor(actorID);
            CharacterInfo info = new CharacterInfo { id = actorID };
            if (a != null) { info.nameInDatabase = a.Name; info.Name = a.LocalizedName; info.IsPlayer = a.IsPlayer; }
            if (actorID == conversation.ActorID) info.transform = convActor;
            else if (actorID == conversation.ConversantID) info.transform = convConversant;
            return info;
        }
    }

    /// <summary>Starts its conversation on the OnUse message when its Lua condition holds and no conversation runs.</summary>
    public class ConversationTrigger : MonoBehaviour
    {
        public string conversation = string.Empty;
        public string condition = string.Empty;
        public bool once;
        public Transform actor;
        public Transform conversant;
        public bool fired;

        public void OnUse(Transform user)
        {
            if (!enabled || (once && fired) || DialogueManager.IsConversationActive) return;
            if (!Lua.IsTrue(condition)) return;
            DialogueManager.StartConversation(conversation, actor != null ? actor : user, conversant != null ? conversant : transform);
            if (DialogueManager.IsConversationActive && DialogueManager.CurrentConversation.Title == conversation) fired = true;
        }
    }

    /// <summary>Marks an object the player can use; its name is overrideName when set.</summary>
    public class Usable : MonoBehaviour
    {
        public string overrideName = string.Empty;
        public string GetName() { return string.IsNullOrEmpty(overrideName) ? name : overrideName; }
    }
}
