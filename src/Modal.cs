/*
 * Shows a popup box with a pointer triangle and a glow, built from three child meshes, that fades
 * in or out as visible changes and sits above, below, left or right of this object's screen
 * position. Update fades first. Only while the box renderer is on does it pick a placement, size
 * and offset the meshes and trigger, and carry the cursor along. While the cursor is over the
 * visible popup, the cursor is kept in screen space and follows the popup.
 */
using UnityEngine;

public class Modal : MonoBehaviour {
    public ModalPlacement placement;
    public bool autoPlacement;

    public Vector2 boxSize = Vector2.one;
    public float triangleSize = 1f;
    public float padding;

    [HideInInspector]
    public bool visible;

    [HideInInspector]
    public float alpha;

    protected GUIMesh box;
    protected GUIMesh glow;
    protected GUIMesh triangle;

    protected GUITrigger trigger;

    /// <summary>
    /// alphaActual is the linear fade position moved toward alphaTarget; alpha is its eased form
    /// written to the materials.
    /// </summary>
    protected float alphaActual;
    protected float alphaTarget;

    protected bool haveCursor;

    protected Vector3 lastPosition = Vector3.zero;

    public virtual void Awake()
    {
        // Each named child must exist, since Find returns null for a missing one and this line
        // then throws.
        box = transform.Find("Box").GetComponent<GUIMesh>();
        glow = transform.Find("Glow").GetComponent<GUIMesh>();
        triangle = transform.Find("Triangle").GetComponent<GUIMesh>();

        trigger = GetComponent<GUITrigger>();
    }

    public virtual void Start()
    {
        box.renderer.enabled = false;
        glow.renderer.enabled = false;
        triangle.renderer.enabled = false;

        if (trigger) {
            // The trigger works in world space with aspect correction, not in screen space.
            trigger.screenSpace = false;
            trigger.correctAspectRatio = true;
        }
    }

    public virtual void Update()
    {
        UpdateVisibility();

        // Placement, sizing and cursor tracking run only while the box renderer is on, that is
        // while the popup is shown or mid-fade.
        if (box.renderer.enabled) {
            UpdatePlacement();
            UpdateDimensions();

            UpdateCursor();
        }
    }

    public virtual void UpdatePlacement()
    {
        if (autoPlacement) {
            // On a 1920×1080 camera h is 0.5625. With boxSize.x 0.4 and padding 0.05, extents.x is
            // 0.5 × 0.5625 = 0.28125. The anchor's viewport x must then lie strictly between
            // 0.28125 and 0.71875 for the vertical check to apply.
            float h = Camera.main.pixelHeight/Camera.main.pixelWidth;
            
            Vector3 position = Camera.main.WorldToViewportPoint(transform.position);

            Vector2 extents;

            extents.x = (boxSize.x + padding*2f)*h;
            extents.y = triangleSize + boxSize.y + padding*2f;

            // When the box would spill past either side, the placement falls back to Above
            // whatever the vertical room; Left and Right are never chosen here.
            if (position.x - extents.x > 0f && position.x + extents.x < 1f) {
                if (position.y + extents.y < 1f)
                    placement = ModalPlacement.Above;
                else
                    placement = ModalPlacement.Below;
            }
            else {
                placement = ModalPlacement.Above;
            }
        }
    }

    public virtual void UpdateDimensions()
    {
        Vector3 scale, triangleScale;
        Vector2 direction = Vector2.zero;

        switch (placement) {
            case ModalPlacement.Above:
                direction = Vector2.up;
                break;
            case ModalPlacement.Below:
                direction = -Vector2.up;
                break;
            case ModalPlacement.Right:
                direction = Vector2.right;
                break;
            case ModalPlacement.Left:
                direction = -Vector2.right;
                break;
        }

        // With boxSize (2, 1), padding 0.1, triangleSize 1 and Above, the scale becomes (1.1, 0.6)
        // and the box offset (0, 0.6) + (0, 1) = (0, 1.6), so the box clears the triangle.
        scale = box.transform.localScale;
        scale.x = boxSize.x/2f + padding;
        scale.y = boxSize.y/2f + padding;

        box.transform.localScale = scale;

        box.screenOffset.x = scale.x * direction.x;
        box.screenOffset.y = scale.y * direction.y;
        box.screenOffset += direction * triangleSize;

        // The glow is scaled uniformly from the box's half-width alone and is offset only halfway
        // along the triangle.
        glow.transform.localScale = new Vector3(scale.x*2f, scale.x*2f, scale.x*2f);

        glow.screenOffset.x = scale.x * direction.x;
        glow.screenOffset.y = scale.y * direction.y;
        glow.screenOffset += direction * triangleSize/2f;

        triangleScale = triangle.transform.localScale;
        triangleScale.x = triangleSize;
        triangleScale.y = triangleSize;

        triangle.transform.localScale = triangleScale;

        Vector3 euler = triangle.transform.localEulerAngles;
        // Above gives 0 degrees, Below 180, Left 90, and Right 90 negated to -90, turning the
        // triangle to match the chosen side.
        euler.z = Vector2.Angle(Vector2.up, direction);
        if (direction.x > 0f) euler.z *= -1f;
        triangle.transform.localEulerAngles = euler;

        if (trigger) {
            // The trigger copies the box's extents and offset, so the clickable area matches the
            // drawn box.
            trigger.extents.x = scale.x;
            trigger.extents.y = scale.y;

            trigger.offset.x = scale.x * direction.x;
            trigger.offset.y = scale.y * direction.y;
            trigger.offset += direction * triangleSize;
        }
    }

