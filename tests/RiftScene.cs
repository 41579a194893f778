/*
 * Builds the rift play in code, giving each object the name and position the tests look up. Load
 * registers a level callback and loads it. Build runs inside that callback, then Levels.Wake.
 * Build creates objects through the small helpers below, which put each one either at the root or
 * under a parent at a world position. Build also fills the public statics stage, flat and groups,
 * which tests read once the level is loaded. These statics are overwritten on each build.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The rift stage play as its scene holds it, either mode: the head (sightline) with the headset's eyes
/// and the flat camera, managers, lights, both subtitle boxes, the cast with speech bubble markers, and
/// a group a conversation, group i 10 m off at 90 × i degrees right; the audience, sounds, Pearl, the
/// finale, a fan; the jukebox at 45 degrees, the door's and bar's spotlit areas at −45 and −135.
/// </summary>
public static class RiftScene
{
	/// <summary>
	/// The name under which the play is registered and loaded.
	/// </summary>
	public const string Level = "LowerDepthsRift";
	/// <summary>
	/// The order is significant: index i sets each character's position at (i − 2, 0, 10). Only the
	/// first three get bubbles, and index 4's position anchors the finale sound.
	/// </summary>
	static readonly string[] Cast = { "harry", "rosa", "lawrence", "evelyn", "skeleton" };

	public static GameObject stage;
	public static Camera flat;
	public static List<LowerDepthsRiftConversation> groups;

	// Registers the play and loads it: it wakes at once and starts on the next frame.
	public static void Load(bool useRift, params string[] conversations)
	{
		Host.RegisterLevel(Level, () => { Build(useRift, conversations); Levels.Wake(); });
		Host.LoadLevel(Level);
	}

	static GameObject Obj(string name, Vector3 at, Component parent = null)
	{
		// Unity's bool conversion makes a null parent false. Such objects become level roots,
		// while objects with a parent are created as plain GameObjects.
		GameObject go = parent ? new GameObject(name) : Levels.Root(name);
		if (parent) go.transform.parent = parent.transform;
		// The position is set after parenting, so it is a world position even for children.
		go.transform.position = at;
		return go;
	}

	static T Add<T>(string name, Vector3 at = default(Vector3), Component parent = null) where T : Component { return Obj(name, at, parent).AddComponent<T>(); }

	/// <summary>
	/// A bare MeshRenderer object, at the parent's position or at the origin.
	/// </summary>
	static Transform Glow(string name, Component parent = null) { return Add<MeshRenderer>(name, parent ? parent.transform.position : Vector3.zero, parent).transform; }

	// A subtitle box's parts; it faces the eyes.
	static void Box(Component modal, out Transform box, out Transform glow, out Mesh withArrow, out Mesh without)
	{
		box = Glow("Box", modal);
		box.gameObject.AddComponent<MeshFilter>();
		glow = Glow("Glow", modal);
		withArrow = new Mesh();
		without = new Mesh();
		// The modal is scaled after its Box and Glow children are added, so they shrink with it.
		modal.transform.localScale = Vector3.one * 0.05f;
		modal.gameObject.AddComponent<RiftWidget>();
	}

	static Transform Point(string name, Vector3 at = default(Vector3), Component parent = null) { return Obj(name, at, parent).transform; }

	// Looping animation clips, on the object's Animation.
	static void Clips(GameObject go, params string[] names)
	{
		// The object's existing Animation is reused, so several calls can add clips to one
		// component.
		Animation animation = go.animation ? go.animation : go.AddComponent<Animation>();
		// Every clip added here is one second long.
		foreach (string name in names) Host.AddAnimationState(animation, name, 1).wrapMode = WrapMode.Loop;
	}

	/// <summary>
	/// Gives count clips named name plus index, each ten long. For example, ("cough", 5) gives
	/// cough0 to cough4.
	/// </summary>
	static AudioClip[] Clips(string name, int count) { return Enumerable.Range(0, count).Select(i => Host.CreateAudioClip(name + i, 10)).ToArray(); }

	// The object's audio source, looping its clip.
	static AudioSource Sound(Component c, string clip, float volume = 1)
	{
		// An existing source is reused, which is why the crowd's applause is later found on
		// crowd.audio.
		AudioSource source = c.audio ? c.audio : c.gameObject.AddComponent<AudioSource>();
		source.clip = Host.CreateAudioClip(clip, 10);
		source.loop = true;
		source.volume = volume;
		return source;
	}

	static BoxCollider Gazed(string name, float yaw)
	{
		// The box sits 10 m out at the given yaw, that is (10 sin yaw, 0, 10 cos yaw). For yaw 45
		// this gives about (7.07, 0, 7.07).
		BoxCollider box = Add<BoxCollider>(name, Quaternion.Euler(0, yaw, 0) * Vector3.forward * 10);
		box.size = Vector3.one * 2;
		return box;
	}

	static LowerDepthsRiftVoice Voice(string name, params string[] clips)
	{
		return new LowerDepthsRiftVoice { name = name, clips = clips.Select(c => Host.CreateAudioClip(c, 10)).ToList() };
	}

	public static void Build(bool useRift, string[] conversations)
	{
		// The headset sits straight ahead.
		OVRDevice.SetOrientation(0, Quaternion.identity);
		OVRDevice.ResetOrientation(0);
		RiftSightline head = Add<RiftSightline>("Head", Vector3.zero);
		// The eyes sit 3 cm to either side of the head. The flat camera sits at the head's centre.
		Camera left = Add<Camera>("LeftEye", Vector3.right * -0.03f, head), right = Add<Camera>("RightEye", Vector3.right * 0.03f, head);
		flat = Add<Camera>("FlatCamera", Vector3.zero, head);
		// The right eye and the flat camera both carry the MainCamera tag. The flat camera starts
		// disabled.
		right.tag = flat.tag = "MainCamera";
		flat.enabled = false;
		flat.gameObject.AddComponent<CameraFader>().blackTexture = (Texture2D)Resources.Load("Black", typeof(Texture2D));

		stage = Levels.Root("Stage");
		PauseMenu pause = stage.AddComponent<PauseMenu>();
		pause.notesXmlFile = (TextAsset)Resources.Load("GameNotes", typeof(TextAsset));
		pause.canPause = false;
		stage.AddComponent<MidiControl>();
		stage.AddComponent<LowerDepthsRiftDialogManager>();
		stage.AddComponent<LowerDepthsRiftLightingCues>();
		stage.AddComponent<LowerDepthsRiftKeyShortcuts>();
		stage.AddComponent<LowerDepthsRiftTest>();
		stage.AddComponent<LowerDepthsRiftAct>();
		stage.AddComponent<LowerDepthsRiftTv>().glow = Glow("TvGlow");
		LowerDepthsRiftLighting lighting = stage.AddComponent<LowerDepthsRiftLighting>();
		lighting.mainLight = Add<Light>("MainLight", Vector3.zero);
		lighting.ambientLight = Add<Light>("AmbientLight", Vector3.zero);
		lighting.backdropLight = Add<Light>("BackdropLight", Vector3.zero);
		lighting.spotLight = Add<Light>("SpotLight", Vector3.up * 4);
		lighting.skeletonLight = Add<Light>("SkeletonLight", Vector3.zero);
		// The chained assignment sets both factors to 1.
		lighting.tvLightFactor = lighting.ambientLightFactor = 1;
		lighting.liquorStandShadow = Glow("LiquorStandShadow");
		lighting.jukeboxGlow = Glow("JukeboxGlow");
		lighting.outsideGlowLeft = Glow("OutsideGlowLeft");
		lighting.outsideGlowRight = Glow("OutsideGlowRight");
		lighting.lightrigGlow = Glow("LightrigGlow");
		// The bar location stays at the origin. The door location is moved to (5, 4, 5), the spot
		// the door test checks.
		lighting.spotlightLocations = new[] { Glow("bar"), Glow("door") };
		lighting.spotlightLocations[1].position = new Vector3(5, 4, 5);

		LowerDepthsRiftModal modal = Add<LowerDepthsRiftModal>("Subtitle", new Vector3(0, 1, 8));
		// The out arguments write the box parts straight into the modal's fields.
		Box(modal, out modal.box, out modal.glow, out modal.boxWithArrow, out modal.boxWithoutArrow);
		modal.text = Levels.Text(Levels.Root("SubtitleText"), "*", "`");
		modal.scaleFactor = 10;
		LowerDepthsRiftModalRift riftModal = Add<LowerDepthsRiftModalRift>("RiftSubtitle", new Vector3(0, 1, 8));
		Box(riftModal, out riftModal.box, out riftModal.glow, out riftModal.boxWithArrow, out riftModal.boxWithoutArrow);
		// The rift subtitle uses a TextMesh on its own child in place of the flat text.
		riftModal.text = Glow("Text", riftModal).gameObject.AddComponent<TextMesh>();

		LowerDepthsRiftInputSelector selector = stage.AddComponent<LowerDepthsRiftInputSelector>();
		selector.useRift = useRift;
		selector.nonRiftCamera = flat;
		selector.riftCameras = new List<Camera> { left, right };
		selector.subtitle = modal.transform;

		// Harry has two voices and a swig, Rosa one voice, Lawrence none.
		LowerDepthsRiftSpeechSound voices = Add<LowerDepthsRiftSpeechSound>("Voices", Vector3.zero);
		voices.voices.Add(Voice("harry", "harry1", "harry2"));
		voices.voices.Add(Voice("rosa", "rosa1"));
		LowerDepthsRiftAttn attn = stage.AddComponent<LowerDepthsRiftAttn>();
		attn.characters = new LowerDepthsRiftAttnChar[Cast.Length];
		for (int i = 0; i < Cast.Length; i++)
		{
			// This puts Harry at x −2, Rosa at −1, Lawrence at 0, Evelyn at 1 and the skeleton at
			// 2, all 10 m ahead.
			CharacterPointOfInterest poi = Add<CharacterPointOfInterest>(Cast[i], new Vector3(i - 2, 0, 10));
			poi.head = Glow("Head", poi);
			attn.characters[i] = new LowerDepthsRiftAttnChar { name = Cast[i], poi = poi, focus = poi.head };
			// Evelyn and the skeleton get no speech bubble.
			if (i > 2) continue;
			LowerDepthsRiftSpeechBubblePosition bubble = Add<LowerDepthsRiftSpeechBubblePosition>(Cast[i] + "Bubble", new Vector3(i - 2, 2.5f, 10));
			bubble.tag = "SpeechBubble";
			bubble.characterName = Cast[i];
			// Only Harry's bubble shows an arrow.
			bubble.showArrow = i == 0;
		}
		GameObject harry = attn.characters[0].poi.gameObject;
		Host.AddAnimationState(harry.AddComponent<Animation>(), "Idle", 1);
		// The two-second swig holds its last frame, not looping like the other clips.
		Host.AddAnimationState(harry.animation, "HarrySwig", 2).wrapMode = WrapMode.ClampForever;
		harry.AddComponent<LowerDepthsRiftSwig>().actorName = "harry";

		// These join Idle and HarrySwig on the Animation component just added.
		Clips(harry, "HarryBarClean", "HarryBarIdle1");
		harry.AddComponent<LowerDepthsRiftHarry>();
		// The same order as Cast, so cast[4] is the skeleton.
		GameObject[] cast = attn.characters.Select(c => c.poi.gameObject).ToArray();
		cast[1].AddComponent<LowerDepthsRiftRosa>();
		Clips(cast[2], "LawrenceSittingDejected");
		cast[2].AddComponent<LowerDepthsRiftLawrence>();
		Clips(cast[3], "EvelynBarIdle2");
		cast[3].AddComponent<LowerDepthsRiftEvelyn>();
		cast[4].AddComponent<LowerDepthsRiftSkeleton>();

		// Pearl at her stool: walking clips and the sit, idle and stand ones that she sets by hand.
		LowerDepthsRiftPearl pearl = Add<LowerDepthsRiftPearl>("Pearl", new Vector3(-4, 0, 4));
		pearl.gameObject.AddComponent<NavMeshAgent>();
		// The names become PearlIdle, PearlWalk, PearlRun, PearlSitDown, PearlIdleSit and
		// PearlStandUp. The last three are the ones the tests weigh.
		Clips(pearl.gameObject, new[] { "Idle", "Walk", "Run", "SitDown", "IdleSit", "StandUp" }.Select(c => "Pearl" + c).ToArray());
		pearl.gameObject.AddComponent<CharacterPlatformMovement>();
		pearl.gameObject.AddComponent<CharacterManager>();
		// The torso is 1.2 m above Pearl's start. The shadow point starts at the origin as a root.
		pearl.torso = Point("Torso", new Vector3(-4, 1.2f, 4), pearl);
		pearl.pearlShadow = Point("PearlShadow");
		// The stool is Pearl's starting position, so she begins the play already there.
		pearl.waypointStool = Point("Stool", pearl.transform.position);
		pearl.waypointBeforeStool = Point("BeforeStool", new Vector3(-4, 0, 2));
		pearl.waypointCorner = Point("Corner", new Vector3(-8, 0, -4));

		// The audience: one member with points of its own, one that shares the aux points.
		LowerDepthsRiftAudience audience = stage.AddComponent<LowerDepthsRiftAudience>();
		audience.mainPoi = Point("MainPoi", new Vector3(0, 1, 6));
		audience.barflyPoi = Point("BarflyPoi", new Vector3(-4, 1, 4));
		audience.auxPoi = new[] { Point("Aux0", new Vector3(-6, 1, 0)), Point("Aux1", new Vector3(6, 1, 0)) };
		for (int i = 0; i < 2; i++)
		{
			// The members sit at (−2, 0, −2) and (2, 0, −2), each with a head one metre up.
			LowerDepthsRiftAudienceMember member = Add<LowerDepthsRiftAudienceMember>("Member" + i, new Vector3(4 * i - 2, 0, -2));
			member.gameObject.AddComponent<CharacterPointOfInterest>().head = Point("Head", member.transform.position + Vector3.up, member);
			// Only Member0 gets local points, so Member1 falls back to the shared aux points.
			if (i == 0) member.localPoi = new[] { Point("Local0", new Vector3(-3, 1, -4), member), Point("Local1", new Vector3(-1, 1, -4), member) };
		}

		// The sounds.
		LowerDepthsRiftAudienceSounds crowd = Add<LowerDepthsRiftAudienceSounds>("AudienceSounds");
		// Applause plays once, on the crowd object's own source.
		Sound(crowd, "applause").loop = false;
		crowd.coughClips.AddRange(Clips("cough", 5));
		// Two child sources for the five cough clips.
		for (int i = 0; i < 2; i++) crowd.coughSources.Add(Add<AudioSource>("Cough" + i, Vector3.zero, crowd));
		LowerDepthsRiftOutdoorSounds outdoor = Add<LowerDepthsRiftOutdoorSounds>("OutdoorSounds");
		// The outdoor source starts on a clip named ambience at 0.8. The act clips ambience0 to
		// ambience3 are kept apart from it.
		Sound(outdoor, "ambience", 0.8f);
		outdoor.ambienceClips = Clips("ambience", 4);
		outdoor.fadeInLength = outdoor.fadeOutLength = 2;
		outdoor.driveLeft = Host.CreateAudioClip("driveLeft");
		outdoor.driveRight = Host.CreateAudioClip("driveRight");
		// The jukebox box sits at yaw 45, with drone clips drone0 to drone2.
		Gazed("Jukebox", 45).gameObject.AddComponent<LowerDepthsRiftJukeboxDroneSounds>().clips = Clips("drone", 3).ToList();
		// The door and the clink play once. The TV and the song loop, as set by Sound.
		Sound(Add<LowerDepthsRiftDoorSound>("DoorSound"), "door").loop = false;
		Sound(Add<LowerDepthsRiftGlassesClinkSound>("GlassesClinkSound"), "clink").loop = false;
		Sound(Add<LowerDepthsRiftTvSound>("TvSound"), "tv");
		Sound(Add<LowerDepthsRiftJukeboxSong>("JukeboxSong"), "song");
		Add<AudioManager>("_AudioManager");
		// The areas are doorArea at −45 and barArea at −135. Each carries the same name as a
		// spotlight location above, and the Area suffix keeps Find("door") and Find("bar")
		// pointing at those locations.
		foreach (string spot in new[] { "door", "bar" }) Gazed(spot + "Area", spot == "door" ? -45 : -135).gameObject.AddComponent<LowerDepthsRiftSpotlitArea>().spotlightLocation = spot;

		// The finale: the skeleton's close and distant loops, by the head's yaw.
		LowerDepthsRiftSkeletonSound finale = Add<LowerDepthsRiftSkeletonSound>("SkeletonSound", cast[4].transform.position);
		finale.closeSound = Sound(Point("Close", finale.transform.position, finale), "close");
		// The distant loop is 30 m ahead and starts at 0.5. The close loop sits at the finale's
		// own spot.
		finale.distantSound = Sound(Point("Distant", Vector3.forward * 30, finale), "distant", 0.5f);
		finale.player = head.transform;

		// The fan hangs 3 m up and turns at half speed.
		Add<LowerDepthsRiftFan>("Fan", Vector3.up * 3).speed = 0.5f;

		groups = new List<LowerDepthsRiftConversation>();
		for (int i = 0; i < conversations.Length; i++)
		{
			// Group i is 10 m out at 90 × i degrees: group 0 at (0, 0, 10), group 1 at (10, 0, 0),
			// group 2 at (0, 0, −10), group 3 at (−10, 0, 0).
			BoxCollider group = Add<BoxCollider>("Group" + i, Quaternion.Euler(0, 90 * i, 0) * Vector3.forward * 10);
			group.size = Vector3.one * 2;
			LowerDepthsRiftConversation conversation = group.gameObject.AddComponent<LowerDepthsRiftConversation>();
			// Every group starts on act 1. The tests reassign acts through groups as needed.
			conversation.act = 1;
			conversation.conversationXML = Host.CreateTextAsset("Group" + i, conversations[i]);
			groups.Add(conversation);
		}
	}
}
