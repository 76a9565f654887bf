/*
 * Fills a fixed set of UI rows from a ranking list of dictionaries, each row showing rank, name,
 * score and hit. Rows past the list end, or whose entry is not a dictionary, are hidden; show
 * hides the whole popup and success switches between the list and a failure panel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 결과 화면의 친구 랭킹 (서버 registplayer 의 rankinglist)
/// </summary>
public class RankingPopup : MonoBehaviour
{
    [SerializeField]
    private GameObject root;
    [SerializeField]
    private GameObject listGo;
    [SerializeField]
    private GameObject failGo;
    // 각 줄의 자식 Text: 0 순위, 1 이름, 2 점수, 3 히트
    [SerializeField]
    private GameObject[] rows;

    public void Show(bool success, bool show, List<object> rankingList)
    {
        root.SetActive(show);
        if (!show)
        {
            return;
        }

        listGo.SetActive(success);
        failGo.SetActive(!success);
        if (!success)
        {
            return;
        }

        // A null list counts as empty, so every row is hidden.
        int count = (rankingList == null) ? 0 : rankingList.Count;
        for (int i = 0; i < rows.Length; i++)
        {
            Dictionary<string, object> item = null;
            if (i < count)
            {
                item = rankingList[i] as Dictionary<string, object>;
            }

            if (item == null)
            {
                rows[i].SetActive(false);
                continue;
            }

            rows[i].SetActive(true);
            Transform tr = rows[i].transform;
            // The rank is the list position plus one, so the list must arrive sorted; entry 0
            // shows as 1.
            tr.GetChild(0).GetComponent<Text>().text = (i + 1).ToString();
            tr.GetChild(1).GetComponent<Text>().text = Convert.ToString(GetValue(item, "name"));
            // {0:n0} adds group separators in the current culture, so 12345 shows as 12,345; a
            // missing score is null, which Convert.ToInt32 turns into 0.
            tr.GetChild(2).GetComponent<Text>().text = string.Format("{0:n0}", Convert.ToInt32(GetValue(item, "score")));
            tr.GetChild(3).GetComponent<Text>().text = string.Format("{0:n0}", Convert.ToInt32(GetValue(item, "hit")));
        }
    }

    private static object GetValue(Dictionary<string, object> item, string key)
    {
        object value;
        if (item.TryGetValue(key, out value))
        {
            return value;
        }
        return null;
    }
}
