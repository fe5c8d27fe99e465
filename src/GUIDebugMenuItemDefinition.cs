using System;

/// <summary>
/// What a debug menu entry shows and how it reads and changes its value: its label, the menu and
/// submenu it belongs to, the value range for numbers, and the query and update delegates.
/// </summary>
public class GUIDebugMenuItemDefinition
{
    public string                               label;
    public object                               minimumValue;
    public object                               maximumValue;
    public GUIDebugMenu                         parentMenu;
    public GUIDebugMenuEntrySubmenu             parentItem;
    public Func<GUIDebugMenuEntry, object>      queryCurrentValue;
    public Action<object>                       updateCallback;

    public static GUIDebugMenuItemDefinition CreateForObject(string label, GUIDebugMenu parentMenu, GUIDebugMenuEntrySubmenu parentItem, Action<object> update, Func<GUIDebugMenuEntry, object> queryCurrent)
    {
        GUIDebugMenuItemDefinition definition = new GUIDebugMenuItemDefinition();
        definition.label             = label;
        definition.parentMenu        = parentMenu;
        definition.parentItem        = parentItem;
        definition.updateCallback    = update;
        definition.queryCurrentValue = queryCurrent;
        return definition;
    }

    /// <summary>
    /// A submenu's value is its own child list, and changing it does nothing.
    /// </summary>
    public static GUIDebugMenuItemDefinition CreateForSubmenu(string label, GUIDebugMenu parentMenu, GUIDebugMenuEntrySubmenu parentItem)
    {
        return CreateForObject(label, parentMenu, parentItem, value => { }, GUIDebugMenuEntrySubmenu.QueryCurrentValue);
    }
}
