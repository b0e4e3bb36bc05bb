/*
 * Turns the newest touch into game input. Dragging moves the front scoop of GameController's
 * currentScoop near the finger, a short still press becomes a scoop switch, and a long enough
 * release becomes a swipe in one of four directions. In title mode swipes go to EventManager
 * triggers instead, and drags and taps do nothing. Holding still recenters the scoop through a
 * coroutine, and while it runs isAnimating makes Update ignore touches. With no touch, the front
 * scoop eases back to scoopPosition[0].value[0].
 */
using UnityEngine;
using System.Collections;

public class SwipeControls : MonoBehaviour {

	private float swipeIdleTimer = 0f;
	/// <summary>
	/// Seconds of holding still, in unscaled time, before the swipe start point is moved to the
	/// current finger position.
	/// </summary>
	private float swipeIdleThreshold = 0.2f;
	private float tapIdleTimer = 0f;
	/// <summary>
	/// A release counts as a tap only if the total stationary time since the touch began is below
	/// this many unscaled seconds.
	/// </summary>
	private float tapIdleThreshold = 0.25f;
	private Vector2 fp;   //First touch position
    private Vector2 lp;   //Last touch position
	/// <summary>
	/// Used against Screen.dpi: the swipe threshold is swipeSensitivity * dpi / 300, e.g. 42 * 420
	/// / 300 = 58.8 px at 420 dpi.
	/// </summary>
	private float swipeSensitivity = 42f;
	private float tapSensitivity = 20f;

	private float swipeAmountLeft = 0f;
	private float swipeAmountRight = 0f;
	private float swipeAmountUp = 0f;
	private float swipeAmountDown = 0f;
	/// <summary>
	/// Half-height in pixels of the box near the screen middle where a release cancels a swipe;
	/// Start rescales it by width/1080, e.g. 150 becomes 100 on a 720 px wide screen.
	/// </summary>
	private float middleResetThreshold = 150f;

	private bool started = false;

	public bool isTitle = false;
	private bool isAnimating = false;

	void Start()
	{
		middleResetThreshold *= Screen.width/1080f;
	}

