/*
 * Captures the screen to a PNG file and starts an Android send intent carrying the image and a
 * score message. ShareButton starts the coroutine only while isSharing is false; the flag is set
 * before the capture and cleared once the intent is started. In the game and tutorial scenes, an
 * open pause menu and its grey-out overlay are hidden for the captured frame and restored
 * afterwards, tracked by tempRemove. The menu controller's banner scaling is undone before the
 * capture and reapplied at the end.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.IO;

public class Sharing : MonoBehaviour
{
	bool isSharing;
	bool tempRemove;

	GenericMenu menuController;

	public void ShareButton()
	{
		if (!isSharing)
			StartCoroutine (ShareScreenshot());
	}

	private IEnumerator ShareScreenshot()
	{
		string textToShare = null;
		// The score message is used only when the saved best single-run count is above zero.
		if (SaveManager.instance.gameSaveData.mostInOneRun > 0) 
		{
			textToShare = "My top score’s " + SaveManager.instance.gameSaveData.mostInOneRun + " in #gelatoFlicker \n Think you can you beat me? \n @BelvovelGames \n @Ixrizo gelato-share.example/app";
		} 
		else 
		{
			textToShare = "Check out this game #gelatoFlicker \n @BelvovelGames \n @Ixrizo gelato-share.example/app";
		}
		isSharing = true;

		GameMenu tempGameMenu = null;
		GameObject tempPauseMenu = null;
		GameObject tempGreyOut = null;

		menuController = GameObject.FindGameObjectWithTag ("GameMenu").GetComponent<GenericMenu> ();
		menuController.UnscaleWithBanner ();

		if (Application.loadedLevelName == "Scene_GameMenu" || Application.loadedLevelName == "Scene_Tutorial") 
		{
			tempGameMenu = GameObject.FindGameObjectWithTag ("GameMenu").GetComponent<GameMenu> ();

			tempPauseMenu = GameObject.FindGameObjectWithTag ("PauseMenu");
			tempGreyOut = GameObject.FindGameObjectWithTag ("GreyOut");

			// Menus are hidden only while the game is not over and a pause menu is found by tag.
			if (!tempGameMenu.GetIsGameOver () && tempPauseMenu != null) 
			{
				tempPauseMenu.SetActive (false);
				tempGreyOut.SetActive (false);
				tempRemove = true;
			}
		}

		// Pixels are read once the frame, without the hidden menus, has been drawn.
		yield return new WaitForEndOfFrame();

		Texture2D screenTexture = new Texture2D (Screen.width, Screen.height);
		// Reads the whole screen from the bottom-left origin, and Apply commits the read pixels to
		// the texture.
		screenTexture.ReadPixels (new Rect (0, 0, Screen.width, Screen.height), 0, 0);
		screenTexture.Apply ();

		if (tempRemove) 
		{
			tempPauseMenu.SetActive (true);
			tempGreyOut.SetActive (true);
			tempRemove = false;
		}
			
		// The file name is local time to the second, so two shares in the same second write to the
		// same path.
		string destination = Path.Combine (Application.persistentDataPath, DateTime.Now.ToString("yyyy-MM-dd-HHmmss") + ".png");
		byte[] dataToSave = screenTexture.EncodeToPNG();
		// Only the PNG bytes are needed from here on, so the texture is destroyed right after
		// encoding.
		Destroy(screenTexture);

		File.WriteAllBytes (destination, dataToSave);

		// SHARE CODE FROM HERE
		AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
		AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");

		intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));

		AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
		// The saved image reaches the intent as a file URI built from its absolute path.
		AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("parse", "file://" + destination);

		intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_STREAM"), uriObject);
		intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), textToShare); 
		intentObject.Call<AndroidJavaObject>("setType", "image/png");

		AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");

		currentActivity.Call("startActivity", intentObject);
	
		isSharing = false;
		menuController.ScaleWithBanner ();

		GoogleServicesManager.instance.GSUnlockAchievement ("YOUR_ACHIEVEMENT_ID");
	}
}
