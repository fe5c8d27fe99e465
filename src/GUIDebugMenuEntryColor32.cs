/*
 * Draws an editable Color32 as four labeled sliders on a 0..255 scale: alpha, then red, green and
 * blue. Each OnGUI reloads the float slider cache from the current byte channels and draws a label
 * and a slider per channel. When a slider reports a change, it truncates the cache back to bytes
 * and passes the new Color32 to OnChange. GetHeight gives four rows of the menu's element height
 * so the owning submenu can stack it with other entries.
 */
using UnityEngine;

public class GUIDebugMenuEntryColor32 : GUIDebugMenuEntry {
    private enum ColorComponent {
        _alpha = 0,
        _red,
        _green,
        _blue,
    };

    /// <summary>
    /// Slider positions on a 0..255 scale, indexed by ColorComponent. They are reloaded from the
    /// current Color32 on every OnGUI, so they hold a drag only until the rebuild later in that
    /// call.
    /// </summary>
    private float[]         mSlider         = null;

    private GUIDebugMenuEntryColor32(GUIDebugMenuItemDefinition definition)
    :   base(definition) {
        int count = System.Enum.GetValues( typeof( GUIDebugMenuEntryColor32.ColorComponent ) ).Length;
        mSlider = new float[count];
        for( int i = 0; i < count; i++) {
            // Every slot starts at 255, the top of this slider range, before the first reload from
            // the current value.
            mSlider[i] = 255.0f;
        }
    }

    public static GUIDebugMenuEntryColor32 Create( string label, GUIDebugMenu parentMenu, GUIDebugMenuEntrySubmenu parentItem, System.Action<object> update, System.Func<GUIDebugMenuEntry, object> queryCurrent) {
        return new GUIDebugMenuEntryColor32( GUIDebugMenuItemDefinition.CreateForObject( label, parentMenu, parentItem, update, queryCurrent ) );
    }

    public override bool OnGUI(float top, float left) {
        GUIDebugMenu    parentMenu      = this.GetParentMenu();
        float           xPadding        = parentMenu.DisplaySettings.guiElementPadding;
        float           yPadding        = parentMenu.DisplaySettings.guiElementPadding;
        float           elementWidth    = parentMenu.GetMenuWidth() - ( 2.0f * xPadding ) - parentMenu.DisplaySettings.guiScrollBarThicknessHint;
        float           elementHeight   = parentMenu.GetDefaultElementHeight() - ( 2.0f * yPadding );
        Color32         currentValue    = (Color32)this.GetCurrentValue();
        bool            changed         = false;

        Color           prevBackgroundColor = GUI.backgroundColor;
        
        // Unity converts the Color32 to a Color implicitly here, so the background swatch shows
        // the edited color.
        GUI.backgroundColor = currentValue;
        // Loading from the byte channels means each label, drawn before its slider, shows a whole
        // number such as 128.
        mSlider[( int )ColorComponent._red]   = currentValue.r;
        mSlider[( int )ColorComponent._green] = currentValue.g;
        mSlider[( int )ColorComponent._blue]  = currentValue.b;
        mSlider[( int )ColorComponent._alpha] = currentValue.a;
        // Enum.GetValues returns members sorted by value, so alpha (0) is drawn first and gets the
        // top row.
        foreach( ColorComponent component in System.Enum.GetValues(typeof (ColorComponent) )) {
            float sliderHeight  = 0.5f * elementHeight;
            float labelTop      = top + yPadding;
            float sliderTop     = labelTop + sliderHeight;
            float labelHeight   = sliderHeight;
            string labelFormat  = string.Empty;
            Color   labelColor  = Color.black;

            switch( component ) {
            case ColorComponent._alpha:
                // No decimal format is needed because the label value was just loaded from a byte.
                labelFormat = "{0}.A= {1}";
                labelColor.a = mSlider[(int)component];
                labelColor.r = labelColor.g = labelColor.b = 255.0f;
                break;
            case ColorComponent._red:
                labelFormat = "{0}.R= {1}";
                labelColor.r = mSlider[(int)component];
                break;
            case ColorComponent._green:
                labelFormat = "{0}.G= {1}";
                labelColor.g = mSlider[(int)component];
                break;
            case ColorComponent._blue:
                labelFormat = "{0}.B= {1}";
                labelColor.b = mSlider[(int)component];
                break;
            }

            GUI.color = labelColor;
            GUI.Label( new Rect( left + xPadding, labelTop, elementWidth, labelHeight), string.Format( labelFormat, GetLabel(), mSlider[( int )component] ) );

            GUI.color = parentMenu.DisplaySettings.numericSliderColor;
            // Unlike the Color entry, the slider spans 0..255 so that its position maps one to one
            // onto a byte channel.
            mSlider[( int )component] = GUI.HorizontalSlider( new Rect( left + xPadding, sliderTop, elementWidth, sliderHeight), mSlider[( int )component], 0.0f, 255.0f );
            // The change flag is OR-ed after each of the four sliders, so it is set if Unity
            // reports a change after any row.
            changed |= GUI.changed;

            top += parentMenu.DisplaySettings.guiElementHeight;
        }

        GUI.color = parentMenu.DisplaySettings.defaultColor;
        GUI.backgroundColor = prevBackgroundColor;

        if( changed ) {
            // Casting to byte truncates the slider's float, so a drag that ends at 127.9 stores
            // 127.
            Color32 newcolor = new Color32( ( byte )mSlider[( int )ColorComponent._red], ( byte )mSlider[( int )ColorComponent._green], ( byte )mSlider[( int )ColorComponent._blue], ( byte )mSlider[( int )ColorComponent._alpha] );
            this.OnChange( newcolor );
        }

        return changed;
    }

    public override float GetHeight() {
        GUIDebugMenu    parentMenu  = this.GetParentMenu();
        int             numRows     = System.Enum.GetValues(typeof(ColorComponent)).Length;

        // Four rows of guiElementHeight each, or zero height when the entry has no parent menu.
        return ( null != parentMenu ) ? ( numRows * parentMenu.DisplaySettings.guiElementHeight ) : 0.0f;
    }
}
