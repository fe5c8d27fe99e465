/*
 * Draws an editable Color as four labeled sliders: alpha first, then red, green and blue, each in
 * one row of the parent menu's element height. Each OnGUI call reloads the slider cache from the
 * entry's current Color and lets the user drag the 0..1 sliders. When any row reports a change, it
 * rebuilds a Color from the cache and passes it to OnChange. GetHeight reports the same four rows,
 * which the containing submenu adds up when it lays out its list.
 */
using UnityEngine;

public class GUIDebugMenuEntryColor : GUIDebugMenuEntry {
    /// <summary>
    /// The declared values fix both the slider array index and the drawing order. Enum.GetValues
    /// returns members sorted by value, so the alpha row (0) is drawn above red, green and blue.
    /// </summary>
    private enum ColorComponent {
        _alpha = 0,
        _red,
        _green,
        _blue,
    };

    /// <summary>
    /// Slider positions indexed by ColorComponent. They are overwritten from the current color at
    /// the start of every OnGUI, so a drag only lasts until the Color is rebuilt at the end of that
    /// call.
    /// </summary>
    private float[]         mSlider         = null;
    
    private GUIDebugMenuEntryColor(GUIDebugMenuItemDefinition definition)
    :   base(definition) {
        // The array size follows the enum's member count, so a new component would get a slot
        // without further changes here.
        int count = System.Enum.GetValues(typeof(GUIDebugMenuEntryColor.ColorComponent)).Length;
        mSlider = new float[count];
        for( int i = 0; i < count; i++) {
            mSlider[i] = 1.0f;
        }
    }

    public static GUIDebugMenuEntryColor Create( string label, GUIDebugMenu parentMenu, GUIDebugMenuEntrySubmenu parentItem, System.Action<object> update, System.Func<GUIDebugMenuEntry, object> queryCurrent) {
        return new GUIDebugMenuEntryColor( GUIDebugMenuItemDefinition.CreateForObject( label, parentMenu, parentItem, update, queryCurrent ) );
    }

    public override bool OnGUI(float top, float left) {
        GUIDebugMenu    parentMenu      = this.GetParentMenu();
        float           xPadding        = parentMenu.DisplaySettings.guiElementPadding;
        float           yPadding        = parentMenu.DisplaySettings.guiElementPadding;
        float           elementWidth    = parentMenu.GetMenuWidth() - ( 2.0f * xPadding ) - parentMenu.DisplaySettings.guiScrollBarThicknessHint;
        float           elementHeight   = parentMenu.GetDefaultElementHeight() - ( 2.0f * yPadding );
        Color           currentValue    = (Color)this.GetCurrentValue();
        bool            changed         = false;

        Color           prevBackgroundColor = GUI.backgroundColor;

        // Tinting the background with the edited color gives a live swatch behind the sliders. The
        // previous background color is saved above and restored after the loop.
        GUI.backgroundColor = currentValue;
        mSlider[(int)ColorComponent._red ]   = currentValue.r;
        mSlider[(int)ColorComponent._green ] = currentValue.g;
        mSlider[(int)ColorComponent._blue]   = currentValue.b;
        mSlider[(int)ColorComponent._alpha]  = currentValue.a;

        foreach( ColorComponent component in System.Enum.GetValues(typeof(ColorComponent)) ) {
            // Each row splits the padded element height in half: the label on top, the slider
            // below. With padding 4 and a default element height of 40, elementHeight is 32, so
            // the label sits at top+4 and the slider at top+20, both 16 high.
            float sliderHeight  = 0.5f*elementHeight;
            float labelTop      = top+yPadding;
            float sliderTop     = labelTop + sliderHeight;
            float labelHeight   = sliderHeight;
            string labelFormat  = string.Empty;
            Color labelColor    = Color.black;

            switch( component ) {
            case ColorComponent._alpha:
                labelFormat = "{0}.A= {1:F2}";
                // Each label shows only its own channel on black, so the red label gets brighter
                // as red rises. The alpha label is white, with the alpha value as its opacity.
                labelColor.a = mSlider[(int)component];
                labelColor.r = labelColor.g = labelColor.b = 1.0f;
                break;
            case ColorComponent._red:
                labelFormat = "{0}.R= {1:F2}";
                labelColor.r = mSlider[(int)component];
                break;
            case ColorComponent._green:
                labelFormat = "{0}.G= {1:F2}";
                labelColor.g = mSlider[(int)component];
                break;
            case ColorComponent._blue:
                labelFormat = "{0}.B= {1:F2}";
                labelColor.b = mSlider[(int)component];
                break;
            }

            GUI.color = labelColor;
            GUI.Label( new Rect( left + xPadding, labelTop, elementWidth, labelHeight), string.Format( labelFormat, GetLabel(), mSlider[(int)component]) );

            GUI.color = parentMenu.DisplaySettings.numericSliderColor;
            mSlider[(int)component] = GUI.HorizontalSlider( new Rect( left + xPadding, sliderTop, elementWidth, sliderHeight), mSlider[(int)component], 0.0f, 1.0f);
            // GUI.changed is Unity's per-event change flag. OR-ing it after each slider leaves
            // changed true if the flag is set after any of the four rows.
            changed |= GUI.changed;

            // Rows advance by the configured element height, which matches the four-row total that
            // GetHeight reports.
            top += parentMenu.DisplaySettings.guiElementHeight;
        }

        GUI.color = parentMenu.DisplaySettings.defaultColor;
        GUI.backgroundColor = prevBackgroundColor;


        if( changed ) {
            Color newcolor = new Color( mSlider[(int)ColorComponent._red], mSlider[(int)ColorComponent._green], mSlider[(int)ColorComponent._blue], mSlider[(int)ColorComponent._alpha]);
            this.OnChange(newcolor);
        }

        return changed;
    }

    public override float GetHeight() {
        GUIDebugMenu parentMenu = this.GetParentMenu();
        int          numRows    = System.Enum.GetValues(typeof(ColorComponent)).Length;

        // Four rows of guiElementHeight each. With no parent menu the entry takes no space.
        return ( null != parentMenu ) ? ( numRows * parentMenu.DisplaySettings.guiElementHeight) : 0.0f;
    }
}
