using UnityEngine;

/*
    This file contains the definition for GUIDebugMenuDisplaySettings, contains display settings for
    the debug menu.  Settings are grouped into platform categories and a platformNames field for
    describing which platforms that a settings asset applies to.
    When initializing, the debug menu will look for a display settings asset that applies to the
    platform which the application is currently running on.  If no display settings asset is found
    for the running platform, a default instance of GUIDebugMenuDisplaySettings is created and
    used instead.
 */

public class GUIDebugMenuDisplaySettings : ScriptableObject
{
    /// <summary>
    /// Matched against Application.platform names, ignoring case and whitespace, for example
    /// "Android,IPhonePlayer".
    /// </summary>
    public string platformNames;            // Names of platforms which this display asset applies to, comma separated
    public GUISkin debugMenuSkin;           // Skin to use for debug menu
    public Color defaultColor = Color.white;
    public Color booleanToggleColor = Color.white;
    public Color numericLabelColor = Color.white;
    public Color numericSliderColor = Color.white;
    public Color enumLabelColor = Color.white;
    public Color enumValueColor = Color.white;
    public Color textLabelColor = Color.white;
    public Color textValueColor = Color.white;
    public Color submenuLabelColor = Color.white;
    public Color callbackLabelColor = Color.white;
    public string toolbarCollapsedPrefix = "[+]";
    public string toolbarExpandedPrefix = "[-]";
    public string submenuPostfix = "...";
    /// <summary>
    /// When this texture is set, guiMenuToggleButtonLabel is ignored.
    /// </summary>
    public Texture2D guiMenuToggleButtonTexture;            // If specified, this texture will be used instead of guiMenuToggleButtonLabel for the toolbar toggle button
    /// <summary>
    /// This width counts toward the toolbar total used to decide whether the toolbar scrolls.
    /// </summary>
    public float guiMenuToggleButtonWidth = 64.0f;          // Width of the toggle button to expand/collapse the toolbar
    public string guiMenuToggleButtonLabel = "DEBUG";       // If a texture isn't specified, display text on a button as the toolbar toggle button
    /// <summary>
    /// Multiplied by the root item count when checking the toolbar width against the screen width.
    /// </summary>
    public float guiToolbarButtonWidth = 200.0f;            // Width of each entry in the debug menu toolbar
    public float guiElementHeight = 64.0f;                  // Height of elements in the debug menu list
    public float guiDebugMenuWidth = 300.0f;                // Width of the debug menu list
    public float guiElementPadding = 5.0f;                  // Padding to apply between entries on the debug menu list
    public float guiScrollBarThicknessHint = 18.0f;         // Thickness hint for scroll bars
}
