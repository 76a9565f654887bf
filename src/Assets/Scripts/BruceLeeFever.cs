using UnityEngine;

/// <summary>
/// Controls the character during fever play. Left and right inputs attack through the fever NPC
/// controller, and a timed chance window turns a left-and-right press pair into a combined attack.
/// Spine callbacks close the attack gate when an attack starts and reopen it when it completes,
/// while a separate critical-effect skeleton plays alongside the combined attack. The combined
/// attack's hit is delivered on the fever_fair_attack Spine event rather than at animation start.
/// StartFever resets every flag and hides the critical effect.
/// </summary>
public class BruceLeeFever : MonoBehaviour {    
    private GameController gameCtrl;
    
    private NPCBoards npcBoards;
    [SerializeField] private FeverGame feverGame;
    [SerializeField] private FeverNPCController feverNpcCtrl;
    /// <summary>
    /// Seconds the chance window waits for the second press after the first one.
    /// </summary>
    [SerializeField] private float chanceTime = 0.7f;
    
    
    private Spine.Unity.SkeletonAnimation ska;                   
    [SerializeField] private Spine.Unity.SkeletonAnimation criticalEffect;
    
    [SerializeField] private bool attackable;
    [SerializeField] private bool attackMiss;
    [SerializeField] private bool finishFever;
    [SerializeField] private bool chancePairAttack;
    
    private bool leftChancePress;
    private bool rightChancePress;
    /// <summary>
    /// Set to zero when fever_critical_fail starts and raised by one when it completes.
    /// </summary>
    private int fever_critical_fail_count;
    
    void Awake() {
        gameCtrl = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
        npcBoards = GameObject.FindGameObjectWithTag("NPCBoards").GetComponent<NPCBoards>();
        ska = GetComponent<Spine.Unity.SkeletonAnimation>();
        
        ska.Initialize(true);
        ska.state.Start += OnStart;
        ska.state.Complete += OnComplete;
        ska.state.Event += OnEvent;
        
        criticalEffect.Initialize(true);
        criticalEffect.state.Complete += OnCriticalComplete;
        attackMiss = false;        
    }
    
    public void StartFever() {
        PlayAnimation("fever_idle", true);                
        finishFever = false;
        attackMiss = false;        
        attackable = false;
        chancePairAttack = false;
        leftChancePress = false;
        rightChancePress = false;
        
        criticalEffect.gameObject.SetActive(false);
    }
       
    public void SetAttackable(bool attackable) {
        this.attackable = attackable;
    }    
    /// <summary>
    /// Opening the window cancels any pending timeout and plays the pair effect. In either case
    /// both press flags are cleared.
    /// </summary>
    public void SetChancePairAttack(bool chance) {
        chancePairAttack = chance;
        if(chance) {
            Timers.TimersManager.ClearTimer(EndChanceTime);
            feverGame.PlayPairEffect();
        }
        leftChancePress = false;
        rightChancePress = false;
    }
    /// <summary>
    /// Timer callback. If the window closes with only one side pressed, the NPC controller is told
    /// the pair timed out, and the window then closes.
    /// </summary>
    private void EndChanceTime() {
        if(chancePairAttack) {
            if(leftChancePress || rightChancePress) {
                feverNpcCtrl.PairWaitTimeOut();
            }
        }
        chancePairAttack = false;
        leftChancePress = false;
        rightChancePress = false;
    }
    /// <summary>
    /// During a chance window, a left press either completes the pair when right is already
    /// pressed, or records itself and restarts the chanceTime timer. Example with chanceTime 0.7:
    /// left at 0 s and right at 0.5 s runs FairAttack, but right at 0.8 s finds the window closed
    /// and falls through to a normal right attack.
    /// </summary>
    public void LeftAttack() {        
        if(chancePairAttack) {
            if(rightChancePress) {                
                chancePairAttack = false;
                leftChancePress = false;
                rightChancePress = false;
                FairAttack();
            } else {
                leftChancePress = true;
                Timers.TimersManager.ClearTimer(EndChanceTime);
                Timers.TimersManager.SetTimer(this, chanceTime, EndChanceTime);
            }
            return;
        }
        
        if(finishFever) {
            return;
        }
        if(!attackable) {
            return;
        }        
        string attackAnimationName = "fever_attack"; 
        PlayAnimation(attackAnimationName, false);
        // Rotating 180 degrees about Y flips the skeleton for a left attack, and RightAttack sets
        // it back to 0.
        this.gameObject.transform.rotation = Quaternion.Euler(0, 180, 0);
        feverNpcCtrl.LeftAttack();
    }     
    /// <summary>
    /// Mirrors LeftAttack for the right side.
    /// </summary>
    public void RightAttack() {        
        if(chancePairAttack) {
            if(leftChancePress) {                
                chancePairAttack = false;
                leftChancePress = false;
                rightChancePress = false;
                FairAttack();
            } else {
                rightChancePress = true;
                Timers.TimersManager.ClearTimer(EndChanceTime);
                Timers.TimersManager.SetTimer(this, chanceTime, EndChanceTime);
            }
            return;
        }
        
        if(finishFever) {
            return;
        }
        if(!attackable) {
            return;
        }                
        string attackAnimationName = "fever_attack";        
        PlayAnimation(attackAnimationName, false);
        this.gameObject.transform.rotation = Quaternion.Euler(0, 0, 0);
        feverNpcCtrl.RightAttack();        
    }    
    /// <summary>
    /// Still gated by finishFever and attackable, so a completed pair is dropped while an attack
    /// animation is playing. The NPC controller is told here that the attack started and receives
    /// the hit later from OnEvent.
    /// </summary>
    public void FairAttack() {
        if(finishFever) {
            return;
        }
        if(!attackable) {
            return;
        }                
        string attackAnimationName = "fever_fair_attack";        
        PlayAnimation(attackAnimationName, false);
        this.gameObject.transform.rotation = Quaternion.Euler(0, 180, 0);
        feverNpcCtrl.FairAttackStarted();        
    }
    
