/*
 * Holds one game variable as a string and converts it to a boolean or an integer on request.
 */
using System;

public class GameVariable {
	public string stringValue;
	public string 			  defaultValue;

	public GameVariable() {
	}

	public void SetValueFromString( string stringValue ) {
		this.stringValue = stringValue;
	}

	public bool ToBoolean() {
		// Only the exact lowercase string "true" counts, so "True" or "1" give false.
		return ( stringValue == "true" );
	}

	public int ToInteger() {
		// Text that isn't a number makes Convert.ToInt32 throw a FormatException.
		return Convert.ToInt32( stringValue );
	}

	public override string ToString() {
		return stringValue;
	}
}
