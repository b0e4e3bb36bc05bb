/*
 * Supplies difficulty settings for each day, keyed by a zero-based day index. One LevelValues
 * object is kept alive across scene loads and reached through the static instance; any later copy
 * destroys itself in Awake. Queue sizes, flavor and scoop limits and power-up flags come from a
 * fixed table, and indices past its end reuse the last row. Price, anger rate, slide time,
 * threshold and scoop goal are computed from the index and clamped to fixed limits.
 */
using UnityEngine;

public class LevelValues : MonoBehaviour {

    /// <summary>
    /// Set by the first LevelValues to wake, so callers read settings through it without needing a
    /// scene reference.
    /// </summary>
    public static LevelValues instance;
    //                                                                  min,max,flav,size,powerUps
    private DayValues[] dayValues = new DayValues[] {new DayValues(1,4,2,2,new bool[] { false, false, false}),
                                                            //week 1
                                                            new DayValues(2,4,3,3,new bool[] { false, false, false }),
                                                            new DayValues(2,4,3,3,new bool[] { false, false, false }),
                                                            new DayValues(2,4,3,3,new bool[] { false, false, false }),
                                                            new DayValues(2,4,3,3,new bool[] { false, false, true }),
                                                            new DayValues(2,4,3,3,new bool[] { false, false, true }),
                                                            new DayValues(2,4,3,3,new bool[] { false, true, false }),
                                                            new DayValues(2,4,4,3,new bool[] { false, false, true }),
                                                            new DayValues(2,4,4,3,new bool[] { false, true, true }),
                                                            new DayValues(2,4,4,3,new bool[] { false, true, true }),
                                                            //week 2
                                                            new DayValues(2,5,4,3,new bool[] { true, false,false}),
                                                            new DayValues(2,5,4,3,new bool[] { true, false, false }),
                                                            new DayValues(3,5,4,3,new bool[] { false, true, false}),
                                                            new DayValues(3,5,4,3,new bool[] { false, false, true}),
                                                            new DayValues(3,5,4,3,new bool[] { true, true, false}),
                                                            new DayValues(3,5,4,3,new bool[] { false, true, false}),
                                                            new DayValues(3,5,4,3,new bool[] { true, false, false}),
                                                            new DayValues(3,5,4,3,new bool[] { false, false, true}),
                                                            new DayValues(3,5,5,3,new bool[] { true, false, false}),
                                                            new DayValues(3,5,5,3,new bool[] { true, false, true}),
                                                            //week 3
                                                            new DayValues(3,5,5,3,new bool[] { true, false, false}),
                                                            new DayValues(3,5,5,3,new bool[] { false, false, true}),
                                                            new DayValues(3,5,5,3,new bool[] { false, true, true }),
                                                            new DayValues(4,5,5,3,new bool[] { true, true, false}),
                                                            new DayValues(4,5,5,3,new bool[] { false, true, true}),
                                                            new DayValues(4,5,5,3,new bool[] { true, false, false}),
                                                            new DayValues(4,6,5,3,new bool[] { false, true, true}),
                                                            new DayValues(4,6,5,3,new bool[] { true, true, false }),
                                                            new DayValues(4,6,5,3,new bool[] { false, true, true}),
                                                            new DayValues(4,6,5,3,new bool[] { true, true, true}),
                                                            //week 4
                                                            new DayValues(4,6,5,3,new bool[] { true, true, true}),
                                                            new DayValues(5,6,5,3,new bool[] { true, true, true}),
                                                            new DayValues(5,6,5,3,new bool[] { true, true, true}),
                                                            new DayValues(5,6,5,3,new bool[] { true, true, true}),
                                                            new DayValues(5,6,5,3,new bool[] { true, true, true})};

    /// <summary>
    /// Keeps the first instance. A later copy destroys its whole GameObject, so anything else
    /// attached to that object goes with it. The kept object survives scene loads, so the table and
    /// the instance stay valid when levels change.
    /// </summary>
    void Awake () {

        //gets rid of second LevelValues gameObject in scene
        if (instance != null) Destroy(gameObject);
        else
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
    }

