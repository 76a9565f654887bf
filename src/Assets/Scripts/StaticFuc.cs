using UnityEngine;

public static class StaticFuc
{
    /// <summary>
    /// parent 의 모든 자식을 켜거나 끈다
    /// </summary>
    public static void SetActiveChilds(GameObject parent, bool active)
    {
        Transform tr = parent.transform;
        for (int i = 0; i < tr.childCount; i++)
        {
            tr.GetChild(i).gameObject.SetActive(active);
        }
    }

    /// <summary>
    /// 이름이 childName 인 자식은 active 로, 나머지 자식은 그 반대로
    /// </summary>
    public static void SetActiveOnlyOneChild(GameObject parent, string childName, bool active)
    {
        Transform tr = parent.transform;
        for (int i = 0; i < tr.childCount; i++)
        {
            GameObject child = tr.GetChild(i).gameObject;
            if (childName == child.name)
            {
                child.SetActive(active);
            }
            else
            {
                child.SetActive(!active);
            }
        }
    }
}
