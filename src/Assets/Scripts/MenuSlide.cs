using UnityEngine;

/// <summary>
/// 로비 슬라이드 메뉴 열기/닫기
/// </summary>
public class MenuSlide : MonoBehaviour
{
    // true: 메뉴가 닫혀 있음 (다음 Slide 에서 열림)
    public bool hide = true;

    [SerializeField]
    GameObject menu;

    public void Slide()
    {
        menu.SetActive(hide);
        hide = !hide;
    }
}
