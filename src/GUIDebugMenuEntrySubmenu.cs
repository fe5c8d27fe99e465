/*
 * Menu entry that owns a list of child entries and draws in one of three forms. With no parent
 * item it is the root and draws as a horizontal, scrollable toolbar with one button per child
 * submenu. When it is the parent menu's active submenu, it draws its children in a vertical scroll
 * view. Otherwise it draws as a single button that makes it active. Opening and closing go through
 * the parent menu's active-submenu chain: SetActiveSubmenu on open, PopActiveSubmenu on close. The
 * popped entry resets its own selection and, unless it is the root, its scroll offset.
 */
using System.Collections.Generic;
using UnityEngine;

public class GUIDebugMenuEntrySubmenu : GUIDebugMenuEntry {
    /// <summary>
    /// Child entries in display order. The toolbar reads them directly for its labels, and
    /// QueryCurrentValue hands this list out.
    /// </summary>
    private List<GUIDebugMenuEntry>	mItemStorage		        = new List<GUIDebugMenuEntry>();
	/// <summary>
	/// Index of the child currently opened from this entry. It holds GUIDebugMenu.kInvalidItemIndex
	/// when none is open; OpenSubmenu sets it and ResetSelectionData clears it.
	/// </summary>
	private int						mSelectedItemIndex          = GUIDebugMenu.kInvalidItemIndex;
    /// <summary>
    /// Scroll offset that persists between frames, because GUI.BeginScrollView takes the old offset
    /// and returns the updated one.
    /// </summary>
    private Vector2                 mScrollPosition             = Vector2.zero;


    public GUIDebugMenuEntrySubmenu(GUIDebugMenuItemDefinition definition )
    :   base(definition) {
    }

    public bool IsRootMenuItem() {
        // The root entry is the one created without a parent item.
        return ( null == mDefinition.parentItem );
    }

    public int GetSelectedItemIndex() {
        return mSelectedItemIndex;
    }

    public int GetItemCount() {
        // Reports 0 when the storage is null, instead of throwing.
        return ( null != mItemStorage ) ? mItemStorage.Count : 0;
    }

    /// <summary>
    /// Recomputed on every call by adding up each child's GetHeight, so nested entries report their
    /// current size.
    /// </summary>
    public float GetExpandedMenuHeight() {
        List<GUIDebugMenuEntry>     items  = this.GetCurrentValue() as List<GUIDebugMenuEntry>;
        float                       height = 0.0f;

        foreach( GUIDebugMenuEntry item in items ) {
            height += item.GetHeight();
        }
        
        return height;
    }

    public Vector2 GetScrollPosition() {
        return mScrollPosition;
    }

    /// <summary>
    /// Clears the open-child index. The scroll offset is kept only for the parent menu's root
    /// entry, so the toolbar keeps its horizontal position when submenus close.
    /// </summary>
    public void ResetSelectionData() {
        GUIDebugMenu parentMenu = this.GetParentMenu();
        mSelectedItemIndex = GUIDebugMenu.kInvalidItemIndex;

        if( parentMenu.GetRootMenu() != this ) {
            mScrollPosition = Vector2.zero;
        }
    }
	
    public void AddEntry( GUIDebugMenuEntry entry ) {
        List<GUIDebugMenuEntry>     items       = this.GetCurrentValue() as List<GUIDebugMenuEntry>;
        
        items.Add(entry);
    }

    /// <summary>
    /// CloseSubmenu runs whether or not the entry was found in the list.
    /// </summary>
    public void RemoveEntry(GUIDebugMenuEntry entry) {
        List<GUIDebugMenuEntry>     items       = this.GetCurrentValue() as List<GUIDebugMenuEntry>;
        
        if( !items.Remove(entry) ) {
            //Do nothing... force removal of the entry, 
        }

        this.CloseSubmenu();
    }

    /// <summary>
    /// The root always draws as the toolbar. Any other submenu draws expanded only while it is the
    /// parent menu's active submenu, and as a collapsed button otherwise.
    /// </summary>
    public override bool OnGUI(float top, float left) {
        GUIDebugMenu parentMenu = this.GetParentMenu();
        bool         changed    = false;

        if(this.IsRootMenuItem()) {
            changed = this.OnGUIAsToolbar(top, left);
        } else {
            if( this == parentMenu.GetActiveSubmenu() ) {
                changed = this.OnGUIExpanded(top, left);
            } else {
                changed = this.OnGUICollapsed(top, left);
            }
        }

        return changed;
    }

