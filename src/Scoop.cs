using UnityEngine;

/// <summary>
/// Component that tags a scoop GameObject with its flavor.
/// </summary>
public class Scoop : MonoBehaviour {

    public Flavor flavor;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
