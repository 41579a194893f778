/*
 * Drives the point-and-click layer frame by frame. A scene with ground, player, marker and cursor
 * is built, and the mouse is moved in screen pixels through Host. The tests check the cursor
 * messages objects receive, actor actions and the events they fire, and walking by clicking. They
 * also cover the action modal, camera blending and following, primitive draw order and line
 * lighting. Scene must run before Go, and Go sets the game cursor state and takes a step; Point
 * and Click then advance the frames the input needs.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class InteractionTests : GameTest
{
	// A line that counts its draws and keeps the cursor messages it hears.
	class Probe : Line
	{
		/// <summary>
		/// Each cursor message appends its name in the order received; the tests compare the
		/// distinct names.
		/// </summary>
		public List<string> got = new List<string>();
		/// <summary>
		/// Incremented on every OnDrawLines, so 0 means the primitive was never drawn.
		/// </summary>
		public int drawn;
		public RenderPass Pass { get { return pass; } }
		/// <summary>
		/// A fixed box from (-1, -1, -1) to (1, 1, 1) gives the primitive its bounds.
		/// </summary>
		public override Vector3 GetMinPoint() { return -Vector3.one; }
		public override Vector3 GetMaxPoint() { return Vector3.one; }
		public override void OnDrawLines() { drawn++; }
		void OnCursorEnter() => got.Add("enter");
		void OnCursorOver() => got.Add("over");
		void OnCursorExit() => got.Add("exit");
		void OnCursorDown() => got.Add("down");
		void OnCursorDrag() => got.Add("drag");
		void OnCursorUp() => got.Add("up");
		void OnCursorUpAsButton() => got.Add("button");
	}

	Camera cam;
	GameObject ground;
	NavMeshAgent player;
	Marker marker;
	Cursor cursor;
	/// <summary>
	/// Event names in firing order, filled by Listen, so several tests compare it as a sequence.
	/// </summary>
	readonly List<string> heard = new List<string>();

	/// <summary>
	/// A point on the ground plane at y 0.
	/// </summary>
	static Vector3 V(float x, float z) { return new Vector3(x, 0, z); }

	// A root of the scene, or a child of parent.
	static GameObject Obj(string name, Vector3 at, GameObject parent = null)
	{
		GameObject go = parent ? new GameObject(name) : Levels.Root(name);
		if (parent) go.transform.parent = parent.transform;
		go.transform.position = at;
		return go;
	}

	// A walking scene: game state, input, cursor, a camera over the ground, the player and its marker.
	void Scene()
	{
		GameState();
		cam = Levels.MainCamera();
		// The camera looks down at the origin from (0, 8, -8); Rig uses this spot for the wide
		// shot.
		cam.transform.position = new Vector3(0, 8, -8);
		cam.transform.LookAt(Vector3.zero);
		Levels.Root("_InputManager").AddComponent<InputManager>();
		cursor = Levels.Root("Cursor").AddComponent<Cursor>();
		ground = Obj("Ground", Vector3.zero);
		// A flat 40 × 40 collider with a MarkerTrigger makes the ground the surface clicks walk
		// on.
		ground.AddComponent<BoxCollider>().size = new Vector3(40, 0, 40);
		ground.AddComponent<MarkerTrigger>();
		GameObject p = Obj("Player", Vector3.zero);
		p.tag = "Player";
		// Layer 2 is Unity's Ignore Raycast layer; the player, the marker and each Thing go on it.
		p.layer = 2;
		p.AddComponent<BoxCollider>();
		player = p.AddComponent<NavMeshAgent>();
		GameObject m = Obj("Marker", Vector3.zero);
		m.tag = "Marker";
		m.layer = 2;
		m.AddComponent<SphereCollider>().isTrigger = true;
		m.AddComponent<AudioSource>();
		// Marker and MarkerHit animation states, a ring and a stake halo make up the marker as the
		// scene holds it.
		Host.AddAnimationState(m.AddComponent<Animation>(), "Marker", 1);
		Host.AddAnimationState(m.animation, "MarkerHit", 1);
		Obj("Ring", Vector3.zero, m).AddComponent<MeshRenderer>().gameObject.AddComponent<MarkerRing>();
		Obj("StakeHalo", Vector3.zero, m);
		marker = m.AddComponent<Marker>();
		// The marker drives this agent: dropping it sets where the player walks.
		marker.follower = player;
	}

	void Go()
	{
		Levels.Wake();
		// The cursor messages in these tests are checked under the game cursor state.
		InputManager.main.CurrentMouseState.CursorState = MouseCursorState.GameCursor;
		Host.Step();
	}

	static Probe MakeProbe(string name, Vector3 at)
	{
		GameObject go = Obj(name, at);
		go.AddComponent<MeshRenderer>();
		return go.AddComponent<Probe>();
	}

	// The rig driving the camera: a wide shot where the camera stands, and a weightless close one above it.
	CameraControl Rig(Vector3 close)
	{
		// Returns the close control, the last one made. It is on layer 1 with weight 0, so the
		// wide control (layer 0, weight 1) frames the shot until an action or a trigger brings the
		// close one in.
		GameObject rig = Levels.Root("CameraRig");
		cam.gameObject.AddComponent<CameraDriver>().rig = rig.AddComponent<CameraRig>();
		CameraControl c = null;
		for (int i = 0; i < 2; i++)
		{
			c = Obj(i == 0 ? "Wide" : "Close", i == 0 ? cam.transform.position : close, rig).AddComponent<CameraControl>();
			c.layer = i;
			c.weight = 1 - i;
			c.fieldOfView = 60;
			c.lookAt = ground.transform;
		}
		return c;
	}

	/// <summary>
	/// A trigger sphere of radius 2 on layer 2, carrying an Actor.
	/// </summary>
	static Actor Thing(string name, Vector3 at)
	{
		GameObject go = Obj(name, at);
		go.layer = 2;
		go.AddComponent<SphereCollider>().radius = 2;
		go.collider.isTrigger = true;
		return go.AddComponent<Actor>();
	}

	/// <summary>
	/// An EventAction fires "&lt;action&gt;-done", e.g. use → use-done, which Listen can hear.
	/// </summary>
	static T Act<T>(Actor actor, string action, string condition = "") where T : ActorAction
	{
		T a = actor.gameObject.AddComponent<T>();
		a.action = action;
		a.condition = condition;
		if (a is EventAction e) e.eventName = action + "-done";
		return a;
	}

	void Listen(params string[] names)
	{
		foreach (string n in names) EventManager.AddEventListener(n, () => heard.Add(n));
	}

	// Moves the mouse so that the cursor comes onto that point, dx pixels to its right.
	void Point(Vector3 world, float dx = 0)
	{
		// cursor.screenPosition is in viewport units, scaled here to pixels. The mouse moves by
		// the gap between the point's screen position and the cursor's, plus dx, so the move is
		// relative to where the cursor now is. Two steps let the cursor and its hover messages
		// catch up.
		Vector3 d = cam.WorldToScreenPoint(world) - Vector3.Scale(cursor.screenPosition, new Vector3(Screen.width, Screen.height, 0));
		Host.MoveMouse(Input.mousePosition.x + d.x + dx, Input.mousePosition.y + d.y);
		Host.Step(2);
	}

	static void Click()
	{
		// Press, hold for two frames, release, then one frame for the up messages.
		Host.MouseDown();
		Host.Step(2);
		Host.MouseUp();
		Host.Step();
	}

	static void Near(Vector3 expected, Vector3 actual, float within = 0.05f)
	{
		Assert.True(Vector3.Distance(expected, actual) < within, expected + " is not " + actual);
	}

	[Fact]
	public void UseAnObjectThroughItsActionMenu()
	{
		Scene();
		CameraControl close = Rig(new Vector3(3, 3, -2));
		Actor lamp = Thing("Lamp", V(3, 3));
		// The Limping label waits on conway-limp. The other expands {odometer} to 0 and
		// {one:scene-number} to 1, and leaves the unknown {nope} as written.
		lamp.labels = new List<ActorLabel> { new ActorLabel { condition = "conway-limp", text = "Limping" }, new ActorLabel { condition = "", text = "Odometer {odometer}, {one:scene-number} {nope}" } };
		Act<EventAction>(lamp, "look");
		Act<EventAction>(lamp, "limp", "conway-limp");
		EventAction use = Act<EventAction>(lamp, "use");
		use.playerPosition = Obj("Spot", V(3, 1), lamp.gameObject).transform;
		use.cameraControl = close;
		use.cameraAsync = false;
		use.lockEvent = "lamp-lock";
		Go();
		Listen("actor-lock", "lamp-lock", "use-done", "actor-release");

		// Dropping the marker near the lamp opens its modal within 2 s. The limp action is hidden
		// by its condition, leaving two icons.
		marker.Drop(V(5, 3));
		Host.Run(2);
		Assert.Equal(1, lamp.modal.alpha);
		Assert.Contains("Odometer 0, 1 {nope}", Shown());
		Assert.Equal(2, lamp.modal.icons.Count);

		// The second icon sits right of the box's centre.
		Point(lamp.modal.transform.Find("Trigger").position, 0.05f * Screen.height);
		// Point shifted the cursor by 0.05 of the screen height onto that icon; this click starts
		// the use action.
		Click();
		// Once three events have fired, the marker stands on the use spot (3, 1) and is locked,
		// and the camera is at the close control.
		Assert.True(Host.RunUntil(() => heard.Count > 2, 10));
		Near(V(3, 1), marker.transform.position);
		Assert.False(marker.unlocked);
		Near(close.transform.position, cam.transform.position, 0.1f);

		// The fourth event, actor-release, unlocks the marker, and the camera returns to the wide
		// shot at (0, 8, -8).
		Assert.True(Host.RunUntil(() => heard.Count > 3, 10));
		Assert.Equal(new[] { "actor-lock", "lamp-lock", "use-done", "actor-release" }, heard);
		Assert.True(marker.unlocked);
		Near(new Vector3(0, 8, -8), cam.transform.position, 0.1f);
	}

	[Fact]
	public void FireAnEventFromAnObject()
	{
		Scene();
		Actor bell = Thing("Bell", V(4, 4));
		Act<EventAction>(bell, "ring");
		Go();
		Listen("actor-lock", "ring-done", "actor-release");
		// Triggering by name skips the modal; actor-lock and actor-release come before and after
		// the action's own event.
		bell.Trigger("ring");
		Assert.True(Host.RunUntil(() => heard.Count == 3, 5));
		Assert.Equal(new[] { "actor-lock", "ring-done", "actor-release" }, heard);
	}

	[Fact]
	public void SendThePlayerToASpot()
	{
		Scene();
		Actor post = Thing("Post", V(4, 4));
		Act<SetDestinationAction>(post, "go").destination = Obj("Spot", V(-3, 2), post.gameObject).transform;
		Act<TravelAction>(post, "travel");
		Go();
		Listen("actor-release");
		// SetDestinationAction sends the agent to its spot; TravelAction sends it to the actor
		// itself at (4, 4).
		post.Trigger("go");
		Assert.True(Host.RunUntil(() => heard.Count == 1, 5));
		Near(V(-3, 2), player.destination);
		post.Trigger("travel");
		Host.Step();
		Near(V(4, 4), player.destination);
		// With no marker in the scene the action still ends.
		Object.Destroy(marker.gameObject);
		// With the marker destroyed, the go action still ends and activeAction is cleared.
		post.Trigger("go");
		Host.Run(3);
		Assert.Null(post.activeAction);
	}

	[Fact]
	public void ClickToWalk()
	{
		Scene();
		GameObject sign = Obj("Sign", V(-4, 4));
		sign.AddComponent<BoxCollider>();
		MarkerHint hint = sign.AddComponent<MarkerHint>();
		hint.hint = Obj("Hint", V(-4, 2), sign).transform;
		hint.maxDistance = 1;
		Go();

		// A press at (2, 2) dragged to (-2, 3) drops the marker where the button comes up, and the
		// player walks there within 2 s.
		Point(V(2, 2));
		Host.MouseDown();
		Host.Step(2);
		Point(V(-2, 3));
		Host.MouseUp();
		Host.Step();
		Near(V(-2, 3), marker.transform.position);
		Host.Run(2);
		Near(V(-2, 3), player.transform.position);

		// Clicking a collider with a MarkerHint sends the player to the hint's spot (-4, 2)
		// instead of the clicked point.
		Point(sign.transform.position);
		Click();
		Near(V(-4, 2), player.destination);

		// A point off the trigger's plane, on either side, comes onto it.
		MarkerTrigger trigger = ground.GetComponent<MarkerTrigger>();
		// The plane's transform sits at the origin with no rotation, and points at z 3 and z -3
		// both land on (2, 0).
		trigger.plane = new GameObject("Plane").transform;
		foreach (float z in new[] { 3f, -3f })
		{
			cursor.position = V(2, z);
			trigger.OnCursorDrag();
			Near(V(2, 0), player.destination);
		}

		// Locks are counted: two locks and one unlock leave the marker locked, so Move leaves the
		// destination alone. The count stops at zero: after two more unlocks, a single lock locks
		// it again.
		marker.Lock();
		marker.Lock();
		marker.Unlock();
		marker.Move(V(5, 5));
		Near(V(2, 0), player.destination);
		marker.Unlock();
		marker.Unlock();
		marker.Lock();
		Assert.False(marker.unlocked);

		// Warp moves the player and the marker at once, with no walk.
		marker.Warp(V(6, 0));
		Near(V(6, 0), player.transform.position);
		Near(V(6, 0), marker.transform.position);
	}

	[Fact]
	public void ThePointer()
	{
		Scene();
		Probe box = MakeProbe("Box", V(3, -2));
		box.gameObject.AddComponent<BoxCollider>();
		Go();

		// Released off the object it was pressed on, a click is no button press.
		Point(box.transform.position);
		Host.MouseDown();
		Host.Step();
		Point(V(-3, 3));
		Host.MouseUp();
		Host.Step();
		// Distinct messages in order: enter, over, down, drag, exit, up. There is no button
		// message, because the release happens off the box.
		Assert.Equal("enter over down drag exit up", string.Join(" ", box.got.Distinct()));

		// As the camera moves the cursor keeps to its world point, or in screen space to its place on screen.
		cam.transform.position += Vector3.right;
		Host.Step();
		// In world space, moving the camera leaves the cursor on its world point (-3, 3). In
		// screen space the screen position stays put, and the world point shifts with the camera
		// by 1 to (-2, 3).
		Near(V(-3, 3), cursor.position);
		cursor.ExitScreenSpace();
		cursor.EnterScreenSpace();
		Vector3 at = cursor.screenPosition;
		cam.transform.position += Vector3.right;
		Host.Step();
		Assert.Equal(at, cursor.screenPosition);
		Near(V(-2, 3), cursor.position);
		cursor.ExitScreenSpace();
		Assert.False(cursor.screenSpace);

		// While the cursor is disabled, even a click sends no messages. Re-enabling it with the
		// cursor still on the box gives enter first on the next step.
		EventManager.TriggerEvent("disable-cursor");
		box.got.Clear();
		Point(box.transform.position);
		Click();
		Assert.Empty(box.got);
		EventManager.TriggerEvent("enable-cursor");
		Host.Step();
		Assert.Equal("enter", box.got.First());
	}

	[Fact]
	public void PopupModal()
	{
		Scene();
		Go();
		// The modal fades in over about 0.3 s: partly visible at 0.1 s, box alpha 1 at 0.3 s. It
		// sits above its object by default and flips below near the top of the view (95% up).
		ActionModal modal = ((GameObject)Object.Instantiate(Resources.Load("ActionModal", typeof(GameObject)))).GetComponent<ActionModal>();
		Transform box = modal.transform.Find("Box");
		modal.visible = true;
		Host.Run(0.1f);
		Assert.InRange(modal.alpha, 0.01f, 0.99f);
		Host.Run(0.2f);
		Assert.Equal(1, box.renderer.material.GetFloat("_Alpha"));
		Assert.Equal(ModalPlacement.Above, modal.placement);
		Assert.Equal(new Vector3(0.055f, 0.055f, 1), box.localScale);

		modal.transform.position = cam.ViewportToWorldPoint(new Vector3(0.5f, 0.95f, 10));
		Host.Step(2);
		Assert.Equal(ModalPlacement.Below, modal.placement);

		Point(modal.transform.Find("Trigger").position);
		// at is the cursor's offset from the modal in viewport units; moving the modal carries the
		// cursor by the same amount.
		Vector3 at = cursor.screenPosition - cam.WorldToViewportPoint(modal.transform.position);
		modal.transform.position += 0.1f * Vector3.right;
		Host.Step();
		Near(at + cam.WorldToViewportPoint(modal.transform.position), cursor.screenPosition, 0.001f);

		modal.visible = false;
		// 0.3 s after the modal is hidden, the box renderer is off.
		Host.Run(0.3f);
		Assert.False(box.renderer.enabled);
	}

	[Fact]
	public void ScreenSpaceClickBox()
	{
		Scene();
		// A screen-space box at viewport (0.3, 0.3) with extents 0.2. 0.35 lies inside it and 0.45
		// outside, so the click gives a button message and the last move gives an exit.
		Probe button = MakeProbe("Button", new Vector3(0.3f, 0.3f, 0));
		GUITrigger trigger = button.gameObject.AddComponent<GUITrigger>();
		trigger.screenSpace = true;
		trigger.extents = new Vector2(0.2f, 0.2f);
		Go();
		Host.Step(2);
		Point(cam.ViewportToWorldPoint(new Vector3(0.35f, 0.35f, 5)));
		Click();
		Point(cam.ViewportToWorldPoint(new Vector3(0.45f, 0.45f, 5)));
		Assert.Equal("enter over down drag up button exit", string.Join(" ", button.got.Distinct()));
	}

	[Fact]
	public void CameraBlending()
	{
		Scene();
		CameraControl close = Rig(new Vector3(0, 4, -4));
		GameObject t = Obj("Trigger", V(4, 0));
		t.AddComponent<BoxCollider>().isTrigger = true;
		t.AddComponent<CameraTrigger>().control = close;
		Go();

		// Dropping the marker on the trigger at (4, 0) brings the close control in, and after 2.5
		// s the camera sits on it.
		marker.Drop(V(4, 0));
		Host.Run(2.5f);
		Near(close.transform.position, cam.transform.position);
		// Blend's return values for the close control are pinned: about 0.566 (0.4√2) after
		// Blend(0, 0) and a step, and 5 once its field of view differs from 60.
		close.Blend(0, 0);
		Host.Step();
		Assert.Equal(0.4f * Mathf.Sqrt(2), CameraRig.main.Blend("Close", 1), 3);
		Host.Run(0.6f);
		Near(close.transform.position, cam.transform.position);
		close.fieldOfView = 61;
		Assert.Equal(5, CameraRig.main.Blend("Close", 0), 3);
	}

	[Fact]
	public void FollowCamera()
	{
		Scene();
		CameraActor actor = Levels.Root("Actor").AddComponent<CameraActor>();
		actor.extents = new Vector2(0.2f, 0.2f);
		// The camera actor follows and targets the player's collider. The rail keeps z -2 along +x
		// and takes the actor's x.
		actor.followerCollider = actor.targetCollider = player.collider;
		CameraRail rail = Levels.Root("Rail").AddComponent<CameraRail>();
		rail.direction = Obj("Direction", V(0, -2)).transform;
		rail.direction.forward = Vector3.right;
		rail.target = actor.transform;
		GameObject hint = Obj("Hint", V(6, 6));
		hint.AddComponent<BoxCollider>().size = new Vector3(4, 4, 4);
		hint.collider.isTrigger = true;
		hint.AddComponent<CameraActorHint>().cameraActor = actor;
		Go();

		marker.Drop(V(5, 0));
		Host.Run(4);
		Near(player.transform.position, actor.transform.position, 0.2f);
		Near(V(actor.transform.position.x, -2), rail.transform.position, 0.001f);

		// Inside the 4-unit hint box around (6, 6), the actor leaves the player for the hint's
		// centre.
		marker.Drop(V(5, 5));
		Host.Run(4);
		Near(V(6, 6), actor.transform.position, 0.2f);
	}

	[Fact]
	public void PrimitivesDrawInLayerOrder()
	{
		Scene();
		cam.gameObject.AddComponent<PrimitiveManager>();
		// C stands at z -100, out of view. The list comes back ordered c, b, a, with a set to
		// layer 2 and b to layer 1. The transparent queue puts b in the post-render pass, and c is
		// never drawn.
		Probe a = MakeProbe("A", Vector3.zero), b = MakeProbe("B", Vector3.right), c = MakeProbe("C", V(0, -100));
		a.layer = 2;
		b.layer = 1;
		Host.SetMaterialTag(b.renderer.material, "Queue", "Transparent");
		Go();
		Host.Step();
		Assert.Equal(new[] { c, b, a }, PrimitiveManager.primitives.OfType<Probe>().Where(p => p != null));
		Assert.Equal(RenderPass.PreRender, a.Pass);
		Assert.Equal(RenderPass.PostRender, b.Pass);
		Assert.True(a.drawn > 0 && b.drawn > 0);
		Assert.Equal(0, c.drawn);
	}

	[Fact]
	public void LitLines()
	{
		Scene();
		GameObject g = Obj("LineLight", new Vector3(1, 2, 3));
		Light light = g.AddComponent<Light>();
		light.range = 7;
		light.color = Color.red;
		light.intensity = 2;
		g.AddComponent<LineLightGlobal>().primaryLight = light;
		Material m = MakeProbe("Line", Vector3.zero).gameObject.AddComponent<LineLight>().renderer.material;
		Go();
		// The line material takes the primary light's range, colour, intensity and position (w 0).
		// After one step, a disabled light zeroes only the intensity.
		Assert.Equal(7, m.GetFloat("_LightRange"));
		Assert.Equal(Color.red, m.GetColor("_LightColor"));
		Assert.Equal(2, m.GetFloat("_LightIntensity"));
		Assert.Equal(new Vector4(1, 2, 3, 0), m.GetVector("_LightPosition"));
		light.enabled = false;
		Host.Step();
		Assert.Equal(0, m.GetFloat("_LightIntensity"));
		Assert.Equal(7, m.GetFloat("_LightRange"));
	}
}
