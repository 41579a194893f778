using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The scenes on the boot path, built with the game's own classes as their scene files would be: the
/// objects are made inactive, their inspector values set, then all woken at once, as a scene loads.
/// </summary>
public static class Levels
{
	public const string First = "InitialScene";

	static readonly List<GameObject> sleeping = new List<GameObject>();

	public static void RegisterAll()
	{
		Host.RegisterLevel(First, InitialScene);
		Host.RegisterLevel("ActSelectionScreen", ActSelectionScreen);
		Host.RegisterLevel("TitleScene", TitleScene);
	}

	/// <summary>A root object of the scene being built, woken by Wake.</summary>
	public static GameObject Root(string name)
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		sleeping.Add(go);
		return go;
	}

	/// <summary>Awake and OnEnable for every root made since the last call.</summary>
	public static void Wake()
	{
		GameObject[] roots = sleeping.ToArray();
		sleeping.Clear();
		foreach (GameObject go in roots) go.SetActive(true);
	}

	public static Camera MainCamera()
	{
		GameObject go = Root("Main Camera");
		go.tag = "MainCamera";
		return go.AddComponent<Camera>();
	}

	/// <summary>
	/// A TextRenderer at the centre of the screen, with a plain layer and one layer per token, each a
	/// GUIText on a child object.
	/// </summary>
	public static TextRenderer Text(GameObject go, params string[] tokens)
	{
		go.transform.position = new Vector3(0.5f, 0.5f, 0);
		TextRenderer text = go.AddComponent<TextRenderer>();
		List<TextRendererLayer> layers = new List<TextRendererLayer>();
		foreach (string token in new[] { "" }.Concat(tokens))
		{
			GameObject layerObject = new GameObject("Layer" + token);
			layerObject.transform.parent = go.transform;
			layerObject.transform.localPosition = Vector3.zero;
			layers.Add(new TextRendererLayer { token = token, guiText = layerObject.AddComponent<GUIText>() });
		}
		text.layers = layers.ToArray();
		return text;
	}

	/// <summary>The game state with its data files, as the first scene holds it.</summary>
	public static GameStateManager GameState()
	{
		GameStateManager state = Root("_GameStateManager").AddComponent<GameStateManager>();
		state.gameVariablesXmlFile = (TextAsset)Resources.Load("GameVariables", typeof(TextAsset));
		state.actsXmlFile = (TextAsset)Resources.Load("Acts", typeof(TextAsset));
		state.sceneTitlesXmlFile = (TextAsset)Resources.Load("SceneTitles", typeof(TextAsset));
		return state;
	}

	/// <summary>A main camera with its screen fader, as the scenes that change scenes have.</summary>
	public static CameraFader FadingCamera()
	{
		CameraFader fader = MainCamera().gameObject.AddComponent<CameraFader>();
		fader.blackTexture = (Texture2D)Resources.Load("Black", typeof(Texture2D));
		return fader;
	}

	/// <summary>
	/// The managers of a scene that travels: the scene changer, the audio and the pause menu with its
	/// notes. AudioManager wants the main camera made first.
	/// </summary>
	public static PauseMenu SceneManagers()
	{
		Root("_SceneChangeManager").AddComponent<SceneChangeManager>();
		Root("_AudioManager").AddComponent<AudioManager>();
		PauseMenu pause = Root("PauseMenu").AddComponent<PauseMenu>();
		pause.notesXmlFile = (TextAsset)Resources.Load("GameNotes", typeof(TextAsset));
		return pause;
	}

	static void InitialScene()
	{
		MainCamera();
		GameState();
		Root("_InputManager").AddComponent<InputManager>();
		Root("InitialSceneSetup").AddComponent<InitialSceneSetup>();
		GameObject title = Root("Title");
		InitialSceneTitleText titleText = title.AddComponent<InitialSceneTitleText>();
		titleText.headingTextRenderer = Text(title);
		Wake();
	}

	// The act menu; nothing pauses there.
	static void ActSelectionScreen()
	{
		FadingCamera();
		SceneManagers().canPause = false;
		Root("SelectActInterface").AddComponent<SelectActInterface>();
		Wake();
	}

	// The title card between scenes: the heading at the centre, the sub-heading below it.
	static void TitleScene()
	{
		FadingCamera();
		GameObject title = Root("Title");
		TitleSceneTitleText titleText = title.AddComponent<TitleSceneTitleText>();
		titleText.headingTextRenderer = Text(title);
		GameObject subTitle = Root("SubTitle");
		titleText.subHeadingTextRenderer = Text(subTitle);
		subTitle.transform.position = new Vector3(0.5f, 0.4f, 0);
		Wake();
	}
}
