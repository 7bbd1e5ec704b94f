/*
 * Shows a dialogue subtitle with its entry title in upper case. When the entry names a video file,
 * it also shows an instance of the prefab loaded from Resources at prefabPath plus that name,
 * parented under the message panel. The subtitle itself is passed on to the message control.
 */
using UnityEngine;
using PixelCrushers.DialogueSystem;
using PixelCrushers.DialogueSystem.NGUI;


[System.Serializable]
public class NGUITutorielControl : AbstractUIControls
{
    public UILabel title;
    public NGUISubtitleControls message;

    private GameObject currentTutoScreen;
    private GameObject currentTutoPrefab;

    public void ShowSubtitle(Subtitle subtitle, string prefabPath)
    {
        if(title)
            title.text = subtitle.dialogueEntry.Title.ToUpper();

        if (subtitle.dialogueEntry.VideoFile != string.Empty)
        {

            GameObject prefab = Resources.Load(prefabPath+subtitle.dialogueEntry.VideoFile) as GameObject;

            // The same prefab on consecutive subtitles keeps the existing instance instead of
            // rebuilding it.
            if (currentTutoPrefab != prefab)
            {
                RemoveImage();
                currentTutoPrefab = prefab;
                if (prefab)
                {
                     currentTutoScreen = NGUITools.AddChild(message.panel.gameObject, prefab);   
                }
            }
        }
        else
        {
            RemoveImage();
        }

        message.ShowSubtitle(subtitle);
    }

    void RemoveImage()
    {
        if (currentTutoScreen)
            NGUITools.Destroy(currentTutoScreen);
        // Clearing the prefab makes the next subtitle that names one instantiate it again, even if
        // it is the one just removed.
        currentTutoPrefab = null;
    }

    public override void SetActive(bool value)
    {
        message.SetActive(value);
    }
}
