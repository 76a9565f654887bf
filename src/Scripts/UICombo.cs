using UnityEngine;

/// <summary>
/// 콤보 카운터: 히트 카운터와 같은 자릿수 연출
/// </summary>
public class UICombo : UIHitCount
{
    /// <summary>
    /// 콤보는 줄어들 수 있으므로 남은 자릿수를 끄고 연출
    /// </summary>
    public new void PlayEffect(int count)
    {
        Hide();
        base.PlayEffect(count);
    }

    /// <summary>
    /// 연출 없이 콤보 수만 표시 (피버 진입/복귀 시)
    /// </summary>
    public void SetComboCount(int count)
    {
        SetCount(count);
    }
}
