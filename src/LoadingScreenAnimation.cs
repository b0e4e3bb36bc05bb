/*
 * Cycles a label through three loading strings while the object is enabled. Disabling the object
 * clears isActive, which ends the loop.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class LoadingScreenAnimation : MonoBehaviour
{
    public Text loadingText;

    bool isActive;

    string[] loadingTextSteps = { "Loading.", "Loading..", "Loading..." };

    float timing = 0.075f;


    // Use this for initialization
    void OnEnable()
    {
  
        StartCoroutine(TextAnimation());
        
    }


    void OnDisable()
    {
      
        isActive = false;

    }

    IEnumerator TextAnimation()
    {
        isActive = true;

        int i = 0;
        while (isActive)
        {
            
            // The modulo wraps i, so the steps repeat 0, 1, 2, 0, and so on.
            loadingText.text = loadingTextSteps[i % loadingTextSteps.Length];
            yield return new WaitForSeconds(timing);
            i += 1;
            // Each step lasts the 0.075 s wait plus one extra frame.
            yield return null;
        }

    }



}
