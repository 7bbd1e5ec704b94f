/*
 * Delegate types that receive a Usable on selection or deselection, and an enum naming three Lua
 * tables.
 */
using UnityEngine;
using PixelCrushers.DialogueSystem;

namespace PixelCrushers.DialogueSystem {
    public delegate void SelectedUsableObjectDelegate(Usable usable);
    public delegate void DeselectedUsableObjectDelegate(Usable usable);

}

namespace PixelCrushers.DialogueSystem.PlayMaker {

    public enum LuaTableEnum { ActorTable, ItemTable, LocationTable };

}
