/*
 * Draws a fading trail of earlier copies of this object's mesh. Every timeStep seconds, the world
 * matrix is written into a ring buffer of frameCount slots, and for a skinned mesh a baked copy of
 * the mesh is stored too. Each LateUpdate draws every slot from newest to oldest, with a fade
 * property that drops off quadratically with age. Start must run first because it allocates the
 * buffers.
 */
using UnityEngine;

public class MeshTrail : MonoBehaviour {
	public float timeStep = 1f / 60f;
	public int frameCount;
	public int submeshIndex;
	public float fadeMultiplier;
	public string fadePropertyName;
	public Material material;

	protected MeshFilter meshFilter;
	protected Mesh mesh;
	protected Matrix4x4[] frameArray;
	protected int frameCursor;
	protected Material baseMaterial;
	protected Material frameMaterial;
	protected float timeElapsed;
	protected SkinnedMeshRenderer skin;
	protected Mesh[] meshArray;

	public void Start() {
		// An assigned material takes precedence over the renderer's own material.
		this.baseMaterial = (material != null) ? material : this.renderer.material;
		this.frameArray = new Matrix4x4[frameCount];
		// Every slot begins at the starting pose, so at first the trail stacks on top of the
		// object.
		for (int i = 0; i < frameCount; i++)
			this.frameArray[i] = this.transform.localToWorldMatrix;
		this.meshFilter = this.GetComponent<MeshFilter>();
		if (this.meshFilter != null)
			this.mesh = this.meshFilter.mesh;
		// Trail copies draw with a separate material, and their per-copy fade values go in through
		// property blocks.
		this.frameMaterial = new Material(this.baseMaterial);
		this.skin = this.GetComponent<SkinnedMeshRenderer>();
		if (this.skin != null) {
			this.meshArray = new Mesh[frameCount];
			for (int i = 0; i < frameCount; i++)
				this.meshArray[i] = new Mesh();
		}
	}

	public void LateUpdate() {
		int layer = this.gameObject.layer;
		MaterialPropertyBlock props = new MaterialPropertyBlock();
		float baseFade = this.baseMaterial.GetFloat(this.fadePropertyName);
		this.timeElapsed += Time.deltaTime;
		if (this.timeElapsed >= this.timeStep) {
			// The cursor moves backwards so that stepping forward from it visits the newest
			// snapshot first: with four frames, a cursor of 0 becomes 3, and the draw order is 3,
			// 0, 1, 2.
			this.frameCursor--;
			if (this.frameCursor < 0)
				this.frameCursor = this.frameCount - 1;
			this.frameArray[this.frameCursor] = this.transform.localToWorldMatrix;
			if (this.skin != null)
				this.skin.BakeMesh(this.meshArray[this.frameCursor]);
			// Subtracting keeps the leftover time rather than resetting it, but at most one
			// snapshot is taken per frame, however long the frame is.
			this.timeElapsed -= this.timeStep;
		}
		// Drawing starts from the cursor after this frame's possible step back: the newest snapshot.
		int j = this.frameCursor;
		for (int i = 0; i < this.frameCount; i++) {
			// Age i gives (1 - i/frameCount)²; with four frames that is 1, 0.5625, 0.25 and
			// 0.0625, so the oldest copy never reaches zero.
			float scalar = 1.0f - (float)i / this.frameCount;
			scalar *= scalar;
			props.Clear();
			props.AddFloat(this.fadePropertyName, baseFade * scalar * this.fadeMultiplier);
			props.AddFloat("_MeshTrail", 1);

			Graphics.DrawMesh( this.skin != null ? this.meshArray[j] : this.mesh,   this.frameArray[j],   this.frameMaterial,   layer,   null,   this.submeshIndex,   props );	
			j = (j + 1) % this.frameCount;
		}
	}
}
