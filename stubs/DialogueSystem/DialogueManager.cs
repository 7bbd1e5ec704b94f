// Stand-in for the Dialogue System (asset store dialogue library): the conversation runner, observers, quests, triggers.
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

namespace PixelCrushers.DialogueSystem
{
    /// <summary>
    /// FormattedText.Parse here only strips [em#] tags. The Dialogue System's Parse also takes the
    /// emphasis settings and records the emphasised spans, and it handles other markup such as
    /// [var=] and [pic=] tags, which this stub leaves in the text.
    /// </summary>
    public class EmphasisSetting
    {
        public Color color = Color.white;
    }

    /// <summary>A line's text with its [em#] tags taken out.</summary>
    public class FormattedText
    {
        public string text;
        public static FormattedText Parse(string raw) { return new FormattedText { text = Regex.Replace(raw ?? string.Empty, @"\[/?em\d\]", string.Empty) }; }
    }

    /// <summary>Who speaks: the database actor's localized name and whether it is the player.</summary>
    public class CharacterInfo
    {
        public string Name = string.Empty;
        public bool IsPlayer;
    }

    public class Subtitle
    {
        public CharacterInfo speakerInfo;
        public FormattedText formattedText;
        public DialogueEntry dialogueEntry;
    }

    public class Response
    {
        public FormattedText formattedText;
        public DialogueEntry destinationEntry;
    }

    /// <summary>What the DialogueManager drives; the UI answers with OnContinue / ChooseResponse.</summary>
    public interface IDialogueUI
    {
        void Open();
        void Close();
        void ShowSubtitle(Subtitle subtitle);
        void HideSubtitle(Subtitle subtitle);
        void ShowResponses(Subtitle subtitle, Response[] responses, float timeout);
        void HideResponses();
        void ShowAlert(string message, float duration);
    }

    /// <summary>Observers are checked after every dialogue entry (the only frequency the scripts use).</summary>
    public enum LuaWatchFrequency { EveryDialogueEntry }

    public delegate void LuaChangedDelegate(LuaWatchItem luaWatchItem, Lua.Result newValue);

    /// <summary>Watches a Lua expression; the handler is told when its value differs from the one last seen.</summary>
    public class LuaWatchItem
    {
        private readonly string luaExpression;
        private readonly LuaChangedDelegate luaChangedHandler;
        private string lastSeen;

        public LuaWatchItem(string luaExpression, LuaChangedDelegate luaChangedHandler)
        {
            this.luaExpression = luaExpression;
            this.luaChangedHandler = luaChangedHandler;
            lastSeen = Key(Lua.Run("return " + luaExpression));
        }

        public void Check()
        {
            Lua.Result value = Lua.Run("return " + luaExpression);
            string key = Key(value);
            if (key == lastSeen) return;
            lastSeen = key;
            luaChangedHandler(this, value);
        }

        internal bool Watches(string expression, LuaChangedDelegate handler)
        {
            return expression == luaExpression && handler == luaChangedHandler;
        }

        private static string Key(Lua.Result r)
        {
            return r.HasReturnValue ? (r.IsString ? "s:" : r.IsBool ? "b:" : "n:") + r.AsString : "nil";
        }
    }

    public enum QuestState { Unassigned, Active, Success, Failure, Abandoned }

    /// <summary>Quests are Item entries with a State field ("active", "success"...).</summary>
    public static class QuestLog
    {
        public delegate void QuestChangedDelegate(string title, QuestState newState);

        public static void AddQuestStateObserver(string title, LuaWatchFrequency frequency, QuestChangedDelegate questChangedHandler)
        {
            DialogueManager.AddLuaObserver("Item[\"" + DialogueLua.SpacesToUnderscores(title) + "\"].State", frequency,
                (item, value) => questChangedHandler(title, StringToState(value.AsString)));
        }

        public static QuestState GetQuestState(string title) { return StringToState(DialogueLua.GetQuestField(title, "State").AsString); }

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
                    quests.Add(DialogueLua.GetItemField(key, "Name").AsString);
            quests.Sort(string.CompareOrdinal);
            return quests.ToArray();
        }