    private bool OnGUIAsToolbar(float top, float left) {
        GUIDebugMenu    parentMenu      = this.GetParentMenu();
        bool            changed         = false;

        // Nothing is drawn and false is returned while the parent menu is collapsed.
        if( parentMenu.GetExpanded() ) {
            bool            scrollableToolbar   = parentMenu.ToolbarMenuScrolls();
            float           toolbarHeight       = parentMenu.GetDefaultElementHeight();
            List<GUIDebugMenuEntry> items       = this.GetCurrentValue() as List<GUIDebugMenuEntry>;
            // The content width grows with the child count. For example, 5 children with 120-wide
            // buttons give a 600-wide strip, which scrolls whenever the view is narrower.
            float           toolbarContentWidth = items.Count * parentMenu.DisplaySettings.guiToolbarButtonWidth;
            // The view leaves room on the right for the menu toggle button when that button is
            // enabled.
            float           menuToggleOffsetX   = parentMenu.MenuToggleButton ? parentMenu.DisplaySettings.guiMenuToggleButtonWidth : 0.0f;
            // When the toolbar can scroll, the view is made taller by the scroll bar thickness, so
            // the horizontal bar sits below the buttons instead of over them.
            float           visibleViewHeight   = toolbarHeight + ( scrollableToolbar ? parentMenu.DisplaySettings.guiScrollBarThicknessHint : 0.0f );

            Rect            toolbarRect         = new Rect(left, top, Screen.width - menuToggleOffsetX, visibleViewHeight);
            Rect            contentRect         = new Rect(0.0f, 0.0f, toolbarContentWidth, toolbarHeight);
            int             selectedIndex       = mSelectedItemIndex;
            
            mScrollPosition = GUI.BeginScrollView( toolbarRect, mScrollPosition, contentRect);
            {
                Rect            menuRect    = new Rect( 0.0f, 0.0f, toolbarContentWidth, visibleViewHeight);
                List<string>    labels      = new List<string>();
                int             index       = 0;
                foreach( object item in mItemStorage ) {
                    // Toolbar children are read as submenus. If a child is not one, the as-cast
                    // yields null and GetLabel throws. The open child gets the expanded prefix and
                    // all others the collapsed prefix.
                    string          label       = string.Format( "{0}{1}", mSelectedItemIndex == index ? parentMenu.DisplaySettings.toolbarExpandedPrefix : parentMenu.DisplaySettings.toolbarCollapsedPrefix, ( item as GUIDebugMenuEntrySubmenu ).GetLabel() );
                    labels.Add( label );
                    ++index;
                }

                string[] labelNames = labels.ToArray();
                // Passing -1 draws no button as pressed. The return value is the index of a button
                // clicked during this event, or -1 when none was clicked.
                int labelsToolbarIndex = GUI.Toolbar( menuRect, -1, labelNames);

                if(-1 != labelsToolbarIndex) {
                    // If a child was open before this click, the active submenu is popped first.
                    if(GUIDebugMenu.kInvalidItemIndex != selectedIndex) {
                        this.CloseSubmenu();
                        changed = true;
                    }

                    // A click on a different index closes every submenu still in the active chain,
                    // then opens the clicked child. For example, with child 2 open, clicking 0
                    // pops the open chain and opens child 0.
                    if(-1 != labelsToolbarIndex && labelsToolbarIndex != selectedIndex) {
                        GUIDebugMenuEntrySubmenu activeMenuItem = parentMenu.GetActiveSubmenu();
                        while( activeMenuItem != null ) {
                            activeMenuItem.CloseSubmenu();
                            activeMenuItem = parentMenu.GetActiveSubmenu();
                        }

                        // The clicked index addresses the list from GetCurrentValue, which must
                        // line up with mItemStorage, the list used for the labels.
                        activeMenuItem = ( items.ToArray() )[labelsToolbarIndex] as GUIDebugMenuEntrySubmenu;
                        this.OpenSubmenu( labelsToolbarIndex, activeMenuItem );
                        changed = true;
                    }
                }
            }
            GUI.EndScrollView();
        }

        return changed;
    }

