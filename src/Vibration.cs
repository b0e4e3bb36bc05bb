using UnityEngine;

/// <summary>
/// Buzzes the phone through Android's vibrator, unless the player turned vibration off.
/// </summary>
public static class Vibration
{
	public static void Vibrate(long _milliseconds)
	{
		if (SaveManager.instance.gameSaveData.vibrationMute)
			return;
		AndroidJavaObject activity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
		activity.Call<AndroidJavaObject>("getSystemService", "vibrator").Call("vibrate", _milliseconds);
	}
}
