using System.Collections.Generic;

/// <summary>
/// One page of a MenuSet: the options it shows as buttons, in order.
/// </summary>
public class SubMenu
{
  public List<MenuOption> options = new List<MenuOption>();
}
