/*
 * Passes a renderer's enabled state and one material property from a source to other renderers. A
 * driver with no input object reads its own renderer; otherwise it reads the named property from
 * the input object's renderer. In Start, a driver whose input object carries a driver with the
 * matching property name joins that driver as a child and stops reading for itself. Parents push
 * each value down the tree recursively, and each driver passes it through its own Filter method
 * before setting it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class RendererDriverInput {
	public GameObject 					gameObject;
	/// <summary>
	/// Chooses which material getter LateUpdate uses on the input's renderer.
	/// </summary>
	public RendererDriverPropertyType propertyType;
	public string						 	propertyName;
}

public class RendererDriver : MonoBehaviour {
	public bool inheritVisibility = true;
	public RendererDriverPropertyType propertyType;
	public string propertyName;
	public RendererDriverInput input;
	[HideInInspector] public List<RendererDriver> children;
	protected bool isChild;

	// The list is made in Awake, before any driver's Start, since a child adds itself to it there.
	public virtual void Awake () {
		this.children = new List<RendererDriver>();
	}

	public virtual void Start () {
		// Unity's object test treats a missing or destroyed input object as false.
		if (this.input.gameObject) {
			RendererDriver[] otherDrivers = this.input.gameObject.GetComponents<RendererDriver>();
			foreach (RendererDriver otherDriver in otherDrivers) {
				// Matches the other driver's own propertyName against this input's propertyName,
				// and only the first match adopts this driver.
				if (otherDriver.propertyName == this.input.propertyName) {
					otherDriver.children.Add(this);
					this.isChild = true;
					break;
				}
			}
		}
	}

	public virtual void OnDestroy () {
		if (this.input.gameObject) {
			RendererDriver[] otherDrivers = this.input.gameObject.GetComponents<RendererDriver>();
			foreach (RendererDriver otherDriver in otherDrivers) {
				if (otherDriver.propertyName == this.input.propertyName) {
					// Leaves every matching driver, not just the first, so no parent keeps a
					// reference to a destroyed child.
					otherDriver.children.Remove(this);
				}
			}
		}
	}

	public virtual void LateUpdate () {
		// A child reads nothing itself; its values arrive only through its parent's Apply calls.
		if (!this.isChild) {
			if (this.input.gameObject) {
				if (this.inheritVisibility) this.ApplyEnabled(this.input.gameObject.renderer.enabled);
				// Leaving either name empty turns off property copying, while visibility still
				// follows the input when inheritVisibility is set.
				if (this.input.propertyName.Length > 0 && this.propertyName.Length > 0) {
					switch (this.input.propertyType) {
						case RendererDriverPropertyType.Float:
							this.ApplyFloatProperty(this.input.gameObject.renderer.material.GetFloat(this.input.propertyName));
							break;
						case RendererDriverPropertyType.Vector:
							this.ApplyVectorProperty(this.input.gameObject.renderer.material.GetVector(this.input.propertyName));
							break;
						case RendererDriverPropertyType.Color:
							this.ApplyColorProperty(this.input.gameObject.renderer.material.GetColor(this.input.propertyName));
							break;
					}
				}
			} else {
				// With no input, the driver reads its own renderer's current value and writes it
				// back through its filter, which also passes it on to the children.
				if (this.inheritVisibility) this.ApplyEnabled(this.renderer.enabled);
				if (this.propertyName.Length > 0) {
					switch (this.propertyType) {
						case RendererDriverPropertyType.Float:
							this.ApplyFloatProperty(this.renderer.material.GetFloat(this.propertyName));
							break;
						case RendererDriverPropertyType.Vector:
							this.ApplyVectorProperty(this.renderer.material.GetVector(this.propertyName));
							break;
						case RendererDriverPropertyType.Color:
							this.ApplyColorProperty(this.renderer.material.GetColor(this.propertyName));
							break;
					}
				}
			}
		}
	}

	public virtual void ApplyEnabled(bool v) {
		this.renderer.enabled = v;
		foreach (RendererDriver child in this.children) {
			// Children get the unfiltered value v, and each applies its own filter to it.
			child.ApplyEnabled(v);
		}
	}

	public virtual void ApplyFloatProperty(float v) {
		this.renderer.material.SetFloat(this.propertyName, this.FilterFloatProperty(v));
		foreach (RendererDriver child in this.children) {
			child.ApplyFloatProperty(v);
		}
	}

	public virtual void ApplyVectorProperty(Vector4 v) {
		this.renderer.material.SetVector(this.propertyName, this.FilterVectorProperty(v));
		foreach (RendererDriver child in this.children) {
			child.ApplyVectorProperty(v);
		}
	}

	public virtual void ApplyColorProperty(Color v) {
		this.renderer.material.SetColor(this.propertyName, this.FilterColorProperty(v));
		foreach (RendererDriver child in this.children) {
			child.ApplyColorProperty(v);
		}
	}

	/// <summary>
	/// Identity filters; a subclass overrides these to change a value before it reaches its own
	/// material.
	/// </summary>
	protected virtual float FilterFloatProperty(float v) {
		return v;
	}

	protected virtual Vector4 FilterVectorProperty(Vector4 v) {
		return v;
	}

	protected virtual Color FilterColorProperty(Color v) {
		return v;
	}
}
