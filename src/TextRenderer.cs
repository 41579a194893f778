using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;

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

/// <summary>
/// Draws monospaced text through one GUIText per layer. A layer's token character switches the text
/// after it to that layer and back (e.g. *bold*); each layer's GUIText holds its own characters and
/// blanks in place of the others', so the layers lie over one another on the same grid.
/// </summary>
public class TextRenderer : MonoBehaviour {
	public TextRendererLayer[] layers;
	public int columnWidth;

	private List<char> characters = new List<char>();
	private List<int> characterLayers = new List<int>();
	private int currentLayer;
	private float clipHeight = float.MaxValue;
	private TextAlignment textAlignment;
	private TextAnchor textAnchor;
	private Vector2 pixelOffset;
	private Color textColor = Color.white;
	private bool ownMaterials;

	public TextAlignment alignment {
		get { return textAlignment; }
		set { textAlignment = value; foreach ( TextRendererLayer l in layers ) l.guiText.alignment = value; }
	}

	public TextAnchor anchor {
		get { return textAnchor; }
		set { textAnchor = value; foreach ( TextRendererLayer l in layers ) l.guiText.anchor = value; }
	}

	public Vector2 PixelOffset {
		get { return pixelOffset; }
		set { pixelOffset = value; foreach ( TextRendererLayer l in layers ) l.guiText.pixelOffset = value; }
	}

	public Color TextColor {
		get { return textColor; }
		set { textColor = value; SetLayerColor( value ); }
	}

	/// <summary>
	/// Colours this text alone: a clone shares its prefab's materials, so the layers first take
	/// copies of their own.
	/// </summary>
	protected void SetLayerColor( Color color ) {
		foreach ( TextRendererLayer l in layers ) {
			if ( !ownMaterials ) l.guiText.material = new Material( l.guiText.material );
			l.guiText.material.SetColor( "_Color", color );
		}
		ownMaterials = true;
	}

	/// <summary>
	/// The size of one character cell in pixels, measured on the first layer's GUIText.
	/// </summary>
	public Vector2 charSize {
		get {
			GUIText guiText = layers[0].guiText;
			string shown = guiText.text;
			guiText.text = "X";
			Rect rect = guiText.GetScreenRect();
			guiText.text = shown;
			return new Vector2( rect.width, rect.height );
		}
	}

	/// <summary>
	/// The height of a row in viewport units.
	/// </summary>
	public float LineHeight {
		get { return charSize.y / Screen.height; }
	}

	/// <summary>
	/// The width of the longest row in viewport units.
	/// </summary>
	public float CurrentWidth {
		get {
			int widest = 0;
			foreach ( List<int> row in Rows() ) widest = Mathf.Max( widest, row.Count );
			return widest * charSize.x / Screen.width;
		}
	}

	public bool IsToken( char c ) {
		return TokenLayer( c ) >= 0;
	}

	private int TokenLayer( char c ) {
		for ( int i = 0; i < layers.Length; i++ ) {
			if ( layers[i].token.Length == 1 && layers[i].token[0] == c ) return i;
		}
		return -1;
	}

	/// <summary>
	/// Appends the text. A token character is not shown: it switches to its layer, or back to the
	/// first one when that layer is already on. A control character other than a newline cannot be
	/// shown.
	/// </summary>
	public void Parse( string text ) {
		foreach ( char c in text ) {
			if ( char.IsControl( c ) && c != '\n' ) {
				throw new TextRendererParseException( "Cannot show the character " + (int) c + " in \"" + text + "\"" );
			}
			int tokenLayer = TokenLayer( c );
			if ( tokenLayer >= 0 ) {
				currentLayer = ( currentLayer == tokenLayer ) ? 0 : tokenLayer;
			} else {
				characters.Add( c );
				characterLayers.Add( currentLayer );
			}
		}
		UpdateLayers();
	}

	// Turning the renderer off hides its layers.
	private void OnEnable() {
		foreach ( TextRendererLayer l in layers ) l.guiText.enabled = true;
	}

	private void OnDisable() {
		foreach ( TextRendererLayer l in layers ) l.guiText.enabled = false;
	}

	public void Clear() {
		characters.Clear();
		characterLayers.Clear();
		currentLayer = 0;
		UpdateLayers();
	}

	public void SetText( string text ) {
		Clear();
		Parse( text );
	}

	/// <summary>
	/// Moves the text's objects to the named layer; an empty name keeps the layer they have.
	/// </summary>
	public void SetDisplayLayer( string layerName ) {
		if ( layerName == string.Empty ) return;
		int layer = LayerMask.NameToLayer( layerName );
		gameObject.layer = layer;
		foreach ( TextRendererLayer l in layers ) l.guiText.gameObject.layer = layer;
	}

	/// <summary>
	/// Rows whose top is above this viewport height are left blank, for scrolling.
	/// </summary>
	public void SetClipHeight( float viewportY ) {
		clipHeight = viewportY;
		UpdateLayers();
	}

	/// <summary>
	/// The character indices of each row: newlines break rows, and a row longer than columnWidth
	/// breaks at its last space, or at the width when it has none.
	/// </summary>
	private List<List<int>> Rows() {
		List<List<int>> rows = new List<List<int>>();
		List<int> row = new List<int>();
		rows.Add( row );
		for ( int i = 0; i < characters.Count; i++ ) {
			if ( characters[i] == '\n' ) {
				row = new List<int>();
				rows.Add( row );
				continue;
			}
			row.Add( i );
			if ( columnWidth > 0 && row.Count > columnWidth ) {
				int space = row.FindLastIndex( index => characters[index] == ' ' );
				int breakAt = ( space > 0 ) ? space : columnWidth;
				List<int> next = row.GetRange( breakAt, row.Count - breakAt );
				row.RemoveRange( breakAt, row.Count - breakAt );
				if ( space > 0 ) next.RemoveAt( 0 );
				row = next;
				rows.Add( row );
			}
		}
		return rows;
	}

	private void UpdateLayers() {
		List<List<int>> rows = Rows();
		float rowHeight = ( clipHeight == float.MaxValue ) ? 0 : LineHeight;
		for ( int layer = 0; layer < layers.Length; layer++ ) {
			StringBuilder text = new StringBuilder();
			for ( int r = 0; r < rows.Count; r++ ) {
				if ( r > 0 ) text.Append( '\n' );
				if ( transform.position.y - r * rowHeight > clipHeight ) continue;
				StringBuilder line = new StringBuilder();
				foreach ( int index in rows[r] ) {
					line.Append( characterLayers[index] == layer ? characters[index] : ' ' );
				}
				text.Append( line.ToString().TrimEnd() );
			}
			layers[layer].guiText.text = text.ToString().TrimEnd( '\n' );
		}
	}
}
