/*
 * Draws one editable value of type T in the debug menu, choosing a control from T's runtime type.
 * Enums get a button that steps to the next value. Strings get a text field and booleans a toggle.
 * Built-in numeric types get a 0..1 slider mapped onto the definition's minimum and maximum. Each
 * control reads the current value through the definition's query delegate and reports edits
 * through OnChange. NormalizeNumericValue and DenormalizeNumericValue convert between a boxed T
 * and the slider's 0..1 position, switching on T's TypeCode. A T that matches none of these kinds
 * draws nothing.
 */
using System;
using UnityEngine;

/// <seealso cref="GUIDebugMenuEntry"/>
public class GUIDebugMenuEntryValueType<T> : GUIDebugMenuEntry where T:IComparable
{
	/// <summary>
	/// Slider position in 0..1 for numeric types. It is recomputed from the current value on every
	/// OnGUINumeric call, so it does not carry the value between frames.
	/// </summary>
	protected double                    mSliderValue;

    /// <summary>
    /// Initializes a new instance of the <see cref="GUIDebugMenuEntryValueType{T}"/> class.
    /// </summary>
    public GUIDebugMenuEntryValueType(GUIDebugMenuItemDefinition definition)
        : base(definition)
    {
		mSliderValue = 0.0;
    }

    private bool IsStringType() {
        return TypeCode.String == System.Type.GetTypeCode(typeof(T));
    }

    private bool IsBooleanType() {
		return TypeCode.Boolean == System.Type.GetTypeCode(typeof(T));
    }

    private bool IsEnumType() {
		return typeof(T).IsEnum;
    }
    
    private string[] GetEnumStrings() {
        // Member names in declaration-value order, the same order Enum.GetValues uses, so an index
        // from GetEnumCurrentValueIndex addresses this array too.
        return this.IsEnumType() ? Enum.GetNames(typeof(T)) : null;
    }

    private int GetEnumCount() {
        return this.IsEnumType() ? Enum.GetValues(typeof(T)).Length : 0;
    }

    private bool IsNumericType() {
        bool isNumeric = false;

        // Type.GetTypeCode on an enum returns its underlying integer code, so enums are excluded
        // here and handled before numerics in OnGUI.
        if(!this.IsEnumType()) {
            TypeCode typeCode = System.Type.GetTypeCode( typeof(T) );

            isNumeric |= TypeCode.SByte     == typeCode;
            isNumeric |= TypeCode.Byte      == typeCode;
            isNumeric |= TypeCode.Char      == typeCode;
            isNumeric |= TypeCode.Int16     == typeCode;
            isNumeric |= TypeCode.UInt16    == typeCode;
            isNumeric |= TypeCode.Int32     == typeCode;
            isNumeric |= TypeCode.UInt32    == typeCode;
            isNumeric |= TypeCode.Int64     == typeCode;
            isNumeric |= TypeCode.UInt64    == typeCode;
            isNumeric |= TypeCode.Single    == typeCode;
            isNumeric |= TypeCode.Double    == typeCode;
            isNumeric |= TypeCode.Decimal   == typeCode;
        }

        return isNumeric;
    }

    /// <summary>
    /// Linear search for the member equal to the queried current value, using T's CompareTo. The
    /// count parameter receives the member count. The result is the match's index, or -1 when no
    /// member matches. For example, with members {Low, Mid, High} and a current value of Mid, the
    /// result is 1 and count becomes 3.
    /// </summary>
    private int GetEnumCurrentValueIndex(ref int count) {
        T[]     enumValues  = (T[])System.Enum.GetValues(typeof(T));
		int 	numValues	= 0;

		foreach (T enumValue in enumValues) {
			// The query delegate is invoked once per member compared, not once per search.
			if (enumValue.CompareTo (mDefinition.queryCurrentValue.Invoke (this)) == 0) {
				break;
			} else {
				numValues++;
			}
		}

		count = (null != enumValues) ? enumValues.Length : 0;
		return ( null != enumValues && 0 <= numValues && numValues < enumValues.Length) ? numValues : -1;
    }

