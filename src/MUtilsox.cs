/*
 * Utility singleton built mainly around tagged, timed callbacks. DoBeforeTime builds a DOTween
 * sequence that calls back after a delay, possibly repeating, and records it with its tag in
 * TweenerList. KillDoBeforeTime and KillAllDoBeforeTime kill and drop those entries, and finite
 * sequences remove their own entry on completion. The remaining methods are standalone helpers for
 * random picks, regex counts, 2D angles, quaternion and Euler conversion, language codes, a store
 * link and a day/night check.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using DG.Tweening;
using System;
using Unity.Mathematics;

public class MUtilsox
{
    private static MUtilsox _instance;
    public static MUtilsox Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new MUtilsox();
                // TweenerList is assigned only here, so the DoBeforeTime and Kill methods need the
                // object returned by Instance.
                _instance.TweenerList = new List<SeqEnum>();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Written into a list slot just before that slot is removed or the list is cleared.
    /// </summary>
    private readonly SeqEnum SeqEnum_Empty = new SeqEnum();
    private double DefTagIndex = 0;
    public static string DefTag = "DefTag";
    /// <summary>
    /// Receives the 1-based call count and a max: -1 for endless repeats, 1 for a single call, or
    /// the int overload's repeat count.
    /// </summary>
    public delegate void CustomFunction_DBT(int count, int max);

    private struct SeqEnum {
        public string tag; public Sequence seq;
    }
    List<SeqEnum> TweenerList;
    /// <summary>
    /// Passing DefTag gets a generated tag "1", "2", and so on, which is returned so the caller can
    /// kill it later. Other tags are kept as given, duplicates included. isNow fires the callback
    /// once at once, without waiting.
    /// </summary>
    public string DoBeforeTime(string tag, float duration, CustomFunction_DBT func, bool isRepat = false, bool isNow = false, float firstDelay = 0f,bool isfix=false)
    {
        if (tag == DefTag)
        {
            DefTagIndex++;
            tag = DefTagIndex + "";
        }
        int count = 0,max=(isRepat?-1:1);
        if (isNow)
        {
            func(++count, max);
        }
        Sequence mySequence = DOTween.Sequence();
        mySequence.Pause();
        mySequence.SetDelay(firstDelay);
        // The callback sits at time duration, so each loop lasts duration and fires at its end;
        // with duration 2 and firstDelay 1 it fires about 3 s after the call.
        mySequence.InsertCallback(duration, () =>
        {
            func(++count, max);
        });
        mySequence.OnComplete(() =>
        {
            TweenerList.RemoveAll(s => s.seq == mySequence);
        });
        // Repeating sequences loop forever and are not auto-killed, so they never complete and
        // stay in TweenerList until killed by tag.
        mySequence.SetLoops(isRepat ? -1 : 0);
        mySequence.SetAutoKill(!isRepat);
        // isfix true makes the sequence ignore Time.timeScale.
        mySequence.SetUpdate(isfix);
        mySequence.Play();
        TweenerList.Add(new SeqEnum() { tag = tag, seq = mySequence });
        return tag;
    }
    /// <summary>
    /// Here isRepat is the total number of calls. With 3 and isNow false, the callback gets (1,3),
    /// (2,3), (3,3). With isNow true, the first call is immediate and the sequence loops twice.
    /// </summary>
    public string DoBeforeTime(string tag, float duration, CustomFunction_DBT func, int isRepat , bool isNow = false, float firstDelay = 0f, bool isfix = false)
    {
        if (tag == DefTag)
        {
            DefTagIndex++;
            tag = DefTagIndex + "";
        }
        int count = 0, max = isRepat;
        if (isNow)
        {
            func(++count, max);
            if (count >= max) return tag;
        }
        Sequence mySequence = DOTween.Sequence();
        mySequence.Pause();
        mySequence.SetDelay(firstDelay);
        mySequence.InsertCallback(duration, () =>
        {
            func(++count, max);
        });
        mySequence.OnComplete(() =>
        {
            TweenerList.RemoveAll(s => s.seq == mySequence);
        });
        mySequence.SetLoops(max-(isNow?1:0));
        mySequence.SetAutoKill(true);
        mySequence.SetUpdate(isfix);
        mySequence.Play();
        TweenerList.Add(new SeqEnum() { tag = tag, seq = mySequence });
        return tag;
    }

    public void KillDoBeforeTime(string tag)
    {
        // Only the first entry with the tag is killed and removed; an unknown tag does nothing.
        for (int i = 0; i < TweenerList.Count; i++)
        {
            if(TweenerList[i].tag == tag)
            {
                TweenerList[i].seq.Kill();
                TweenerList[i]=SeqEnum_Empty;
                TweenerList.RemoveAt(i);
                return;
            }
        }

    }

    public void KillAllDoBeforeTime()
    {
        for (int i = 0; i < TweenerList.Count; i++)
        {
            TweenerList[i].seq.Kill();
            TweenerList[i] = SeqEnum_Empty;
        }
        TweenerList.Clear();
    }

    public string getRandStringByTime()
    {
        string s = Time.realtimeSinceStartup.ToString();
        Debug.Log(s);

        return s;
    }
    //取出乱序数
    public List<int> getRandomIntList(int min, int max, int count, bool isDec = false)
    {
        List<int> temptList = new List<int>();
        List<int> tempRList = new List<int>();
        int deV = Mathf.Abs(max - min);
        int i = 0;
        // The range holds deV+1 values, so min 1 and max 5 give 1..5; asking for more values than
        // that returns null.
        if (deV + 1 < count)
        {
            return null;
        }
        for (i = 0; i <= deV; i++)
        {
            temptList.Add(Mathf.Min(min, max) + i);
        }
        // Each pick removes its value from the pool, so no value repeats.
        for (i = 0; i < count; i++)
        {
            int rand = UnityEngine.Random.Range(0, temptList.Count);
            tempRList.Add(temptList[rand]);
            temptList.RemoveAt(rand);
        }

   
        // isDec true sorts the picks ascending; otherwise their pick order is reversed.
        if (isDec)
        {
            tempRList.Sort();
        }

        if (!isDec)
        {
            tempRList.Reverse();
        }

        return tempRList;
    }

    //字符串查找
    public int GetCountFromString(string text, string FindS)
    {
        // FindS is a regex pattern, so a character such as . matches anything; matches do not
        // overlap, so "aa" in "aaa" counts 1.
        return new Regex(FindS).Matches(text).Count;
    }


    public float GetDegree2D(Vector2 p1, Vector2 p2)
    {
        float dx = p2.x - p1.x;      // 与“y”相等的基础“x” 
        // Angle in degrees from the +x axis to the direction p1 to p2, counterclockwise positive;
        // p2 directly above p1 gives 90.
        float angle = Mathf.Atan2(p2.y - p1.y, dx) * 180 / Mathf.PI;  // atan2 范围（-180～180]
        return angle;
    }

    // 根据角度和斜边长度, 求直角三角锥另外两边的长度: 其中根据角度求两边的公式分别是
    //余弦 = 邻边 / 斜边，    //  x边 = cos(angle*pi / 180) * len
    //正弦 = 对边 / 斜边，    //  y边 = sin(angle*pi / 180) * len
    public Vector2 GetPointByDegree2D(Vector2 pointA, float angle, float Blen)
    {
        // Inverse of GetDegree2D: from (0,0), with angle 90 and length 2, the result is about
        // (0,2).
        float radian = angle * Mathf.PI / 180;
        float xLen = Mathf.Cos(radian) * Blen;
        float yLen = Mathf.Sin(radian) * Blen;

        return new Vector2(pointA.x + xLen, pointA.y + yLen);
    }

    /// <summary>
    /// 符号判断
    /// </summary>
    public static bool SignJudge(int a, int b)
    {
        // True when exactly one value is negative; zero counts as non-negative, so (0,-1) gives
        // true and (0,1) gives false.
        return !((a < 0) == (b < 0));
    }

    /// <summary>
    /// 符号判断
    /// </summary>
    public static bool SignJudge(float a, float b)
    {
        return !((a < 0) == (b < 0));
    }
    /// <summary>
    /// 四元数转欧拉角
    /// </summary>
    public static Vector3 QuaternionToEuler(Quaternion q)
    {
        Vector3 v;
        float sqw = q.w * q.w;
        float sqx = q.x * q.x;
        float sqy = q.y * q.y;
        float sqz = q.z * q.z;
        float unit = sqx + sqy + sqz + sqw; // if normalised is one, otherwise is correction factor
        // test is compared with a fraction of unit, so unnormalised input works. Beyond 0.4995 of
        // unit, x is pinned at plus or minus 90 degrees and z is set to 0 at the gimbal
        // singularity.
        float test = q.x * q.w - q.y * q.z;
        if (test > 0.4995f * (unit))
        { // singularity at north pole
            v.x = Mathf.PI / 2;
            v.y = 2f * Mathf.Atan2(q.y, q.x);
            v.z = 0;
        }
        else if (test < -0.4995f * (unit))
        { // singularity at south pole
            v.x = -Mathf.PI / 2;
            v.y = -2f * Mathf.Atan2(q.y, q.x);
            v.z = 0;
        }
        else
        {
            v.x = Mathf.Asin(2f * (q.w * q.x - q.y * q.z));
            v.y = Mathf.Atan2(2f * q.w * q.y + 2f * q.z * q.x, 1 - 2f * (q.x * q.x + q.y * q.y));
            v.z = Mathf.Atan2(2f * q.w * q.z + 2f * q.x * q.y, 1 - 2f * (q.z * q.z + q.x * q.x));
        }
        // Converts radians to degrees; % keeps the sign, so each component lies in (-360, 360).
        v = v * 360 / (2 * Mathf.PI);
        v.x %= 360;
        v.y %= 360;
        v.z %= 360;
        return v;
    }

    /// <summary>
    /// 返回一个 四元数变成另外一个四元数 需要x y z各位增加多少
    /// </summary>
    /// <param name="from"></param>
    /// <param name="to"></param>
    /// <returns></returns>
    public static float3 EstimateAnglesBetween(quaternion from, quaternion to)
    {
        float3 firstAxis = new float3(from.value.x, from.value.y, from.value.z);
        float3 secondAxis = new float3(to.value.x, to.value.y, to.value.z);
        // The result is twice the vector part of to times conjugate(from), which for small
        // rotations approximates axis times angle in radians.
        float3 resultantAxes = math.cross(firstAxis, secondAxis);
        resultantAxes -= to.value.w * firstAxis;
        resultantAxes += from.value.w * secondAxis;
        resultantAxes += resultantAxes;
        // The sign flips when the two vector parts point in opposite directions.
        if (math.dot(secondAxis, firstAxis) < 0)
        {
            return -resultantAxes;
        }
        return resultantAxes;
    }
    public static Quaternion EulerToQuaternion(Vector3 euler)
    {
        // Half angles in radians feed the half-angle products below; (0, 90, 0) gives y of about
        // 0.707 and w of about 0.707.
        float x = euler.x * Mathf.Deg2Rad * 0.5f;
        float y = euler.y * Mathf.Deg2Rad * 0.5f;
        float z = euler.z * Mathf.Deg2Rad * 0.5f;
        float sinX = Mathf.Sin(x);
        float cosX = Mathf.Cos(x);
        float sinY = Mathf.Sin(y);
        float cosY = Mathf.Cos(y);
        float sinZ = Mathf.Sin(z);
        float cosZ = Mathf.Cos(z);

        Quaternion result;

        result.x = cosY * sinX * cosZ + sinY * cosX * sinZ;
        result.y = sinY * cosX * cosZ - cosY * sinX * sinZ;
        result.z = cosY * cosX * sinZ - sinY * sinX * cosZ;
        result.w = cosY * cosX * cosZ + sinY * sinX * sinZ;

        return result;
    }
    //跳转到商店
    public void OpenStoreURL(string appUrl=null)
    {
        //com.Company.Product 
        Application.OpenURL(string.Format("http://play.google.com/store/apps/details?id={0}", appUrl));
    }
    public static int judegeDayOrNight()
    {
        //1为白天 2为夜晚；
        int dayOrNight = 1;
        DateTime dateTime = System.DateTime.Now;
        int hour = dateTime.Hour;
        // Local hours 7 to 17 count as day (1); hours 6 and 18 already count as night (2).
        if (hour > 6 && hour < 18)
            dayOrNight = 1;
        else
            dayOrNight = 2;



        return dayOrNight;
    }
    public string getSysLanguage()
    {
        string language = "EN";

        // Traditional Chinese maps to "HK", and any language not listed maps to "EN".
        if (Application.systemLanguage == SystemLanguage.ChineseSimplified)
        {
            language = "CN";
        }
        else if (Application.systemLanguage == SystemLanguage.ChineseTraditional)
        {
            language = "HK";
        }
        else if (Application.systemLanguage == SystemLanguage.Chinese)
        {
            language = "CN";
        }
        else if (Application.systemLanguage == SystemLanguage.Japanese)
        {
            language = "JP";
        }
        else if (Application.systemLanguage == SystemLanguage.Russian)
        {
            language = "RU";
        }
        else if (Application.systemLanguage == SystemLanguage.Portuguese)
        {
            language = "PT";
        }
        else if (Application.systemLanguage == SystemLanguage.Spanish)
        {
            language = "ES";
        }
        else if (Application.systemLanguage == SystemLanguage.Korean)
        {
            language = "KO";
        }
        else if (Application.systemLanguage == SystemLanguage.German)
        {
            language = "DE";
        }
        else if (Application.systemLanguage == SystemLanguage.French)
        {
            language = "FR";
        }
        else if (Application.systemLanguage == SystemLanguage.Greek)
        {
            language = "EL";
        }
        else
        {
            language = "EN";
        }

        return language;
    }
    public bool isLanguageBig5(string sysLanguage)
    {
        // Of getSysLanguage's results, only PT, ES, DE, FR and EN give false.
        if (sysLanguage == "CN" || sysLanguage == "HK" || sysLanguage == "JP" || sysLanguage == "KO" || sysLanguage == "RU" || sysLanguage == "EL")
            return true;
        else
            return false;
    }
    public static void ClearDelegage(ref System.Action action)
    {
        if (action != null)
        {
            System.Delegate[] actionArray = action.GetInvocationList();
            for (int i = 0; i < actionArray.Length; i++)
            {
                action -= actionArray[i] as System.Action;
            }
        }
    }
}
