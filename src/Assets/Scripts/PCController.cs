using UnityEngine;

/// <summary>
/// Initializes the entrance and main character skeletons on wake and sets track 0 of each to its
/// none animation before play begins.
/// </summary>
public class PCController : MonoBehaviour
{
    [SerializeField] private GameObject bruceLeeEnter;
    [SerializeField] private GameObject bruceLee;
    
    public void Awake() {
        Spine.Unity.SkeletonAnimation ska = bruceLeeEnter.GetComponent<Spine.Unity.SkeletonAnimation>();        
        ska.Initialize(true);
        ska.state.SetAnimation(0, "none", false);
        ska = bruceLee.GetComponent<Spine.Unity.SkeletonAnimation>();
        ska.Initialize(true);
        ska.state.SetAnimation(0, "none", false);
    }
}