    /// <summary>
    /// A positive direction steps forward and wraps from the last member to the first. Any other
    /// direction steps back and stops at index 0 instead of wrapping. Nothing happens when the
    /// current value is not a member.
    /// </summary>
    private void CycleEnumValue(int direction) {
		T[]     enumValues  = (T[])System.Enum.GetValues(typeof(T));
		int 	numValues	= 0;
        int     index       = this.GetEnumCurrentValueIndex(ref numValues);
		if (null != enumValues && 0 <= index && index < enumValues.Length) {
            if (0 < direction) {
                // The index is incremented inside the comparison. Reaching the member count wraps
                // it to 0; with three members, High (2) goes to Low (0).
                if (enumValues.Length == (index += 1)) {
                    index = 0;
                }
            } else {
                if (0 > (index -= 1)) {
                    index = 0;
                }
            }
            this.OnChange(enumValues[index]);
        }
    }

	public override bool OnGUI(float top, float left) {
		GUIDebugMenu    parentMenu    = this.GetParentMenu();
		float           xPadding      = parentMenu.DisplaySettings.guiElementPadding;
		float           yPadding      = parentMenu.DisplaySettings.guiElementPadding;
		float           elementWidth  = parentMenu.GetMenuWidth() - ( 2.0f * xPadding ) - parentMenu.DisplaySettings.guiScrollBarThicknessHint;
		float           elementHeight = parentMenu.GetDefaultElementHeight() - ( 2.0f * yPadding );
        bool            changed       = false;

        // Padding is applied once here, so every type-specific drawer receives the already inset
        // top-left corner.
        top += yPadding;
        left += xPadding;
        // The order of these checks matters: the enum check must come before the numeric check,
        // because an enum's type code is its underlying integer code.
        if( this.IsEnumType() ) {
            changed = this.OnGUIEnum(top, left, elementWidth, elementHeight);
        } else if( this.IsStringType() ) {
            changed = this.OnGUIString(top, left, elementWidth, elementHeight);
        } else if( this.IsBooleanType() ) {
            changed = this.OnGUIBoolean(top, left, elementWidth, elementHeight);
        } else if( this.IsNumericType() ) {
            TypeCode typeCode   = System.Type.GetTypeCode( typeof(T) );
            changed             = this.OnGUINumeric(top, left, elementWidth, elementHeight, typeCode);
        }

        return changed;
    }

    private bool OnGUIString(float top, float left, float width, float height) {
        GUIDebugMenu    parentMenu  = this.GetParentMenu();
        string          value       = this.GetCurrentValue() as string;
        string          newValue    = null;
        float           labelTop    = top;
        float           labelHeight = 0.5f * height;
        float           valueTop    = labelTop + labelHeight;
        float           valueHeight = labelHeight;
        bool            changed     = false;

        // A null string is shown and compared as empty.
        value = ( null != value ) ? value : string.Empty;

        GUI.color = parentMenu.DisplaySettings.textLabelColor;
        GUI.Label( new Rect( left, labelTop, width, labelHeight ), GetLabel() );

        GUI.color = parentMenu.DisplaySettings.textValueColor;
        newValue  = GUI.TextField( new Rect( left, valueTop, width, valueHeight ), value );

        // A change is reported only when Unity flags an edit and the text actually differs from
        // the shown value.
        if( GUI.changed && !newValue.Equals(value) ) {
            this.OnChange(newValue);
            changed = true;
        }

        GUI.color = parentMenu.DisplaySettings.defaultColor;

        return changed;
    }

