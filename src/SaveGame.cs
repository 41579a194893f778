/*
 * Loads and saves game variables held in GameStateManager.main.gameVariables, keyed as
 * "act:variable". The constructor rebuilds that dictionary from the defaults XML.
 * LoadOrCreateSaveGame then either overlays the values from the save file or writes the defaults
 * to a new file, and stores the object in GlobalPersistentState. Writing groups the variables by
 * act under one save element. GameStateManager.main and its gameVariablesXmlFile must exist before
 * a SaveGame is made.
 */
using UnityEngine;
using System;
using System.Xml;
using System.Linq;
using System.IO;
using System.Collections.Generic;

public class SaveGame {
	public string saveFilePath;

	public SaveGame( string saveFilePath ) {
		this.saveFilePath = saveFilePath;
		
		// Building any SaveGame replaces the whole dictionary, so values held only in memory are
		// lost.
		CreateEmptyGameState();
	}

	public static void LoadOrCreateSaveGame() {
		// A missing file is created at once from the defaults just loaded.
		SaveGame saveGame = new SaveGame( Path.Combine( GetSaveFolder(), "save.krz"  ) );
		if ( File.Exists( saveGame.saveFilePath ) ) {
			saveGame.ReadGameStateFromSaveFile();
		} else {
			saveGame.WriteGameStateToSaveFile();
		}
		GlobalPersistentState.Get().saveGame = saveGame;
	}

	public static string GetSaveFolder() {
		string saveFolder;

		// The macOS editor adds a Documents folder below the Personal folder; other platforms put
		// the game folder straight under Personal.
		if ( Application.platform == RuntimePlatform.OSXEditor ) {
			saveFolder = Path.Combine( Path.Combine( Environment.GetFolderPath( Environment.SpecialFolder.Personal ), "Documents" ), "KentuckyRouteZero" );
		} else {
			saveFolder = Path.Combine( Environment.GetFolderPath( Environment.SpecialFolder.Personal ), "KentuckyRouteZero" );
		}

		if ( !Directory.Exists( saveFolder ) ) {
			// CreateDirectory also creates any missing parent folders.
			Directory.CreateDirectory( saveFolder );
		}

		return saveFolder;
	}

	public void ResetSaveDataForAct( string actName ) {
		foreach ( string key in GameStateManager.main.gameVariables.Keys ) {
			// Resets only the keys whose act part, as ParseActName returns it, equals actName.
			if ( GameStateManager.ParseActName( key ) == actName ) {
				GameStateManager.main.ResetGameVarToDefault(key);
			}
		}
	}

	public void CreateEmptyGameState() {
		GameStateManager.main.gameVariables = new Dictionary<string, GameVariable>();

		XmlDocument doc = new XmlDocument();
		doc.LoadXml( GameStateManager.main.gameVariablesXmlFile.text );

		// Only act elements that are direct children of the root element are read.
		XmlNodeList actNodes = doc.DocumentElement.SelectNodes( "act" );
		foreach ( XmlNode actNode in actNodes ) {
			string actName = actNode.Attributes["name"].Value;

			XmlNodeList varNodes = actNode.SelectNodes( "variable" );
			foreach ( XmlNode varNode in varNodes ) {
				// Act "a" with variable "x" gives the key "a:x"; a missing name or default
				// attribute makes this line throw.
				GameVariable gameVar = GameStateManager.main.SetGameVar( actName + ":" + varNode.Attributes["name"].Value, varNode.Attributes["default"].Value, dirty: false );
				// The default is taken from what SetGameVar stored, so later resets return that
				// value.
				gameVar.defaultValue = gameVar.stringValue;
			}
		}
	}

	public void WriteGameStateToSaveFile() {
		// Gathers each distinct act name once, in the order the keys are first seen.
		List<string> actNamesInUse = new List<string>();

		foreach ( string key in GameStateManager.main.gameVariables.Keys ) {
			string actName = GameStateManager.ParseActName( key );
			if ( !actNamesInUse.Contains( actName ) ) {
				actNamesInUse.Add( actName );
			}
		}	

		XmlWriterSettings xmlWriterSettings = new XmlWriterSettings();
		xmlWriterSettings.Indent = true;

		using ( XmlWriter writer = XmlWriter.Create( saveFilePath, xmlWriterSettings ) ) {
			writer.WriteStartDocument();
			writer.WriteComment( "Warning: spoilers below. Happy hacking." );
			writer.WriteStartElement ( "save" );
			foreach ( string actName in actNamesInUse ) {
				writer.WriteStartElement ( "act" );
				writer.WriteAttributeString( "name", actName );
				
				// Each act scans every key and writes only those belonging to it, so every
				// variable is written exactly once.
				foreach ( string key in GameStateManager.main.gameVariables.Keys ) {
					GameVariable gameVar = GameStateManager.main.GetGameVar( key );
					if ( GameStateManager.ParseActName( key ) == actName ) {
						writer.WriteStartElement ( "variable" );
							writer.WriteAttributeString( "name", GameStateManager.ParseVarName( key ) );
							writer.WriteAttributeString( "value", gameVar.ToString() );
						writer.WriteEndElement();
					}
				}

				writer.WriteEndElement();
			}
			writer.WriteEndElement();
			writer.WriteEndDocument();
		}
	}

	public void ReadGameStateFromSaveFile() {
		XmlDocument doc = new XmlDocument();
		// With no resolver, external DTDs and entities referenced by the file are not fetched.
		doc.XmlResolver = null;
		doc.Load( saveFilePath );

		XmlNodeList actNodes = doc.DocumentElement.SelectNodes( "act" );

		foreach ( XmlNode actNode in actNodes ) {
			string actName = actNode.Attributes["name"].Value;

			XmlNodeList varNodes = actNode.SelectNodes( "variable" );
			foreach ( XmlNode varNode in varNodes )	{
				// Only variables listed in the file are set, so any others keep the defaults from
				// construction.
				GameStateManager.main.SetGameVar( actName + ":" + varNode.Attributes["name"].Value, varNode.Attributes["value"].Value, dirty: false );
			}
		}
	}
}
