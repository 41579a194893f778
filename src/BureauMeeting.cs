/*
 * Runs a meeting slideshow whose brightness follows the bureau lighting blend; each
 * BureauMeetingSlide groups transforms whose _Albedo or _Alpha are set together. Start shows only
 * the first slide and starts AutoAdvance, which picks a random other slide after 2 to 8 seconds
 * whenever it is not halted, while numbered slide events pick one directly. Every change goes
 * through SetSlide or NextSlide, where switchingSlide blocks overlapping changes until
 * NextSlideCoroutine has faded the old slide out and the new one in.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class BureauMeetingSlide {
  public Transform[] albedo;
  public Transform[] alpha;

  public void SetActive(bool v) {
    foreach (Transform t in albedo) {
      t.gameObject.SetActive(v);
    }

    foreach (Transform t in alpha) {
      t.gameObject.SetActive(v);
    }
  }

  public void SetIntensity(float v) {
    foreach (Transform t in albedo) {
      t.renderer.material.SetFloat("_Albedo", v); 
    }

    foreach (Transform t in alpha) {
      t.renderer.material.SetFloat("_Alpha", v); 
    }
  }

  public void SetPosition(Vector3 p) {
    foreach (Transform t in albedo) {
      t.localPosition = p;
    }

    foreach (Transform t in alpha) {
      t.localPosition = p;
    }
  }
}

public class BureauMeeting : MonoBehaviour {
  public static float minSlideDuration = 2f;
  public static float maxSlideDuration = 8f;

  public BureauMeetingSlide[] slides;
  public Actor slideActor;

  public BureauWorkerTrigger workerTrigger;

  public Transform poi;
  public Transform screenPoi;
  public Transform callPoi;

  [HideInInspector]
  public int slideIndex;
  [HideInInspector]
  public bool switchingSlide;
  [HideInInspector]
  public bool suppressSlideActor;
  [HideInInspector]
  public bool autoAdvance = false;
  [HideInInspector]
  public int nextSlide;

  /// <summary>
  /// Pauses while auto-advance is off, while the lights count as on, during a slide change, or
  /// while the slide actor is suppressed.
  /// </summary>
  public bool haltAutoAdvance {
    get {
      return !autoAdvance || lightsOn || switchingSlide || suppressSlideActor;
    }
  }

  public float lightLevel {
    get {
      return Lerp.Linear(
        0, 1, 
        BureauLighting.main.blend, 
        0.8f, 0.1f
      );
    }
  }

  /// <summary>
  /// Below a blend of 0.8 the lights count as on, which also suppresses the slide actor and points
  /// the poi at callPoi instead of the screen.
  /// </summary>
  public bool lightsOn {
    get {
      return BureauLighting.main.blend < 0.8f;
    }
  }

  public void Start () {
    EventManager.AddEventListener("meeting-resume", OnMeetingResume);
    EventManager.AddEventListener("finish-slide", OnFinishSlide);
    EventManager.AddEventListener("slide-1", OnSlide1);
    EventManager.AddEventListener("slide-2", OnSlide2);
    EventManager.AddEventListener("slide-3", OnSlide3);
    EventManager.AddEventListener("slide-4", OnSlide4);
    EventManager.AddEventListener("slide-5", OnSlide5);
    EventManager.AddEventListener("slide-6", OnSlide6);
    EventManager.AddEventListener("slide-7", OnSlide7);
    EventManager.AddEventListener("slide-8", OnSlide8);
    EventManager.AddEventListener("slide-9", OnSlide9);
    EventManager.AddEventListener("slide-10", OnSlide10);
    EventManager.AddEventListener("slide-11", OnSlide10);
    EventManager.AddEventListener("slide-12", OnSlide10);
    EventManager.AddEventListener("slide-13", OnSlide10);
    EventManager.AddEventListener("slide-14", OnSlide10);
    EventManager.AddEventListener("slide-15", OnSlide10);
    EventManager.AddEventListener("slide-16", OnSlide10);

    // Starts at 1 so slide 0, matching slideIndex's initial 0, stays visible.
    for (int i = 1; i < slides.Length; i++) {
      slides[i].SetActive(false);
    }

    autoAdvance = true;
    StartCoroutine(AutoAdvance());
  }

  public void LateUpdate() {
    // While switching, NextSlideCoroutine sets the intensity, so it is not overwritten here.
    if (!switchingSlide) {
      slides[slideIndex].SetIntensity(lightLevel);
    }

    slideActor.suppress = lightsOn || suppressSlideActor;
    poi.transform.position = lightsOn ? callPoi.transform.position : 
      screenPoi.transform.position;
  }

  public void NextSlide() {
    if (!switchingSlide) {
      switchingSlide = true;
      // Wraps from the last slide back to 0.
      nextSlide = (slideIndex + 1) % slides.Length;
      StartCoroutine(NextSlideCoroutine());
    }
  }

  public void SetSlide(int n) {
    if (!switchingSlide) {
      switchingSlide = true;
      // Wraps n by the slide count, e.g. with 4 slides SetSlide(9) shows index 1.
      nextSlide = n % slides.Length;
      StartCoroutine(NextSlideCoroutine());
    }
  }

  public IEnumerator NextSlideCoroutine() {
    BureauMeetingSlide slide = slides[slideIndex];
    float time = 0f;

    while(true) {
      // Time runs ten times faster than real time, so each half lasts about 0.1 s, roughly six
      // frames at 60 fps; the old slide fades while moving to z 0.1.
      time += Time.deltaTime * 10f;

      slide.SetIntensity(Mathf.Lerp(1f, 0f, time) * lightLevel);
      slide.SetPosition(new Vector3(0, 0, time*0.1f));

      if (time >= 1f) {
        break;
      }

      yield return null;
    }

    // Position is restored before hiding so the slide reappears in place next time.
    slide.SetPosition(new Vector3(0, 0, 0));
    slide.SetActive(false);
    slideIndex = nextSlide;

    slide = slides[slideIndex];
    slide.SetActive(true);
    time = 0f;

    while (true) {
      time += Time.deltaTime * 10f;

      slide.SetIntensity(Mathf.Lerp(0f, 1f, time) * lightLevel);
      // The new slide fades in while moving from z -0.1 back to 0, scaled by the current light
      // level.
      slide.SetPosition(new Vector3(0, 0, (1-time)*-0.1f));

      if (time >= 1f) {
        break;
      }

      yield return null;
    }

    switchingSlide = false;
  }

  public IEnumerator AutoAdvance() {
    while(true) {
      while(haltAutoAdvance) {
        yield return null;
      }

      yield return (new WaitForSeconds(
        Random.Range(minSlideDuration, maxSlideDuration)));

      // Rechecked because the halting state can change during the random wait.
      if (haltAutoAdvance) {
        continue;
      }

      if (!switchingSlide && slides.Length > 1) {
        // Redraws until the index differs from the current one; the length check keeps this loop
        // from spinning with a single slide.
        int next = (int)(Random.value * slides.Length);

        while(next == slideIndex) {
          next = (int)(Random.value * slides.Length);
        }

        SetSlide(next);
      }
    }
  }

  public void OnMeetingStop() {
    suppressSlideActor = true;
  }

  public void OnMeetingResume() {
    suppressSlideActor = false;
    autoAdvance = true;
  }

  public void OnWatchSlide() {
    autoAdvance = false;
    workerTrigger.suppress = true;
  }

  /// <summary>
  /// Suppresses the slide actor, lets the worker trigger act again and sets its visitTime to
  /// infinity.
  /// </summary>
  public void OnFinishSlide() {
    suppressSlideActor = true;
    workerTrigger.suppress = false;
    workerTrigger.visitTime = Mathf.Infinity;
  }

  /// <summary>
  /// Events slide-1 to slide-9 show indices 0 to 8; slide-10 through slide-16 are all registered to
  /// OnSlide10 and show index 9.
  /// </summary>
  public void OnSlide1() { SetSlide(0); }
  public void OnSlide2() { SetSlide(1); }
  public void OnSlide3() { SetSlide(2); }
  public void OnSlide4() { SetSlide(3); }
  public void OnSlide5() { SetSlide(4); }
  public void OnSlide6() { SetSlide(5); }
  public void OnSlide7() { SetSlide(6); }
  public void OnSlide8() { SetSlide(7); }
  public void OnSlide9() { SetSlide(8); }

  public void OnSlide10() { SetSlide(9); }
  public void OnSlide11() { SetSlide(9); }
  public void OnSlide12() { SetSlide(9); }
  public void OnSlide13() { SetSlide(9); }
  public void OnSlide14() { SetSlide(9); }
  public void OnSlide15() { SetSlide(9); }
  public void OnSlide16() { SetSlide(9); }
}
