using UnityEngine;

/*
    The GUIDebugMenuEntry can represent an Value entry, CallbackEntry, or Submenu entry.
    Queries for evaluating the current value, min and max values (for numeric values),
    value display names (for enumerations), as well as change notifications and custom GUI draw logic
    can be defined.
*/

public class GUIDebugMenuEntry
{
    protected GUIDebugMenuItemDefinition mDefinition;

    public GUIDebugMenuEntry(GUIDebugMenuItemDefinition definition)
    {
        mDefinition         = definition;
    }

    /// <summary>
    /// Throws if no query delegate was set in the definition.
    /// </summary>
    public object GetCurrentValue() { return mDefinition.queryCurrentValue(this); }
    public object GetMinimumValue() { return mDefinition.minimumValue; }
    public object GetMaximumValue() { return mDefinition.maximumValue; }
    
    public string GetLabel()
    {
        return mDefinition.label;
    }
    
    protected GUIDebugMenu GetParentMenu()
    {
        return mDefinition.parentMenu;
    }

    public GUIDebugMenuEntrySubmenu GetParentMenuItem()
    {
        return mDefinition.parentItem;
    }
    
    /// <summary>
    /// Only valid on a submenu entry. On any other entry the cast gives null and the loop throws.
    /// </summary>
    public GUIDebugMenuEntrySubmenu GetRootMenuItem()
    {
        GUIDebugMenuEntrySubmenu currentMenuItem = this as GUIDebugMenuEntrySubmenu;
        while (null != currentMenuItem.mDefinition.parentItem)
        {
            currentMenuItem = currentMenuItem.mDefinition.parentItem;
        }

        return currentMenuItem;
    }

    public void OnChange(object newValue)
    {
        // Throws if no update callback was set in the definition.
        mDefinition.updateCallback(newValue);
    }

    public virtual bool OnGUI(float top, float left) { return false; }
    public virtual float GetHeight()
    {
        GUIDebugMenu parentMenu = GetParentMenu();
        // An entry with no parent menu reports a height of zero.
        return null != parentMenu ? parentMenu.GetDefaultElementHeight() : 0.0f;
    }
}
