/*
 * Serializable wrapper holding a first-in, first-out queue of integer scoop entries.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ScoopHolder
{
    public Queue<int> scoop = new Queue<int>();
}
