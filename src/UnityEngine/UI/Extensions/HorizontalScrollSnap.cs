/*
 * Snaps a horizontal ScrollRect to one of its content's child screens, used here as a level
 * selector. Start records the content position for each screen, then jumps to the furthest
 * unlocked level. Drags, the Next/Prev buttons and GotoScreen set currentScreen and lerpTarget.
 * Update eases the content there and, on arrival, swaps in the animated objects for screens 1, 5
 * and 6, shows the play button and plays that screen's sound. Leaving one of those screens brings
 * back its static Image. CheckForEnds keeps the buttons' interactable state in step, broadcasts
 * the selection and hides the play buttons.
 */
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI.Extensions
{
    [RequireComponent(typeof(ScrollRect))]
    [AddComponentMenu("UI/Extensions/Horizontal Scroll Snap")]
	public class HorizontalScrollSnap : MonoBehaviour,
        IBeginDragHandler, IEndDragHandler, IDragHandler
	{
		/// <summary>
		/// While screen 1 is settled the truck object is active and its parent Image is disabled;
		/// in every other state the two are swapped back.
		/// </summary>
		public GameObject truck;
		public Image truckParent;

		public GameObject satellite;
		public Image satelliteParent;

		/// <summary>
		/// Screen 6 uses the same swap across every entry, but Update only checks planetParent[0]
		/// before doing it.
		/// </summary>
		public GameObject[] planet;
		public Image[] planetParent;

		/// <summary>
		/// Indexed directly by screen number, so its length must cover every screen that can be
		/// selected.
		/// </summary>
		public GameObject[] playButtons;
		public iTween.EaseType playButtonEaseType;

        Transform _screensContainer;

        /// <summary>
        /// Never assigned here, so it stays 0 and only sets the initial normalized position.
        /// </summary>
        int _startingScreen;
		int currentScreen;

		/// <summary>
		/// Content localPosition for each screen, in screen order; this is the target list for
		/// every snap.
		/// </summary>
		List<Vector3> _screenPositions;

		// Used to hold the fast swipe
		bool fastSwipe = false;

		/// <summary>
		/// While set, Update adds one per frame, so a fast swipe is measured in frames, not
		/// seconds.
		/// </summary>
		bool fastSwipeTimer = false;

		int fastSwipeCounter = 0;

		/// <summary>
		/// A drag counts as a fast swipe if it ends within 30 frames and moves the content more
		/// than 50 units.
		/// </summary>
		int fastSwipeTarget = 30;
		int minSwipeDistX = 50;

		ScrollRect scrollRect;
		Vector3 startDragPosition = new Vector3();

		/// <summary>
		/// Resting position of the play buttons; the pop-in animates from playButtonEndPos back to
		/// here.
		/// </summary>
		Vector3 playButtonStartPos = new Vector3(0f, -250f, 0f);
		Vector3 playButtonEndPos = new Vector3(0f, 1200f, 0f);

		Vector3 lerpTarget;
		/// <summary>
		/// While true, Update moves the content toward lerpTarget. OnDrag clears it so the easing
		/// doesn't fight the finger.
		/// </summary>
		bool lerp;

		[Tooltip("Button to go to the next page. (optional)")]
		public GameObject NextButton;
		[Tooltip("Button to go to the previous page. (optional)")]
		public GameObject PrevButton;

		/// <summary>
		/// InitializeScrollSnap replaces the inspector value with the content's child count.
		/// </summary>
		public int numScreens = 1;

		[Tooltip("A 'fast swipe' is when the user does not drag all the way to the next screen, but makes a swipe instead")]
		public bool UseFastSwipe = true;

		bool panelMoving = false;

		/// <summary>
		/// Highest screen index the save unlocks, from 0 to 6. Higher screens get no play button
		/// and no ambient sound.
		/// </summary>
		int levelsUnlocked = 0;
		int tempCurrentScreen;

		void Start()
		{
			InitializeScrollSnap();

			//Unlock Checker
			levelsUnlocked = (SaveManager.instance.gameSaveData.furthestDay - 1) / 5;

			if(levelsUnlocked >= 7) { levelsUnlocked = 6; }

			// GotoScreen also runs when the target is 0, so even a fresh save shows screen 0's
			// button and starts the snap.
			GotoScreen(levelsUnlocked);

			EventManager.TriggerLevelSelectedChanged(new EventData(this.currentScreen));
		}

        private void InitializeScrollSnap()
        {
            scrollRect = this.gameObject.GetComponent<ScrollRect>();

            _screensContainer = scrollRect.content;

            numScreens = _screensContainer.childCount;

            lerp = false;

            _screenPositions = new List<Vector3>();

            if (numScreens > 0)
            {
                // Each screen's position is sampled by setting the normalized scroll value and
                // reading back the content position. With 7 screens the values are i/6: 0, 0.167,
                // up to 1.
                for (int i = 0; i < numScreens; ++i)
                {
                    scrollRect.horizontalNormalizedPosition = i / ((float)(numScreens - 1));
                    _screenPositions.Add(_screensContainer.localPosition);
                }
            }

            // Returns the content to the start screen after sampling.
            scrollRect.horizontalNormalizedPosition = _startingScreen / ((float)(numScreens - 1));

            if (NextButton)
            {
                // Clearing first means repeated initialization never stacks extra handlers on the
                // button.
                NextButton.GetComponent<Button>().onClick.RemoveAllListeners();
                NextButton.GetComponent<Button>().onClick.AddListener(() => { NextScreen(); });
            }

            if (PrevButton)
            {
                PrevButton.GetComponent<Button>().onClick.RemoveAllListeners();
                PrevButton.GetComponent<Button>().onClick.AddListener(() => { PrevScreen(); });
            }
        }

        void Update()
		{
			//Lerp if the user isn't dragging and if we should be lerping (i.e. they aren't trying to swipe)
			if (lerp)
			{
                // The step is scaled by frame time and closes a fixed share of the gap each frame,
                // about 21% at 60 fps, so the motion slows as it nears the target.
                _screensContainer.localPosition = Vector3.Lerp(_screensContainer.localPosition, lerpTarget, 12.5f * Time.deltaTime);

                // Arrival is within 0.005 units. The arrival work below runs once, because lerp is
                // cleared here.
                if (Vector3.Distance(_screensContainer.localPosition, lerpTarget) < 0.005f)
				{
					CheckForEnds();
					lerp = false;

					// The swap only happens when the parent Image's object is shown in the
					// hierarchy.
					if (currentScreen == 1 && truckParent.gameObject.activeInHierarchy)
					{
						truck.SetActive(true);
						truckParent.enabled = false;
					}
					else if (currentScreen == 5 && satelliteParent.gameObject.activeInHierarchy)
					{
						satellite.SetActive(true);
						satelliteParent.enabled = false;
					}
					else if(currentScreen == 6 && planetParent[0].gameObject.activeInHierarchy)
					{
						for(int i = 0; i < planet.Length; i++)
						{
							planet[i].SetActive(true);
						}
						for (int i = 0; i < planetParent.Length; i++)
						{
							planetParent[i].enabled = false;
						}
					}

					// No delay here, because the content has already arrived.
					ShowPlayButton(currentScreen, true);

					AudioManager.instance.PlayAudioClip(SFXType.swish, 1f);

					StartCoroutine(ThoughtBubbleAnimation.WaitForRealSeconds(0.45f));

					// Plays only for unlocked screens.
					CheckCurrentSceneAudio();
				}
			}
			
			if (fastSwipeTimer)
			{
				fastSwipeCounter++;
			}
		}

		public void NextScreen()
		{
            // Does nothing on the last screen.
            if (currentScreen < (numScreens - 1))
			{
				// Brings back the static image of the screen being left before the index changes.
				if (currentScreen == 1)
				{
					truckParent.enabled = true;
					truck.SetActive(false);
				}
				else if (currentScreen == 5)
				{
					satelliteParent.enabled = true;
					satellite.SetActive(false);
				}
				else if (currentScreen == 6)
				{
					for (int i = 0; i < planetParent.Length; i++)
					{
						planetParent[i].enabled = true;
					}

					for (int i = 0; i < planet.Length; i++)
					{
						planet[i].SetActive(false);
					}
				}

				currentScreen++;

				ShowPlayButton(currentScreen);

                lerp = true;
				// Update finishes the move and does the arrival work.
				lerpTarget = _screenPositions[currentScreen];
				
				AudioManager.instance.PlayAudioClip(SFXType.swish, 1f);

				// This hides every play button, including the one just started, so the button
				// shows again only when Update sees arrival.
				CheckForEnds();
			}
		}

		public void PrevScreen()
		{
			// Does nothing on screen 0.
			if (currentScreen > 0)
			{
				if (currentScreen == 1)
				{
					truckParent.enabled = true;
					truck.SetActive(false);
				}
				else if (currentScreen == 5)
				{
					satelliteParent.enabled = true;
					satellite.SetActive(false);
				}
				else if (currentScreen == 6)
				{
					for (int i = 0; i < planetParent.Length; i++)
					{
						planetParent[i].enabled = true;
					}

					for (int i = 0; i < planet.Length; i++)
					{
						planet[i].SetActive(false);
					}
				}

				currentScreen--;

				ShowPlayButton(currentScreen);

                lerp = true;
				lerpTarget = _screenPositions[currentScreen];
				
				AudioManager.instance.PlayAudioClip(SFXType.swish, 1f);

				CheckForEnds();
			}
		}

		public void GotoScreen(int _targetScreen)
		{
			// The target == 0 case lets Start's call run even when the screen is already 0.
			if (currentScreen != _targetScreen || _targetScreen == 0)
			{
				if (currentScreen == 1)
				{
					truckParent.enabled = true;
					truck.SetActive(false);
				}
				else if (currentScreen == 5)
				{
					satelliteParent.enabled = true;
					satellite.SetActive(false);
				}
				else if (currentScreen == 6)
				{
					for (int i = 0; i < planetParent.Length; i++)
					{
						planetParent[i].enabled = true;
					}

					for (int i = 0; i < planet.Length; i++)
					{
						planet[i].SetActive(false);
					}
				}

				// An out-of-range target leaves the screen and the motion unchanged, but the sound
				// and CheckForEnds still run.
				if (_targetScreen >= 0 && _targetScreen <= numScreens - 1)
                {
					currentScreen = _targetScreen;

					ShowPlayButton(currentScreen);

					lerp = true;
					lerpTarget = _screenPositions[currentScreen];
				}

				AudioManager.instance.PlayAudioClip(SFXType.swish, 1f);

				CheckForEnds();
			}
		}

		/// <summary>
		/// Linear scan. The strict &lt; keeps the lower index on a tie, and an empty list returns
		/// 0.
		/// </summary>
		private int GetIndexFromClosest(Vector3 currentPos)
		{
			float closestDistance = Mathf.Infinity;
			int indexClosest = 0;
			for (int i = 0; i < _screenPositions.Count; i++)
			{
				float distanceFromCurrentPos = Vector3.Distance(currentPos, _screenPositions[i]);
				if (distanceFromCurrentPos < closestDistance)
				{
					closestDistance = distanceFromCurrentPos;
					indexClosest = i;
				}
			}

			return indexClosest;
		}

		private void CheckForEnds()
		{
			// Both buttons are optional.
			if (PrevButton)
			{
				if (currentScreen == 0)
				{
					PrevButton.GetComponent<Button>().interactable = false;
				}
				else
				{
					// Writes only when the state changes.
					if (!PrevButton.GetComponent<Button>().interactable)
						PrevButton.GetComponent<Button>().interactable = true;
				}
			}
			if (NextButton)
			{
				if (currentScreen == (numScreens - 1))
				{
					NextButton.GetComponent<Button>().interactable = false;
				}
				else
				{
					if (!NextButton.GetComponent<Button>().interactable)
						NextButton.GetComponent<Button>().interactable = true;
				}
			}

			// Runs on every call, so listeners hear each snap, drag end and button press.
			EventManager.TriggerLevelSelectedChanged(new EventData(this.currentScreen));

			for (int i = 0; i < playButtons.Length; i++)
			{
				playButtons[i].SetActive(false);
				playButtons[i].transform.localPosition = playButtonStartPos;
			}
		}

		public void CheckCurrentSceneAudio()
		{
			// Screens above levelsUnlocked stay silent; the truck sound plays at 0.45 volume.
			if (currentScreen < levelsUnlocked + 1)
			{
				switch (currentScreen)
				{
					case 0:
						AudioManager.instance.PlayAudioClip(SFXType.shopStand, 1f);
						break;

					case 1:
						AudioManager.instance.PlayAudioClip(SFXType.shopTruck, 0.45f);
						break;

					case 2:
						AudioManager.instance.PlayAudioClip(SFXType.shopParlor, 1f);
						break;

					case 3:
						AudioManager.instance.PlayAudioClip(SFXType.shopFactory, 1f);
						break;

					case 4:
						AudioManager.instance.PlayAudioClip(SFXType.shopCity, 1f);
						break;

					case 5:
						AudioManager.instance.PlayAudioClip(SFXType.shopSatellite, 1f);
						break;

					case 6:
						AudioManager.instance.PlayAudioClip(SFXType.shopPlanet, 1f);
						break;
				}
			}
		}

		public void OnBeginDrag(PointerEventData eventData)
		{
			// The start position is kept to measure swipe distance, and the frame counter
			// restarts.
			startDragPosition = _screensContainer.localPosition;

			fastSwipeCounter = 0;
			fastSwipeTimer = true;

			// The animated object is swapped back to its static image as soon as the drag begins.
			if (currentScreen == 1)
			{
				truckParent.enabled = true;
				truck.SetActive(false);
			}
			else if (currentScreen == 5)
			{
				satelliteParent.enabled = true;
				satellite.SetActive(false);
			}
			else if (currentScreen == 6)
			{
				for (int i = 0; i < planetParent.Length; i++)
				{
					planetParent[i].enabled = true;
				}

				for (int i = 0; i < planet.Length; i++)
				{
					planet[i].SetActive(false);
				}
			}
		}

		public void OnEndDrag(PointerEventData eventData)
		{
			if (scrollRect.horizontal)
			{
				if (UseFastSwipe)
				{
					fastSwipe = false;
					fastSwipeTimer = false;
					// For example, 80 units in 20 frames is a fast swipe; 40 units, or any drag
					// over 30 frames, snaps to the nearest screen.
					if (fastSwipeCounter <= fastSwipeTarget)
					{
						if (Math.Abs(startDragPosition.x - _screensContainer.localPosition.x) > minSwipeDistX)
						{
							fastSwipe = true;
						}
					}
					if (fastSwipe)
					{
						// The content's x dropping means it moved left, so the next screen is
						// chosen.
						if (startDragPosition.x - _screensContainer.localPosition.x > 0)
						{
							NextScreen();
						}
						else
						{
							PrevScreen();
						}
						// Past either end nothing moved, so the content snaps back to this screen.
						if (!lerp)
						{
							lerp = true;
							lerpTarget = _screenPositions[currentScreen];
						}
					}
					else
					{
						lerp = true;
						// A slow drag settles on whichever recorded position is nearest, whatever
						// the drag direction.
						currentScreen = GetIndexFromClosest(_screensContainer.localPosition);
						lerpTarget = _screenPositions[currentScreen];
						CheckForEnds();
					}
				}
				else
				{
					lerp = true;
					currentScreen = GetIndexFromClosest(_screensContainer.localPosition);
					lerpTarget = _screenPositions[currentScreen];
					CheckForEnds();
				}
			}

			// The play buttons are hidden and reset until the snap lands.
			for (int i = 0; i < playButtons.Length; i++)
			{
				playButtons[i].SetActive(false);

				if(playButtons[i].transform.localPosition != playButtonStartPos)
				{ playButtons[i].transform.localPosition = playButtonStartPos; }
			}
		}

		public void OnDrag(PointerEventData eventData)
		{
			// Called each drag frame, which stops any easing in progress.
			lerp = false;
		}

		public void ShowPlayButton(int index, bool _noDelay = false)
		{
			// index must be within playButtons.
			GameObject button = playButtons[index];
			button.SetActive(true);
			tempCurrentScreen = index;

			for (int i = 0; i < playButtons.Length; i++)
			{
				if (i != index)
				{
					playButtons[i].SetActive(false);
				}

				// Resetting every button means MoveFrom always ends at the resting position.
				if(playButtons[i].transform.localPosition != playButtonStartPos)
				{ playButtons[i].transform.localPosition = playButtonStartPos; }
			}

			// Locked screens show no play button.
			if(index > levelsUnlocked)
			{
				playButtons[index].SetActive(false);
			}
			else
			{
				// MoveFrom places the button at playButtonEndPos in local space and tweens it back
				// to its current resting position, after a 0.3 s delay unless _noDelay is set.
				iTween.MoveFrom(button, iTween.Hash("name", "playButtonPopIn", "position", playButtonEndPos, "time", 0.6f, "delay", !_noDelay ? 0.3f : 0f, 
					"easetype", playButtonEaseType, "islocal", true));
			}
		}
    }
}
