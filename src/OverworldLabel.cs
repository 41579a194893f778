/*
 * Shows a road or place title in an on-screen GUIText and keeps a box behind it sized to the text
 * every frame. Titles are held in a stack without duplicates. Pushing changes the display only
 * when nothing is shown, and popping the shown title switches to the most recently pushed title
 * still held.
 */
using UnityEngine;
using System.Collections.Generic;

public class OverworldLabel : MonoBehaviour
{
    public static OverworldLabel main;
    
    public GUIText labelText;
    public Transform labelBox;
    protected List<string> titleStack = new List<string>();
    protected string currentTitle = string.Empty;
    
    public void Awake()
    {
        // Only the first instance to wake becomes main; later instances leave it unchanged.
        if (!main)
            main = this;
    }
    
    public void Update()
    {
        Rect textRect = labelText.GetScreenRect();
        // Adds 20 by 10 pixels of padding, turns the result into screen fractions and halves them.
        labelBox.localScale = new Vector3((textRect.width + 20) / Camera.main.pixelWidth / 2,   (textRect.height + 10) / Camera.main.pixelHeight / 2, 0);
        labelBox.localPosition = new Vector3(0, 1f / Camera.main.pixelHeight * 5, 0);
    }
    
    public void SetTitle(string t)
    {
        currentTitle = t;
        labelText.text = t.ToUpper();
    }
    
    public void PushTitle(string title)
    {
        if (!titleStack.Contains(title))
        {
            titleStack.Add(title);
        }
        
        if (currentTitle == string.Empty)
        {
            SetTitle(title);
        }
    }
    
    public void PopTitle(string title)
    {
        if (!titleStack.Contains(title))
            return;
        
        titleStack.Remove(title);
        
        // When the last title is popped the current one stays on screen until the next push.
        if (currentTitle == title && titleStack.Count > 0)
        {
            SetTitle(titleStack[titleStack.Count - 1]);
        }
        else if (titleStack.Count == 0)
        {
            currentTitle = string.Empty;
        }
    }
}
