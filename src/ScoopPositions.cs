/*
 * Holds cone and scoop positions set in the inspector. On Start it works out, for each slot, the
 * offset from that slot's first scoop position to its cone-in position.
 */
using UnityEngine;

public class ScoopPositions : MonoBehaviour
{
    //instance of itself
    public static ScoopPositions instance;

    public Vector3[] conePosIn;
    public Vector3[] conePosOut;

    public DoubleVector3 [] scoopEuler;
    public DoubleVector3[] scoopPosition;

    public Vector3[] coneScoopOutDifference = new Vector3[5];

    private void Awake()
    {
        instance = gameObject.GetComponent<ScoopPositions>();
    }

    // Use this for initialization
    void Start()
    {
        // Starts at 1, so entry 0 stays a zero vector. scoopPosition and conePosIn need at least
        // as many entries as coneScoopOutDifference.
        for (int i = 1; i < coneScoopOutDifference.Length; ++i)
        {
            coneScoopOutDifference[i] = scoopPosition[i].value[0] -conePosIn[i];
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
}
[System.Serializable]
public class DoubleVector3
{
    public Vector3[] value = new Vector3[6];
}
