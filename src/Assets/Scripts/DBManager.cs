/*
 * Reads two CSV tables from Resources once, when Instance() first builds the object, and answers
 * lookups from them. LoadNpcData groups rows by round and numbers stages by their row order, while
 * LoadJudgeData keys rows by title. Both loaders share ReadTable and parse numbers in the
 * invariant culture, so a malformed cell throws out of the constructor and no instance is stored.
 * GetNpcData clamps the round to the highest one loaded.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// 기획 데이터 (Resources/NPCData, Resources/JudgeData: 첫 줄은 헤더인 CSV)
/// </summary>
public class DBManager
{
    private static DBManager m_instance;

    // [round][stage]
    private Dictionary<int, Dictionary<int, NPCData>> npcDatas = new Dictionary<int, Dictionary<int, NPCData>>();
    /// <summary>
    /// Highest round seen while loading; it starts at 0, so with an empty NPC table every round
    /// clamps to 0 and every lookup gives null.
    /// </summary>
    private int lastRound;
    private Dictionary<string, JudgeData> judgeDatas = new Dictionary<string, JudgeData>();

    public static DBManager Instance()
    {
        if (m_instance == null)
        {
            m_instance = new DBManager();
        }
        return m_instance;
    }

    private DBManager()
    {
        LoadNpcData();
        LoadJudgeData();
    }

    /// <summary>
    /// round 가 표의 마지막 라운드보다 크면 마지막 라운드. 표에 없는 stage 는 null
    /// </summary>
    public NPCData GetNpcData(int round, int stage)
    {
        // If the table holds rounds 1 to 5, round 7 reads as round 5; rounds of 0 or below are not
        // clamped and find nothing unless such a round exists.
        if (round > lastRound)
        {
            round = lastRound;
        }

        Dictionary<int, NPCData> stages;
        if (!npcDatas.TryGetValue(round, out stages))
        {
            return null;
        }

        NPCData data;
        if (!stages.TryGetValue(stage, out data))
        {
            return null;
        }
        return data;
    }

    public Dictionary<string, JudgeData> GetJudgeData()
    {
        return judgeDatas;
    }

    private void LoadNpcData()
    {
        foreach (string[] col in ReadTable("NPCData"))
        {
            // trainerName, round, clearCount, waitTime, readyTime, crashBoardRate, crash2BoardRate, mixRate, score, needFeverPoint, rewardCoin
            NPCData data = new NPCData(
                col[0],
                ToInt(col[1]),
                ToInt(col[2]),
                ToFloat(col[3]),
                ToFloat(col[4]),
                ToInt(col[5]),
                ToInt(col[6]),
                ToInt(col[7]),
                ToInt(col[8]),
                ToInt(col[9]),
                ToInt(col[10]));

            // 같은 라운드 안에서 순서대로 stage 1, 2, 3 ...
            Dictionary<int, NPCData> stages;
            if (!npcDatas.TryGetValue(data.round, out stages))
            {
                stages = new Dictionary<int, NPCData>();
                npcDatas.Add(data.round, stages);
            }
            // Stage numbers come from row order within a round, not from a column: the first row
            // of round 2 becomes stage 1 and its next row stage 2, even if rows of other rounds
            // lie between them.
            stages.Add(stages.Count + 1, data);

            if (data.round > lastRound)
            {
                lastRound = data.round;
            }
        }
    }

    private void LoadJudgeData()
    {
        foreach (string[] col in ReadTable("JudgeData"))
        {
            // judgeTitle, bonusRate, judgeTimeMin, judgeTimeMax, feverPoint
            JudgeData data = new JudgeData(
                col[0],
                ToInt(col[1]),
                ToFloat(col[2]),
                ToFloat(col[3]),
                ToInt(col[4]));
            // The indexer is used instead of Add, so a repeated title keeps the last row rather
            // than throwing.
            judgeDatas[data.judgeTitle] = data;
        }
    }

    /// <summary>
    /// 헤더를 건너뛰고 빈 줄을 뺀 각 줄의 칸
    /// </summary>
    private static List<string[]> ReadTable(string path)
    {
        List<string[]> rows = new List<string[]>();
        // Resources.Load returns null for a missing asset, which makes .text throw; trimming each
        // line after the '\n' split also strips a trailing '\r'. The loop starts at 1 to skip the
        // header row.
        string[] lines = Resources.Load<TextAsset>(path).text.Split('\n');
        for (int i = 1; i < lines.Length; i++)
        {
            string line = lines[i].Trim();
            if (line.Length > 0)
            {
                // Cells are split on every comma with no quoting, so a value must not contain a
                // comma.
                rows.Add(line.Split(','));
            }
        }
        return rows;
    }

    private static int ToInt(string s)
    {
        return int.Parse(s, NumberStyles.Integer, CultureInfo.InvariantCulture);
    }

    private static float ToFloat(string s)
    {
        // The invariant culture makes "0.5" parse the same on devices whose locale writes decimals
        // with a comma; bad text throws FormatException.
        return float.Parse(s, NumberStyles.Float, CultureInfo.InvariantCulture);
    }
}
