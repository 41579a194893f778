using UnityEngine;

/// <summary>
/// A TextRenderer that works as a button: a screen-space GUITrigger over its text takes the cursor's
/// messages, the text shows HoverColor while the cursor is over it and TextColor otherwise, and a
/// click runs clickAction (none leaves the button inert).
/// </summary>
public class TextRendererButton : TextRenderer {
	[HideInInspector]
	public System.Action clickAction;

	private Color hoverColor = Color.white;
	private bool hovered;
	private GUITrigger trigger;

	public Color HoverColor {
		get { return hoverColor; }
		set {
			hoverColor = value;
			if ( hovered ) SetLayerColor( value );
		}
	}

	void Start() {
		trigger = gameObject.AddComponent<GUITrigger>();
		trigger.screenSpace = true;
	}

	/// <summary>
	/// The trigger follows the text: the rectangle that its layers cover, in viewport units.
	/// </summary>
	void Update() {
		Rect area = new Rect( transform.position.x * Screen.width, transform.position.y * Screen.height, 0, 0 );
		bool first = true;
		foreach ( TextRendererLayer l in layers ) {
			if ( l.guiText.text.Length == 0 ) continue;
			Rect r = l.guiText.GetScreenRect();
			area = first ? r : Rect.MinMaxRect( Mathf.Min( area.xMin, r.xMin ), Mathf.Min( area.yMin, r.yMin ), Mathf.Max( area.xMax, r.xMax ), Mathf.Max( area.yMax, r.yMax ) );
			first = false;
		}
		trigger.extents = new Vector2( area.width / Screen.width, area.height / Screen.height );
		trigger.offset = new Vector2( area.center.x / Screen.width - transform.position.x, area.center.y / Screen.height - transform.position.y );
	}

	void OnCursorEnter() {
		hovered = true;
		SetLayerColor( hoverColor );
	}

	void OnCursorExit() {
		hovered = false;
		SetLayerColor( TextColor );
	}

	void OnCursorUpAsButton() {
		if ( clickAction != null ) {
			clickAction();
		}
	}
}
