using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 乱数生成クラス
/// </summary>
public static class RandomNumber
{
    /// <summary>
    /// 整数乱数を返す( Value : min &lt;= x &lt; max )
    /// </summary>
    /// <param name="min">minに指定した値を含みます。</param>
    /// <param name="max">maxに指定した値を含みません。</param>
    public static int GetInt(int min, int max)
    {
        // The int overload of Random.Range excludes max, while the float overload used in GetFloat
        // includes it.
        return Random.Range(min, max);
    }

    /// <summary>
    /// float乱数を返す( Value : min &lt;= x &lt;= max )
    /// </summary>
    /// <param name="min">minに指定した値を含みます。</param>
    /// <param name="max">maxに指定した値を含みます。</param>
    public static float GetFloat(float min, float max)
    {
        return Random.Range(min, max);
    }

    /// <summary>
    /// 0F～1Fの間のランダム値を返す( Value : 0F &lt;= x &lt;= 1F )
    /// </summary>
    public static float GetValue()
    {
        return Random.value;
    }

    /// <summary>
    /// 整数乱数を返す( Value : min &lt;= x &lt; max )配列
    /// </summary>
    /// <param name="min">minに指定した値を含みます。</param>
    /// <param name="max">maxに指定した値を含みません。</param>
    /// <param name="num">取得する個数</param>
    /// <param name="isOverlap">値の重複を許可するかどうか true = 重複を許可する</param>
    public static List<int> GetInt(int min, int max, int num, bool isOverlap)
    {
        List<int> list = new List<int>();
        if (num <= 0)
        {
            return list;
        }
        // Returns empty whenever the range holds fewer values than num, even when duplicates are
        // allowed. For example, min 0, max 3, num 4 gives an empty list.
        if (max - min < num)
        {
            return list;
        }
        while (list.Count < num)
        {
            int val = GetInt(min, max);
            // Without overlap, a repeated value is discarded and drawn again.
            if (!isOverlap && list.Exists((item) => item == val))
            {
                continue;
            }
            list.Add(val);
        }
        return list;
    }

    /// <summary>
    /// float乱数を返す( Value : min &lt;= x &lt;= max )配列
    /// </summary>
    /// <param name="min">minに指定した値を含みます。</param>
    /// <param name="max">maxに指定した値を含みます。</param>
    /// <param name="num">取得する個数</param>
    /// <param name="isOverlap">値の重複を許可するかどうか true = 重複を許可する</param>
    public static List<float> GetFloat(float min, float max, int num, bool isOverlap)
    {
        List<float> list = new List<float>();
        if (num <= 0)
        {
            return list;
        }
        // When min equals max only one distinct value exists, so more than one unique value cannot
        // be produced.
        if (!isOverlap && min == max && num > 1)
        {
            return list;
        }
        while (list.Count < num)
        {
            float val = GetFloat(min, max);
            if (!isOverlap && list.Exists((item) => item == val))
            {
                continue;
            }
            list.Add(val);
        }
        return list;
    }

    /// <summary>
    /// 確率に応じた整数値を整数配列で返す
    /// </summary>
    /// <param name="i_rateList">指定する確率の整数配列</param>
    public static int GetIntRate(int[] i_rateList)
    {
        // Index 0 is returned when the weights sum to zero or less.
        int num = 0;

        int sum = 0;
        i_rateList.ForEach(item => sum += item);
        if (sum > 0)
        {
            // Weighted pick. With {3, 0, 2} the sum is 5: draws 0 to 2 select index 0 and draws 3
            // to 4 select index 2.
            int Random = UnityEngine.Random.Range(0, sum);
            for (int i = 0; i < i_rateList.Length; i++)
            {
                Random -= i_rateList[i];
                if (Random < 0 && i_rateList[i] > 0)
                {
                    num = i;
                    break;
                }
            }
        }
        return num;
    }

    /// <summary>
    /// 確率に応じた整数値をfloat配列で返す
    /// </summary>
    /// <param name="i_rateList">指定する確率のfloat配列</param>
    public static int GetFloatRate(float[] i_rateList)
    {
        int num = 0;

        float sum = 0F;
        i_rateList.ForEach(item => sum += item);
        if (sum > 0)
        {
            // This draw can equal sum, and the <= check below then gives it to the last positive
            // weight.
            float Random = UnityEngine.Random.Range(0, sum);
            for (int i = 0; i < i_rateList.Length; i++)
            {
                Random -= i_rateList[i];
                // The > 0 check stops a draw of exactly 0 from selecting a leading zero weight, so
                // {0, 2} still returns 1.
                if (Random <= 0 && i_rateList[i] > 0)
                {
                    num = i;
                    break;
                }
            }
        }
        return num;
    }
}
