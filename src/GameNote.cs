/*
 * A named note whose Text joins the text of every line whose condition holds, each followed by a
 * blank line, then trims the end, so two passing lines "a" and "b" give "a\n\nb".
 */
using System.Collections.Generic;
using UnityEngine;

public class GameNoteTextLine
{
  public string text;
  public string condition;
}

public class GameNote
{
  public string name;
  public List<GameNoteTextLine> textLines;
  public string condition;
  public string act;
  
  public string Text
  {
    get {
      var text = string.Empty;
      
      foreach (GameNoteTextLine line in this.textLines)
      {
        if (GameStateManager.main.CheckCondition (line.condition, true))
          text += line.text + "\n\n";
      }
      
      return text.Trim();
    }
  }
}
