/*
 * A plainer fading box: each frame it chooses the mesh with or without an arrow and eases one
 * alpha toward the target set by Show or Hide. It applies that alpha to the box, glow and text
 * materials, with no placement or visibility test of its own.
 */
using UnityEngine;

public class LowerDepthsRiftModalRift : MonoBehaviour {
    public static LowerDepthsRiftModalRift main;
    
    public bool arrow;
    public Transform box;
    public Transform glow;
    public TextMesh text;
    public Mesh boxWithArrow;
    public Mesh boxWithoutArrow;
    
    private MeshFilter boxMeshFilter;
    private float alpha;
    private float alphaTarget;
    
    private void Awake(){
        if(!main){ main = this; }
    }
    private void Start(){
        boxMeshFilter = box.GetComponent<MeshFilter>();
    }
    
    private void Update(){
        boxMeshFilter.sharedMesh = arrow?boxWithArrow:boxWithoutArrow;
        
        alpha = Mathf.MoveTowards(alpha,alphaTarget,Time.deltaTime*10);
        box.renderer.material.SetFloat("_Alpha",alpha);
        glow.renderer.material.SetFloat("_Alpha",alpha);
        text.renderer.material.SetFloat("_Alpha",alpha);
    }
    
    public void Hide(){
        alphaTarget = 0;
    }
    
    public void Show(){
        alphaTarget = 1;
    }
}
