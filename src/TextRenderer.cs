using UnityEngine;
using System;

[Serializable]
public class TextRendererLayer {
	public string token;
	public GUIText guiText;
}

/// <summary>
/// Exception raised for text that TextRenderer cannot parse, with the three standard Exception
/// constructors.
/// </summary>
public class TextRendererParseException : Exception {
	public TextRendererParseException() : base() {}
	public TextRendererParseException(string message) : base(message) {}
	public TextRendererParseException(string message, Exception innerException) : base(message, innerException) {}
}
