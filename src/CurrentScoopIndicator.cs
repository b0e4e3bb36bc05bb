/*
 * Makes the object pulse between a large and a small scale that share one random factor. Each
 * frame iTween eases the scale toward the current target. Once within 1% of it, the target flips.
 */
using UnityEngine;

public class CurrentScoopIndicator : MonoBehaviour
{
	public float time;
	public Vector3 smallSize;
	public Vector3 largeSize;
	Vector3 targetSize;
	bool growing;
	float randomFactor;

	// Use this for initialization
	void Start()
	{
		// One factor in 0.8–1.2 is picked per object. For example, 1.1 with largeSize (1,1,1)
		// gives a target of (1.1,1.1,1.1).
		randomFactor = Random.Range(0.8f,1.2f);
		targetSize = new Vector3(largeSize.x * randomFactor,largeSize.y * randomFactor,largeSize.z * randomFactor);
		growing = true;

		if(GameController.instance != null)
		{
			// The easing time is the current day's slide time times 12. Without a game controller
			// it falls back to 1.2 seconds.
			time = LevelValues.instance.GetTimeToSlide(GameController.instance.currentDay) * 12f;
		}
		else
		{
			time = 1.2f;
		}
	}

	void Update()
	{
		iTween.ScaleUpdate(gameObject, iTween.Hash("scale",targetSize, "time",time));

		if (growing)
		{
			Vector3 difference = transform.localScale - targetSize;


			// The target counts as reached when the squared distance is at most the squared length
			// of 1% of the current scale. For a scale of (1,1,1) that limit is 0.0003.
			if (difference.sqrMagnitude <= (transform.localScale * 0.01f).sqrMagnitude)
			{
				targetSize = new Vector3(smallSize.x * randomFactor,smallSize.y * randomFactor,smallSize.z * randomFactor);
				growing = false;

				if(GameController.instance != null)
				{
					time = LevelValues.instance.GetTimeToSlide(GameController.instance.currentDay) * 12f;
				}
				else
				{
					time = 1.2f;
				}
			}
		}
		else
		{
			Vector3 difference = transform.localScale - targetSize;


			if (difference.sqrMagnitude <= (transform.localScale * 0.01f).sqrMagnitude)
			{
				targetSize = new Vector3(largeSize.x * randomFactor,largeSize.y * randomFactor,largeSize.z * randomFactor);
				growing = true;
			}
		}
	}
}
