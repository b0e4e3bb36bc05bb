/*
 * Holds two public sprite arrays, scoopFlavors and scoopPowerUps, assigned outside code.
 */
using UnityEngine;

public class ScoopSprites : MonoBehaviour {

    public Sprite[] scoopFlavors;
    public Sprite[] scoopPowerUps;
}
