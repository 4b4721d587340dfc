/*
 * Converts Unity enum values, colors and comma-separated number lists to and from the strings the
 * serializers store. Each pair of methods is meant to round-trip: the to-string direction writes
 * the enum member's own name, and the from-string direction maps that name back. The font style,
 * anchor and alignment readers fall back to a fixed default for any unknown text rather than
 * failing. Colors are passed through the StringUtils hex helpers.
 */
using ni.utils.math;
using ni.utils.str;
using UnityEngine;

namespace ni.serialization
{
	public static class SerializerHelper
	{
		//****************************************************
		//		KeyCode
		//****************************************************
		public static KeyCode keyCodeFromString( string str )
		{
			// Null or empty means no key is bound, so None is returned without calling Enum.Parse,
			// which throws on an empty string.
			if( string.IsNullOrEmpty( str ) ) return KeyCode.None;

			// Parsing is case-sensitive and throws ArgumentException for a name that is not a
			// KeyCode member, so names written by stringFromKeyCode round-trip.
			return (KeyCode)System.Enum.Parse( typeof(KeyCode), str );
		}

		public static string stringFromKeyCode( KeyCode keyCode )
		{
			return keyCode.ToString();
		}

		//****************************************************
		//		FontStyle
		//****************************************************
		public static FontStyle fontStyleFromString( string str )
		{
			// Matching is exact and case-sensitive; "Normal", null and any unrecognised text all
			// fall through to Normal.
			switch( str )
			{
			case "Bold":
				return FontStyle.Bold;
			case "BoldAndItalic":
				return FontStyle.BoldAndItalic;
			case "Italic":
				return FontStyle.Italic;
			}
			return FontStyle.Normal;
		}

		public static string stringFromFontStyle( FontStyle fontStyle )
		{
			// Writes the same names fontStyleFromString accepts; Normal is the fall-through, so
			// every style round-trips.
			switch( fontStyle )
			{
			case FontStyle.Bold:
				return "Bold";
			case FontStyle.BoldAndItalic:
				return "BoldAndItalic";
			case FontStyle.Italic:
				return "Italic";
			}
			return "Normal";
		}

		//****************************************************
		//		TextAnchor
		//****************************************************
		public static TextAnchor textAnchorFromString( string str )
		{
			// Any other string, including null, yields UpperLeft, so a misspelt anchor silently
			// becomes top-left.
			switch( str )
			{
			case "LowerCenter":
				return TextAnchor.LowerCenter;
			case "LowerLeft":
				return TextAnchor.LowerLeft;
			case "UpperLeft":
				return TextAnchor.UpperLeft;
			case "LowerRight":
				return TextAnchor.LowerRight;
			case "UpperRight":
				return TextAnchor.UpperRight;
			case "UpperCenter":
				return TextAnchor.UpperCenter;
			case "MiddleCenter":
				return TextAnchor.MiddleCenter;
			case "MiddleLeft":
				return TextAnchor.MiddleLeft;
			case "MiddleRight":
				return TextAnchor.MiddleRight;
			}
			// default
			return TextAnchor.UpperLeft;
		}

		public static string stringFromTextAnchor( TextAnchor textAnchor )
		{
			// The strings match the TextAnchor member names exactly, so the output feeds back into
			// textAnchorFromString unchanged.
			switch( textAnchor )
			{
			case TextAnchor.LowerCenter:
				return "LowerCenter";
			case TextAnchor.LowerLeft:
				return "LowerLeft";
			case TextAnchor.UpperLeft:
				return "UpperLeft";
			case TextAnchor.LowerRight:
				return "LowerRight";
			case TextAnchor.UpperRight:
				return "UpperRight";
			case TextAnchor.UpperCenter:
				return "UpperCenter";
			case TextAnchor.MiddleCenter:
				return "MiddleCenter";
			case TextAnchor.MiddleLeft:
				return "MiddleLeft";
			case TextAnchor.MiddleRight:
				return "MiddleRight";
			}
			// default
			return "UpperLeft";
		}

		//****************************************************
		//		TextAlignment
		//****************************************************
		public static TextAlignment textAlignmentFromString( string str )
		{
			// Only Center and Right are recognised; everything else, null included, reads as Left.
			switch( str )
			{
			case "Center":
				return TextAlignment.Center;
			case "Right":
				return TextAlignment.Right;
			}
			return TextAlignment.Left;
		}

		public static string stringFromTextAlignment( TextAlignment textAlignment )
		{
			switch( textAlignment )
			{
			case TextAlignment.Center:
				return "Center";
			case TextAlignment.Right:
				return "Right";
			}
			return "Left";
		}

		//****************************************************
		//		Color
		//****************************************************
		public static string stringFromColor( Color color )
		{
			// The hex format belongs to StringUtils; colorFromString is its inverse.
			return StringUtils.toHex( color );
		}

		public static Color colorFromString( string hex )
		{
			return StringUtils.fromHex( hex );
		}

		//****************************************************
		//		Array
		//****************************************************
		/// <summary>
		/// Get the array from Str. Str should be formatted like this:"1,2,3"
		/// </summary>
		/// <param name="arrayDecription">String.</param>
		public static int[] intArrayFromString( string arrayDecription )
		{
			// Pieces are not trimmed and go to ParseToInt as they are. "1,2,3" splits into three
			// strings and becomes {1, 2, 3}. A null description throws here.
			string[] strArr = arrayDecription.Split( ',' );
			int[] arr = new int[ strArr.Length ];
			for( int i = 0; i < strArr.Length; i++ )
			{
				arr[ i ] = strArr[ i ].ParseToInt();
			}
			return arr;
		}

		/// <summary>
		/// Get the array from Str. Str should be formatted like this:"1,2,3"
		/// </summary>
		/// <param name="arrayDecription">String.</param>
		public static float[] floatArrayFromString( string arrayDecription )
		{
			// Same splitting as the int reader, each piece going through ParseToFloat.
			string[] strArr = arrayDecription.Split( ',' );
			float[] arr = new float[ strArr.Length ];
			for( int i = 0; i < strArr.Length; i++ )
			{
				arr[ i ] = strArr[ i ].ParseToFloat();
			}
			return arr;
		}

		public static string stringFromArray<TValue>( TValue[] array )
		{
			// Elements are written with ToString and joined with commas. For example, {1, 2, 3}
			// gives "1,2,3" and an empty array gives an empty string, which is the form the array
			// readers above split.
			string[] strArray = new string[ array.Length ];
			for( int i = 0; i < strArray.Length; i++ )
			{
				strArray[ i ] = array[i].ToString();
			}
			return string.Join( ",", strArray );
		}

		//****************************************************
		//		From Attribute
		//****************************************************
		static System.Collections.Generic.Dictionary<string, int> fields;
	}
}