    private bool OnGUIEnum( float top, float left, float width, float height ) {
        string[]        enumValues  = this.GetEnumStrings();
		int 			numValues	= 0;
        int             index       = this.GetEnumCurrentValueIndex(ref numValues);
        bool            changed     = false;

        // When the current value matches no member, the index is -1 and nothing is drawn, not even
        // the label.
        if( 0 <= index && index < numValues ) {
            GUIDebugMenu    parentMenu  = this.GetParentMenu();
            float           labelTop    = top;
            float           labelHeight = 0.5f * height;
            float           valueTop    = labelTop + labelHeight;
            float           valueHeight = labelHeight;

            GUI.color = parentMenu.DisplaySettings.enumLabelColor;
            GUI.Label( new Rect( left, labelTop, width, labelHeight ), GetLabel() );

            GUI.color = parentMenu.DisplaySettings.enumValueColor;
            // The button shows the current member's name, and each click advances to the next
            // member with wrap-around.
            if( GUI.Button( new Rect( left, valueTop, width, valueHeight ), enumValues[index] ) ){
                this.CycleEnumValue(1);
                changed = true;
            }
            
            GUI.color = parentMenu.DisplaySettings.defaultColor;
        }

        return changed;
    }

    private bool OnGUIBoolean( float top, float left, float width, float height ) {
        GUIDebugMenu    parentMenu  = this.GetParentMenu();
        bool            changed     = false;
        // The value is read straight from the query delegate and unboxed to bool, so the delegate
        // must return a boxed bool.
        bool            currentValue= (bool)mDefinition.queryCurrentValue.Invoke(this);

        GUI.color = parentMenu.DisplaySettings.booleanToggleColor;
        // The toggle's text is the label, a new line, then TRUE or FALSE for the current state.
        bool newValue     = GUI.Toggle( new Rect( left, top, width, height), currentValue, string.Format( "{0}{1}{2}", GetLabel(), System.Environment.NewLine, currentValue ? "TRUE" : "FALSE" ) );

        GUI.color = parentMenu.DisplaySettings.defaultColor;

        if( newValue != currentValue ) {
            // Notify of change...
            this.OnChange(!currentValue);
            changed = true;
        }

        return changed;
    }

    private bool OnGUINumeric( float top, float left, float width, float height, TypeCode typeCode) {
        GUIDebugMenu    parentMenu      = this.GetParentMenu();

        string          format          = null;
        bool            changed         = false;

        // Integer types show their plain value. Single, Double and Decimal show two decimals. Any
        // other code leaves format null, and nothing is drawn.
        switch( typeCode ) {
        case TypeCode.Char:
        case TypeCode.SByte:
        case TypeCode.Byte:
        case TypeCode.Int16:
        case TypeCode.UInt16:
        case TypeCode.Int32:
        case TypeCode.UInt32:
        case TypeCode.Int64:
        case TypeCode.UInt64:
            format = "{0}";
            break;
        case TypeCode.Single:
        case TypeCode.Double:
        case TypeCode.Decimal:
            format = "{0:F2}";
            break;
        }

        if( null != format ) {
            float sliderHeight  = 0.5f * height;
            float labelTop      = top;
            float sliderTop     = top + sliderHeight;
            float labelHeight   = sliderHeight;
			// The number format is embedded in a second format string. For a label of Speed this
			// gives "Speed= {0:F2}", which turns a current value of 3.14159 into "Speed= 3.14".
			string  normalizedFormat = string.Format("{0}= {1}", GetLabel(), format);

			// The current value is mapped into 0..1 using the definition's minimum and maximum. A
			// value outside that range gives a position outside 0..1, and the slider clamps it
			// when drawn.
			mSliderValue = NormalizeNumericValue (mDefinition.queryCurrentValue.Invoke(this), mDefinition.minimumValue, mDefinition.maximumValue);
            GUI.color = parentMenu.DisplaySettings.numericLabelColor;
            GUI.Label(new Rect( left, labelTop, width, labelHeight), string.Format( normalizedFormat, GetCurrentValue() ) );

            GUI.color = parentMenu.DisplaySettings.numericSliderColor;
			float newValue = GUI.HorizontalSlider (new Rect (left, sliderTop, width, sliderHeight), (float)mSliderValue, 0.0f, 1.0f);

            GUI.color = parentMenu.DisplaySettings.defaultColor;

			// Mathf.Approximately ignores tiny float differences, so only a real drag calls
			// OnChange. The new position is mapped back to T with the same minimum and maximum.
			if (!Mathf.Approximately( (float)mSliderValue, newValue) ){
				mSliderValue = newValue;
				this.OnChange( GUIDebugMenuEntryValueType<T>.DenormalizeNumericValue( mSliderValue, mDefinition.minimumValue, mDefinition.maximumValue) );
				changed = true;
			}
        }
        
        return changed;
    }

