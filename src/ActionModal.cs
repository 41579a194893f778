using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The popup of an actor's actions: its label, and one icon per action in a row inside the box.
/// Clicking the popup sends OnModalAction, with the action, to the target of the icon under the cursor.
/// </summary>
public class ActionModal : Modal {
    public GUIText label;
    /// <summary>
    /// Height of an icon's slot and the gap between slots, in the box's units (screen heights).
    /// </summary>
    public float iconSize = 0.08f;
    public float iconSpacing = 0.04f;

    [HideInInspector]
    public string text;

    [HideInInspector]
    public List<GameObject> icons = new List<GameObject>();

    protected List<string> actions = new List<string>();
    protected List<GameObject> targets = new List<GameObject>();

    public void AddAction(string action, GameObject icon, GameObject target)
    {
        GameObject instance = icon ? (GameObject) Instantiate(icon) : new GameObject(action);

        instance.transform.parent = transform;
        instance.transform.localPosition = Vector3.zero;

        // Icons take the mask that the actor gave the modal's primitives.
        foreach (Primitive p in instance.GetComponentsInChildren<Primitive>())
            p.mask = box.mask;

        icons.Add(instance);
        actions.Add(action);
        targets.Add(target);
    }

    public void RemoveAction(string action)
    {
        int i = actions.IndexOf(action);

        if (i >= 0) {
            Destroy(icons[i]);
            icons.RemoveAt(i);
            actions.RemoveAt(i);
            targets.RemoveAt(i);
        }
    }

    public void ClearActions()
    {
        foreach (GameObject icon in icons)
            Destroy(icon);

        icons.Clear();
        actions.Clear();
        targets.Clear();
    }

    public override void Update()
    {
        base.Update();

        foreach (GameObject icon in icons) {
            if (icon.renderer)
                icon.renderer.enabled = box.renderer.enabled;
        }
    }

    /// <summary>
    /// The box fits the row of icons; each icon sits in its slot, centred on the box.
    /// </summary>
    public override void UpdateDimensions()
    {
        boxSize.x = Mathf.Max(icons.Count*(iconSize + iconSpacing) - iconSpacing, iconSize);
        boxSize.y = iconSize;

        base.UpdateDimensions();

        for (int i = 0; i < icons.Count; i++) {
            GUILine line = icons[i].GetComponent<GUILine>();

            if (line) {
                line.correctAspectRatio = true;
                line.screenOffset = box.screenOffset + Vector2.right*SlotOffset(i);
            }
        }
    }

    /// <summary>
    /// The label shows past the far edge of the box, placed after the object has moved this frame.
    /// </summary>
    public void LateUpdate()
    {
        if (label) {
            Vector3 p = Camera.main.WorldToViewportPoint(transform.position);

            p.x += box.screenOffset.x*Camera.main.pixelHeight/Camera.main.pixelWidth;
            p.y += box.screenOffset.y;
            p.z = 0f;

            if (box.screenOffset.y < 0f) {
                p.y -= box.transform.localScale.y + padding;
                label.anchor = TextAnchor.UpperCenter;
            }
            else {
                p.y += box.transform.localScale.y + padding;
                label.anchor = TextAnchor.LowerCenter;
            }

            label.transform.position = p;
            label.text = text;
            label.enabled = box.renderer.enabled;
        }
    }

    public void OnCursorUpAsButton()
    {
        if (visible && icons.Count > 0) {
            // The cursor's distance across the row, in the box's units, picks the slot.
            float x = (Cursor.main.screenPosition.x - Camera.main.WorldToViewportPoint(transform.position).x)*Camera.main.pixelWidth/Camera.main.pixelHeight - box.screenOffset.x;
            int i = Mathf.Clamp((int) Mathf.Floor(x/(iconSize + iconSpacing) + icons.Count/2f), 0, icons.Count - 1);

            targets[i].SendMessage("OnModalAction", actions[i], SendMessageOptions.DontRequireReceiver);
        }
    }

    protected float SlotOffset(int i)
    {
        return (i - (icons.Count - 1)/2f)*(iconSize + iconSpacing);
    }
}
