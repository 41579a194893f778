using System;
using System.Collections.Generic;
using System.Net;
using System.Text.RegularExpressions;

/// <summary>
/// Helpers for the text that the game shows.
/// </summary>
public static class TextUtils {
	/// <summary>
	/// Replaces each reference to a game variable, its name in braces ("{odometer}", or with its act
	/// "{one:odometer}"), with the variable's value; a variable that was never set stays as written.
	/// </summary>
	public static string InterpolateGameVariables( this string text ) {
		return Regex.Replace( text, @"\{([\w:-]+)\}", delegate( Match m ) {
			GameVariable gameVar = GameStateManager.main.GetGameVar( m.Groups[1].Value );
			return ( gameVar != null ) ? gameVar.ToString() : m.Value;
		} );
	}

	/// <summary>
	/// The same for the XML body of a dialog line, where a reference is an element carrying the name,
	/// &lt;gameVar name="odometer"/&gt; (or "one:odometer"); the body's entities become their characters again.
	/// </summary>
	public static string InterpolateGameVariablesFromXml( this string xml ) {
		string text = Regex.Replace( xml, @"<gameVar\s+name=""([\w:-]+)""\s*/>", "{$1}" );
		return WebUtility.HtmlDecode( text.InterpolateGameVariables() );
	}

	/// <summary>
	/// Trims both ends of every line, e.g. the indentation of the XML it came from.
	/// </summary>
	public static string TrimLines( this string text ) {
		string[] lines = text.Split( '\n' );
		for ( int i = 0; i < lines.Length; i++ ) {
			lines[i] = lines[i].Trim();
		}
		return string.Join( "\n", lines );
	}

	/// <summary>
	/// Breaks each line at its spaces so that none is longer than columns (a word longer than that is
	/// cut at the width); the newlines already there stay.
	/// </summary>
	public static string WrapText( this string text, int columns ) {
		List<string> rows = new List<string>();
		foreach ( string line in text.Split( '\n' ) ) {
			string row = line;
			while ( row.Length > columns ) {
				int space = row.LastIndexOf( ' ', columns );
				if ( space > 0 ) {
					rows.Add( row.Substring( 0, space ) );
					row = row.Substring( space + 1 );
				} else {
					rows.Add( row.Substring( 0, columns ) );
					row = row.Substring( columns );
				}
			}
			rows.Add( row );
		}
		return string.Join( "\n", rows.ToArray() );
	}

	/// <summary>
	/// Spaces before the text so that it stands in the middle of that many columns.
	/// </summary>
	public static string PadToCenter( this string text, int columns ) {
		return new string( ' ', Math.Max( 0, ( columns - text.Length ) / 2 ) ) + text;
	}
}
