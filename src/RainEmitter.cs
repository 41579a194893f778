/*
 * Builds a looping rain curtain. Start clones the rainSheet prefab three times per layer, stacked
 * one sheet height apart and layerDepth apart in z. Update scrolls every sheet downward and wraps
 * it back to the top.
 */
using UnityEngine;

public class RainEmitter : MonoBehaviour {
    public GameObject rainSheet;
    [HideInInspector]
    public RainSheet[] sheets;

    protected Vector3 particleExtents;

    public int layers = 1;
    public float layerDepth = 1f;
    public float speed = 1f;

    public void Start()
    {
        Vector3 position;
        GameObject sheet;
        RainSheet script;

        script = rainSheet.GetComponent<RainSheet>();
        particleExtents = script.particleExtents;

        float scale = particleExtents.y * 2f;

        sheets = new RainSheet[layers*3];

        for (int s = 0; s < sheets.Length; s++) {
            // s%3 stacks the three sheets of a layer at y = scale, 0 and -scale, and s/3 picks the
            // layer's depth.
            position = new Vector3(0f, (s%3)*-scale + scale, (s/3)*layerDepth);

            sheet = (GameObject) Instantiate(rainSheet);

            sheet.transform.parent = transform;
            sheet.transform.localPosition = position;
            sheet.transform.localRotation = Quaternion.identity;

            sheet.name = "RainSheet" + (s+1);
            
            sheet.layer = gameObject.layer;

            sheets[s] = sheet.GetComponent<RainSheet>();
        }
    }

    public void Update()
    {
        Vector3 position;

        int c = 0;

        float scale = particleExtents.y * 2f;

        foreach (RainSheet sheet in sheets) {
            position = sheet.transform.localPosition;
            // Each sheet falls at speed and wraps within [-scale, 2*scale). Offsets of 2*scale*c
            // put sheets 0, 1 and 2 at 0, 2 and 1 heights into the cycle, so they stay a sheet
            // height apart, and sheet 3 repeats sheet 0's phase.
            position.y = Mathf.Repeat(-(Time.time*speed + scale*2f*c), scale*3f) - scale;
            sheet.transform.localPosition = position;

            c++;
        }
    }
}
