/*
 * Draws an IMGUI debug menu with a toggle button and a toolbar of root submenus along the top or
 * bottom of the screen, plus the active submenu's entry list beside that toolbar. Awake picks
 * display settings for the running platform and starts coroutines that render font glyphs ahead of
 * use. Start ties visibility to DebugManager, hiding the menu while a crash report is shown.
 * Visibility is a counter: the menu draws while the net number of SetVisible(true) calls is
 * positive. Submenu navigation is a stack, and the list drawn is the submenu on top of it.
 */
using UnityEngine;

using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;

/*
    This component can be added to any GameObject to display a debug menu.
    The menu can be toggled by calling SetVisible(bool visible)
*/

public class GUIDebugMenu : MonoBehaviour
{
/*************************************************************
 * Data Format
 *************************************************************/

    [UnityEngine.SerializeField] public GUIDebugMenu.eMenuLocation Location;
    /// <summary>
    /// When this is false, no toggle button is drawn and the toolbar starts at x = 0. Awake then
    /// expands the menu only if it is InitiallyVisible.
    /// </summary>
    [UnityEngine.SerializeField] public bool MenuToggleButton = true;
    /// <summary>
    /// When true, this seeds the show count at 1 rather than 0.
    /// </summary>
    [UnityEngine.SerializeField] private bool InitiallyVisible;
    [UnityEngine.SerializeField] private bool PrecacheFontData = true;
    /// <summary>
    /// The first entry whose platformNames lists the running platform is used.
    /// </summary>
    [UnityEngine.SerializeField] private List<GUIDebugMenuDisplaySettings> PlatformSettingsList;

    private GUIDebugMenuDisplaySettings mDisplaySettings;
    private GUIDebugMenuEntrySubmenu mRoot;
    private Stack<GUIDebugMenuEntrySubmenu> mActiveSubmenuStack;
    /// <summary>
    /// This is the net count of SetVisible calls. Example: not InitiallyVisible gives 0; the
    /// example's SetVisible(true) makes it 1, so the menu is visible. A crash report brings it to 0
    /// and hides the menu, and dismissing the report brings it back to 1.
    /// </summary>
    private int mShowMenuCount;
    /// <summary>
    /// This is whether the toolbar and the active list are drawn, as opposed to only the toggle
    /// button.
    /// </summary>
    private bool mExpanded;

/*************************************************************
 * Component Overrides 
 *************************************************************/

    void Awake()
    {
        // Display settings are loaded first, so mDisplaySettings is set before any OnGUI or
        // ToolbarMenuScrolls call reads it.
        LoadPlatformSpecificDisplaySettings();
        
        // With the GUILayout pass turned off, OnGUI here and in the entries must place everything
        // with explicit Rects.
        useGUILayout = false;

        // The root has no parent item, which is what ends the upward walk in GetRootMenuItem.
        mRoot               = new GUIDebugMenuEntrySubmenu(GUIDebugMenuItemDefinition.CreateForSubmenu("Debug Menu", this, null));
        mActiveSubmenuStack = new Stack<GUIDebugMenuEntrySubmenu>();
        mShowMenuCount      = InitiallyVisible ? 1 : 0;
        mExpanded           = !MenuToggleButton && InitiallyVisible;
    }

    void Start()
    {
        // The hide and the re-show are each a single counter step. They pair up, so dismissing a
        // report restores whatever visibility the menu had before.
        DebugManager.Instance.CrashReporterUIShown += (object sender, System.EventArgs eventArgs) =>
            {
                SetVisible(false);
            };

        DebugManager.Instance.CrashReporterUIDismissed += (object sender, System.EventArgs eventArgs) =>
            {
                SetVisible(true);
            };
    }

/*************************************************************
 * Property Accessors
 *************************************************************/

    public GUIDebugMenuDisplaySettings DisplaySettings { get { return mDisplaySettings; } }

/*************************************************************
 * Public Methods
 *************************************************************/

