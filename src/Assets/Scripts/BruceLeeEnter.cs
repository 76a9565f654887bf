using UnityEngine;

/// <summary>
/// Plays the character's entrance animation and hands control on when it starts and when it
/// finishes. When enter starts, help mode shows the how-to-play screen; otherwise, only round 1 of
/// stage 1 triggers the ready-go sequence. When enter completes, both the in-game UI and the NPC
/// controller are notified. Awake subscribes only the start and complete callbacks.
/// </summary>
public class BruceLeeEnter : MonoBehaviour {    
    [SerializeField] private GameController gameCtrl;
    [SerializeField] private InGame ingame;
    public NPCController npc;
    
    private Spine.Unity.SkeletonAnimation ska;       
    
    void Awake() {        
        ska = GetComponent<Spine.Unity.SkeletonAnimation>();        
        ska.Initialize(true);
        ska.state.Start += OnStart;
        ska.state.Complete += OnComplete;
    }
   
    public void Enter() {        
        PlayAnimation("enter", false);
    }
    void OnStart(Spine.TrackEntry te) {
        string name = te.animation.name;
        if("enter" == name) {
            if(gameCtrl.GetHelp()) {
                ingame.ShowHowToPlay(true);
            } else {
                int round = gameCtrl.GetRound();
                int stage = gameCtrl.GetStage();
                if(round == 1 && stage == 1) {
                    ingame.ReadyGo();
                }
            }            
        }
    }   
    /// <summary>
    /// Completion is reported to the in-game UI first and then to the NPC controller.
    /// </summary>
    void OnComplete(Spine.TrackEntry te) {
        string name = te.animation.name;
        if("enter" == name) {
            ingame.BruceLeeEnterCompletete();
            npc.BruceLeeEnterCompletete();
        }
    }    
    void OnEvent(Spine.TrackEntry entry, Spine.Event e) {   
        Debug.Log("OnEvent --- " + e.ToString());
        if(e.Data.Name == "idle") {
            Debug.Log("Play a footstep sound!");
        }
    }
    
    
    public void PlayAnimation(string aniName, bool loop) {        
        if(aniName.Length < 1) {
            return;
        }        
        ska.state.SetAnimation(0, aniName, loop);      
    }    
}
