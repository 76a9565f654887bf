/*
 * Controls the main character's Spine skeleton during normal play by gating attack input, picking
 * attack animations, and chaining the miss and fail animations through Spine callbacks. Awake
 * finds the game controller, the NPC controller and the boards by tag, so those tagged objects
 * must exist when this component wakes. Starting an attack animation calls npcCtrl.AttackNPC from
 * OnStart. The NPC side then reports back through AttackSuccess, AttackFail, AttackFailMore or
 * AttackMiss, which set attackable and attackMiss. Counts for super punches, fever potions and
 * bonus time are held here and set together by SetItem.
 */
using UnityEngine;

public class BruceLee : MonoBehaviour {    
    private GameController gameCtrl;
    private NPCController npcCtrl;
    private NPCBoards npcBoards;
    
    private Spine.Unity.SkeletonAnimation ska;        
    /// <summary>
    /// Gate read by Attack. It is cleared on miss, fail, fever and when bonus time runs out, and
    /// reopened on retry, revive, fever end and after the defend-3 delay.
    /// </summary>
    [SerializeField] private bool attackable;
    /// <summary>
    /// When set, a finished attack_a or attack_b chains into miss_1 instead of idle.
    /// </summary>
    [SerializeField] private bool attackMiss;
    
    [SerializeField] private int superPunch;
    [SerializeField] private int feverPotion;
    /// <summary>
    /// While true, Attack ignores input; EndFever clears it.
    /// </summary>
    [SerializeField] private bool checkFever;                                
    [SerializeField] private int bonusTime;
    /// <summary>
    /// Marks that bonus time has begun. SetItem clears it and StartBonusTime sets it, and both
    /// bonus-time queries require it.
    /// </summary>
    [SerializeField] private bool setBonusTime;
    [SerializeField] private float defend3AttackWaitTime = 0.2f;
    
    void Awake() { 
        gameCtrl = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>(); 
        npcCtrl = GameObject.FindGameObjectWithTag("NPCS").GetComponent<NPCController>();
        npcBoards = GameObject.FindGameObjectWithTag("NPCBoards").GetComponent<NPCBoards>();
        ska = GetComponent<Spine.Unity.SkeletonAnimation>();
        
        ska.Initialize(true);
        ska.state.Start += OnStart;
        ska.state.Complete += OnComplete;
        ska.state.Event += OnEvent;
        attackMiss = false;        
    }
            
    public int GetSuperPunch() {
        return superPunch;
    }
    public void AddSuperPunch(int punch) {
        superPunch += punch;
    }
    /// <summary>
    /// Resets the bonus-time phase, so IsBonusTime and IsBonusTimeEnd both return false until
    /// StartBonusTime runs again.
    /// </summary>
    public void SetItem(int superPunch, int feverPotion, int bonusTime) {
        this.superPunch = superPunch;
        this.feverPotion = feverPotion;
        this.bonusTime = bonusTime;  
        this.setBonusTime = false;  
    }
    
    public int GetPotionItem() {
        return feverPotion;
    }
 
    public void SetPotionItem(int count) {
        feverPotion = count;      
    }
    
    public void StartBonusTime() {
        this.attackMiss = false;   
        this.attackable = true;     
        this.setBonusTime = true;
        PlayAnimation("idle", true);
    }
    /// <summary>
    /// Example: after StartBonusTime with bonusTime 3 this is true; after three DecBonusTimeItem
    /// calls bonusTime is 0 and IsBonusTimeEnd turns true instead.
    /// </summary>
    public bool IsBonusTime() {
        if(setBonusTime && bonusTime > 0) {
            return true;
        }
        return false;
    }
    public bool IsBonusTimeEnd() {
        if(setBonusTime && bonusTime <= 0) {
            return true;
        }
        return false;
    }
    public int GetBonusTimeItem() {
        return bonusTime;
    }
    /// <summary>
    /// Counts down one unit, and reaching zero or below also blocks attacks. The count is not
    /// clamped, so further calls go negative.
    /// </summary>
    public int DecBonusTimeItem() {
        bonusTime--;
        if(bonusTime <= 0) {
            attackable = false;
        }
        return bonusTime;
    }
    
    
    public void StartGame() {
        attackMiss = false; 
        attackable = false;
    }
    /// <summary>
    /// Fail state is read only from the current animation name: any miss, misscarry or fail
    /// animation counts.
    /// </summary>
    public bool IsFailState() {
        string currentAnimationName = ska.AnimationName;
        if("miss_1" == currentAnimationName || "miss_2" == currentAnimationName) {
            return true;
        } else if("misscarry" == currentAnimationName) {
            return true;
        } else if("fail_a_1" == currentAnimationName || "fail_b_1" == currentAnimationName || "fail_a_2" == currentAnimationName || "fail_b_2" == currentAnimationName) {
            return true;
        }
        return false;
    }
    public void SetAttackable(bool attackable) {
        this.attackable = attackable;
    }   
    /// <summary>
    /// Checks run in order, and any one of them drops the input: bonus time with no board shown, an
    /// inactive object, a closed attack gate, a pending fever check, or a miss or fail animation
    /// playing.
    /// </summary>
    public void Attack() {        
        if(IsBonusTime() && !npcCtrl.IsBoardShown()) {
            return;
        }
        if(!this.gameObject.activeSelf) {
            return;
        }
        if(!attackable) {
            return;
        }
        if(checkFever) {
            return;
        }                        
        string currentAnimationName = ska.AnimationName;
        if("miss_1" == currentAnimationName || "miss_2" == currentAnimationName) {                
            return;
        }
        if("fail_a_1" == currentAnimationName || "fail_b_1" == currentAnimationName || "fail_a_2" == currentAnimationName || "fail_b_2" == currentAnimationName) {
            return;
        }        
        // When the NPC side reports the finishing blow, attack_finish plays. Otherwise attack_a or
        // attack_b is picked with even odds, because Random.Range with int arguments excludes its
        // upper bound.
        bool finishAttack = npcCtrl.IsFinishAttack();      
        if(finishAttack) {
            PlayAnimation("attack_finish", false);
            return;
        } else {        
            currentAnimationName = "attack_a";
            int rand = Random.Range(0, 2);
            if(rand == 1) {
                currentAnimationName = "attack_b";
            } else if(rand == 2) {
                Debug.LogError(" ----------------------------------- rand 2 ");
            }
            PlayAnimation(currentAnimationName, false);                                    
        }                
    }    
    /// <summary>
    /// Loops miss_1 and closes the attack gate. OnComplete's miss_1 branch fires at the end of the
    /// first loop and switches to looping miss_2.
    /// </summary>
    public void Fail() {        
        PlayAnimation("miss_1", true);
        attackable = false;   
    }  
    
