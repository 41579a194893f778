/*
 * Shows a named SubMenu as text buttons: ShowSubMenu destroys the buttons from the previous call,
 * then instantiates one button per option, parsing its text and wiring its click action. Awake
 * must run first, since it creates the button list.
 */
using UnityEngine;
using System.Collections.Generic;

public class MenuOption
{
  public string text;
  public System.Action action;

  public MenuOption (string text, System.Action action)
  {
    this.text = text;
    this.action = action;
  }

}

public class MenuSet : MonoBehaviour
{
  public System.Collections.Generic.Dictionary<string,SubMenu> menuMap;
  List< TextRendererButton > buttons;

  public void Awake()
  {
    this.buttons = new List<TextRendererButton>();
  }

  public void ShowSubMenu( string subMenuName )
  {
    Clear();
    // An unknown name throws here, after the old buttons are already destroyed.
    SubMenu menu = this.menuMap[subMenuName];

    foreach ( MenuOption o in menu.options)
    {
      TextRendererButton b = (GameObject.Instantiate( GUIManager.instance.dialogTextRendererButtonPrefab ) as GameObject).GetComponent<TextRendererButton>();
      b.Parse( o.text );
      b.clickAction = o.action;

      buttons.Add( b );

      // Names repeat when options share text.
      b.name = "_menu_option_" + o.text;
    }

    Debug.Log ("showing sub menu " + subMenuName);
  }

  public void Clear()
  {
    foreach ( TextRendererButton b in this.buttons )
    {
      GameObject.Destroy( b.gameObject );
    }
    buttons.Clear();
  }
}
