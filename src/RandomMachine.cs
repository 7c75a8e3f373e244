using System.Collections.Generic;
using UnityEngine;

public class RandomMachine
{

    private List<Pack> sourceDatas;
    private List<Pack> calculateDatas;
    private List<object> resultDatas;

    public RandomMachine()
    {
        sourceDatas = new List<Pack>();
        calculateDatas = new List<Pack>();
        resultDatas = new List<object>();
    }

    /// <summary>
    /// ThreadStatic gives each thread its own cache, but the initializer runs only on the first
    /// thread, so on other threads _cache starts null and Release creates it.
    /// </summary>
    [System.ThreadStatic]
    static List<RandomMachine> _cache = new List<RandomMachine>(10);
    /// <summary>
    /// 取得隨機系統
    /// </summary>
    public static RandomMachine Acquire()
    {
        if (_cache != null && _cache.Count > 0)
        {
            var machine = _cache[0];
            _cache.RemoveAt(0);
            return machine;
        }
        return new RandomMachine();
    }
    /// <summary>
    /// 放回隨機系統
    /// </summary>
    public static void Release(RandomMachine rm)
    {
        if (rm == null) return;
        // Reset drops every entry so a reused machine starts empty.
        rm.Reset();
        if (_cache == null) _cache = new List<RandomMachine>(10);
        _cache.Add(rm);
    }

    /// <summary>
    /// 加入資料
    /// </summary>
    public int Add(object data, int weight = 1)
    {
        Pack pack;
        pack = new Pack();
        pack.data = data;
        pack.weight = weight;
        sourceDatas.Add(pack);
        // The returned index shifts once an earlier entry is removed, so RemoveData with an old
        // index can hit another entry.
        return sourceDatas.Count - 1;
    }

    /// <summary>
    /// 抽
    /// </summary>
    public object[] Get(int count = 1, Type type = Type.Normal)
    {
        // 複製使用會改動資料, 抽全新資料
        calculateDatas.Clear();
        // Draws work on a copy, so NonDuplicate removals never change the stored entries and each
        // Get starts from the full set.
        calculateDatas.AddRange(sourceDatas);

        // 移除上一次抽到的資料, 抽出新資料
        resultDatas.Clear();

        // 開始抽
        for (int i = 0; i < count; i++)
        {
            // With NonDuplicate, asking for more than there are entries returns fewer results.
            if (calculateDatas.Count == 0) break;

            // 獲得總比數
            int totalWeight = GetTotalWeight(calculateDatas);
            // 擲個骰子
            int roll = Random.Range(0, totalWeight);

            // Cumulative weights pick an entry. Example: weights 1, 3 with roll 2 pass 1 then
            // reach 4 > 2, so the second entry is chosen.
            var weight = 0;
            for (int j = 0; j < calculateDatas.Count; j++)
            {
                weight += calculateDatas[j].weight;
                if (weight > roll)
                {
                    resultDatas.Add(calculateDatas[j].data);
                    if (type == Type.NonDuplicate)
                    {
                        calculateDatas.RemoveAt(j);
                    }
                    break;
                }
            }
        }
        //轉成回傳的陣列
        return resultDatas.ToArray();
    }

    /// <summary>
    /// 移除資料
    /// </summary>
    public void RemoveData(int id)
    {
        sourceDatas.RemoveAt(id);
    }

    /// <summary>
    /// 清除資料
    /// </summary>
    public void ClearData()
    {
        sourceDatas.Clear();
    }

    private int GetTotalWeight(List<Pack> datas)
    {
        int weight = 0;
        for (int i = 0; i < datas.Count; i++)
        {
            weight += datas[i].weight;
        }
        return weight;
    }

    public void Reset()
    {
        sourceDatas.Clear();
        calculateDatas.Clear();
        resultDatas.Clear();
    }

    /// <summary>
    /// 抽到重複數字
    /// </summary>
    public enum Type
    {
        Normal,
        NonDuplicate,
    }

    /// <summary>
    /// 資料包裝
    /// </summary>
    private struct Pack
    {
        /// <summary>
        /// 資料
        /// </summary>
        public object data;

        /// <summary>
        /// 權重
        /// </summary>
        public int weight;
    }
}
