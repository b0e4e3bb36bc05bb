/*
 * Keeps a single on-screen overlay alive across scene loads and shows the five latest log lines.
 * Awake keeps the first instance and destroys any later copy. Start builds the styles, the
 * backdrop texture and the five-slot list, which Log and OnGUI both depend on. Log rolls the list
 * and OnGUI redraws it every GUI pass.
 */
using UnityEngine;
using System.Collections.Generic;

public class Debugger : MonoBehaviour {
    public int fontSize;
    public string version;
    List<string> msg;
    GUIStyle style;
    GUIStyle boxStyle;

    private static Debugger instance;
    public static Debugger Instance {
        get {
            if (instance) {
                return instance;
            }
            else {
                // If Awake has not run yet, this falls back to the scene object named "Debugger".
                GameObject manager = GameObject.Find("Debugger");
                return manager.GetComponent<Debugger>();
            }
        }
    }

    void Awake() {
        if (!instance) {
            Debug.Log(gameObject.name + ": Manager instantiated.");
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else {
            Debug.Log(gameObject.name + ": Another instance found. Destroying self");
            Destroy(gameObject);
        }
    }


    void Start() {
        InitDebugger();
    }


    void OnGUI() {
        // The box is six rows of fontSize tall and labels sit on rows one to five, so a fontSize
        // of 20 gives a 120-pixel box with labels at y 20 to 100.
        GUI.Box(new Rect(0, 0, Screen.width, fontSize * 6), "Debugger On", boxStyle);

        GUI.Label(new Rect(10, 1 * fontSize, Screen.width, 20), msg[0], style);
        GUI.Label(new Rect(10, 2 * fontSize, Screen.width, 20), msg[1], style);
        GUI.Label(new Rect(10, 3 * fontSize, Screen.width, 20), msg[2], style);
        GUI.Label(new Rect(10, 4 * fontSize, Screen.width, 20), msg[3], style);
        GUI.Label(new Rect(10, 5 * fontSize, Screen.width, 20), msg[4], style);
    }

    public void Log(string _msg) {
        // Removing the oldest entry before appending keeps exactly five entries, matching OnGUI's
        // indexes 0 to 4.
        msg.RemoveAt(0);
        msg.Add(_msg);
    }

    void InitDebugger() {
        style = new GUIStyle();
        boxStyle = new GUIStyle();
        style.fontSize = fontSize;
        boxStyle.fontSize = fontSize;
        style.normal.textColor = Color.white;
        boxStyle.normal.textColor = Color.white;
        boxStyle.normal.background = MakeTex(fontSize*5, Screen.width, new Color(0f, 0f, 0f, 0.5f));
        // Single-space placeholders give OnGUI five entries at once, and the three Log calls below
        // then push out three of them.
        msg = new List<string> { " ", " ", " ", " ", " " };

        Log("Debugger has been started");
        Log("Build: " + version);
        Log("Platform: " + Application.platform.ToString());
    }

    Texture2D MakeTex(int width, int height, Color col) {
        // Holds one colour per pixel, all set to col, and Apply then uploads them to the texture.
        Color[] pix = new Color[width * height];
        for (int i = 0; i < pix.Length; i++) {
            pix[i] = col;
        }

        Texture2D result = new Texture2D(width, height);
        result.SetPixels(pix);
        result.Apply();

        return result;
    }


}
