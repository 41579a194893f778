using UnityEngine;
using System;
using System.Collections.Generic;
using System.Xml;

/// <summary>
/// Holds the acts, the current act and the game variables, keyed "act:variable". Comes with the first
/// scene and is kept across scene loads. A variable set with dirty is written to the save at the end
/// of the frame, unless "disable-save" has turned that off for the scene; Save() always writes.
/// </summary>
public class GameStateManager : MonoBehaviour {
	public enum Act {
		ActOne,
		ActTwo
	}

	public static GameStateManager main;

	public TextAsset gameVariablesXmlFile;
	public TextAsset actsXmlFile;
	public TextAsset sceneTitlesXmlFile;

	[HideInInspector]
	public Dictionary<Act, ActData> allActData;
	[HideInInspector]
	public Dictionary<string, string> sceneNameMap;
	[HideInInspector]
	public Dictionary<string, GameVariable> gameVariables = new Dictionary<string, GameVariable>();

	private ActData currentAct;
	private bool saveEnabled = true;
	private bool dirty;

	public ActData currentActData {
		get { return currentAct; }
		set { currentAct = value; }
	}

	void Awake() {
		// A second copy arriving with a newly loaded scene destroys itself, like GlobalPersistentState.
		if ( main != null && main != this ) {
			Destroy( this.gameObject );
			return;
		}
		main = this;
		DontDestroyOnLoad( this.gameObject );

		LoadActs();
		LoadSceneTitles();
		currentAct = allActData[Act.ActOne];
		AddSaveListeners();
	}

	/// <summary>
	/// Each scene starts with saving on, and its listeners go with the scene before.
	/// </summary>
	void OnLevelWasLoaded( int level ) {
		saveEnabled = true;
		AddSaveListeners();
	}

	private void AddSaveListeners() {
		EventManager.AddEventListener( "disable-save", () => { saveEnabled = false; } );
		EventManager.AddEventListener( "enable-save", () => { saveEnabled = true; } );
	}

	void LateUpdate() {
		if ( dirty && saveEnabled && GlobalPersistentState.main != null && GlobalPersistentState.main.saveGame != null ) {
			Save();
		}
	}

	private void LoadActs() {
		allActData = new Dictionary<Act, ActData>();
		XmlDocument doc = new XmlDocument();
		doc.LoadXml( actsXmlFile.text );
		foreach ( XmlNode actNode in doc.DocumentElement.SelectNodes( "act" ) ) {
			ActData act = new ActData();
			act.actName = actNode.Attributes["name"].Value;
			act.verboseActName = actNode.Attributes["verbose-name"].Value;
			act.firstSceneName = actNode.Attributes["first-scene"].Value;
			act.showInitialTitles = actNode.Attributes["show-initial-titles"].Value == "true";
			act.overworldSceneName = actNode.Attributes["overworld-scene"].Value;
			act.underworldSceneName = actNode.Attributes["underworld-scene"].Value;
			act.endingSceneName = actNode.Attributes["ending-scene"].Value;
			allActData[(Act) Enum.Parse( typeof( Act ), actNode.Attributes["id"].Value )] = act;
		}
	}

	private void LoadSceneTitles() {
		sceneNameMap = new Dictionary<string, string>();
		XmlDocument doc = new XmlDocument();
		doc.LoadXml( sceneTitlesXmlFile.text );
		foreach ( XmlNode sceneNode in doc.DocumentElement.SelectNodes( "scene" ) ) {
			sceneNameMap[sceneNode.Attributes["level"].Value] = sceneNode.Attributes["title"].Value;
		}
	}

	/// <summary>
	/// A key without an act prefix is the current act's variable.
	/// </summary>
	public static string ParseActName( string key ) {
		int colon = key.IndexOf( ':' );
		return ( colon < 0 ) ? main.currentActData.actName : key.Substring( 0, colon );
	}

	public static string ParseVarName( string key ) {
		return key.Substring( key.IndexOf( ':' ) + 1 );
	}

	private static string FullKey( string key ) {
		return ParseActName( key ) + ":" + ParseVarName( key );
	}

	public GameVariable SetGameVar( string key, string value, bool dirty = true ) {
		string fullKey = FullKey( key );
		GameVariable gameVar;
		if ( !gameVariables.TryGetValue( fullKey, out gameVar ) ) {
			gameVar = new GameVariable();
			gameVariables[fullKey] = gameVar;
		}
		gameVar.SetValueFromString( value );
		this.dirty |= dirty;
		return gameVar;
	}

	/// <summary>
	/// Null for a variable that was never set.
	/// </summary>
	public GameVariable GetGameVar( string key ) {
		GameVariable gameVar;
		gameVariables.TryGetValue( FullKey( key ), out gameVar );
		return gameVar;
	}

	public void ValidateGameVar( string name ) {
		if ( !gameVariables.ContainsKey( FullKey( name ) ) ) {
			throw new Exception( "Unknown game variable '" + name + "'" );
		}
	}

	public void ResetGameVarToDefault( string key ) {
		GameVariable gameVar = GetGameVar( key );
		gameVar.SetValueFromString( gameVar.defaultValue );
	}

	public void Save() {
		dirty = false;
		GlobalPersistentState.Get().saveGame.WriteGameStateToSaveFile();
	}

	/// <summary>
	/// "+" joins terms that must all hold; a "!" before a term negates it. A term holds when its
	/// variable is "true"; an unset variable does not hold.
	/// </summary>
	public bool CheckCondition( string condition ) {
		foreach ( string term in condition.Split( '+' ) ) {
			bool negated = term.StartsWith( "!" );
			GameVariable gameVar = GetGameVar( negated ? term.Substring( 1 ) : term );
			bool holds = ( gameVar != null && gameVar.ToBoolean() );
			if ( holds == negated ) {
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Gives ifEmpty for a null or empty condition.
	/// </summary>
	public bool CheckCondition( string condition, bool ifEmpty ) {
		if ( string.IsNullOrEmpty( condition ) ) {
			return ifEmpty;
		}
		return CheckCondition( condition );
	}

	/// <summary>
	/// The title card's heading.
	/// </summary>
	public string GetSceneNumberText() {
		return "SCENE " + GetGameVar( "scene-number" );
	}

	public string GetSceneTitleForLevelName( string levelName ) {
		return sceneNameMap[levelName];
	}
}
