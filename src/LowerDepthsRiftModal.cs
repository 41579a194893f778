/*
 * Shows a fading text box in the view. Start measures one character of the GUI text to size the
 * box. Each LateUpdate then hides everything when the box is behind the camera, scales the box
 * from that character height and places the text at the box's viewport point. It also eases one
 * alpha toward the target set by Show or Hide.
 */
using UnityEngine;

public class LowerDepthsRiftModal : MonoBehaviour {
    public static LowerDepthsRiftModal main;
    
    public bool arrow;
    public float scaleFactor;
    
    public Transform box;
    public Transform glow;
    
    public TextRenderer text;
    
    public Mesh boxWithArrow;
    public Mesh boxWithoutArrow;

    [HideInInspector]
    public bool isVisible;
    
    protected Vector2 charSize;
    protected MeshFilter boxMeshFilter;
    
    protected float alpha;
    protected float alphaTarget;
    
    public void Awake(){
        if(!main){ main = this; }
    }
    
    public void Start(){
        var guiText = text.layers[0].guiText;
        guiText.text = "*";
        // The single-character measurement fixes charSize; the sample line set afterwards does not
        // change it.
        var charSizeRect = guiText.GetScreenRect();
        guiText.text = "EVELYN:\nMeet some tall thing...";
        charSize = new Vector2(Mathf.Ceil(charSizeRect.width),Mathf.Ceil(charSizeRect.height));

        boxMeshFilter = box.GetComponent<MeshFilter>();
        
        text.Clear();
        text.alignment = TextAlignment.Left;
        text.anchor = TextAnchor.MiddleLeft;
        text.PixelOffset = new Vector2(-188,82);
    }
    
    public void LateUpdate(){
        Vector3 fromCameraDir = (transform.position - Camera.main.transform.position).normalized;
        // In front means within 90 degrees of the camera's forward direction; otherwise the box,
        // glow and text are all switched off.
        bool bIsVisible = Vector3.Angle(fromCameraDir, Camera.main.transform.forward) < 90;
        
        box.renderer.enabled = glow.renderer.enabled = text.enabled = bIsVisible;

        // A 20-pixel character on a 1000-pixel-high view with scaleFactor 10 gives a box scale of
        // 0.2.
        float boxScale = charSize.y/Camera.main.pixelHeight*scaleFactor;
        box.localScale = Vector3.one*boxScale;
        
        Vector3 textPos = Camera.main.WorldToViewportPoint(box.position);
        text.transform.position = new Vector3(textPos.x,textPos.y,0);
        
        boxMeshFilter.sharedMesh = arrow?boxWithArrow:boxWithoutArrow;
        
        // Alpha moves 10 per second, so a full fade takes 0.1 seconds.
        alpha = Mathf.MoveTowards(alpha,alphaTarget,Time.deltaTime*10);
        box.renderer.material.SetFloat("_Alpha",alpha);
        glow.renderer.material.SetFloat("_Albedo",alpha);
        text.TextColor = new Color(1,1,1,alpha);
    }
    
    public void Hide(){
        alphaTarget = 0;
    }
    
    public void Show(){
        alphaTarget = 1;
    }
}
