/*
 * Plays single Spine animations by name and logs input and animation callbacks, including each
 * completion. Start fetches the SkeletonAnimation and subscribes the start, complete and event
 * callbacks, so PlayAnimation must not be called before Start. Haptic triggers device vibration.
 */
using System.Collections.Generic;
using UnityEngine;

public class Player2 : MonoBehaviour {
    public List<string> animationList;
    private Spine.Unity.SkeletonAnimation skelAnimation;

    public Dictionary<string, bool> animationLoopDic = new Dictionary<string, bool>();

    void Start() {
        skelAnimation = GetComponent<Spine.Unity.SkeletonAnimation>();

        skelAnimation.state.Start += OnStart;
        skelAnimation.state.Complete += OnComplete;
        skelAnimation.state.Event += OnEvent;
    }

    /// <summary>
    /// Plays the animation once on track 0 and also writes the name into AnimationName. Empty names
    /// are ignored.
    /// </summary>
    public void PlayAnimation(string aniName) {
        if (aniName.Length < 1) {
            return;
        }

        skelAnimation.state.SetAnimation(0, aniName, false);

        skelAnimation.AnimationName = aniName;
    }

    void Update() {
    }

    void OnStart(Spine.TrackEntry te) {
        Debug.Log("OnStart --- " + te.ToString());
    }

    void OnEnd(Spine.TrackEntry te) {
        Debug.Log("OnEnd --- " + te.ToString());
    }

    void OnComplete(Spine.TrackEntry te) {
        Debug.Log("OnComplete --- " + te.ToString());
    }

    void OnDispose(Spine.TrackEntry te) {
        Debug.Log("OnDispose --- " + te.ToString());
    }

    /// <summary>
    /// Logs every Spine event, and adds a second log line for events named idle.
    /// </summary>
    void OnEvent(Spine.TrackEntry entry, Spine.Event e) {
        Debug.Log("OnEvent --- " + e.ToString());
        if (e.Data.Name == "idle") {
            Debug.Log("Play a footstep sound!");
        }
    }

    public void Haptic() {
        Vibration.Vibrate();
    }
    public void OnPress() {
        Debug.Log(" Player OnPress ");
    }
    public void OnDown() {
        Debug.Log(" Player OnDown ");
    }
    public void OnPressedValue(float val) {
        Debug.Log(" Player OnPress " + val);
    }
    public void OnUp() {
        Debug.Log(" Player OnUp ");
    }
}
