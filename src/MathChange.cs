/*
 * Static helpers for game numbers and saved state: short-form formatting of BigInteger gold,
 * compound price scaling, vector parsing, monster attack and hero blood lookups, text wrapping,
 * and checks that report whether a reward can be claimed. Those checks read PlayerPrefs strings
 * stored as "flag#count", where flag "0" means the reward has not been claimed yet. Before
 * checking, OnRedChengjiu rewrites the count part of each achievement entry from other counters.
 * Config values come from InitData tables keyed by id.
 */
using System.Numerics;
using Vector3 = UnityEngine.Vector3;
using UnityEngine;


public static class MathChange
{
    /// <summary>
    /// Parses the decimal string and walks thresholds from the largest down, so the first tier
    /// exceeded wins. Each tier keeps the digits above the unit, one decimal digit (truncated, not
    /// rounded) and a suffix. For example, 1234567 exceeds one million: it has 7 digits, _l = 7 - 6
    /// = 1, and "1.234567" is cut to "1.2m". The comparisons are strict, so exactly 1000 stays
    /// "1000". BigInteger.Parse throws on text that is not an integer.
    /// </summary>
    public static string OnChangeGlodNumber(string strTotal)
    {
        BigInteger total = BigInteger.Parse(strTotal);
        if (total < 0)
        {
            Debug.Log(strTotal + "<color=red>=====金币单次为  总数==================</color>" + total);
        }
        // Everything above the top threshold is shown as a fixed capped string.
        if (total > BigInteger.Parse("1000000000000000000000000000000"))
        {
            return "999.9ae";
        }
        else if (total > BigInteger.Parse("1000000000000000000000000000"))
        {
            // _l is the count of digits above the tier unit: the total digit count minus the
            // unit's number of zeros. Substring(0, _l + 2) keeps those digits, the dot and one
            // more digit.
            int _l = total.ToString().Length - ("1000000000000000000000000000".Length - 1);
            return total.ToString().Insert(_l, ".").Substring(0, _l + 2) + "ae";
        }
        else if (total > BigInteger.Parse("1000000000000000000000000"))
        {
            int _l = total.ToString().Length - ("1000000000000000000000000".Length - 1);
            return total.ToString().Insert(_l, ".").Substring(0, _l + 2) + "ad";
        }
        else if (total > BigInteger.Parse("1000000000000000000000"))
        {
            int _l = total.ToString().Length - ("1000000000000000000000".Length - 1);
            return total.ToString().Insert(_l, ".").Substring(0, _l + 2) + "ac";
        }
        else if (total > 1000000000000000000)
        {
            int _l = total.ToString().Length - (1000000000000000000.ToString().Length - 1);
            return total.ToString().Insert(_l, ".").Substring(0, _l + 2) + "ab";
        }
        else if (total > 1000000000000000L)
        {
            int _l = total.ToString().Length - (1000000000000000L.ToString().Length - 1);
            return total.ToString().Insert(_l, ".").Substring(0, _l + 2) + "aa";
        }
        else if (total > 1000000000000L)
        {
            int _l = total.ToString().Length - (1000000000000L.ToString().Length - 1);
            return total.ToString().Insert(_l, ".").Substring(0, _l + 2) + "t";
        }
        else if (total > 1000000000L)
        {
            int _l = total.ToString().Length - (1000000000.ToString().Length - 1);
            return total.ToString().Insert(_l, ".").Substring(0, _l + 2) + "b";
        }
        else if (total > 1000000L)
        {
            int _l = total.ToString().Length - (1000000.ToString().Length - 1);
            return total.ToString().Insert(_l, ".").Substring(0, _l + 2) + "m";
        }
        else if (total > 1000L)
        {
            int _l = total.ToString().Length - (1000.ToString().Length - 1);
            return total.ToString().Insert(_l, ".").Substring(0, _l + 2) + "k";
        }
        else
        {
            // Values of 1000 or less, and negative values, are returned unformatted.
            return total.ToString();
        }
    }
    /// <summary>
    /// Returns gold scaled by x to the power y, with x kept to two decimals in integer arithmetic:
    /// gold * (int)(x*100)^y / 100^y. For example, gold 1000, x 1.5 and y 2 give 1000 * 22500 /
    /// 10000 = 2250. The division truncates. When y is 0 or less, gold is returned unchanged.
    /// </summary>
    public static BigInteger OnGetPow(BigInteger gold, float x, int y)
    {

        if (y > 0)
        {
            int beiV2Number = (int)(x * 100);
            BigInteger beiV3Number = (int)(x * 100);
            for (int i = 1; i < y; i++)
            {
                beiV3Number *= beiV2Number;
            }
            beiV2Number = 100;
            BigInteger beiV4Number = 100;
            for (int i = 1; i < y; i++)
            {
                beiV4Number *= beiV2Number;
            }
            gold = gold * beiV3Number / beiV4Number;
        }
        return gold;
    }

