using System;
using UnityEngine;

using Object = UnityEngine.Object;

/// <summary>
/// NGUI drag-drop container with no behaviour of its own.
/// </summary>
public class RecipeItem : UIDragDropContainer
{
	// Use this for initialization
	void Start () {
	}
}
