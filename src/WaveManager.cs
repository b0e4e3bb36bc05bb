/*
 * Fills the lane queues of the wave array for each new wave, and records every queued flavor in
 * incomingScoops in the order it was added. Lanes are indices 1 to 4; index 0 is never cleared or
 * filled here. CreateWave draws a random count and random flavors with a chance of one powerup.
 * CreateTrendWave fills lanes only with trendy scoops, and CreateTutorialWave sets fixed or small
 * random layouts per tutorial step. waveController points to the last WaveManager whose Awake ran.
 */
using UnityEngine;
using System.Collections.Generic;

public class WaveManager : MonoBehaviour {

	public static WaveManager waveController;

    public Queue<int> incomingScoops = new Queue<int>();
	public ScoopHolder[] wave;
	public bool waveStarted = false;
	public int currentNumOfScoops = 0;
	/// <summary>
	/// Number of powerups still able to appear in the current CreateWave call; it raises the
	/// per-scoop chance and drops to 0 once one is placed.
	/// </summary>
	private int numOfActivePowerups = 0;

	private bool firstPowerUp = false;
	private int queueSize = 0;

	void Awake()
	{
		waveController = gameObject.GetComponent<WaveManager>();
	}

	public void CreateWave(int _maxQueue, int _minQueue, int _maxFlavors, int _maxScoop,
		bool _rush = false, bool _trendy = false, bool _golden = false, bool _life = false)
	{
		for (int i = 1; i < wave.Length; i++) {
			wave[i].scoop.Clear();
		}
		incomingScoops.Clear();

		List<Flavor> powerups = new List<Flavor>();
		if (_rush)
		{
			numOfActivePowerups++;
			powerups.Add(Flavor.rush);
		}
		if (_trendy)
		{
			numOfActivePowerups++;
			powerups.Add(Flavor.trendy);
		}
		if (_golden)
		{
			numOfActivePowerups++;
			powerups.Add(Flavor.golden);
		}

		// Random.Range with ints excludes the maximum, so the count runs from _minQueue to
		// _maxQueue - 1; e.g. (8, 5) gives 5, 6 or 7.
		queueSize = Random.Range(_minQueue, _maxQueue);
		List<int> freeIndex = new List<int>();
		freeIndex.Add(1);
		freeIndex.Add(2);
		freeIndex.Add(3);
		freeIndex.Add(4);

		while (queueSize > 0) {
			int randomIndex = freeIndex[Random.Range(0,freeIndex.Count)];
			int randomFlavor = Random.Range(0,_maxFlavors);
			// While a powerup is pending, each scoop becomes one with chance (count+5)/67, e.g.
			// 7/67 with two enabled. Setting the count to 0 allows at most one powerup per wave.
			if (numOfActivePowerups > 0 && Random.Range(0,67) < numOfActivePowerups+5)
			{
				randomFlavor = (int)powerups[Random.Range(0,powerups.Count)];
				numOfActivePowerups = 0;
			}
			wave[randomIndex].scoop.Enqueue(randomFlavor);
			incomingScoops.Enqueue(randomFlavor);
			queueSize--;

            // A lane leaves the draw once it holds _maxScoop scoops, so later scoops go to the
            // other lanes.
            if (wave[randomIndex].scoop.Count >= _maxScoop)
        		freeIndex.Remove(randomIndex);
		}

		// Clears leftovers so an unplaced powerup does not raise the odds in the next wave.
		numOfActivePowerups = 0;
	}

	/// <summary>
	/// Every scoop in a trend wave is a trendy one.
	/// </summary>
	public void CreateTrendWave(int _maxQueue, int _minQueue, int _maxScoop)
	{
		for (int i = 1; i < wave.Length; i++) {
			wave[i].scoop.Clear();
		}
		incomingScoops.Clear();

		// Same count range and lane capping as CreateWave, with no powerup step.
		queueSize = Random.Range(_minQueue, _maxQueue);
		List<int> freeIndex = new List<int>();
		freeIndex.Add(1);
		freeIndex.Add(2);
		freeIndex.Add(3);
		freeIndex.Add(4);

		while (queueSize > 0) {
			int randomIndex = freeIndex[Random.Range(0,freeIndex.Count)];
			wave[randomIndex].scoop.Enqueue((int)Flavor.trendy);
			incomingScoops.Enqueue((int)Flavor.trendy);
			queueSize--;
			if (wave[randomIndex].scoop.Count >= _maxScoop)
        		freeIndex.Remove(randomIndex);
		}
	}

	public void CreateTutorialWave(int _index)
	{
		for (int i = 1; i < wave.Length; i++) {
			wave[i].scoop.Clear();
		}

		// Each listed case adds known flavor numbers to fixed lanes; indices 4 to 6 and any other
		// unlisted index use the default branch.
		switch (_index)
		{
			case 0:
			{
				wave[1].scoop.Enqueue(3);
				incomingScoops.Enqueue(3);
				break;
			}
			case 1:
			{
				wave[2].scoop.Enqueue(2);
				incomingScoops.Enqueue(2);
				wave[4].scoop.Enqueue(1);
				incomingScoops.Enqueue(1);
				break;
			}
			case 2:
			{
				wave[3].scoop.Enqueue(3);
				incomingScoops.Enqueue(3);
				wave[3].scoop.Enqueue(1);
				incomingScoops.Enqueue(1);
				break;
			}
			case 3:
			{
				wave[2].scoop.Enqueue(2);
				wave[2].scoop.Enqueue(1);
				wave[2].scoop.Enqueue(3);
				// incomingScoops gets 3, 1, 2 here, the reverse of the lane's order 2, 1, 3.
				incomingScoops.Enqueue(3);
				incomingScoops.Enqueue(1);
				incomingScoops.Enqueue(2);
				break;
			}
			case 7:
			{
	            // Adds one or two random scoops of flavors 0 to 3 across lanes 2 to 4, each lane
	            // holding at most two.
	            queueSize = Random.Range(1, 3);
	            List<int> freeIndex = new List<int>();
	            freeIndex.Add(2);
	            freeIndex.Add(3);
	            freeIndex.Add(4);
	            while (queueSize > 0)
	            {
	                int randomIndex = freeIndex[Random.Range(0, freeIndex.Count)];
	                int randomFlavor = Random.Range(0, 4);
	                wave[randomIndex].scoop.Enqueue(randomFlavor);
					incomingScoops.Enqueue(randomFlavor);
	                queueSize--;

	                if (wave[randomIndex].scoop.Count >= 2)
	                    freeIndex.Remove(randomIndex);
	            }
				break;
			}
			default:
			{
	            // Same as step 7, but only lanes 3 and 4 can receive scoops.
	            queueSize = Random.Range(1, 3);
	            List<int> freeIndex = new List<int>();
				freeIndex.Add(3);
	            freeIndex.Add(4);
	            while (queueSize > 0)
	            {
	                int randomIndex = freeIndex[Random.Range(0, freeIndex.Count)];
					int randomFlavor = Random.Range(0, 4);
	                wave[randomIndex].scoop.Enqueue(randomFlavor);
					incomingScoops.Enqueue(randomFlavor);
	                queueSize--;

	                if (wave[randomIndex].scoop.Count >= 2)
	                    freeIndex.Remove(randomIndex);
	            }
				break;
			}
		}
	}
}