    /// <summary>
    /// Parses text such as "(1,2,3)" by removing the parentheses, trimming spaces and splitting on
    /// commas. Empty input, or anything other than exactly three parts, yields Vector3.zero.
    /// float.Parse throws if a part is not a number.
    /// </summary>
    public static Vector3 GetVec3ByString(string p_sVec3)
    {
        if (p_sVec3.Length <= 0)
        {
            return Vector3.zero;
        }
        p_sVec3 = p_sVec3.Replace("(", string.Empty).Replace(")", string.Empty);
        string[] sArray = p_sVec3.Trim(' ').Split(',');
        if (sArray != null && sArray.Length == 3)
        {
            float x = float.Parse(sArray[0]);
            float y = float.Parse(sArray[1]);
            float z = float.Parse(sArray[2]);

            return new Vector3(x, y, z);
        }
        return Vector3.zero;
    }

    /// <summary>
    /// Levels above 1000 wrap into 501..1000: 1001 becomes 501 and 1500 becomes 1000. The Act value
    /// is truncated to an integer before it is returned as a float.
    /// </summary>
    public static float OnGetGuaiWuAttack(int level)
    {
        if (level > 1000)
        {
            level = 500 + (level % 500 == 0 ? 500 : (level % 500));
        }
        float attack = InitData.cfg_levelData_list[level].Act;

        return ((int)attack);
    }

    /// <summary>
    /// Takes the highest stored blood value over hero ids 1001 up to 1000 plus the saved max hero
    /// id, starting from hero 1001's value, and returns a fifth of it.
    /// </summary>
    public static float OnGetMaxHeroBlood()
    {
        float bloodMax = PlayerPrefs.GetFloat(PlayerDataInfo.data_hero_blood_value_ + 1001);
        int _maxNumber= PlayerPrefs.GetInt(PlayerDataInfo.data_model_hero_idMax) + 1000;
        for (int i = 1001; i <= _maxNumber; i++)
        {
            if (bloodMax < PlayerPrefs.GetFloat(PlayerDataInfo.data_hero_blood_value_ + i))
            {
                bloodMax = PlayerPrefs.GetFloat(PlayerDataInfo.data_hero_blood_value_ + i);
            }

        }
        return bloodMax / 5;
    }

