/*
 * Acts as a static event hub that lets input, menus, gameplay and the ad handler talk without
 * holding references to each other. A sender calls a Trigger method with an EventData payload.
 * Every handler subscribed to the matching static event then runs at once, on the caller's thread.
 * The delegate types only group the events into controls, menu UI, game UI and game categories.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EventManager : MonoBehaviour
{
	/// <summary>
	/// These events are static, so they keep every subscriber alive. Subscribers must unsubscribe,
	/// for example when destroyed, or stale handlers will still be called after a scene change.
	/// </summary>
	public static event ControlsEvent SwipeUp;
	/// <summary>
	/// Each trigger checks for subscribers first, because raising an event with none would throw a
	/// NullReferenceException. Handlers run in subscription order. If one throws, the ones after it
	/// do not run.
	/// </summary>
	public static void TriggerSwipeUp(EventData data)
	{
		if(SwipeUp != null)
		{
			SwipeUp(data);
		}
	}

	public static event ControlsEvent SwipeDown;
	public static void TriggerSwipeDown(EventData data)
	{
		if(SwipeDown != null)
		{
			SwipeDown(data);
		}
	}

	public static event ControlsEvent SwipeLeft;
	public static void TriggerSwipeLeft(EventData data)
	{
		if(SwipeLeft != null)
		{
			SwipeLeft(data);
		}
	}

	public static event ControlsEvent SwipeRight;
	public static void TriggerSwipeRight(EventData data)
	{
		if(SwipeRight != null)
		{
			SwipeRight(data);
		}
	}

	public static event ControlsEvent SwipeTap;
	public static void TriggerSwipeTap(EventData data)
	{
		if(SwipeTap != null)
		{
			SwipeTap(data);
		}
	}

	public static event MenuUIEvent EnterTitleMenu;
	public static void TriggerEnterTitleMenu(EventData data)
	{
		if(EnterTitleMenu != null)
		{
			EnterTitleMenu(data);
		}
	}

	public static event MenuUIEvent EnterLevelMenu;
	public static void TriggerEnterLevelMenu(EventData data)
	{
		if(EnterLevelMenu != null)
		{
			EnterLevelMenu(data);
		}
	}

	public static event MenuUIEvent LevelSelectedChanged;
	public static void TriggerLevelSelectedChanged(EventData data)
	{
		if(LevelSelectedChanged != null)
		{
			LevelSelectedChanged(data);
		}
	}

	public static event MenuUIEvent DailyBonus;
	public static void TriggerDailyBonus(EventData data)
	{
		if(DailyBonus != null)
		{
			DailyBonus(data);
		}
	}

	/// <summary>
	/// The payload meaning of each event is set by whoever triggers it, so senders and receivers
	/// must agree on which EventData fields are filled.
	/// </summary>
	public static event GameUIEvent IceCreamServed;
	public static void TriggerIceCreamServed(EventData data)
	{
		if(IceCreamServed != null)
		{
			IceCreamServed(data);
		}
	}

	public static event GameUIEvent MistakeServed;
	public static void TriggerMistakeServed(EventData data)
	{
		if(MistakeServed != null)
		{
			MistakeServed(data);
		}
	}

	public static event GameUIEvent CustomerMissed;
	public static void TriggerCustomerMissed(EventData data)
	{
		if(CustomerMissed != null)
		{
			CustomerMissed(data);
		}
	}

	public static event GameUIEvent NewOrderBubble;
	public static void TriggerNewOrderBubble(EventData data)
	{
		if(NewOrderBubble != null)
		{
			NewOrderBubble(data);
		}
	}

	public static event GameUIEvent NewHighScore;
	public static void TriggerNewHighScore(EventData data)
	{
		if(NewHighScore != null)
		{
			NewHighScore(data);
		}
	}

	public static event GameUIEvent ScoopStreak;
	public static void TriggerScoopStreak(EventData data)
	{
		if(ScoopStreak != null)
		{
			ScoopStreak(data);
		}
	}

	public static event GameEvent RushHourStarted;
	/// <summary>
	/// The trigger name ends in Start while the event ends in Started, so search for both names
	/// when tracing callers. The same holds for RushHourEnd and DayAdvance.
	/// </summary>
	public static void TriggerRushHourStart(EventData data)
	{
		if(RushHourStarted != null)
		{
			RushHourStarted(data);
		}
	}

	public static event GameEvent RushHourEnded;
	public static void TriggerRushHourEnd(EventData data)
	{
		if(RushHourEnded != null)
		{
			RushHourEnded(data);
		}
	}

	public static event GameEvent DayAdvanced;
	public static void TriggerDayAdvance(EventData data)
	{
		if(DayAdvanced != null)
		{
			DayAdvanced(data);
		}
	}

	public static event GameEvent WeekAdvanced;
	public static void TriggerWeekAdvance(EventData data)
	{
		if(WeekAdvanced != null)
		{
			WeekAdvanced(data);
		}
	}

	public static event GameEvent GamePaused;
	public static void TriggerGamePaused(EventData data)
	{
		if(GamePaused != null)
		{
			GamePaused(data);
		}
	}

	public static event GameEvent GameUnPaused;
	public static void TriggerGameUnPaused(EventData data)
	{
		if(GameUnPaused != null)
		{
			GameUnPaused(data);
		}
	}

	public static event GameEvent GameOver;
	public static void TriggerGameOver(EventData data)
	{
		if(GameOver != null)
		{
			GameOver(data);
		}
	}

	public static event GameEvent GameRetry;
	public static void TriggerGameRetry(EventData data)
	{
		if(GameRetry != null)
		{
			GameRetry(data);
		}
	}

	public static event GameEvent SecondChance;
	public static void TriggerSecondChance(EventData data)
	{
		if(SecondChance != null)
		{
			SecondChance(data);
		}
	}

	public static event GameEvent IncentivizedShown;
	public static void TriggerIncentivizedShown(EventData data)
	{
		if(IncentivizedShown != null)
		{
			IncentivizedShown(data);
		}
	}

	public static event GameEvent IncentivizedComplete;
	/// <summary>
	/// The ad handler raises this with value 1 for a finished rewarded ad, 0 for a failure and -1
	/// for an incomplete view.
	/// </summary>
	public static void TriggerIncentivizedComplete(EventData data)
	{
		if(IncentivizedComplete != null)
		{
			IncentivizedComplete(data);
		}
	}
}

/// <summary>
/// A general-purpose payload with loose slots for ints, floats, a string, a queue, a sprite and two
/// arrays. It carries no type checking, so each event defines which slots matter.
/// </summary>
public class EventData
{
	public int value;
	public int valuetwo;
	public int valuethree;
	public float fvalue;
	public float fvaluetwo;
	public string word;
	public Queue<int> queue;
	public Sprite image;
	public int[] array;
	public int[] arraytwo;

	/// <summary>
	/// Every parameter is optional. Calling new EventData() gives zeros, an empty word and null for
	/// the queue, image and both arrays. Calling new EventData(1) sets only value. Receivers must
	/// null-check the reference slots.
	/// </summary>
	public EventData(int _value = 0, int _valuetwo = 0, int _valuethree = 0, float _fvalue = 0f, float _fvaluetwo = 0f, string _word = "", Queue<int> _queue = null, Sprite _image = null, int[] _array = null, int[] _arraytwo = null)
	{
		value = _value;
		valuetwo = _valuetwo;
		valuethree = _valuethree;
		fvalue = _fvalue;
		fvaluetwo = _fvaluetwo;
		word = _word;
		queue = _queue;
		image = _image;
		array = _array;
		arraytwo = _arraytwo;
	}
}

/// <summary>
/// All four delegate types share the same signature. One handler method can therefore subscribe to
/// events of any category.
/// </summary>
public delegate void ControlsEvent(EventData data);
public delegate void MenuUIEvent(EventData data);
public delegate void GameUIEvent(EventData data);
public delegate void GameEvent(EventData data);