    /// <summary>
    /// Maps a boxed value into 0..1 as (current - min) / (max - min). A value equal to the minimum
    /// or maximum returns exactly 0 or 1 without dividing, so min == max with current == min gives
    /// 0. Each branch unboxes to the exact T type, so the value and both bounds must be boxed as T
    /// itself, or an InvalidCastException is thrown. For example, with Int32 bounds 0..200, a
    /// current value of 50 gives 0.25. A TypeCode outside the listed ones returns 0.
    /// </summary>
    public static double NormalizeNumericValue( object currentValue, object minimumValue, object maximumValue) {
        double normalized = 0.0;
        TypeCode typeCode = System.Type.GetTypeCode( typeof(T) );

        switch( typeCode ) {
        case TypeCode.SByte:
            {
                sbyte c = (sbyte)currentValue;
                sbyte i = (sbyte)minimumValue;
                sbyte a = (sbyte)maximumValue;
                normalized = (0 == ( currentValue as IComparable ).CompareTo( minimumValue ) ) ?
                                0 :
                                ( 0 == ( currentValue as IComparable ).CompareTo( maximumValue ) ) ?
                                1 :
                                (double)( c - i ) / (double)( a - i );
            }
            break;
        case TypeCode.Byte:
            {
                byte c = (byte)currentValue;
                byte i = (byte)minimumValue;
                byte a = (byte)maximumValue;
                normalized = (0 == ( currentValue as IComparable ).CompareTo( minimumValue ) ) ?
                                0 :
                                ( 0 == ( currentValue as IComparable ).CompareTo( maximumValue ) ) ?
                                1 :
                                (double)( c - i ) / (double)( a - i );
            }
            break;
        case TypeCode.Char:
            {
                char c = (char)currentValue;
                char i = (char)minimumValue;
                char a = (char)maximumValue;
                normalized = (0 == ( currentValue as IComparable ).CompareTo( minimumValue ) ) ?
                                0 :
                                ( 0 == ( currentValue as IComparable ).CompareTo( maximumValue ) ) ?
                                1 :
                                (double)( c - i ) / (double)( a - i );
            }
            break;
        case TypeCode.Int16:
            {
                short c = (short)currentValue;
                short i = (short)minimumValue;
                short a = (short)maximumValue;
                normalized = (0 == ( currentValue as IComparable ).CompareTo( minimumValue ) ) ?
                                0 :
                                ( 0 == ( currentValue as IComparable ).CompareTo( maximumValue ) ) ?
                                1 :
                                (double)( c - i ) / (double)( a - i );
            }
            break;
        case TypeCode.UInt16:
            {
                ushort c = (ushort)currentValue;
                ushort i = (ushort)minimumValue;
                ushort a = (ushort)maximumValue;
                normalized = (0 == ( currentValue as IComparable ).CompareTo( minimumValue ) ) ?
                                0 :
                                ( 0 == ( currentValue as IComparable ).CompareTo( maximumValue ) ) ?
                                1 :
                                (double)( c - i ) / (double)( a - i );
            }
            break;
        case TypeCode.Int32:
            {
                int c = (int)currentValue;
                int i = (int)minimumValue;
                int a = (int)maximumValue;
                normalized = (0 == ( currentValue as IComparable ).CompareTo( minimumValue ) ) ?
                                0 :
                                ( 0 == ( currentValue as IComparable ).CompareTo( maximumValue ) ) ?
                                1 :
                                (double)( c - i ) / (double)( a - i );
            }
            break;
        case TypeCode.UInt32:
            {
                uint c = (uint)currentValue;
                uint i = (uint)minimumValue;
                uint a = (uint)maximumValue;
                normalized = (0 == ( currentValue as IComparable ).CompareTo( minimumValue ) ) ?
                                0 :
                                ( 0 == ( currentValue as IComparable ).CompareTo( maximumValue ) ) ?
                                1 :
                                (double)( c - i ) / (double)( a - i );
            }
            break;
        case TypeCode.Int64:
            {
                long c = (long)currentValue;
                long i = (long)minimumValue;
                long a = (long)maximumValue;
                normalized = (0 == ( currentValue as IComparable ).CompareTo( minimumValue ) ) ?
                                0 :
                                ( 0 == ( currentValue as IComparable ).CompareTo( maximumValue ) ) ?
                                1 :
                                (double)( c - i ) / (double)( a - i );
            }
            break;
        case TypeCode.UInt64:
            {
                ulong c = (ulong)currentValue;
                ulong i = (ulong)minimumValue;
                ulong a = (ulong)maximumValue;
                normalized = (0 == ( currentValue as IComparable ).CompareTo( minimumValue ) ) ?
                                0 :
                                ( 0 == ( currentValue as IComparable ).CompareTo( maximumValue ) ) ?
                                1 :
                                (double)( c - i ) / (double)( a - i );
            }
            break;
        case TypeCode.Single:
            {
                float c = (float)currentValue;
                float i = (float)minimumValue;
                float a = (float)maximumValue;
                normalized = (0 == ( currentValue as IComparable ).CompareTo( minimumValue ) ) ?
                                0 :
                                ( 0 == ( currentValue as IComparable ).CompareTo( maximumValue ) ) ?
                                1 :
                                ( c - i ) / ( a - i );
            }
            break;
        case TypeCode.Double:
            {
                double c = (double)currentValue;
                double i = (double)minimumValue;
                double a = (double)maximumValue;
                normalized = (0 == ( currentValue as IComparable ).CompareTo( minimumValue ) ) ?
                                0 :
                                ( 0 == ( currentValue as IComparable ).CompareTo( maximumValue ) ) ?
                                1 :
                                (double)( c - i ) / (double)( a - i );
            }
            break;
        case TypeCode.Decimal:
            {
                decimal c = (decimal)currentValue;
                decimal i = (decimal)minimumValue;
                decimal a = (decimal)maximumValue;
                normalized = (0 == ( currentValue as IComparable ).CompareTo( minimumValue ) ) ?
                                0 :
                                ( 0 == ( currentValue as IComparable ).CompareTo( maximumValue ) ) ?
                                1 :
                                (double)( ( c - i ) / ( a - i ) );
            }
            break;
        }

        return normalized;
    }

