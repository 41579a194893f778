/*
 * Shows a title through a TextRenderer with a backdrop fitted to it, and holds titles in a stack
 * without duplicates. Pushing shows a title only when none is shown, and popping the shown title
 * switches to the latest one still held.
 */
using UnityEngine;
using System.Collections.Generic;

public class OverworldRoadmapTitleDisplay : MonoBehaviour
{
    public TextRenderer textRenderer;
    public Transform backdrop;

    public static OverworldRoadmapTitleDisplay main;

    private List<string> titleStack = new List<string>();
    private string currentTitle = string.Empty;

    private void Awake()
    {
        main = this;
    }

    public void SetTitle(string title)
    {
        textRenderer.Clear();
        textRenderer.Parse(title.ToUpper());
        currentTitle = title;

        Vector3 tempScale = Vector3.one;
        // Width is the text width plus one character width as a screen fraction, and height is
        // 1.25 character heights; both are scaled by 10 for the backdrop.
        tempScale.x = (textRenderer.CurrentWidth + textRenderer.charSize.x / Camera.main.pixelWidth) * 10;
        tempScale.y = textRenderer.charSize.y * 1.25f / Camera.main.pixelHeight * 10;

        backdrop.localScale = tempScale;

        Vector3 tempPosition = textRenderer.transform.position;
        tempPosition.z = 0;
        // The backdrop sits a third of a character height below the text.
        tempPosition.y -= (textRenderer.charSize.y / 3) / Camera.main.pixelHeight;
        backdrop.localPosition = tempPosition;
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

        // Popping the last title leaves it displayed until the next title is pushed.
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
