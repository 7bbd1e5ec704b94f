/*
 * Localizes an NGUI widget from Dialogue System text. On Start and each later enable it looks up
 * key, falling back to the label's current text. It then applies the result to a label, an input's
 * default text, or a sprite name.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(UIWidget))]
[AddComponentMenu("NGUI/UI/DialogueSystemLocalisation")]
public class NGUIDialogueSystemLocalisation : MonoBehaviour
{
	public string key;

	bool mStarted = false;

	public string value { set {
			if (!string.IsNullOrEmpty(value))
			{
				UIWidget w = GetComponent<UIWidget>();

				UILabel lbl = w as UILabel;
				UISprite sp = w as UISprite;

				if (lbl != null)
				{
					UIInput input = NGUITools.FindInParents<UIInput>(lbl.gameObject);
					// When the label belongs to an input, the translation becomes the input's
					// default text rather than its value.
					if (input != null && input.label == lbl) input.defaultText = value;
					else lbl.text = value;
				}
				else if (sp != null)
				{
					sp.spriteName = value;
					sp.MakePixelPerfect();
				}
			}
		}
	}

	void OnEnable () { if (mStarted) OnLocalize(); }

	void Start ()
	{
		mStarted = true;
		OnLocalize();
	}

	void OnLocalize ()
	{
		if (string.IsNullOrEmpty(key))
		{
			UILabel lbl = GetComponent<UILabel>();
			if (lbl != null) key = lbl.text;
		}

		if (!string.IsNullOrEmpty(key)) value = PixelCrushers.DialogueSystem.DialogueManager.GetLocalizedText(key);
	}
}