    /// <summary>
    /// Maps a 0..1 slider position back to a boxed T as min + input * (max - min). Inputs at or
    /// below 0.0001 snap to the minimum, and inputs at or above 0.9999 snap to the maximum, so the
    /// slider ends hit the exact bounds. For integer types the cast truncates: with bounds 0..200,
    /// an input of 0.255 gives 51, while 0.2549 gives 50.98, which truncates to 50.
    /// </summary>
    public static object DenormalizeNumericValue( double input, object minimumValue, object maximumValue) {
        // A TypeCode not handled below leaves this boxed default of T as the result.
        object denormalized     = default(T);
        bool   saturatedMinimum = ( 0.0001 >= input );
        bool   saturatedMaximum = ( 0.9999 <= input );
        TypeCode typeCode       = System.Type.GetTypeCode( typeof(T) );
        
        switch( typeCode ) {
        case TypeCode.SByte:
            {
                sbyte a = (sbyte)minimumValue;
                sbyte b = (sbyte)maximumValue;
                // Both branches of each conditional produce the same integer type, and that value
                // is boxed when assigned to the object result.
                denormalized = ( saturatedMinimum ) ?
                                    a :
                                    ( saturatedMaximum ) ?
                                        b : (sbyte)( a + ( input * ( b - a ) ) );
            }
            break;
        case TypeCode.Byte:
            {
                byte a = (byte)minimumValue;
                byte b = (byte)maximumValue;
                denormalized = ( saturatedMinimum ) ?
                                    a :
                                    ( saturatedMaximum ) ?
                                        b : (byte)( a + ( input * ( b - a ) ) );
            }
            break;
        case TypeCode.Char:
            {
                char a = (char)minimumValue;
                char b = (char)maximumValue;
                denormalized = ( saturatedMinimum ) ?
                                    a :
                                    ( saturatedMaximum ) ?
                                        b : (char)( a + ( input * ( b - a ) ) );
            }
            break;
        case TypeCode.Int16:
            {
                short a = (short)minimumValue;
                short b = (short)maximumValue;
                denormalized = ( saturatedMinimum ) ?
                                    a :
                                    ( saturatedMaximum ) ?
                                        b : (short)( a + ( input * ( b - a ) ) );
            }
            break;
        case TypeCode.UInt16:
            {
                ushort a = (ushort)minimumValue;
                ushort b = (ushort)maximumValue;
                denormalized = ( saturatedMinimum ) ?
                                    a :
                                    ( saturatedMaximum ) ?
                                        b : (ushort)( a + ( input * ( b - a ) ) );
            }
            break;
        case TypeCode.Int32:
            {
                int a = (int)minimumValue;
                int b = (int)maximumValue;
                denormalized = ( saturatedMinimum ) ?
                                    a :
                                    ( saturatedMaximum ) ?
                                        b : (int)( a + ( input * ( b - a ) ) );
            }
            break;
        case TypeCode.UInt32:
            {
                uint a = (uint)minimumValue;
                uint b = (uint)maximumValue;
                denormalized = ( saturatedMinimum ) ?
                                    a :
                                    ( saturatedMaximum ) ?
                                        b : (uint)( a + ( input * ( b - a ) ) );
            }
            break;
        case TypeCode.Int64:
            {
                long a = (long)minimumValue;
                long b = (long)maximumValue;
                denormalized = ( saturatedMinimum ) ?
                                    a :
                                    ( saturatedMaximum ) ?
                                        b : (long)( a + ( input * ( b - a ) ) );
            }
            break;
        case TypeCode.UInt64:
            {
                ulong a = (ulong)minimumValue;
                ulong b = (ulong)maximumValue;
                denormalized = ( saturatedMinimum ) ?
                                    a :
                                    ( saturatedMaximum ) ?
                                        b : (ulong)( a + ( input * ( b - a ) ) );
            }
            break;
        case TypeCode.Single:
            {
                float a = (float)minimumValue;
                float b = (float)maximumValue;
                denormalized = ( saturatedMinimum ) ?
                                    a :
                                    ( saturatedMaximum ) ?
                                        b : (float)( a + ( input * ( b - a ) ) );
            }
            break;
        // The Double and Decimal branches skip the 0.0001 and 0.9999 snapping and always
        // interpolate, so positions near the ends give values very close to the bounds rather than
        // exactly on them.
        case TypeCode.Double:
            {
                double a = (double)minimumValue;
                double b = (double)maximumValue;
                double d = (double)( a + ( input * ( b - a ) ) );
                denormalized = d;
            }
            break;
        case TypeCode.Decimal:
            {
                // The double input is converted to decimal first, so the interpolation runs
                // entirely in decimal arithmetic.
                decimal i = (decimal)input;
                decimal a = (decimal)minimumValue;
                decimal b = (decimal)maximumValue;
                decimal d = (decimal)( a + ( i * ( b - a ) ) );
                denormalized = d;
            }
            break;
        }

        return denormalized;
    }
}