        public static QuestState StringToState(string s)
        {
            QuestState state;
            return System.Enum.TryParse(s, true, out state) ? state : QuestState.Unassigned;
        }
    }

    /// <summary>Runs databaseFile's conversations through dialogueUI (an IDialogueUI); localized text from localizedTextFile (CSV).</summary>
    public class DialogueManager : MonoBehaviour
    {
        public TextAsset databaseFile;
        public TextAsset localizedTextFile;
        public MonoBehaviour dialogueUI;

        private static DialogueManager instance;
        private static DialogueDatabase masterDatabase;
        private static readonly List<LuaWatchItem> observers = new List<LuaWatchItem>();

        private DialogueDatabase database;
        private Dictionary<string, string[]> localizedText;
        private List<string> textLanguages = new List<string>();

        // The running conversation.
        private Conversation conversation;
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

        private static IDialogueUI DialogueUI
        {
            get { return Instance != null && instance.dialogueUI != null ? instance.dialogueUI as IDialogueUI : null; }
        }

        public static bool IsConversationActive { get { return Instance != null && instance.conversation != null; } }

        /// <summary>A new manager (a level scene) starts with no observers and NGUI's language.</summary>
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

        /// <summary>Reads the database (once) into a fresh Lua environment, and the localized text table.</summary>
        private void Load()
        {
            if (database != null || databaseFile == null) return;
            database = DialogueDatabase.FromTextAsset(databaseFile);
            masterDatabase = database;
            DialogueLua.InitializeFrom(database);
            localizedText = new Dictionary<string, string[]>();
            if (localizedTextFile == null) return;
            foreach (List<string> row in Localization.ParseCsv(localizedTextFile.text))
            {
                if (row.Count == 1 && row[0].Trim().Length == 0) continue;
                if (textLanguages.Count == 0) textLanguages = row.GetRange(1, row.Count - 1);
                else localizedText[row[0]] = row.ToArray();
            }
        }

        /// <summary>Fields named "&lt;field&gt; &lt;language&gt;" are used when present (e.g. "Dialogue Text EN").
        /// A change of language has the scene's objects localise again.</summary>
        public static void SetLanguage(string language)
        {
            string previous = CurrentLanguage;
            DialogueManager.language = language ?? string.Empty;
            if (previous != CurrentLanguage) Localization.LocalizeAll();
        }

        /// <summary>The key's text in the current language (else the first column); the key when missing.</summary>
        public static string GetLocalizedText(string key)
        {
            if (Instance == null) return key;
            instance.Load();
            int column = System.Math.Max(1, instance.textLanguages.IndexOf(CurrentLanguage) + 1);
            string[] row;
            return instance.localizedText.TryGetValue(key, out row) && column < row.Length ? row[column] : key;
        }

        /// <summary>
        /// The frequency argument is ignored: every observer is checked only after an entry's
        /// script runs. The Dialogue System also honours other frequencies, such as every update or
        /// the end of a conversation.
        /// </summary>
        public static void AddLuaObserver(string luaExpression, LuaWatchFrequency frequency, LuaChangedDelegate luaChangedHandler)
        {
            observers.Add(new LuaWatchItem(luaExpression, luaChangedHandler));
        }

        public static void RemoveLuaObserver(string luaExpression, LuaWatchFrequency frequency, LuaChangedDelegate luaChangedHandler)
        {
            observers.RemoveAll(item => item.Watches(luaExpression, luaChangedHandler));
        }

        public static void RemoveAllObservers()
        {
            observers.Clear();
        }

        private static void CheckObservers()
        {
            foreach (LuaWatchItem item in observers.ToArray())
                if (observers.Contains(item)) item.Check();
        }

        public static void ShowAlert(string message)
        {
            IDialogueUI ui = DialogueUI;
            if (ui != null) ui.ShowAlert(message, Mathf.Max(3f, (message ?? string.Empty).Length * 0.08f));
            else Debug.Log("Dialogue System alert: " + message);
        }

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
            if (first.Count > 0) instance.Begin(conv, first);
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

        private static List<DialogueEntry> FirstEntries(Conversation conv)
        {
            DialogueEntry start = conv.GetDialogueEntry(0);
            return start != null ? ValidLinks(start) : new List<DialogueEntry>();
        }

        private static List<DialogueEntry> ValidLinks(DialogueEntry entry)
        {
            List<DialogueEntry> valid = new List<DialogueEntry>();
            Conversation conv = masterDatabase.GetConversation(entry.conversationID);
            foreach (Link link in entry.outgoingLinks)
            {
                DialogueEntry dest = conv.GetDialogueEntry(link.destinationDialogueID);
                if (dest != null && Lua.IsTrue(dest.conditionsString)) valid.Add(dest);
            }
            return valid;
        }

        private void Begin(Conversation conv, List<DialogueEntry> first)
        {
            conversation = conv;
            currentSubtitle = null;
            token++;
            IDialogueUI ui = DialogueUI;
            if (ui != null) ui.Open();
            Proceed(first);
        }

        /// <summary>Several valid player entries make a response menu; otherwise the first valid entry comes next.</summary>
        private void Proceed(List<DialogueEntry> candidates)
        {
            if (candidates == null || candidates.Count == 0) { End(); return; }
            List<DialogueEntry> players = candidates.FindAll(e => IsPlayer(e.ActorID));
            // A menu appears here only for two or more valid player entries, and a single one is
            // entered as a plain subtitle. The Dialogue System by default forces a response menu
            // even for one player response.
            if (players.Count >= 2)
            {
                currentResponses = players.ConvertAll(e => new Response { formattedText = FormattedText.Parse(e.DialogueText), destinationEntry = e }).ToArray();
                IDialogueUI ui = DialogueUI;
                // The timeout is always 0 here, so menus never time out. The Dialogue System
                // passes its configured response timeout.
                if (ui != null) ui.ShowResponses(currentSubtitle, currentResponses, 0);
                return;
            }
            Enter(candidates[0]);
        }

        /// <summary>Runs the entry's script, tells the observers, then shows it.</summary>
        private void Enter(DialogueEntry entry)
        {
            int myToken = token;
            Lua.Run(entry.userScript, DialogueDebug.LogInfo);
            CheckObservers();
            if (myToken != token || conversation == null) return;
            nextEntries = ValidLinks(entry);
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
            if (currentResponses == null || index < 0 || index >= currentResponses.Length) return;
            DialogueEntry chosen = currentResponses[index].destinationEntry;
            currentResponses = null;
            IDialogueUI ui = DialogueUI;
            if (ui != null) ui.HideResponses();
            Enter(chosen);
        }

        private void End()
        {
            conversation = null;
            currentResponses = null;
            nextEntries = null;
            waitingForContinue = false;
            token++;
            IDialogueUI ui = DialogueUI;
            if (ui != null) ui.Close();
        }

        private bool IsPlayer(int actorID)
        {
            Actor a = database.GetActor(actorID);
            return a != null && a.IsPlayer;
        }

        private Subtitle MakeSubtitle(DialogueEntry entry)
        {
            Actor a = database.GetActor(entry.ActorID);
            CharacterInfo speaker = new CharacterInfo();
            if (a != null) { speaker.Name = a.LocalizedName; speaker.IsPlayer = a.IsPlayer; }
            return new Subtitle { speakerInfo = speaker, formattedText = FormattedText.Parse(entry.SubtitleText), dialogueEntry = entry };
        }
    }

    /// <summary>Starts its conversation on the OnUse message when its Lua condition holds and no conversation runs.</summary>
    public class ConversationTrigger : MonoBehaviour
    {
        public string conversation = string.Empty;
        /// <summary>
        /// The condition is a single Lua expression, and OnUse is the only event that fires it. The
        /// Dialogue System's trigger holds a Condition that can also test quest states and tags,
        /// and it can fire on other events.
        /// </summary>
        public string condition = string.Empty;
        public bool once;
        public bool fired;

        public void OnUse(Transform user)
        {
            if (!enabled || (once && fired) || DialogueManager.IsConversationActive) return;
            if (!Lua.IsTrue(condition)) return;
            DialogueManager.StartConversation(conversation, user, transform);
            if (DialogueManager.IsConversationActive) fired = true;
        }
    }

    /// <summary>Marks an object the player can use (the scripts only name the type).</summary>
    public class Usable : MonoBehaviour { }
}