    /// <summary>
    /// When '#' appears after the first character, the first "[...]" and the next bracketed span
    /// are cut out and added back around the result unchanged. The remaining text gets a line break
    /// after every nine characters. For example, a 20-character text becomes
    /// "012345678\n9ABCDEFGH\nIJ".
    /// </summary>
    public static string OnChangeString(string str)
    {
        string rets = "";
        string label = "";
        string exit = "";
        if (str.IndexOf("#") > 0)
        {

            int _x = str.IndexOf("[");
            int _y = str.IndexOf("]");
            label = str.Substring(_x, _y - _x + 1);
            int x = str.Substring(_x + 1).IndexOf("[") + _x + 1;
            int y = str.Substring(_y + 1).IndexOf("]") + _y + 2;
            exit = str.Substring(x, y-x);

            rets = str.Replace(label, "").Replace(exit, "");

        }
        else
        {
            rets = str;
        }

        int l = 9;
        for (int i = 0; i < rets.Length; i++)
        {
            if (i == l)
            {
                rets = rets.Insert(l, "\n");
                l += 10;
            }

        }


        return label + rets + exit; ;
    }
    /// <summary>
    /// First pass: for every achievement that already has a saved entry, keeps the claim flag and
    /// replaces the count with a value chosen by ShowType (1: the two click counters plus the hc
    /// counter, 2: the use counter, 3: the fire counter). Second pass: returns true as soon as an
    /// achievement for ids 1 to Count has reached its target and is still flagged "0".
    /// </summary>
    public static bool OnRedChengjiu()
    {
        foreach (var item in InitData.cfg_attainData_list)
        {
            string[] arrain = PlayerPrefs.GetString(PlayerDataInfo.data_arrain_ + item.Value.Data).Split('#');
            if (PlayerPrefs.HasKey(PlayerDataInfo.data_arrain_ + item.Value.Data))
            {
                if (item.Value.ShowType == 1)
                {
                    int count = PlayerPrefs.GetInt(PlayerDataInfo.data_hero_click_Number + (1000 + item.Value.HeroLevel)) + PlayerPrefs.GetInt(PlayerDataInfo.data_hero_click_Number2 + (1000 + item.Value.HeroLevel)) + PlayerPrefs.GetInt(PlayerDataInfo.data_hero_hc_number + item.Value.HeroLevel);
                    PlayerPrefs.SetString(PlayerDataInfo.data_arrain_ + item.Value.Data, arrain[0] + "#" + count);
                }

                else if (item.Value.ShowType == 2)
                {
                    PlayerPrefs.SetString(PlayerDataInfo.data_arrain_ + item.Value.Data, arrain[0] + "#" + PlayerPrefs.GetInt(PlayerDataInfo.data_hero_use_number + item.Value.HeroLevel));
                }

                else if (item.Value.ShowType == 3)
                {
                    PlayerPrefs.SetString(PlayerDataInfo.data_arrain_ + item.Value.Data, arrain[0] + "#" + PlayerPrefs.GetInt(PlayerDataInfo.data_fire_not));
                }
            }
        }

        for (int i = 1; i <= InitData.cfg_attainData_list.Count; i++)
        {
            string[] arrain = PlayerPrefs.GetString(PlayerDataInfo.data_arrain_ + InitData.cfg_attainData_list[i].Data).Split('#');
            if (int.Parse(arrain[1]) >= InitData.cfg_attainData_list[i].Count && arrain[0] == "0")
            {
                return true;
            }
        }


        return false;
    }

    /// <summary>
    /// Checks only task ids 1 to 4, returning true if any has reached its target while still
    /// unclaimed.
    /// </summary>
    public static bool OnRedToday()
    {
        for (int i = 1; i <= 4; i++)
        {
            string str_icon = InitData.cfg_taskData_list[i].Icon;
            string[] taskData = PlayerPrefs.GetString(PlayerDataInfo.data_today_ + str_icon).Split('#');
            if (int.Parse(taskData[1]) >= InitData.cfg_taskData_list[i].Count && taskData[0] == "0")
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Returns true when TimeManger.OnGetActionTime() is greater than the saved sign time, which is
    /// stored as a string and parsed as a long.
    /// </summary>
    public static bool OnRedSign()
    {
        long sTime = long.Parse(PlayerPrefs.GetString(PlayerDataInfo.data_sign_time));
        if (TimeManger.OnGetActionTime() > sTime)
        {
            return true;
        }
        return false;
    }
    public static bool isIphoneXDevice()
    {
        bool _result = false;
        string systemInfo = SystemInfo.deviceModel;
        Debug.Log("systemInfo==" + systemInfo);
        return _result;
    }

    /// <summary>
    /// Maps the saved stage number to a value: 9.3 at stage 2, then lower values down to 4.3 at
    /// stages 10 and 11. Stage 12 and every unlisted stage, including 1, give 3.3.
    /// </summary>
    public static float OnResultBlood()
    {
        int guanka = PlayerPrefs.GetInt(PlayerDataInfo.data_player_guanka);
        float attack = 3.3f;
        switch (guanka)
        {
            case 2:
                attack = 9.3f;
                break;
            case 3:
                attack = 8.3f;
                break;
            case 4:
                attack = 7.3f;
                break;
            case 5:
                attack = 6.3f;
                break;
            case 6:
                attack = 6.3f;
                break;
            case 7:
                attack = 6.3f;
                break;
            case 8:
                attack = 5.3f;
                break;
            case 9:
                attack = 5.3f;
                break;
            case 10:
                attack = 4.3f;
                break;
            case 11:
                attack = 4.3f;
                break;
            case 12:
                attack = 3.3f;
                break;

            default:
                break;
        }
        return attack;
    }
}
