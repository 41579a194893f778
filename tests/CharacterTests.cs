/*
 * Tests for character scripts: moves to spots, event responses, companions and standby spots,
 * speed-blended animation, footsteps, ledges, head looking, copied animation, hound lines and
 * motorcycle effects. Char gives each character clips prefixed with its name on one Animation, so
 * tests read states such as ConwayLedgeDrop. Each test wakes the scene with Go, then drives agents
 * or fires events and advances simulated time with Host.Run, Host.Step or the asserting Until. The
 * local V takes x, then z, then an optional height, so V(0, -10, 1) is (0, 1, -10).
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Xunit.Assert;
using State = CharacterFollowerState;

public class CharacterTests : GameTest
{
	/// <summary>
	/// Placed at (0, 1, -10) by the constructor; the head and motorcycle tests turn it or aim at
	/// it.
	/// </summary>
	readonly Camera cam;

	public CharacterTests() { (cam = Levels.MainCamera()).transform.position = V(0, -10, 1); }

	static Vector3 V(float x, float z, float y = 0) { return new Vector3(x, y, z); }

	/// <summary>
	/// Within distance d, which defaults to 0.2.
	/// </summary>
	static bool Near(Component c, Vector3 v, float d = 0.2f) { return Vector3.Distance(c.transform.position, v) < d; }

	static GameObject Obj(string name, Vector3 at, GameObject parent = null)
	{
		var go = parent ? new GameObject(name) : Levels.Root(name);
		if (parent) go.transform.parent = parent.transform;
		go.transform.position = at;
		return go;
	}

	// A character as scenes hold one: agent, looping Idle/Walk/Run clips (and more), movement, head, follower.
	static CharacterManager Char(string name, Vector3 at, params string[] clips)
	{
		var go = Obj(name, at);
		go.AddComponent<NavMeshAgent>();
		var a = go.AddComponent<Animation>();
		// Clips are named name plus clip, so Conway gets ConwayIdle, ConwayWalk and ConwayRun,
		// each 1 long and looping; an extra Sit on Hound becomes HoundSit.
		foreach (string c in new[] { "Idle", "Walk", "Run" }.Concat(clips)) Host.AddAnimationState(a, name + c, 1).wrapMode = WrapMode.Loop;
		go.AddComponent<CharacterPlatformMovement>();
		// The head sits 1.5 above the character's feet.
		go.AddComponent<CharacterPointOfInterest>().head = Obj("Head", at + Vector3.up * 1.5f, go).transform;
		go.AddComponent<CharacterFollower>();
		return go.AddComponent<CharacterManager>();
	}

	static CharacterCompanion Companion(CharacterManager of, string name, Vector3 at)
	{
		var c = Char(name, at).gameObject.AddComponent<CharacterCompanion>();
		c.target = of;
		return c;
	}

	/// <summary>
	/// Fails the test unless the condition is met within the given seconds.
	/// </summary>
	static void Until(System.Func<bool> condition, float seconds) { True(Host.RunUntil(condition, seconds)); }

	static void Go()
	{
		Levels.Wake();
		// Runs a single frame after waking.
		Host.Step();
	}

	static void Fire(params string[] events) { foreach (string e in events) EventManager.TriggerEvent(e); }

	/// <summary>
	/// An off-mesh link whose start and end children sit at a and b.
	/// </summary>
	static void Link(string name, Vector3 a, Vector3 b)
	{
		var link = Obj(name, a).AddComponent<OffMeshLink>();
		link.startTransform = Obj("Start", a, link.gameObject).transform;
		link.endTransform = Obj("End", b, link.gameObject).transform;
	}

	[Fact]
	public void MoveToReachesTheSpotsFacingAndActsOnceOrOnTimeout()
	{
		var c = Char("Conway", V(0, 0));
		// The spot is at x 4, z 6, facing +x.
		var spot = Obj("Spot", V(4, 6)).transform;
		spot.forward = Vector3.right;
		// The gate link runs from z 4 to z 5 at x -3, for the later crossing.
		Link("Gate", V(-3, 4), V(-3, 5));
		Go();
		int done = 0;
		// A move given during a move, and one given by a move's action, end on the spot and act.
		c.MoveTo(spot);
		c.MoveTo(Obj("Stop", V(0, 3)).transform, () => c.MoveTo(spot, () => done++));
		// The first MoveTo is replaced, so done reaches 1 only through the third move, made by the
		// second move's action.
		Until(() => done > 0, 15);
		// The character ends exactly on the spot, faces the diagonal (1, 0, 1) and has
		// auto-rotation restored.
		True(c.transform.position == spot.position && c.platform.autoRotate && Vector3.Angle(c.transform.forward, V(1, 1)) < 1);
		Host.Run(1);
		// Already on the spot, MoveTo acts at once and leaves the character still.
		c.MoveTo(spot, () => done++);
		Equal(2, done);
		False(c.isMoving);
		spot.position = V(-3, 2);
		c.SnapTo(spot);
		Equal(spot.position, c.transform.position);
		spot.position = V(-3, 8);
		c.MoveTo(spot, () => done++);
		// From x -3, z 2, the route to z 8 crosses the gate; the action is still pending 4.5 s
		// after reaching the link and runs within the next second.
		Until(() => c.agent.isOnOffMeshLink, 5);
		Host.Run(4.5f);
		Equal(2, done);
		Until(() => done == 3, 1);
		True(c.transform.position == spot.position && !c.agent.isOnOffMeshLink);
	}

	[Fact]
	public void EventResponsesSetAndClearEach()
	{
		CharacterManager c = Char("Shannon", V(0, 0)), other = Char("Conway", V(2, 0));
		// The face sits 1.6 above the other character, as the LookAt target.
		other.focus = Obj("Face", V(2, 0, 1.6f), other.gameObject).transform;
		var listener = c.gameObject.AddComponent<CharacterEventListener>();
		// Enum values 0 to 7 each become a response named after the value and aimed at other, so
		// firing LookAt triggers the LookAt type.
		listener.responses = Enumerable.Range(0, 8).Select(i => (CharacterEventResponseType)i)
			.Select(t => new CharacterEventResponse { eventName = t.ToString(), type = t, target = other.gameObject }).ToArray();
		Go();
		Fire("MoveTo");
		Host.Run(0.5f);
		True(c.isMoving);
		Fire("ClearMove");
		// ClearMove stops the agent and hands rotation back to the platform.
		False(c.isMoving || c.agent.desiredVelocity != Vector3.zero || !c.platform.autoRotate);
		Fire("LookAt", "Follow", "WalkOnly");
		// The head targets the other's focus manually, the follower takes its agent, and WalkOnly
		// drops mobility to 0.
		True(c.poi.poi == other.focus && c.poi.manual && c.follower.target == other.agent && c.platform.mobility == 0);
		Fire("ClearLook", "ClearFollow", "ClearWalkOnly");
		True(c.poi.poi == null && !c.poi.manual && c.follower.target == null && c.platform.mobility == 1);
		// Not heard while the listener is off or the character inactive.
		listener.enabled = false;
		Fire("Follow");
		listener.enabled = true;
		c.gameObject.SetActive(false);
		Fire("Follow");
		// Neither firing set a follow target.
		Null(c.follower.target);
	}

	[Fact]
	public void CompanionFollowsStepsAsideAndMakesTheParty()
	{
		GameState();
		var p = Char("Conway", V(0, 0));
		// The dog starts 0.05 left of and 0.8 ahead of the player, on the path towards z 10.
		CharacterCompanion shannon = Companion(p, "Shannon", V(1, 0)), dog = Companion(p, "Dog", V(-0.05f, 0.8f));
		// shannon-companion is never set, so Shannon is inactive and the party is the player, then
		// the dog.
		shannon.condition = "shannon-companion";
		var f = dog.GetComponent<CharacterFollower>();
		Go();
		False(shannon.gameObject.activeSelf);
		Equal(new[] { p, dog.manager }, CharacterCompanion.GetParty(p));
		p.agent.SetDestination(V(0, 10));
		// The dog steps aside, idles at x below -0.2, then follows and settles within 1 of
		// minRange from the player.
		Until(() => f.state == State.Avoiding, 0.2f);
		Until(() => f.state == State.Idling, 2);
		True(f.transform.position.x < -0.2f);
		Until(() => f.state == State.Following, 5);
		Until(() => f.state == State.Idling, 10);
		Equal(f.minRange, Vector3.Distance(f.transform.position, p.transform.position), 1);
		// Disabling the companion clears the follower's target, and enabling it restores the
		// player's agent.
		dog.enabled = false;
		Null(f.target);
		dog.enabled = true;
		Equal(p.agent, f.target);
	}

	[Fact]
	public void StandbyLendsSpotsToThePlayersFollowers()
	{
		var p = Char("Conway", V(0, 0));
		p.tag = "Player";
		p.gameObject.AddComponent<BoxCollider>();
		CharacterFollower a = Companion(p, "Shannon", V(1, 0)).GetComponent<CharacterFollower>(), b = Companion(p, "Dog", V(-1, 0)).GetComponent<CharacterFollower>();
		// The porch trigger is centred at z 10, and its one spot is at x 3, z 12.
		var area = Obj("Porch", V(0, 10));
		area.AddComponent<BoxCollider>().isTrigger = true;
		area.AddComponent<CharacterStandby>().locations.Add(Obj("Spot", V(3, 12), area).transform);
		GameState();
		Go();
		p.agent.SetDestination(V(0, 10));
		Until(() => a.targetOverride, 10);
		// The first follower gets the given spot; the second gets a generated Spot_0 and ends
		// within 0.1 of x 3, z 11.
		Equal("Spot Spot_0", a.targetOverride.name + " " + b.targetOverride.name);
		Host.Run(5);
		True(Near(b, V(3, 11), 0.1f));
		p.agent.SetDestination(V(0, 0));
		// Leaving the porch clears both overrides.
		Until(() => !a.targetOverride && !b.targetOverride, 10);
	}

	[Fact]
	public void PlatformBlendsBySpeedAndTurnsSideOnToDiagonals()
	{
		var c = Char("Conway", V(0, 0));
		Go();
		var m = c.platform;
		// Idle is on layer 10, above walk and run on layer 0, and is fully weighted at rest.
		Equal(new[] { 10, 0, 0 }, new[] { m.idleState.layer, m.walkState.layer, m.runState.layer });
		Equal(1, m.idleState.weight);
		c.agent.SetDestination(V(12, 0));
		Host.Run(1.5f);
		Equal(m.maxSpeed, c.agent.speed);
		// After 1.5 s heading to x 12, the agent runs at maxSpeed with the run state dominating.
		True(m.idleState.weight < 0.01f && m.runState.weight > 0.9f && m.walkState.weight < 0.1f);
		m.mobility = 0;
		Host.Step();
		// Mobility 0 drops the speed to minSpeed on the next frame.
		Equal(m.minSpeed, c.agent.speed);
		Until(() => c.agent.remainingDistance == 0, 10);
		Host.Run(1);
		Equal(1, m.idleState.weight, 2);
		// At rest again, idle is back at weight 1 to two decimals, and the character faces (1, 0,
		// 1) after moving along +x.
		True(Vector3.Angle(c.transform.forward, V(1, 1)) < 1);
	}

	[Fact]
	public void HoundSitsWhenIdleAndDogLoopsFast()
	{
		var h = Char("Hound", V(0, 0), "Sit");
		h.gameObject.AddComponent<Hound>();
		var d = Obj("Dog", V(2, 0));
		Host.AddAnimationState(d.AddComponent<Animation>(), "DogWalk", 1);
		var dog = d.AddComponent<Dog>();
		Go();
		AnimationState sit = h.animation["HoundSit"], walk = d.animation["DogWalk"];
		Equal(20, sit.layer);
		Host.Run(4.9f);
		// The sit state stays at weight 0 after 4.9 s idle and is nearly full by 7.9 s; walking
		// drops it within 2 s.
		Equal(0, sit.weight);
		Host.Run(3);
		True(sit.weight > 0.9f);
		h.agent.SetDestination(V(0, 5));
		Host.Run(2);
		True(sit.weight < 0.1f);
		// Dog registers as main, and its walk plays at speed 2.4, looping.
		True(Dog.main == dog && walk.speed == 2.4f && walk.wrapMode == WrapMode.Loop);
	}

	[Fact]
	public void FootstepsOfTheDominantClipFromTheCurrentSet()
	{
		var c = Char("Conway", V(0, 0));
		var audio = c.gameObject.AddComponent<AudioSource>();
		var steps = c.gameObject.AddComponent<CharacterFootsteps>();
		// Collections are named by the first four letters: Dirt holds Dirt1 and Dirt2, and Wood
		// holds Wood1.
		foreach (string set in new[] { "Dirt1 Dirt2", "Wood1" })
			steps.footstepCollections.Add(new CharacterFootstepCollection { name = set.Substring(0, 4), sounds = set.Split(' ').Select(n => Host.CreateAudioClip(n)).ToArray() });
		Go();
		// The helper clears the clip first, so a null result means the footstep event played
		// nothing.
		System.Func<string, string> step = clip =>
		{
			audio.clip = null;
			c.gameObject.SendMessage("OnFootstep", new AnimationEvent { stringParameter = clip });
			return audio.clip ? audio.clip.name : null;
		};
		// Standing still, a Walk event plays nothing.
		Null(step("Walk"));
		c.platform.mobility = 0;
		c.agent.SetDestination(V(0, 20));
		Host.Run(1);
		// Moving at mobility 0, the walk clip dominates, so a Run event plays nothing.
		Null(step("Run"));
		// A fixed seed makes the picks repeatable; the six Walk steps all come from Dirt and never
		// repeat the previous clip.
		Random.seed = 3;
		var heard = Enumerable.Range(0, 6).Select(i => step("Walk")).ToArray();
		All(heard, n => StartsWith("Dirt", n));
		All(heard.Skip(1), (n, i) => NotEqual(heard[i], n));
		steps.SetFootstepCollectionByName("Wood");
		// An unknown name leaves Wood selected.
		steps.SetFootstepCollectionByName("Snow");
		Equal("Wood1", step("Walk"));
	}

	[Fact]
	public void LedgesDropDownAndClimbUp()
	{
		// Starts 4 units up, with the four ledge clips added.
		var c = Char("Conway", V(0, 0, 4), "LedgeDrop", "LedgeLand", "LedgeJump", "LedgeClimb");
		c.gameObject.AddComponent<CharacterLedgeMovement>();
		c.GetComponent<NavMeshAgent>().radius = 1.5f;
		// The link runs from (0, 4, 1) down to (0, 0, 2).
		Link("LedgeRocks", V(0, 1, 4), V(0, 2));
		Go();
		AnimationState drop = c.animation["ConwayLedgeDrop"], jump = c.animation["ConwayLedgeJump"];
		c.agent.SetDestination(V(0, 2));
		Until(() => drop.weight == 1, 2);
		// While on the link, the drop holds layer 20 at full weight, with the platform's idle at 1
		// beneath it.
		True(c.agent.isOnOffMeshLink && drop.layer == 20 && c.platform.idleState.weight == 1);
		Until(() => c.transform.position.y < 3, 2);
		Until(() => !c.agent.isOnOffMeshLink, 2);
		// Lands exactly on the link's end.
		Equal(V(0, 2), c.transform.position);
		c.agent.SetDestination(V(0, 0, 4));
		Until(() => jump.weight == 1, 5);
		Until(() => !c.agent.isOnOffMeshLink, 3);
		// The climb back shows the jump at full weight and leaves the character within 0.2 of the
		// link start before the path finishes.
		True(Near(c, V(0, 1, 4)));
		Until(() => c.agent.remainingDistance == 0, 5);
	}

	[Fact]
	public void HeadLooksAtItsPoiAndSnapsWhenTheBodyIsSeen()
	{
		var tint = Obj("TintCamera", V(0, 0));
		var c = Char("Conway", V(0, 0));
		c.gameObject.AddComponent<BoxCollider>();
		// The character trigger toggles the tint camera object, which is inactive before the first
		// frame.
		c.gameObject.AddComponent<CharacterTintCameraTrigger>().tintCamera = tint;
		Obj("Body", V(0, 0), c.gameObject).AddComponent<MeshRenderer>().gameObject.AddComponent<CharacterVisibility>();
		var poi = c.GetComponent<CharacterPointOfInterest>();
		poi.limit = 1;
		// The sign at (3, 1.5, 4) is level with the head at 1.5, so looking at it gives forward
		// along (3, 0, 4).
		Transform sign = poi.defaultPoi = Obj("Sign", V(3, 4, 1.5f)).transform, head = poi.head;
		var fire = Obj("Fire", V(4, -4, 1.5f));
		fire.tag = "PointOfInterest";
		// The fire is behind the head at z -4; scaling it by 10 later lets its trigger reach the
		// character.
		fire.AddComponent<BoxCollider>().isTrigger = true;
		Levels.Wake();
		False(tint.activeSelf);
		Host.Run(2);
		True(tint.activeSelf && Vector3.Angle(head.forward, V(3, 4)) < 1);
		fire.transform.localScale = Vector3.one * 10;
		Host.Run(2);
		Equal(fire.transform, poi.poi);
		// The head turns towards the fire but keeps forward z above 0.1 and x above 0.9, so with
		// limit 1 it stops short of facing behind.
		True(head.forward.z > 0.1f && head.forward.x > 0.9f);
		cam.transform.forward = -Vector3.forward;
		Host.Step();
		// With the camera turned away the body is unseen, and the tint camera goes off.
		False(tint.activeSelf);
		// LookAt switches to the sign while the body is unseen; two frames after the camera turns
		// back, the head faces the sign directly.
		c.LookAt(sign);
		cam.transform.forward = Vector3.forward;
		Host.Step(2);
		True(tint.activeSelf && poi.poi == sign && Vector3.Angle(head.forward, V(3, 4)) < 1);
	}

	[Fact]
	public void SavedCopyAnimationCopiesMappedStates()
	{
		var from = Obj("Conway", V(0, 0)).AddComponent<Animation>();
		Host.AddAnimationState(from, "ConwayWalk", 2);
		var saved = new GameObject("Shadow");
		// The template is inactive, so only the instantiated copy runs its CopyAnimation.
		saved.SetActive(false);
		Host.AddAnimationState(saved.AddComponent<Animation>(), "Walk", 2);
		var copy = saved.AddComponent<CopyAnimation>();
		copy.targetAnimation = from;
		copy.map = new[] { new AnimationNameMap { from = "ConwayWalk", to = "Walk" } };
		var shadow = (GameObject)Object.Instantiate(saved);
		shadow.SetActive(true);
		Go();
		from.Play("ConwayWalk");
		from["ConwayWalk"].layer = 3;
		Host.Run(0.5f);
		var walk = shadow.animation["Walk"];
		True(walk.enabled && walk.layer == 3 && walk.speed == 0 && walk.weight == 1);
		// Half a second into a 2-long clip gives 0.25; the copy takes layer 3 with weight 1 and
		// speed 0, so its time comes only from the source.
		Equal(0.25f, walk.normalizedTime, 2);
		from.Stop();
		Host.Step();
		// Stopping the source disables the copied state on the next frame.
		False(walk.enabled);
	}

	[Fact]
	public void HoundLinesFollowTheBones()
	{
		var hound = Obj("Hound", V(1, 2));
		var root = Obj("Root", V(1, 2), Obj("HoundArmature", V(1, 2), hound)).transform;
		// Each side and leg yields a path such as Torso/FrontLeg1_L/…/FrontLeg5_L; the tail and
		// ear chains are appended after these.
		var legs = from side in new[] { "_L", "_R" } from leg in new[] { "Torso/FrontLeg", "Hip/BackLeg" }
			select leg.Split('/')[0] + string.Concat(Enumerable.Range(1, 5).Select(i => "/" + leg.Split('/')[1] + i + side));
		int k = 0;
		foreach (string chain in legs.Concat(new[] { "Hip/Tail1/Tail2/Tail3/Tail4", "Torso/Neck/Ear_L/EarTip_L", "Torso/Neck/Ear_R/EarTip_R" }))
		{
			Transform t = root;
			// Find reuses existing bones, so Torso, Hip and Neck are made once; each new bone sits
			// 0.1 in x, 0.2 in z and k × 0.01 higher than its parent, so no two positions
			// coincide.
			foreach (string n in chain.Split('/')) t = t.Find(n) ?? Obj(n, t.position + V(0.1f, 0.2f, ++k * 0.01f), t.gameObject).transform;
		}
		var lines = Obj("Lines", V(0, 0), hound);
		lines.transform.forward = Vector3.right;
		lines.AddComponent<HoundLines>();
		Go();
		var tail = root.Find("Hip/Tail1/Tail2/Tail3/Tail4");
		tail.position += Vector3.up;
		Host.Step();
		var v = lines.GetComponent<MeshFilter>().mesh.vertices;
		// After the tail tip moves up, vertex 3 equals the tip's position in the lines' local
		// space, among 28 distinct vertices.
		Equal(28, v.Distinct().Count());
		Equal(lines.transform.InverseTransformPoint(tail.position), v[3]);
	}

	[Fact]
	public void MotorcycleBlurAndGlare()
	{
		var bike = Obj("Motorcycle", V(0, 0));
		var m = bike.AddComponent<Motorcycle>();
		// The parts in order are solid spokes, clear spokes, blur, blur handle, glare and
		// headlight.
		var p = "Spokes Clear Blur Handle Glare Light".Split(' ').Select(n => Obj(n, V(0, 0), bike).AddComponent<MeshRenderer>().transform).ToArray();
		(m.spokesSolid, m.spokesTransparent, m.blur, m.spokeBlurHandle, m.glare, m.headlight) = (new[] { p[0] }, new[] { p[1] }, p[2], p[3], p[4], p[5]);
		// The headlight at (0, 1, 2) faces -z, straight at the camera at (0, 1, -10).
		p[5].position = V(0, 2, 1);
		p[5].forward = -Vector3.forward;
		m.currentCamera = cam.transform;
		Go();
		System.Func<float[]> got = () => new[] { p[1].renderer.material.GetFloat("_Alpha"), p[2].renderer.material.GetFloat("_Alpha"), p[4].renderer.material.GetFloat("_Albedo") };
		System.Func<bool[]> shown = () => p.Take(3).Select(t => t.renderer.enabled).ToArray();
		// Raising the blur handle by 0.05 hides the solid spokes and shows the clear spokes and
		// the blur.
		p[3].localPosition += Vector3.up * 0.05f;
		Host.Step();
		Equal(new[] { false, true, true }, shown());
		// Clear spokes alpha is 0.75, blur alpha 0.25 and glare albedo 1, with the glare aimed
		// along the headlight-to-camera line.
		Equal(new[] { 0.75f, 0.25f, 1 }, got());
		True(Vector3.Angle(p[4].forward, cam.transform.position - p[5].position) < 0.1f);
		p[3].localPosition -= Vector3.up * 0.05f;
		// With the handle lowered and the headlight turned 18° away, the solid spokes return and
		// the glare drops to 0.5.
		p[5].forward = Quaternion.Euler(0, 18, 0) * -Vector3.forward;
		Host.Step();
		Equal(new[] { true, false, false }, shown());
		Equal(0.5f, got()[2], 3);
		// Manual blur sets the clear spokes' alpha to blurAmount.
		m.manualBlur = true;
		m.blurAmount = 0.8f;
		Host.Step();
		Equal(0.8f, got()[1]);
	}
}