    /// <summary>
    /// Integer division runs before the float conversion, so the price rises in whole steps: days 0
    /// to 4 give 1, days 5 to 9 give 2, and day 12 gives 3.
    /// </summary>
    public float GetScoopPrice (int _index)
    {
        return  _index / 5 + 1;
    }

    public float GetAngerRate (int _index)
    {
        // The rate climbs once every five days; day 10 gives 0.09 + 2 * 0.000833, about 0.0917.
        // It is held at 0.1 from day 65 on.
        if (0.09f + ((_index / 5) * 0.0008333333f) < 0.1f)
            return 0.09f + ((_index / 5) * 0.0008333333f);
        else return 0.1f;
    }

    /// <summary>
    /// Drops by 0.0025 per day from 0.2, so day 8 gives 0.18. It is held at 0.1 once the result no
    /// longer exceeds 0.1, around day 40.
    /// </summary>
    public float GetTimeToSlide (int _index)
    {
        float x = 0.2f-(0.0025f*_index);
        if (x > 0.1f)             
            return x; 
        else return 0.1f;
    }

    /// <summary>
    /// Falls by 0.003 per day from 0.3. Day 23 gives 0.231, and from day 24 on (0.228) it is held
    /// at 0.23.
    /// </summary>
    public float GetNextScoopThreshold (int _index)
    {
        float x = 0.3f - (0.003f * _index);
        if (x > 0.23f)
            return x;
        else return 0.23f;
    }

    /// <summary>
    /// All table getters share one rule: an index past the end reads the last row. The index must
    /// not be negative.
    /// </summary>
    public int GetMinQueue (int _index)
    {
        if (_index < dayValues.Length)
            return dayValues[_index].minQueue;
        else
            return dayValues[dayValues.Length - 1].minQueue;
    }
    public int GetMaxQueue (int _index)
    {
        if (_index < dayValues.Length)
            return dayValues[_index].maxQueue;
        else
            return dayValues[dayValues.Length - 1].maxQueue;
    }
    public int GetMaxFlavors (int _index)
    {
        if (_index < dayValues.Length)
            return dayValues[_index].maxFlavors;
        else
            return dayValues[dayValues.Length - 1].maxFlavors;
    }
    public int GetMaxScoop (int _index)
    {
        if (_index < dayValues.Length)
            return dayValues[_index].maxScoop;
        else
            return dayValues[dayValues.Length - 1].maxScoop;
    }
    /// <summary>
    /// The goal is the day plus six, so day 0 needs 6. It reaches the cap of 40 on day 34 and stays
    /// there.
    /// </summary>
    public int GetScoopGoal (int _index)
    {
        if (_index + 6 <= 40)
            return _index + 6;
        else
            return 40;
    }
    /// <summary>
    /// Returns the table's own array, not a copy, so writing into the result changes that day's
    /// flags for every later call.
    /// </summary>
    public bool[] GetActivePowerUps (int _index)
    {
        if (_index < dayValues.Length)
            return dayValues[_index].powerUps;
        else
            return dayValues[dayValues.Length - 1].powerUps;
    }
}

/// <summary>
/// Holds the same five settings as DayValues, but its constructor takes the maximum queue before
/// the minimum.
/// </summary>
public struct WaveVariables
{
    public int maxQueue;
    public int minQueue;
    public int maxFlavors;
    public int maxScoop;
    public bool[] powerUps;
    public WaveVariables(int _maxQueue, int _minQueue, int _maxFlavors, int _maxScoop, bool[] _powerUps)
    {
        maxQueue = _maxQueue;
        minQueue = _minQueue;
        maxFlavors = _maxFlavors;
        maxScoop = _maxScoop;
        powerUps = _powerUps;
    }
}
/// <summary>
/// One table row; each row in the table above gives three power-up flags.
/// </summary>
public struct DayValues
{
    public int minQueue;
    public int maxQueue;
    public int maxFlavors;
    public int maxScoop;
    public bool[] powerUps;
    public DayValues(int _minQueue, int _maxQueue, int _maxFlavors, int _maxScoop, bool[] _powerUps)
    {
        minQueue = _minQueue;
        maxQueue = _maxQueue;
        maxFlavors = _maxFlavors;
        maxScoop = _maxScoop;
        powerUps = _powerUps;
    }
}
