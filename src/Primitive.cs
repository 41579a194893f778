/*
 * Abstract base for objects drawn directly with GL calls. Each instance adds itself to the shared
 * static list in Awake, and that list is kept sorted by layer. Update picks a render pass from the
 * material's Queue tag. Render draws only when the requested pass matches and isVisible passes the
 * given frustum planes.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public abstract class Primitive : MonoBehaviour, IComparable<Primitive> {
	public int mask = -1;
	public int layer;
	
	protected RenderPass pass;

	public abstract bool isVisible( Plane[] planes );
	public abstract void OnDrawPrimitive();

	public int CompareTo(Primitive other) {
		return this.layer - other.layer;
	}

	public virtual void Awake () {
		// Register with manager
		PrimitiveManager.primitives.Add(this);
		// Sorting after each addition keeps the list in ascending layer order; List.Sort isn't
		// stable, so primitives with equal layers may change places.
		PrimitiveManager.primitives.Sort();
	}

	public virtual void OnDestroy () {
		// Unregister with manager
		PrimitiveManager.primitives.Remove(this);
	}

	public virtual void Update () {
		// Determine when we want to draw based on material queue
		string queue = this.renderer.material.GetTag("Queue", false, "Geometry");
		// With no Queue tag the default "Geometry" applies; any queue starting with Transparent,
		// such as Transparent+1, draws after rendering.
		if (queue.StartsWith("Transparent"))
			this.pass = RenderPass.PostRender;
		else
			this.pass = RenderPass.PreRender;
	}

	public virtual void Render(RenderPass p, Plane[] planes) {
		if (p == pass && isVisible(planes)) {
			// The material's first pass is set up before drawing, and the matrix push and multiply
			// let OnDrawPrimitive work in local coordinates.
			this.renderer.material.SetPass(0);
			GL.PushMatrix();
			GL.MultMatrix(this.transform.localToWorldMatrix);
			OnDrawPrimitive();
			GL.PopMatrix();
		}
	}
}
