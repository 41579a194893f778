/*
 * LineParticle moves a point under its velocity and acceleration and draws it as a streak trailing
 * behind its direction of travel, turning inactive when its lifespan runs out. LineParticleSystem
 * is a Line primitive. Emit replaces the particle list with particleCount new particles, each
 * given random offsets. Update advances them, LateUpdate rebuilds a local bounding box from the
 * active ones for frustum culling, and OnDrawLines draws them as GL segments. Inactive particles
 * stay in the list until the next Emit clears it.
 */
using UnityEngine;
using System.Collections.Generic;

public class LineParticle {
	public Vector3 position;
	public Vector3 velocity;
	public Vector3 acceleration;
	public float  length;
	public Color  particleColor;

	public Vector3 startPoint;
	public Vector3 endPoint;

	public bool active = true;

	float lifeSpan;

	public LineParticle(Vector3 position, Vector3 velocity, Vector3 acceleration, float length, Color color, float lifeSpan) {
		this.position     = position;
		this.velocity     = velocity;
		this.acceleration = acceleration;
		this.length       = length;
		this.particleColor = color;
		this.lifeSpan     = lifeSpan;

		// Start and end coincide until the first Update, so a new particle would draw with zero
		// length.
		startPoint = endPoint = position;
	}

	public void Update() {
		if ( !active ) { return; }

		velocity += acceleration * Time.deltaTime;
		// startPoint is the position after one step, and endPoint trails back from the old
		// position by length; for example, position 0, velocity (10,0,0), dt 0.1 and length 2 give
		// a start of (1,0,0) and an end of (-2,0,0).
		startPoint = position + velocity * Time.deltaTime;
		endPoint   = position - velocity.normalized * length;

		position = startPoint;

		lifeSpan -= Time.deltaTime;
		// An expired particle stays in the list but is skipped when the bounds and lines are
		// built.
		if ( lifeSpan <= 0f ) {
			active = false;
		} 
	}
}

public class LineParticleSystem : Line {
	public Vector3 baseVelocity = Vector3.zero; // Only effective on launch
	public Vector3 minVelocityRandom = Vector3.zero;
	public Vector3 maxVelocityRandom = Vector3.zero;
	public Vector3 acceleration = Vector3.zero;

	public Vector3 minPositionRandom = Vector3.zero;
	public Vector3 maxPositionRandom = Vector3.zero;

	public float baseParticleLifeSpan = 1f;
	public float minLifeSpanRandom;
	public float maxLifeSpanRandom;

	public Color  color;
	public float  minColorValueRandom;
	public float  maxColorValueRandom;
	public int    particleCount;
	public float  particleLength;
	public float	minLengthRandom;
	public float  maxLengthRandom;

	Bounds       bounds;
	List<LineParticle> particles;

	public override void Awake() {
		base.Awake();
		particles = new List<LineParticle>();
	}

	/// <summary>
	/// Clearing first means a second call drops any particles still in flight; the random positions
	/// are local offsets, not world positions.
	/// </summary>
	public void Emit() {
		particles.Clear();
		for ( int i = 0; i < particleCount; i++ ) {
			Vector3 position = new Vector3(
				Random.Range( minPositionRandom.x, maxPositionRandom.x ),
				Random.Range( minPositionRandom.y, maxPositionRandom.y ),
				Random.Range( minPositionRandom.z, maxPositionRandom.z )
			);

			Vector3 velocity = baseVelocity + new Vector3(
				Random.Range( minVelocityRandom.x, maxVelocityRandom.x ),
				Random.Range( minVelocityRandom.y, maxVelocityRandom.y ),
				Random.Range( minVelocityRandom.z, maxVelocityRandom.z )
			);

			Color color = this.color;
			float colorValue = Random.Range( minColorValueRandom, maxColorValueRandom );
			// The same random value is added to all four channels, alpha included, and nothing
			// clamps them: (0.5,0.5,0.5,1) plus 0.2 gives (0.7,0.7,0.7,1.2).
			color += new Color( colorValue, colorValue, colorValue, colorValue );

			// A total lifespan of zero or less makes the particle inactive on its first Update.
			float lifeSpan = baseParticleLifeSpan + Random.Range( minLifeSpanRandom, maxLifeSpanRandom );

			particles.Add( new LineParticle (
					position,
					velocity,
					acceleration,
					particleLength + Random.Range( minLengthRandom, maxLengthRandom ),
					color,
					lifeSpan
				)
			);
		}
	}

	public override void Update() {
		foreach ( LineParticle particle in particles ) {
			particle.Update();
		}

		// The base Update chooses the render pass from the material's Queue tag.
		base.Update();
	}

	public void LateUpdate () {		
		// The box starts at the origin with zero size, so it always contains the local origin;
		// with no active particles, the minimum and maximum both sit at the origin.
		bounds = new Bounds( Vector3.zero, Vector3.zero );
		foreach ( LineParticle particle in particles ) {
			if ( particle.active ) {
				// Particle positions are local already, as Line.isVisible expects: it moves these
				// points to world space.
				bounds.Encapsulate( particle.position );
			}
		}
	}

	public override void OnDrawLines() {
		// Render has already multiplied in localToWorldMatrix, so these local points come out in
		// world space.
		GL.Begin( GL.LINES );
		foreach ( LineParticle particle in particles ) {
			if ( !particle.active ) { continue; }

			GL.Color( particle.particleColor );
			GL.Vertex( particle.startPoint );
			GL.Vertex( particle.endPoint );
		}
		GL.End();
	}

	public override Vector3 GetMinPoint() {
		return bounds.min;
	}

	public override Vector3 GetMaxPoint() {
		return bounds.max;
	}
}