    private bool GetVisible() { return 0 < mShowMenuCount && null != mRoot; }
    /// <summary>
    /// The count is not clamped. After two SetVisible(false) calls, two SetVisible(true) calls are
    /// needed before the menu shows again.
    /// </summary>
    public void SetVisible(bool visible) { mShowMenuCount += visible ? 1 : -1; }

    public bool GetExpanded() { return mExpanded; }
    public void SetExpanded(bool expanded) { mExpanded = expanded; }
    
    public bool ToolbarMenuScrolls()
    {
        // Example with the default settings: a 64 toggle plus 2 toolbar items at 200 gives 464,
        // which scrolls on a 400-pixel-wide screen but not on a 1920-pixel-wide one.
        return ((MenuToggleButton ? DisplaySettings.guiMenuToggleButtonWidth : 0.0f) + mRoot.GetItemCount() * mDisplaySettings.guiToolbarButtonWidth > Screen.width);
    }

    private void OnGUIToggleButton(float top, float left)
    {
        // The button uses only the element height, while the toolbar row may also include scroll
        // bar thickness.
        Rect guiRect = new Rect(left, top, DisplaySettings.guiMenuToggleButtonWidth, GetDefaultElementHeight());

        bool isExpanded = GetExpanded();
        // A texture takes priority over the label. With neither set, no button is drawn, and the
        // menu can then be expanded only through SetExpanded.
        if (null != DisplaySettings.guiMenuToggleButtonTexture)
        {
            if (GUI.Button(guiRect, DisplaySettings.guiMenuToggleButtonTexture))
            {
                SetExpanded(!isExpanded);
            }
        }
        else if (!string.IsNullOrEmpty(DisplaySettings.guiMenuToggleButtonLabel))
        {
            if (GUI.Button(guiRect, DisplaySettings.guiMenuToggleButtonLabel))
            {
                SetExpanded(!isExpanded);
            }
        }
    }

    /// <summary>
    /// While visible: the toggle button at the left of the toolbar row (top or bottom of the
    /// screen), and when expanded the root toolbar beside it and the active submenu's list below
    /// the toolbar (or above it for a bottom menu).
    /// </summary>
    void OnGUI()
    {
        if (!GetVisible())
        {
            return;
        }

        // Without a skin in the settings, the GUI.skin already current is left in place.
        if (null != mDisplaySettings.debugMenuSkin)
        {
            GUI.skin = mDisplaySettings.debugMenuSkin;
        }
        GUI.color = mDisplaySettings.defaultColor;

        // Example: if the toolbar scrolls, the height is 64 + 18 = 82. A bottom menu on a
        // 1080-pixel-high screen then starts at 998.
        float toolbarHeight = GetDefaultElementHeight() + (ToolbarMenuScrolls() ? mDisplaySettings.guiScrollBarThicknessHint : 0.0f);
        float top = (eMenuLocation.Top == Location) ? 0.0f : Screen.height - toolbarHeight;
        if (MenuToggleButton)
        {
            OnGUIToggleButton(top, 0.0f);
        }

        if (GetExpanded())
        {
            // The root toolbar starts to the right of the toggle button when there is one.
            mRoot.OnGUI(top, MenuToggleButton ? mDisplaySettings.guiMenuToggleButtonWidth : 0.0f);

            GUIDebugMenuEntrySubmenu activeSubmenu = GetActiveSubmenu();
            if (null != activeSubmenu)
            {
                // The toolbar click that opened the list does not count as a change inside it.
                GUI.changed = false;
                // A top menu's list goes just under the toolbar. A bottom menu's list goes above
                // the toolbar and is clamped at 0. Example: with top 998 and a list 1200 high, the
                // list starts at 0 and overlaps the toolbar.
                activeSubmenu.OnGUI((eMenuLocation.Top == Location) ? top + toolbarHeight : Mathf.Max(0.0f, top - activeSubmenu.GetExpandedMenuHeight()), 0.0f);
            }
        }
    }

    public GUIDebugMenuEntrySubmenu GetRootMenu() { return mRoot; }
    
