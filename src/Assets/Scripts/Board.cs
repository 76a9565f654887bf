/*
 * Drives one board's Spine skeleton and plays sounds as its animations start or raise events.
 * Awake caches the SkeletonAnimation, initializes it and subscribes to its start, complete and
 * event callbacks, so PlayAnimation and the queries work only after Awake. Crash animations play
 * the board's own crash sound or a fixed hit sound, and each sound is gated on the game
 * controller's playSound flag.
 */
using UnityEngine;

public class Board : MonoBehaviour {
    private Spine.Unity.SkeletonAnimation ska;
    [SerializeField] private GameController gameCtrl;
    
    [SerializeField] private string crashSound = string.Empty;
    
    /// <summary>
    /// Replaces whatever runs on track 0. An empty name is ignored, and a null name would throw on
    /// Length.
    /// </summary>
    public void PlayAnimation(string aniName, bool loop) {        
        if(aniName.Length < 1) {
            return;
        }        
        ska.state.SetAnimation(0, aniName, loop);      
    }
    
    void Awake() {      
        ska = GetComponent<Spine.Unity.SkeletonAnimation>();                                        
        ska.Initialize(true);
        ska.state.Start += OnStart;
        ska.state.Complete += OnComplete;
        ska.state.Event += OnEvent;
    }
    void OnEnable() {
    }
    
    public string GetCrashSound() {
        return crashSound;
    }
        
    public string GetAnimationName() {
        return ska.AnimationName;
    }
    /// <summary>
    /// Returns true only while the skeleton's current animation name is exactly action_no.
    /// </summary>
    public bool CantStrike() {
        if("action_no" == ska.AnimationName) {
            return true;
        }
        return false;
    }
    
    /// <summary>
    /// crash_a and crash_a_double use the serialized crashSound, while crash_b always uses the
    /// fixed fevertime_hit sound.
    /// </summary>
    void OnStart(Spine.TrackEntry te) {
        string name = te.animation.name;
        if("crash_a" == name || "crash_a_double" == name) {
            if(gameCtrl.playSound)
                AudioManager.Main.PlayNewSound(crashSound, false, false, null);
        } else if("crash_b" == name) {
            if(gameCtrl.playSound)
                AudioManager.Main.PlayNewSound("fevertime_hit", false, false, null);
        }
    }   
    void OnComplete(Spine.TrackEntry te) {
        string name = te.animation.name;
        if("enter" == name) {
        } 
    }    
    void OnEvent(Spine.TrackEntry entry, Spine.Event e) {
        if("fevertime_hit" == e.Data.Name) {
            if(gameCtrl.playSound)
                AudioManager.Main.PlayNewSound("fevertime_hit", false, false, null);
        } 
    }
}
