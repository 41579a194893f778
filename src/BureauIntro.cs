/*
 * Decides at scene start whether to play Lula's intro: ForceRunIntro always does, ForceSkipIntro
 * never does, and Default does only until "bureau-saw-lula-intro" is set; when skipped, the intro
 * object is hidden and "act-two-started" is recorded. Ending the intro hides the cursor, records
 * that flag and, four seconds later, reloads the Bureau scene without incrementing the scene
 * number, so the next load takes the skip branch. A separate event blends the camera out to the
 * interruption view.
 */
using UnityEngine;

public class BureauIntro : MonoBehaviour {
  public enum BureauIntroDebug {
    Default,
    ForceSkipIntro,
    ForceRunIntro
  }

  public BureauIntroDebug introDebug;
  public CameraActor cameraActor;

  public GameObject lulaIntro;
  public GameObject lulaDeskWorker;

  public GameObject rick;
  public GameObject carrington;

  public TextAsset introConversationFile;
  public Vector2 dialogPosition;

  private void Start() {
    if (introDebug == BureauIntroDebug.ForceRunIntro ||
      (introDebug == BureauIntroDebug.Default && 
       !GameStateManager.main.CheckCondition("bureau-saw-lula-intro"))) {
      SetupLulaIntro();
    } else {
      lulaIntro.SetActive(false);
      GameStateManager.main.SetGameVar("act-two-started", "true");
    }

    EventManager.AddEventListener(
      "end-lula-intro",
      delegate { 
        InputManager.main.CurrentMouseState.CursorState = MouseCursorState.Hide;
        PauseMenu.main.defaultCursorState = MouseCursorState.Hide;
        GameStateManager.main.SetGameVar("bureau-saw-lula-intro", "true");

        StartCoroutine(
          TimeUtils.Delay(
            delegate { 
              SceneChangeManager.main.TravelToScene(
                "Bureau", incrementSceneNumber: false);
            }, 4
          )
        );
      }
    );

    EventManager.AddEventListener(
      "lula-intro-camera-out",
      delegate { 
        CameraRig.main.Blend("LulaInterruption", 1.0f, 10.0f);
      }
    );
  }

  /// <summary>
  /// Stages the intro on a timeline: one frame in, office and outside audio are muted and saving
  /// disabled; the screen fades in over two seconds with the marker locked and the camera on the
  /// intro view; office audio fades back in from two seconds; at five seconds the game cursor
  /// returns and the conversation starts.
  /// </summary>
  private void SetupLulaIntro() {
    lulaDeskWorker.gameObject.SetActive(false);

    StartCoroutine(
      TimeUtils.DelayOneFrame(delegate {
        AudioManager.SetTagVolume("office", 0);
        AudioManager.SetTagVolume("outside", 0);
        EventManager.TriggerEvent("disable-save");
      })
    );

    Cursor.main.EnterScreenSpace();
    StartCoroutine(
      Camera.main.GetComponent<CameraFader>().FadeIn(2.0f)
    );
    
    Marker.main.Lock();

    CameraRig.main.Blend("LulaIntro", 1.0f, 0f);
    cameraActor.followerCollider = lulaIntro.collider;

    InputManager.main.CurrentMouseState.CursorState = MouseCursorState.Hide;
    PauseMenu.main.defaultCursorState = MouseCursorState.Hide;

    AudioManager.instance.audioListenerTargetTransform = lulaIntro.transform;

    StartCoroutine(
      TimeUtils.Delay(
        delegate { AudioManager.FadeInTag("office", 5f); }, 2f)
    );

    StartCoroutine(
      TimeUtils.Delay(
        delegate {
          InputManager.main.CurrentMouseState.CursorState = 
            MouseCursorState.GameCursor;

          PauseMenu.main.defaultCursorState = 
          MouseCursorState.GameCursor;

          DialogManager.LoadAndStartConversation(
            introConversationFile,
            dialogPosition,
            0, true, false);
        }, 5f)
    );

    // Carrington appears if the "one:met-carrington" condition holds, Rick otherwise.
    if (GameStateManager.main.CheckCondition("one:met-carrington")) {
      carrington.SetActive(true);
    } else {
      rick.SetActive(true);
    }
  }
}
