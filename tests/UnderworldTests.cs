/*
 * Tests for the underworld: the ring tunnel's generated section meshes and shader values, the
 * section the player is in, the turnaround and load-scene actions, and Noise1's wrapping sample
 * index. Tunnel builds a tunnel with radius 2 on a ring of radius 20, wakes it and steps two
 * frames. Walker places a tagged box collider on that ring. Action adds an actor with a go action
 * that does not move the player. Go creates the state, records actor-release and
 * underworld-load-scene into heard, triggers go and runs 1.1 s.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class UnderworldTests : GameTest
{
	// Something on the turnaround's object that answers the turn.
	class Turner : MonoBehaviour
	{
		public int turns;
		void OnTurnAction() => turns++;
	}

	readonly List<string> heard = new List<string>();

	static void Near(Vector3 expected, Vector3 actual)
	{
		Assert.True(Vector3.Distance(expected, actual) < 1e-4f, expected + " != " + actual);
	}

	// The ring of the underworld scene, with radii other than the defaults.
	static UnderworldTunnel Tunnel()
	{
		UnderworldTunnel tunnel = Levels.Root("Tunnel").AddComponent<UnderworldTunnel>();
		tunnel.tunnelRadius = 2;
		tunnel.circleRadius = 20;
		tunnel.sectionMaterial = new Material();
		Levels.Wake();
		Host.Step(2);
		return tunnel;
	}

	// A box at angle degrees around the ring, on the seam.
	static GameObject Walker(string tag, float degrees)
	{
		GameObject go = Levels.Root(tag);
		go.tag = tag;
		go.AddComponent<BoxCollider>();
		// On the ring of radius 20 at y = -2, the tunnel radius below its centre. For example, 0
		// degrees gives (20, -2, 0).
		go.transform.position = new Vector3(20 * Mathf.Cos(degrees * Mathf.Deg2Rad), -2, 20 * Mathf.Sin(degrees * Mathf.Deg2Rad));
		return go;
	}

	// An actor of the scene with its action of type T, which doesn't move the player.
	static T Action<T>(string name) where T : ActorAction
	{
		T action = Levels.Root(name).AddComponent<Actor>().gameObject.AddComponent<T>();
		action.action = "go";
		action.movePlayer = false;
		return action;
	}

	void Go(Actor actor)
	{
		GameState();
		Host.Step();
		EventManager.AddEventListener("actor-release", () => heard.Add("actor-release"));
		EventManager.AddEventListener("underworld-load-scene", () => heard.Add("underworld-load-scene"));
		actor.Trigger("go");
		Host.Run(1.1f);
	}

	[Fact]
	public void TunnelDrawsItsSectionsInLines()
	{
		UnderworldTunnel tunnel = Tunnel();
		UnderworldTunnelSection[] s = tunnel.GetComponentsInChildren<UnderworldTunnelSection>();
		// Sixteen sections, each covering 22.5 degrees of the ring.
		Assert.Equal(16, s.Length);
		Mesh mesh = s[2].GetComponent<MeshFilter>().sharedMesh;
		Assert.Equal(2081, mesh.vertexCount);
		// The mesh's private index array is read by reflection: 4160 indices for 2081 vertices.
		Assert.Equal(4160, ((int[])typeof(Mesh).GetField("indices", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(mesh)).Length);
		// Section 2's first vertex lies at 2 × 22.5 = 45 degrees.
		Near(new Vector3(20 * Mathf.Cos(Mathf.PI / 4), -2, 20 * Mathf.Sin(Mathf.PI / 4)), mesh.vertices[0]);
		Assert.All(mesh.vertices.Skip(2048), v => Assert.Equal(-2, v.y, 4));
		Assert.Equal(new Color(0.2f, 0.2f, 0.2f, 0.2f), mesh.colors[2047]);
		// The first 2048 vertices end in grey at 0.2. The last 33 are white and lie at y -2.
		Assert.Equal(Color.white, mesh.colors[2048]);
		Assert.True(s[2].collider.isTrigger);

		float[] u = tunnel.samplesU.samples, v = tunnel.samplesV.samples, w = tunnel.samplesW.samples;
		Material first = s[0].renderer.material, last = s[15].renderer.material;
		Assert.Equal(new Vector4(u[15], u[0], u[1], u[2]), first.GetVector("_SamplesU"));
		Assert.Equal(new Vector4(v[15], v[0], v[1], v[2]), first.GetVector("_SamplesV"));
		// Each material gets the samples around its own section, wrapping past the ends. U and V
		// start one before the section, for example 15, 0, 1, 2 for section 0, and W starts two
		// before.
		Assert.Equal(new Vector4(w[14], w[15], w[0], w[1]), last.GetVector("_SamplesW"));
		Assert.Equal(16, last.GetFloat("_Sections"));
		Assert.Equal(15, last.GetFloat("_SectionIndex"));
		Assert.Equal(2, last.GetFloat("_TunnelRadius"));
		Assert.Equal(v.Average(), mesh.bounds.center.y, 4);
	}

	[Fact]
	public void TunnelKnowsTheSectionThePlayerEntered()
	{
		// 5 × 22.5 + 11 = 123.5 degrees, which falls inside section 5's span of 112.5 to 135.
		GameObject stone = Walker("Untagged", 5 * 22.5f + 11);
		GameObject player = Walker("Player", 0);
		player.transform.position = 10 * Vector3.up;
		UnderworldTunnel tunnel = Tunnel();
		Host.Run(0.1f);
		// Ten units above the ring, the player is in no section, which gives -1.
		Assert.Equal(-1, tunnel.currentSection);
		player.transform.position = stone.transform.position;
		Host.Run(0.1f);
		Assert.Equal(5, tunnel.currentSection);
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void TurnaroundTellsItsObjectAndReleases(bool receiver)
	{
		Levels.MainCamera();
		UnderworldTurnaroundAction turn = Action<UnderworldTurnaroundAction>("Turnaround");
		Turner turner = receiver ? turn.gameObject.AddComponent<Turner>() : null;
		Go(turn.GetComponent<Actor>());
		// The turn is passed to the object's OnTurnAction once, and only when something there
		// answers it.
		Assert.Equal(receiver ? 1 : 0, turner?.turns ?? 0);
		Assert.Empty(heard);
		Host.Run(1);
		// The actor is released a second later, which clears its active action.
		Assert.Equal(new[] { "actor-release" }, heard);
		Assert.Null(turn.actor.activeAction);
	}

	[Fact]
	public void LeavingTheTunnelSavesThePlaceAndTravels()
	{
		Levels.RegisterAll();
		Levels.Root("_InputManager").AddComponent<InputManager>();
		Levels.FadingCamera();
		Levels.SceneManagers();
		AudioReverbFilter reverb = Levels.Root("Sounds").AddComponent<AudioReverbFilter>();
		reverb.gameObject.AddComponent<UnderworldSounds>().reverb = reverb;
		UnderworldLoadSceneAction exit = Action<UnderworldLoadSceneAction>("Hotmk Exit");
		exit.destinationSceneName = "Hotmk";
		exit.incrementSceneNumber = exit.saveSceneName = false;
		Go(exit.GetComponent<Actor>());
		Assert.False(reverb.enabled);
		Assert.Equal(new[] { "underworld-load-scene" }, heard);
		SaveGame.LoadOrCreateSaveGame();
		Assert.Equal("Hotmk Exit", GameStateManager.main.GetGameVar("underworld-location").ToString());
		// The scene name is queued only a second after the exit, with titles on.
		Assert.Equal("", GlobalPersistentState.Get().sceneNameToLoad);
		Host.Run(1);
		Assert.Equal("Hotmk", GlobalPersistentState.Get().sceneNameToLoad);
		Assert.True(GlobalPersistentState.Get().showTitles);
		Assert.True(Host.RunUntil(() => Application.loadedLevelName == "TitleScene", 3));
		Host.Run(1.1f);
		Assert.Equal("SCENE 1|HOTMK", Shown());
		// With saveSceneName off, the saved current scene stays GasStation. With no increment, the
		// card reads SCENE 1.
		Assert.Equal("GasStation", GameStateManager.main.GetGameVar("current-scene-name").ToString());
		Assert.True(Host.RunUntil(() => Application.loadedLevelName == "Hotmk", 6));
	}

	[Fact]
	public void NoiseSamplesWrapBothWays()
	{
		Noise1 noise = new Noise1(3);
		noise.samples = new[] { 1f, 2f, 3f };
		// Indices wrap modulo the 3 samples in both directions: -1 gives 3, 3 gives 1, and -5
		// gives index 1, which is 2.
		Assert.Equal(new[] { 3f, 1f, 3f, 1f, 2f }, new[] { -1, 0, 2, 3, -5 }.Select(noise.Sample));
	}
}