	void Update ()
	{
		if (!isAnimating && Time.timeScale != 0)
		{
	    	// Touches are read only at timeScale 1 or above; with no touch, or timeScale between 0
	    	// and 1, the else branch below runs.
	    	if (Input.touches.Length > 0 && Time.timeScale >= 1f)
	    	{
	        	// Only the most recent touch is tracked, so a second finger takes over from the
	        	// first.
	        	Touch t = Input.touches[Input.touches.Length - 1];
	        	if (t.phase == TouchPhase.Began)
				{
					tapIdleTimer = swipeIdleTimer = 0f;
					fp = t.position;
					lp = t.position;
	        	}
				else if(t.phase == TouchPhase.Moved)
				{
					lp = t.position;
					if (!isTitle) {
						if(GameController.instance.currentScoop.Count > 0 &&
							!GameController.instance.isSwiping)
						{
							Vector2 vec = t.deltaPosition;
							if(vec.magnitude > 1f)
							{
								// Depth 10 gives the world point at that distance from the camera.
								// The clamp keeps the target in a small box shifted 0.75 down, and
								// the lerp covers deltaTime*20 of the gap each frame.
								Vector3 mousePos = Camera.main.ScreenToWorldPoint(new Vector3(t.position.x,t.position.y,10.0f));
								mousePos = new Vector3(Mathf.Clamp(mousePos.x, -0.12f, 0.12f),
														Mathf.Clamp(mousePos.y, -0.21f, 0.21f),
														mousePos.z);

								GameController.instance.currentScoop.Peek().gameObject.transform.position = Vector3.Lerp(GameController.instance.currentScoop.Peek().gameObject.transform.position,
								mousePos + new Vector3(0f, -0.75f, 0f), Time.deltaTime * 20f);
							}
						}
					}
	        	}
				else
				{
		        	if (t.phase == TouchPhase.Stationary)
					{
						swipeIdleTimer += Time.unscaledDeltaTime;
						tapIdleTimer += Time.unscaledDeltaTime;
		        		if (isTitle) {
							// Resetting fp after a pause makes the next swipe measure only from
							// where the finger rested, not from where it first touched.
							if (swipeIdleTimer >= swipeIdleThreshold) {
								lp = fp = t.position; swipeIdleTimer = 0f;
							}
						}
						else
						{
							if (swipeIdleTimer >= swipeIdleThreshold) {
								// Each 0.2 s still period starts a recentering coroutine; it sets
								// isAnimating, which stops this Update from reading touches until
								// the scoop arrives.
								StartCoroutine(AnimateScoopToCenter());
								lp = fp = t.position;
								swipeIdleTimer = 0f;
							}
						}

		        	}
					else if (t.phase == TouchPhase.Ended)
					{
						// Calculate Tap
						if (tapIdleTimer < tapIdleThreshold && (fp - lp).sqrMagnitude < (swipeSensitivity / Screen.dpi) * 300f)
						{
							// Tap test on the squared distance: at 420 dpi the limit is
							// (42/420)*300 = 30, so the finger may move under about 5.5 px.
							SwitchScoops();
							tapIdleTimer = 0f;
						}
			            else
						{
							// Subtract all lengths
			                swipeAmountLeft = (fp.x - lp.x) * Screen.height / Screen.width;
							// Horizontal distances are scaled by height/width so they weigh like
							// vertical ones; on 1080x1920 a 100 px sideways move counts as about
							// 178. Left and right are opposites, so the maximum below is never
							// negative.
							swipeAmountRight = (lp.x - fp.x) * Screen.height / Screen.width;
							swipeAmountUp = lp.y - fp.y;
							swipeAmountDown = fp.y - lp.y;
			                float swipeamount = Mathf.Max(swipeAmountDown, swipeAmountLeft, swipeAmountRight, swipeAmountUp);
			                lp = fp = t.position; // reset `fp` to catch for overswipes (over 180 degrees)
							// Resets center recursion
							if(swipeIdleTimer > 0.125f)
							{
								// The box is centred 30 px below mid-height, since screen y grows
								// upward. It spans middleResetThreshold up and down but only half
								// of it sideways. A release inside it after more than 0.125 s of
								// stillness zeroes the swipe.
								if (t.position.y > (Screen.height/2 - 30) - middleResetThreshold &&
									t.position.y < (Screen.height/2 - 30) + middleResetThreshold &&
									t.position.x > (Screen.width/2) - (middleResetThreshold/2) &&
									t.position.x < (Screen.width/2) + (middleResetThreshold/2)) {
									swipeamount = 0f;
								}
							}

			                if (swipeamount > (swipeSensitivity * Screen.dpi / 300f))
							{
								// Exact equality picks the direction, so a tie goes to the first
								// match in the order down, left, right, up.
								if (swipeamount == swipeAmountDown)
									if (!isTitle)
                                        GameController.instance.SwipeTowards(Direction.down);
									else
										EventManager.TriggerSwipeDown(new EventData(0, 0, 0, 0f, 0f, string.Empty, null, null, null, null));
								else if (swipeamount == swipeAmountLeft)
									if (!isTitle)
										GameController.instance.SwipeTowards(Direction.left);
									else
										EventManager.TriggerSwipeLeft(new EventData(0, 0, 0, 0f, 0f, string.Empty, null, null, null, null));
			                    else if (swipeamount == swipeAmountRight)
									if (!isTitle)
										GameController.instance.SwipeTowards(Direction.right);
									else
										EventManager.TriggerSwipeRight(new EventData(0, 0, 0, 0f, 0f, string.Empty, null, null, null, null));
			                    else if (swipeamount == swipeAmountUp)
									if (!isTitle)
                                        GameController.instance.SwipeTowards(Direction.up);
									else
										EventManager.TriggerSwipeUp(new EventData(0, 0, 0, 0f, 0f, string.Empty, null, null, null, null));
			                }
						}
					}
				}
	        }
			else 
			{
				if(!isTitle)
				{
					// Runs each frame without a usable touch, easing the front scoop home unless a
					// swipe is under way or it is already there.
					if( GameController.instance.currentScoop.Count > 0 &&
						!GameController.instance.isSwiping &&
						GameController.instance.currentScoop.Peek().gameObject.transform.position != ScoopPositions.instance.scoopPosition[0].value[0])
					{
						GameController.instance.currentScoop.Peek().gameObject.transform.position = Vector3.Lerp(GameController.instance.currentScoop.Peek().gameObject.transform.position,
							ScoopPositions.instance.scoopPosition[0].value[0], Time.deltaTime * 20f);
					}
				}
			}
		}
    }

	private IEnumerator AnimateScoopToCenter()
	{
		// Loops until the position matches exactly; if it already does, isAnimating is just
		// cleared and no frame is waited.
		while(GameController.instance.currentScoop.Peek().gameObject.transform.position != ScoopPositions.instance.scoopPosition[0].value[0])
        {
			isAnimating = true;
			GameController.instance.currentScoop.Peek().gameObject.transform.position = Vector3.Lerp(GameController.instance.currentScoop.Peek().gameObject.transform.position,
					ScoopPositions.instance.scoopPosition[0].value[0], Time.deltaTime * 20f);
			yield return new WaitForEndOfFrame();
        }
		isAnimating = false;
	}

	public void SwitchScoops()
	{
		// In title mode a tap does nothing.
		if(!isTitle)
			GameController.instance.SortThroughScoops(true);
	}
}