    /// <summary>
    /// Swaps the current attack for its matching fail animation, and OnStart then shows the fail
    /// screen. If no attack animation is playing, nothing changes.
    /// </summary>
    public void AttackFail() {
        string currentAnimationName = ska.AnimationName;
        if("attack_a" == currentAnimationName) {
            PlayAnimation("fail_a_1", false);
        } else if("attack_b" == currentAnimationName) {
            PlayAnimation("fail_b_1", false);
        }
    }
    public void AttackMiss() {
        attackMiss = true;
        attackable = false;
    }
    
    /// <summary>
    /// Performs the same swap as AttackFail, but also closes the attack gate.
    /// </summary>
    public void AttackFailMore() {
        string currentAnimationName = ska.AnimationName;
        if("attack_a" == currentAnimationName) {
            PlayAnimation("fail_a_1", false);
        } else if("attack_b" == currentAnimationName) {
            PlayAnimation("fail_b_1", false);
        }
        attackable = false;   
    }
    
    
    public void SetCheckFever(bool fever) {
        checkFever = fever;
    }
    public void AttackSuccess(bool reAttackable) {        
        attackable = reAttackable;
    }
    
    /// <summary>
    /// Blocks attacks for defend3AttackWaitTime seconds (0.2 by default), after which the timer
    /// calls WaitDefend3Attack to reopen them.
    /// </summary>
    public void Defend3Attack() {
        attackable = false;
        Timers.TimersManager.SetTimer(this, defend3AttackWaitTime, WaitDefend3Attack);
    }
    void WaitDefend3Attack() {
        attackable = true;
    }
    
    /// <summary>
    /// The start of each attack animation is the moment AttackNPC is called, so when PlayAnimation
    /// runs decides when the NPC controller is hit.
    /// </summary>
    void OnStart(Spine.TrackEntry te) {
        string name = te.animation.name;
        if("attack_a" == name || "attack_b" == name || "attack_finish" == name) {
            npcCtrl.AttackNPC();
        } else if("fail_a_1" == name || "fail_b_1" == name) {
            gameCtrl.ShowFailScreen(true);
        }
    }   
    /// <summary>
    /// fail_a_1 and fail_b_1 hide the fail screen and loop their _2 versions. An attack returns to
    /// idle, or goes to miss_1 when attackMiss is set, and miss_1 moves on to looping miss_2.
    /// </summary>
    void OnComplete(Spine.TrackEntry te) {
        string name = te.animation.name;
        if("fail_a_1" == name) {
            gameCtrl.ShowFailScreen(false);
            PlayAnimation("fail_a_2", true);
        } else if("fail_b_1" == name) {
            gameCtrl.ShowFailScreen(false);
            PlayAnimation("fail_b_2", true);
        } else if("attack_a" == name || "attack_b" == name) {
            if(attackMiss) {
                PlayAnimation("miss_1", false);
            } else {
                PlayAnimation("idle", true);
            }            
        }
        else if("miss_1" == name) {
            PlayAnimation("miss_2", true);
        }
    }  
    void OnEvent(Spine.TrackEntry entry, Spine.Event e) {        
    }
    
    
    public void Retry() {
        attackMiss = false; 
        attackable = true;
        PlayAnimation("idle", true);
    }
        
    public void Revive() {
        attackMiss = false; 
        attackable = true;        
        PlayAnimation("idle", true);
    }
    
    public void StartFever() {
        attackable = false;
    }
    /// <summary>
    /// Closes the gate and switches the skeleton to its none animation; EndFever later restores
    /// idle and reopens attacks.
    /// </summary>
    public void SetupFever() {
        attackable = false;
        PlayAnimation("none", true);
    }
    public void EndFever() {
        checkFever = false;
        attackable = true;
        PlayAnimation("idle", true);
    }
    
    public void PlayAnimation(string aniName, bool loop) {        
        if(aniName.Length < 1) {
            return;
        }        
        ska.state.SetAnimation(0, aniName, loop);      
    }    
}