    public GUIDebugMenuEntrySubmenu GetActiveSubmenu()
    {
        // Null means no submenu is open, so only the toolbar is drawn.
        return null != mActiveSubmenuStack && 0 < mActiveSubmenuStack.Count ? mActiveSubmenuStack.Peek() : null;
    }

    public void SetActiveSubmenu(GUIDebugMenuEntrySubmenu submenu)
    {
        // Pushing keeps the path back, so each PopActiveSubmenu returns to the previous level.
        mActiveSubmenuStack.Push(submenu);
    }

    public GUIDebugMenuEntrySubmenu PopActiveSubmenu()
    {   
        // Stack.Pop throws InvalidOperationException when the stack is empty, so callers must pop
        // only while a submenu is active.
        GUIDebugMenuEntrySubmenu currentSubmenu = mActiveSubmenuStack.Pop();

        if(mActiveSubmenuStack.Count == 0)
        {
            // Back at toolbar level, the root's selection is cleared so that no toolbar item stays
            // marked as open.
            mRoot.ResetSelectionData();
        }

        return currentSubmenu;
    }

    public float GetMenuWidth() { return mDisplaySettings.guiDebugMenuWidth; }

    public float GetDefaultElementHeight() { return mDisplaySettings.guiElementHeight; }

/*************************************************************
 * Local Methods
 *************************************************************/
    
    public void AddMenu(GUIDebugMenuEntrySubmenu branchMenu, GUIDebugMenuEntrySubmenu childMenu) 
    {
        // mRoot is already set in Awake, so this only takes effect when AddMenu runs before Awake.
        if (null == mRoot)
        {
            mRoot = branchMenu;
        }
        
        // QueryCurrentValue returns the branch's own child list. The child is appended to it, so
        // entries keep the order in which they were added.
        List<GUIDebugMenuEntry> entrySubmenuList = GUIDebugMenuEntrySubmenu.QueryCurrentValue(branchMenu);
        entrySubmenuList.Add(childMenu);
    }