    private bool OnGUIExpanded(float top, float left) {
        GUIDebugMenu                parentMenu              = this.GetParentMenu();
        bool                        scrollableMenu          = parentMenu.ToolbarMenuScrolls();
        List<GUIDebugMenuEntry>     items                   = this.GetCurrentValue() as List<GUIDebugMenuEntry>;
        // This entry is the active submenu in this branch, so this is its own row height. It is
        // taken away from the screen height below.
        float                       menuItemListHeight      = parentMenu.GetActiveSubmenu().GetHeight();
        float                       contentHeight           = 0.0f;
        bool                        onGUIChanged            = false;

        foreach( GUIDebugMenuEntry item in items ) {
            contentHeight += item.GetHeight();
        }

        // The view is capped at the screen space left over, or at the content height when that is
        // smaller. For example, a 720-high screen, a 40-high active row and a 16-thick scroll bar
        // leave 664; a 300-high list then gets a 300-high view with no scrolling.
        float                       viewHeight              = Mathf.Min( ( parentMenu.Location == GUIDebugMenu.eMenuLocation.Top ) ?
            ( Screen.height - menuItemListHeight ) - ( scrollableMenu ? parentMenu.DisplaySettings.guiScrollBarThicknessHint : 0.0f ) :
            ( Screen.height - menuItemListHeight ) - ( scrollableMenu ? parentMenu.DisplaySettings.guiScrollBarThicknessHint : 0.0f ),
            contentHeight );

        float                       scrollableWidth         = parentMenu.GetMenuWidth();

        Rect                        viewRect                = new Rect( left, top, scrollableWidth,viewHeight );

        // The content is narrower than the view by the scroll bar thickness, so a vertical scroll
        // bar fits without causing horizontal scrolling.
        scrollableWidth -= parentMenu.DisplaySettings.guiScrollBarThicknessHint;

        Rect                        contentRect             = new Rect(  0.0f, 0.0f, scrollableWidth, contentHeight );

        mScrollPosition = GUI.BeginScrollView( viewRect, mScrollPosition, contentRect );
        {
            // Coordinates inside BeginScrollView are relative to the content rect, so children
            // start at 0,0 rather than at top and left.
            float contentTop  = contentRect.y;
            float contentLeft = contentRect.x;

            foreach( GUIDebugMenuEntry item in items ) {
                float   entryHeight = item.GetHeight();

                contentRect.y = contentTop;
                contentRect.height = entryHeight;

                // Each child gets a background box sized to its own height before it draws.
                GUI.Box( contentRect, string.Empty );

                // The loop stops at the first child that reports a change, so the children below
                // it are not drawn during this event.
                if( item.OnGUI( contentTop, contentLeft )) {
                    onGUIChanged = true;
                    break;
                }

                contentTop += entryHeight;
            }
        }
        GUI.EndScrollView();

        return onGUIChanged;
    }

    private bool OnGUICollapsed(float top, float left) {
        GUIDebugMenu    parentMenu      = this.GetParentMenu();
        float           xPadding        = parentMenu.DisplaySettings.guiElementPadding;
        float           yPadding        = parentMenu.DisplaySettings.guiElementPadding;
        float           elementWidth    = parentMenu.GetMenuWidth() - ( 2.0f * xPadding ) - parentMenu.DisplaySettings.guiScrollBarThicknessHint;
        // The button height comes from the active submenu's height, not this entry's own height,
        // minus the padding on both sides.
        float           elementHeight   = parentMenu.GetActiveSubmenu().GetHeight() - ( 2.0f * yPadding );
        Rect            buttonRect      = new Rect( left + xPadding, top + yPadding, elementWidth, elementHeight );

        string          submenuLabel    = string.Format( "{0}{1}", this.GetLabel(), parentMenu.DisplaySettings.submenuPostfix );
        bool            changed         = false;


        GUI.color = parentMenu.DisplaySettings.submenuLabelColor;
        // A click makes this entry the active submenu, so OnGUI draws it expanded on the next
        // pass.
        if( GUI.Button( buttonRect, submenuLabel ) ) {
            parentMenu.SetActiveSubmenu( this );

            changed = true;
        }

        GUI.color = parentMenu.DisplaySettings.defaultColor;

        return changed;
    }

	/// <summary>
	/// Pops the parent menu's current active submenu, which need not be this entry, and resets the
	/// popped entry's selection and scroll data.
	/// </summary>
	public void CloseSubmenu() {
        GUIDebugMenu                parentMenu  = this.GetParentMenu();      
        GUIDebugMenuEntrySubmenu    poppedItem  = parentMenu.PopActiveSubmenu();

        poppedItem.ResetSelectionData();
	}

	/// <summary>
	/// Records which child was opened and sets that child's own selection to 0.
	/// </summary>
	private void OpenSubmenu(int index, GUIDebugMenuEntrySubmenu submenu) {
        GUIDebugMenu    parentMenu  = this.GetParentMenu();

        parentMenu.SetActiveSubmenu(submenu);

        mSelectedItemIndex  = index;

		submenu.mSelectedItemIndex = 0;
	}

    public static void OnSelectCallback(object sender) {
        GUIDebugMenuEntrySubmenu item = ( sender as GUIDebugMenuEntrySubmenu );
    }

    /// <summary>
    /// Returns the child list of the given entry. A non-submenu argument makes the as-cast null,
    /// and reading mItemStorage then throws.
    /// </summary>
    public static List<GUIDebugMenuEntry> QueryCurrentValue(object boxedSubmenuEntry) {
        GUIDebugMenuEntrySubmenu item = ( boxedSubmenuEntry as GUIDebugMenuEntrySubmenu );
        return item.mItemStorage;
    }
}
