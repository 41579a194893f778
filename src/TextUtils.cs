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
}