    /// <summary>
    /// Equals the box offset worked out in UpdateDimensions; the Above example there gives (0, 1 +
    /// 0.5 + 0.1) = (0, 1.6) here too.
    /// </summary>
    public virtual Vector2 screenOffset {
        get {
            switch (placement) {
            case ModalPlacement.Above:
                return new Vector2(0f, triangleSize + boxSize.y/2f + padding);
            case ModalPlacement.Below:
                return new Vector2(0f, -(triangleSize + boxSize.y/2f + padding));
            case ModalPlacement.Right:
                return new Vector2(triangleSize + boxSize.x/2f + padding, 0f);
            case ModalPlacement.Left:
                return new Vector2(-(triangleSize + boxSize.x/2f + padding), 0f);
            default:
                return Vector2.zero;
            }
        }
    }

    public virtual void UpdateVisibility()
    {
        if (visible) {
            alphaTarget = 1f;
        } else {
            alphaTarget = 0f;
        }


        if (trigger)
            trigger.enabled = visible;

        // All work is skipped once the popup has settled fully hidden or fully shown; at 4 per
        // second, a complete fade takes a quarter second.
        if (alphaActual != 0f || alphaTarget != 0f) {
            if (alphaActual != 1f || alphaTarget != 1f) {
                alphaActual = Mathf.MoveTowards(alphaActual, alphaTarget, Time.deltaTime*4f);

                alpha = Lerp.EaseInOut(0f, 1f, alphaActual, 0f, 1f);
                box.renderer.material.SetFloat("_Alpha", alpha);
                glow.renderer.material.SetFloat("_Albedo", alpha);
                triangle.renderer.material.SetFloat("_Alpha", alpha);

                // OnModalHidden goes out on the frame the fade reaches zero. OnModalVisible goes
                // out on every fading frame above zero, fade-outs included.
                if (alphaActual == 0f) {
                    box.renderer.enabled = false;
                    glow.renderer.enabled = false;
                    triangle.renderer.enabled = false;

                    if (trigger)
                        trigger.enabled = false;

                    SendMessage("OnModalHidden", SendMessageOptions.DontRequireReceiver);
                } else {
                    box.renderer.enabled = true;
                    glow.renderer.enabled = true;
                    triangle.renderer.enabled = true;

                    if (trigger)
                        trigger.enabled = true;

                    SendMessage("OnModalVisible", SendMessageOptions.DontRequireReceiver);
                }
            }
        }
    }

    public virtual void UpdateCursor()
    {
        if (haveCursor) {
            Vector3 center = Camera.main.WorldToViewportPoint(transform.position);

            // Shifts the cursor by the popup's viewport movement since the last frame, so the
            // cursor keeps its place on a popup that slides across the screen.
            Cursor.main.screenPosition += center - lastPosition;

            lastPosition = center;
        }
    }

    public virtual void OnCursorEnter()
    {
        if (Cursor.main && visible) {
            haveCursor = true;

            Cursor.main.EnterScreenSpace();

            // Seeding the last position here means the first UpdateCursor call adds no jump.
            lastPosition = Camera.main.WorldToViewportPoint(transform.position);
        }
    }

    public virtual void OnCursorExit()
    {
        if (Cursor.main) {
            haveCursor = false;

            Cursor.main.ExitScreenSpace();
        }
    }

    public virtual void OnEnable()
    {
        // OnEnable runs after Awake, so the meshes are assigned; renderers come back only if the
        // popup was meant to be visible.
        if (visible) {
            box.renderer.enabled = true;
            glow.renderer.enabled = true;
            triangle.renderer.enabled = true;

            if (trigger)
                trigger.enabled = true;
        }
    }

    public virtual void OnDisable()
    {
        if (box)
            box.renderer.enabled = false;

        if (glow)
            glow.renderer.enabled = false;

        if (triangle)
            triangle.renderer.enabled = false;

        if (trigger)
            trigger.enabled = false;
    }
}
