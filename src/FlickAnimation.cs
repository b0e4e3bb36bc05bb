/*
 * Runs a looping hint animation. On enable it snaps the object to a start position and starts a
 * coroutine that restarts itself each cycle. Each cycle can tween the object toward an end
 * position and can swap a hand image between two frames. Each switch to the second frame asks the
 * game controller to sort scoops. With sprite animation on, a swipe-tap event deactivates the
 * object, which stops the coroutine and removes the subscription.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class FlickAnimation : MonoBehaviour
{

    public Vector3 startPos;
    public Vector3 endPos;

    public Image mascotHand;
    public Sprite[] tapAnimation;

    public float time;

    public bool isAnimated;
    public bool spriteAnimation;
    int sortCounter;


    // Use this for initialization
    void OnEnable()
    {

        this.gameObject.transform.position = startPos;
        StartCoroutine(AnimateFlick(startPos, endPos, time));
        
        // Subscribes only in sprite mode; OnDisable checks the same flag so the handler is removed
        // again.
        if (spriteAnimation)
        {
            EventManager.SwipeTap += OnSwipeTap;
        }

    }

    void OnDisable()
    {
        if (spriteAnimation)
        {
            EventManager.SwipeTap -= OnSwipeTap;
        }
    }

    void OnSwipeTap(EventData _eventData)
    {

        this.gameObject.SetActive(false);
    }


    IEnumerator AnimateFlick(Vector3 _startPos, Vector3 _endPos, float _time)
    {
        // Every cycle resets to the startPos field, so each tween begins from the same place.
        this.gameObject.transform.position = startPos;
        if (isAnimated)
        {
            iTween.MoveTo(gameObject, iTween.Hash("position", _endPos, "time", _time, "easeType", iTween.EaseType.easeInQuint));
        }
        if (spriteAnimation)
        {
            // Alternates between two frames, so tapAnimation needs at least two entries.
            if (mascotHand.sprite == tapAnimation[0])
            {
                mascotHand.sprite = tapAnimation[1];
                // Runs only on the switch to frame 1, which is every other cycle.
                GameController.instance.SortThroughScoops(false);
                if (sortCounter < 50)
                {
                    sortCounter += 1;
                }

            }
            else
            {
                mascotHand.sprite = tapAnimation[0];

            }

        }



        // A cycle lasts 2.5 times the tween time, e.g. time 0.4 gives a 1 s cycle: 0.4 s moving,
        // then 0.6 s holding.
        yield return new WaitForSeconds(_time * 2.5f);

        // The loop continues by starting a fresh coroutine before this one ends.
        StartCoroutine(AnimateFlick(_startPos, _endPos, _time));

    }

}
