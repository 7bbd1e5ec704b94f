// Stand-in for the Dialogue System (asset store dialogue library): its NGUI dialogue UI (labels, buttons, panels).
using System;
using System.Reflection;
using UnityEngine;

namespace PixelCrushers.DialogueSystem
{
    /// <summary>A group of UI controls shown and hidden together.</summary>
    [Serializable]
    public abstract class AbstractUIControls
    {
        public abstract void SetActive(bool value);
        public void Show() { SetActive(true); }
        public void Hide() { SetActive(false); }

        internal static void SetObjectActive(Component c, bool value)
        {
            if (c != null) c.gameObject.SetActive(value);
        }
    }
}

namespace PixelCrushers.DialogueSystem.UnityGUI
{
    /// <summary>The scripts import this namespace; the immediate-mode GUI is not rebuilt.</summary>
    internal class UnityGUIPlaceholder { }
}

namespace PixelCrushers.DialogueSystem.NGUI
{
    /// <summary>Any GameObject shown and hidden as controls (the UI root).</summary>
    [Serializable]
    public class NGUIGameObjectControls : AbstractUIControls
    {
        public GameObject target;
        public override void SetActive(bool value) { if (target != null) target.SetActive(value); }
    }

    /// <summary>One speaker's subtitle: the line, the speaker's name, the panel holding them.</summary>
    [Serializable]
    public class NGUISubtitleControls : AbstractUIControls
    {
        public UIPanel panel;
        public UILabel line;
        public UILabel portraitName;

        public override void SetActive(bool value) { SetObjectActive(panel, value); }

        public void ShowSubtitle(Subtitle subtitle)
        {
            Show();
            if (line != null) line.text = subtitle.formattedText.text;
            if (portraitName != null) portraitName.text = subtitle.speakerInfo.Name;
        }
    }

    /// <summary>The response menu: one button per response (its UILabel, on it or a child, gets the text).</summary>
    [Serializable]
    public class NGUIResponseMenuControls : AbstractUIControls
    {
        public UIPanel panel;
        public UIButton[] buttons = new UIButton[0];

        public override void SetActive(bool value)
        {
            SetObjectActive(panel, value);
            if (!value) foreach (UIButton b in buttons) SetObjectActive(b, false);
        }

        public void ShowResponses(Response[] responses)
        {
            Show();
            for (int i = 0; i < buttons.Length; i++)
            {
                if (buttons[i] == null) continue;
                bool used = responses != null && i < responses.Length;
                SetObjectActive(buttons[i], used);
                if (!used) continue;
                UILabel label = buttons[i].GetComponentInChildren<UILabel>();
                if (label != null) label.text = responses[i].formattedText.text;
            }
        }
    }

    /// <summary>The conversation panel with the NPC and player subtitles and the response menu.</summary>
    [Serializable]
    public class NGUIDialogueControls : AbstractUIControls
    {
        public UIPanel panel;
        public NGUISubtitleControls npcSubtitle = new NGUISubtitleControls();
        public NGUISubtitleControls pcSubtitle = new NGUISubtitleControls();
        public NGUIResponseMenuControls responseMenu = new NGUIResponseMenuControls();

        public override void SetActive(bool value)
        {
            SetObjectActive(panel, value);
            if (!value) { npcSubtitle.Hide(); pcSubtitle.Hide(); responseMenu.Hide(); }
        }
    }

    /// <summary>The alert line, hidden again after its duration.</summary>
    [Serializable]
    public class NGUIAlertControls : AbstractUIControls
    {
        public UIPanel panel;
        public UILabel line;

        public override void SetActive(bool value) { SetObjectActive(panel, value); }
    }

    /// <summary>The NGUI dialogue UI; Start wires continueButton and the response buttons to the DialogueManager.</summary>
    public class NGUIDialogueUI : MonoBehaviour, IDialogueUI
    {
        public GameObject uiRoot;
        public NGUIDialogueControls dialogue = new NGUIDialogueControls();
        public NGUIAlertControls alert = new NGUIAlertControls();
        public UIButton continueButton;

        private NGUIGameObjectControls rootControls;
        private bool wired;
        private bool isOpen;
        private float alertHideTime = -1;

        public AbstractUIControls UIRoot
        {
            get
            {
                if (rootControls == null) rootControls = new NGUIGameObjectControls();
                rootControls.target = uiRoot;
                return rootControls;
            }
        }

        public NGUIDialogueControls Dialogue { get { return dialogue; } }
        public bool IsOpen { get { return isOpen; } }

        public virtual void Start()
        {
            Wire();
            if (!isOpen) HideEverything();
            if (alertHideTime < 0) alert.Hide();
        }

        public virtual void Update()
        {
            if (alertHideTime >= 0 && Time.time >= alertHideTime) HideAlert();
        }

        private void Wire()
        {
            if (wired) return;
            wired = true;
            if (continueButton != null) continueButton.onClick.Add(new EventDelegate(DialogueManager.OnContinue));
            for (int i = 0; i < dialogue.responseMenu.buttons.Length; i++)
            {
                int index = i;
                if (dialogue.responseMenu.buttons[i] != null)
                    dialogue.responseMenu.buttons[i].onClick.Add(new EventDelegate(() => DialogueManager.ChooseResponse(index)));
            }
        }

        public virtual void Open()
        {
            Wire();
            isOpen = true;
            UIRoot.Show();
            SetContinueButton(true);
        }

        /// <summary>Hides every controls group of this UI but the alert (the continue button shows from Open to Close, not with responses).</summary>
        public virtual void Close()
        {
            isOpen = false;
            HideEverything();
        }

        private void HideEverything()
        {
            SetContinueButton(false);
            for (Type t = GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    AbstractUIControls controls = f.GetValue(this) as AbstractUIControls;
                    if (controls != null && controls != alert && !(controls is NGUIGameObjectControls)) controls.Hide();
                }
        }

        private void SetContinueButton(bool value)
        {
            if (continueButton != null) continueButton.gameObject.SetActive(value);
        }

        /// <summary>The player's or the NPC's subtitle controls get the line and the speaker's name.</summary>
        public virtual void ShowSubtitle(Subtitle subtitle)
        {
            bool pc = subtitle.speakerInfo.IsPlayer;
            NGUISubtitleControls shown = pc ? dialogue.pcSubtitle : dialogue.npcSubtitle;
            NGUISubtitleControls other = pc ? dialogue.npcSubtitle : dialogue.pcSubtitle;
            if (other != shown) other.Hide();
            shown.ShowSubtitle(subtitle);
        }

        public virtual void HideSubtitle(Subtitle subtitle)
        {
            (subtitle.speakerInfo.IsPlayer ? dialogue.pcSubtitle : dialogue.npcSubtitle).Hide();
        }

        /// <summary>
        /// The subtitle and timeout are ignored here. In the Dialogue System, a positive timeout
        /// starts a countdown that ends the menu when it runs out.
        /// </summary>
        public virtual void ShowResponses(Subtitle subtitle, Response[] responses, float timeout)
        {
            SetContinueButton(false);
            dialogue.Show();
            dialogue.responseMenu.ShowResponses(responses);
        }

        public virtual void HideResponses()
        {
            dialogue.responseMenu.Hide();
            SetContinueButton(isOpen);
        }

        public virtual void ShowAlert(string message, float duration)
        {
            alert.Show();
            if (alert.line != null) alert.line.text = message ?? string.Empty;
            alertHideTime = Time.time + Mathf.Max(0.1f, duration);
        }

        public virtual void HideAlert()
        {
            alertHideTime = -1;
            alert.Hide();
        }
    }
}
