using System;
using UnityEngine;
using Spine;
using Spine.Unity;

/// <summary>
/// 피버 시작/종료 글레어 연출. 연출이 끝나면 호출한 쪽으로 알려준다.
/// </summary>
public class FeverGlare : MonoBehaviour
{
    [SerializeField]
    InGame ingame;
    [SerializeField]
    GameController gameCtrl;
    [SerializeField]
    string glareAnimation = "glare";

    SkeletonAnimation ska;
    Action onGlareComplete;

    void Awake()
    {
        ska = GetComponent<SkeletonAnimation>();
        ska.Initialize(true);
        ska.state.Complete += OnComplete;
    }

    /// <summary>
    /// 피버 게이지가 찼을 때 (InGame)
    /// </summary>
    public void StartGlare()
    {
        PlayGlare(ingame.OnFeverGlareComplete);
    }

    /// <summary>
    /// 포션으로 피버 시작
    /// </summary>
    public void StartPotionGlare()
    {
        PlayGlare(gameCtrl.OnStartPotionFeverGlareComplete);
    }

    /// <summary>
    /// 피버 종료
    /// </summary>
    public void StartFeverEndGlare()
    {
        PlayGlare(gameCtrl.OnEndFeverGlareComplete);
    }

    void PlayGlare(Action complete)
    {
        onGlareComplete = complete;
        ska.state.SetAnimation(0, glareAnimation, false);
    }

    void OnComplete(TrackEntry te)
    {
        if (glareAnimation != te.animation.name)
        {
            return;
        }

        // 콜백에서 이 오브젝트를 끄므로 먼저 비워 둔다
        Action complete = onGlareComplete;
        onGlareComplete = null;
        if (complete != null)
        {
            complete();
        }
    }
}
