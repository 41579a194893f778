/*
 * Drives Lula's desk animations from dialogue events. Start caches the clip states, poses the note
 * on its drawer clip by playing, sampling and stopping it, and registers listeners that cross-fade
 * her clips. The On-prefixed methods act on her props instead, opening the folder, playing the
 * note clip or hiding the note.
 */
using UnityEngine;

public class BureauLula : MonoBehaviour {
  public Transform folderObject;
  public Transform noteObject;

  protected AnimationState idle;
  protected AnimationState writing;
  protected AnimationState rick;
  protected AnimationState drawer;
  protected AnimationState folder;
  protected AnimationState sketchbook;
  protected AnimationState stamp;

  protected bool openedFolder;

  public void Start() {
    idle = animation["BureauLulaIdle"];
    writing = animation["BureauLulaWriting"];
    rick = animation["BureauLulaRick"];
    drawer = animation["BureauLulaDrawer"];
    folder = animation["BureauLulaFolder"];
    sketchbook = animation["BureauLulaSketchbook"];
    stamp = animation["BureauLulaStamp"];

    // Sampling then stopping applies the clip's current pose without letting it play on.
    noteObject.animation.Play("BureauLulaNoteDrawer");
    noteObject.animation.Sample();
    noteObject.animation.Stop();

    EventManager.AddEventListener("lula-put-away-letter", PutAwayLetter);
    EventManager.AddEventListener("lula-open-folder", OpenFolder);
    EventManager.AddEventListener("lula-stamp", Stamp);
    EventManager.AddEventListener("lula-look-at-rick", LookAtRick);
    EventManager.AddEventListener("lula-look-at-desk", LookAtDesk);
    EventManager.AddEventListener("lula-write", Write);
  }

  public void PutAwayLetter() {
    animation.CrossFade(drawer.name, 0.5f);
  }

  public void OpenFolder() {
    // The folder opens only once, and Stamp does nothing until it has.
    if (!openedFolder) {
      animation.CrossFade(folder.name, 0.5f);
      openedFolder = true;
    }
  }

  public void Stamp() {
    if (openedFolder) {
      animation.CrossFade(stamp.name, 0.5f);
    }
  }

  /// <summary>
  /// Looking at Rick or the desk and writing cross-fade over one second; the desk prop clips use
  /// half a second.
  /// </summary>
  public void LookAtRick() {
    animation.CrossFade(rick.name, 1f);
  }

  public void LookAtDesk() {
    animation.CrossFade(idle.name, 1f);
  }

  public void Write() {
    animation.CrossFade(writing.name, 1f);
  }

  public void OnStartIdle() {
    animation.CrossFade(idle.name, 0.5f);
  }

  public void OnOpenFolder() {
    folderObject.animation.Play("BureauLulaFolderOpen");
  }

  public void OnStartNote() {
    noteObject.animation.Play("BureauLulaNoteDrawer");
  }

  public void OnHideNote() {
    noteObject.gameObject.SetActive(false);
  }
}
