using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The rift stage play as its scene holds it, either mode: the head (sightline) with the headset's eyes
/// and the flat camera, managers, lights, both subtitle boxes, the cast with speech bubble markers, and
/// a group a conversation, group i 10 m off at 90 × i degrees right.
/// </summary>
public static class RiftScene
{
	public const string Level = "LowerDepthsRift";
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

	static T Add<T>(string name, Vector3 at, Component parent = null) where T : Component
	{
		GameObject go = parent ? new GameObject(name) : Levels.Root(name);
		if (parent) go.transform.parent = parent.transform;
		go.transform.position = at;
		return go.AddComponent<T>();
	}

	static Transform Glow(string name, Component parent = null) { return Add<MeshRenderer>(name, parent ? parent.transform.position : Vector3.zero, parent).transform; }

	// A subtitle box's parts; it faces the eyes.
	static void Box(Component modal, out Transform box, out Transform glow, out Mesh withArrow, out Mesh without)
	{
		box = Glow("Box", modal);
		box.gameObject.AddComponent<MeshFilter>();
		glow = Glow("Glow", modal);
		withArrow = new Mesh();
		without = new Mesh();
		modal.transform.localScale = Vector3.one * 0.05f;
		modal.gameObject.AddComponent<RiftWidget>();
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
		Camera left = Add<Camera>("LeftEye", Vector3.right * -0.03f, head), right = Add<Camera>("RightEye", Vector3.right * 0.03f, head);
		flat = Add<Camera>("FlatCamera", Vector3.zero, head);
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
		lighting.tvLightFactor = lighting.ambientLightFactor = 1;
		lighting.liquorStandShadow = Glow("LiquorStandShadow");
		lighting.jukeboxGlow = Glow("JukeboxGlow");
		lighting.outsideGlowLeft = Glow("OutsideGlowLeft");
		lighting.outsideGlowRight = Glow("OutsideGlowRight");
		lighting.lightrigGlow = Glow("LightrigGlow");
		lighting.spotlightLocations = new[] { Glow("bar"), Glow("door") };
		lighting.spotlightLocations[1].position = new Vector3(5, 4, 5);

		LowerDepthsRiftModal modal = Add<LowerDepthsRiftModal>("Subtitle", new Vector3(0, 1, 8));
		Box(modal, out modal.box, out modal.glow, out modal.boxWithArrow, out modal.boxWithoutArrow);
		modal.text = Levels.Text(Levels.Root("SubtitleText"), "*", "`");
		modal.scaleFactor = 10;
		LowerDepthsRiftModalRift riftModal = Add<LowerDepthsRiftModalRift>("RiftSubtitle", new Vector3(0, 1, 8));
		Box(riftModal, out riftModal.box, out riftModal.glow, out riftModal.boxWithArrow, out riftModal.boxWithoutArrow);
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
			CharacterPointOfInterest poi = Add<CharacterPointOfInterest>(Cast[i], new Vector3(i - 2, 0, 10));
			poi.head = Glow("Head", poi);
			attn.characters[i] = new LowerDepthsRiftAttnChar { name = Cast[i], poi = poi, focus = poi.head };
			if (i > 2) continue;
			LowerDepthsRiftSpeechBubblePosition bubble = Add<LowerDepthsRiftSpeechBubblePosition>(Cast[i] + "Bubble", new Vector3(i - 2, 2.5f, 10));
			bubble.tag = "SpeechBubble";
			bubble.characterName = Cast[i];
			bubble.showArrow = i == 0;
		}
		GameObject harry = attn.characters[0].poi.gameObject;
		Host.AddAnimationState(harry.AddComponent<Animation>(), "Idle", 1);
		Host.AddAnimationState(harry.animation, "HarrySwig", 2).wrapMode = WrapMode.ClampForever;
		harry.AddComponent<LowerDepthsRiftSwig>().actorName = "harry";

		groups = new List<LowerDepthsRiftConversation>();
		for (int i = 0; i < conversations.Length; i++)
		{
			BoxCollider group = Add<BoxCollider>("Group" + i, Quaternion.Euler(0, 90 * i, 0) * Vector3.forward * 10);
			group.size = Vector3.one * 2;
			LowerDepthsRiftConversation conversation = group.gameObject.AddComponent<LowerDepthsRiftConversation>();
			conversation.act = 1;
			conversation.conversationXML = Host.CreateTextAsset("Group" + i, conversations[i]);
			groups.Add(conversation);
		}
	}
}