    public void AttackMiss() {
    }
    public void AttackSuccess(bool reAttackable) {        
        attackable = reAttackable;
    }
        
    /// <summary>
    /// Any attack start closes the gate, so inputs during the animation are ignored. The combined
    /// attack also activates the critical-effect skeleton.
    /// </summary>
    void OnStart(Spine.TrackEntry te) {
        string name = te.animation.name;
        if("fever_attack" == name || "fever_fair_attack" == name) {
            attackable = false;
            if("fever_fair_attack" == name) {
                criticalEffect.gameObject.SetActive(true);
                criticalEffect.state.SetAnimation(0, "critical", false);
            }
        } else if("fever_critical_fail" == name) {
            attackable = false;
            fever_critical_fail_count = 0;
        }
    }   
    /// <summary>
    /// Completing an attack or a critical fail reopens the gate and returns to looping fever_idle.
    /// </summary>
    void OnComplete(Spine.TrackEntry te) {
        string name = te.animation.name;
        if("fever_attack" == name || "fever_fair_attack" == name) {
            attackable = true;
            PlayAnimation("fever_idle", true);
        } else if("fever_critical_fail" == name) {            
            fever_critical_fail_count++;
            if(fever_critical_fail_count > 0) {
                attackable = true;
                PlayAnimation("fever_idle", true);
                Debug.Log("fever_critical_fail complete ~~~~~~~~~ " + fever_critical_fail_count);
            }
        }
    }    
    /// <summary>
    /// Once critical finishes, the effect switches to its none animation, and its object stays
    /// active until StartFever hides it.
    /// </summary>
    void OnCriticalComplete(Spine.TrackEntry te) {
        string name = te.animation.name;
        if("critical" == name) {
            criticalEffect.state.SetAnimation(0, "none", false);
        }
    }   
    void OnEvent(Spine.TrackEntry entry, Spine.Event e) {   
        if("fever_fair_attack" == e.Data.Name) {            
            feverGame.PlayPairAttackEffect();
            feverNpcCtrl.FairAttack();
        }
    }
    
    /// <summary>
    /// Stops new attacks and cancels any pending chance timeout, so EndChanceTime cannot fire after
    /// fever ends.
    /// </summary>
    public void EndFeverTime() {
        finishFever = true;
        Timers.TimersManager.ClearTimer(EndChanceTime);
        PlayAnimation("fever_idle", true);
    }
    
    public void PlayAnimation(string aniName, bool loop) {        
        if(aniName.Length < 1) {
            return;
        }        
        ska.state.SetAnimation(0, aniName, loop);        
    }
}