    private void LoadPlatformSpecificDisplaySettings()
    {
        string runtimePlatform = GetRuntimePlatformString();

        // Example: "WindowsPlayer" becomes "windowsplayer,". Settings listing "Android,
        // WindowsPlayer" become "android,windowsplayer," and match. The added commas stop a name
        // from matching one that merely starts with it.
        if(0 < PlatformSettingsList.Count)
        {
            runtimePlatform = runtimePlatform.ToLower() + ",";

            foreach (GUIDebugMenuDisplaySettings settings in PlatformSettingsList)
            {
                if (null != settings && !string.IsNullOrEmpty(settings.platformNames))
                {
                    string platformNames = Regex.Replace(settings.platformNames, @"\s+", "").ToLower() + ",";
                    if (platformNames.Contains(runtimePlatform))
                    {
                        mDisplaySettings = settings;
                        break;
                    }
                }
            }
        }

        // In case display settings weren't assigned, create one with default values
        if (null == mDisplaySettings)
        {
            // This default instance carries the field defaults of GUIDebugMenuDisplaySettings,
            // with no skin, so no glyphs are precached for it.
            mDisplaySettings = ScriptableObject.CreateInstance<GUIDebugMenuDisplaySettings>();
        }

        if (PrecacheFontData && null != mDisplaySettings.debugMenuSkin)
        {
            Font defaultFont = mDisplaySettings.debugMenuSkin.font;
            // just a heuristic for a number of commonly used guistyles...
            GUIStyle[] guiStyles = { 
                mDisplaySettings.debugMenuSkin.button,
                mDisplaySettings.debugMenuSkin.toggle,
                mDisplaySettings.debugMenuSkin.label,
                mDisplaySettings.debugMenuSkin.textArea,
                mDisplaySettings.debugMenuSkin.textField
            };

            // The array is sized to the style count. Each style adds at most one entry, so it
            // cannot overflow.
            CachedFont[] cachedFont = new CachedFont[guiStyles.Length];
            bool defaultFontCached = false;
            int cachedFontCount = 0;
            for (int i = 0; i < guiStyles.Length; ++i)
            {
                // A style with its own dynamic font is cached in that font at the style's size and
                // style, once per distinct name, size and style.
                if (null != guiStyles[i].font && guiStyles[i].font.dynamic)
                {
                    if (!CachedFontAlreadyCached(cachedFont, cachedFontCount, guiStyles[i].font.name, guiStyles[i].fontSize, guiStyles[i].fontStyle))
                    {
                        cachedFont[cachedFontCount].name = guiStyles[i].font.name;
                        cachedFont[cachedFontCount].size = guiStyles[i].fontSize;
                        cachedFont[cachedFontCount].style = guiStyles[i].fontStyle;
                        ++cachedFontCount;

                        StartCoroutine(PrecacheFontGlyphs(guiStyles[i].font, guiStyles[i].fontSize, guiStyles[i].fontStyle, kPrecacheFontGlyphsString));
                    }
                }
                else if (0 < guiStyles[i].fontSize || guiStyles[i].fontStyle != FontStyle.Normal)
                {
                    // A style without a dynamic font of its own draws with the skin's font, so the
                    // skin's font is cached at that style's size or style.
                    if (null != defaultFont && defaultFont.dynamic && !CachedFontAlreadyCached(cachedFont, cachedFontCount, defaultFont.name, guiStyles[i].fontSize, guiStyles[i].fontStyle))
                    {
                        cachedFont[cachedFontCount].name = defaultFont.name;
                        cachedFont[cachedFontCount].size = guiStyles[i].fontSize;
                        cachedFont[cachedFontCount].style = guiStyles[i].fontStyle;
                        ++cachedFontCount;

                        StartCoroutine(PrecacheFontGlyphs(defaultFont, guiStyles[i].fontSize, guiStyles[i].fontStyle, kPrecacheFontGlyphsString));
                        defaultFontCached |= ((0 == guiStyles[i].fontSize) && (FontStyle.Normal == guiStyles[i].fontStyle));
                    }
                }
            }

            if (!defaultFontCached && null != defaultFont)
            {
                // Size 0 asks Unity for the font's default size. This covers styles that draw the
                // skin font unchanged.
                StartCoroutine(PrecacheFontGlyphs(defaultFont, 0, FontStyle.Normal, kPrecacheFontGlyphsString));
            }
        }
    }

    private bool CachedFontAlreadyCached(CachedFont[] cachedFonts, int cachedFontCount, string name, int size, FontStyle style)
    {
        // Only the first cachedFontCount slots are searched. Later slots are still empty.
        for (int i = 0; i < cachedFontCount; ++i)
        {
            if (string.Equals(cachedFonts[i].name, name) && cachedFonts[i].size == size && cachedFonts[i].style == style)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// One character is requested each frame, so the glyph work is spread over as many frames as
    /// the string has characters.
    /// </summary>
    private IEnumerator PrecacheFontGlyphs(Font theFont, int fontSize, FontStyle style, string glyphs)
    {
        for (int i = 0; i < glyphs.Length; ++i)
        {
            theFont.RequestCharactersInTexture(glyphs[i].ToString(), fontSize, style);
            yield return null;
        }
    }

    private string GetRuntimePlatformString()
    {
        return Application.platform.ToString();
    }

    private enum eMenuAnchor
    {
        _anchorLeft,
        _anchorCenter,
        _anchorRight
    }

    /// <summary>
    /// A font name, size and style together identify one precache request.
    /// </summary>
    private struct CachedFont
    {
        public string name;
        public int size;
        public FontStyle style;
    }

    /// <summary>
    /// These are the printable ASCII letters, digits, punctuation and space that get rendered ahead
    /// of use.
    /// </summary>
    private static readonly string kPrecacheFontGlyphsString = "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789!@#$%^&*()-_+=~`[]{}|\\:;\"'<>,.?/ ";

    /// <summary>
    /// This selects which screen edge OnGUI places the toolbar on. It also decides whether the
    /// submenu list goes below the toolbar or above it.
    /// </summary>
    public enum eMenuLocation
    {
        Top,
        Bottom
    };

    public const int kInvalidItemIndex = -1;
};
