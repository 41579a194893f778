using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// String-keyed event bus. Listeners are called in the order they were added. They belong to the scene
/// they were added in: once that scene is unloaded they are dropped, since they hold its objects.
/// </summary>
public static class EventManager {
	private class Listener {
		public Action action;
		public bool once;
		public GameObject scene;
	}

	private static Dictionary<string, List<Listener>> listeners = new Dictionary<string, List<Listener>>();

	// An object of the current scene; it goes when the scene is unloaded, and its listeners with it.
	private static GameObject sceneMarker;

	public static void AddEventListener( string name, Action listener ) {
		AddEventListener( name, listener, false );
	}

	/// <summary>
	/// With once set, the listener is removed the first time it is called.
	/// </summary>
	public static void AddEventListener( string name, Action listener, bool once ) {
		if ( sceneMarker == null ) {
			sceneMarker = new GameObject( "_EventManagerScene" );
		}
		if ( !listeners.ContainsKey( name ) ) {
			listeners[name] = new List<Listener>();
		}
		listeners[name].Add( new Listener { action = listener, once = once, scene = sceneMarker } );
	}

	/// <summary>
	/// Calls every listener of that name; a listener may add listeners and trigger events.
	/// </summary>
	public static void TriggerEvent( string name ) {
		List<Listener> named;
		if ( string.IsNullOrEmpty( name ) || !listeners.TryGetValue( name, out named ) ) {
			return;
		}
		foreach ( Listener listener in named.ToArray() ) {
			if ( listener.scene == null || listener.once ) {
				named.Remove( listener );
			}
			if ( listener.scene != null ) {
				listener.action();
			}
		}
	}
}
