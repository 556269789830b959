/*
 * Sends a BELNERENProvider event after waiting a given number of frame ends, running the wait as a
 * coroutine on one scene instance that the static Instance property finds and caches.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BELNERENProviderHelper : MonoBehaviour {
    public static BELNERENProviderHelper Instance
    {
        get
        {
            if (instance == null)
            {
                // Searched only while nothing is cached; if none exists, an error is logged and
                // null returned.
                instance = FindObjectOfType(typeof(BELNERENProviderHelper)) as BELNERENProviderHelper;
                
                if (instance == null)
                {
                    Debug.LogError("[GalmeLor] BELNERENProviderHelper not found!");
                }
            }
            return instance;
        }
    }
    static BELNERENProviderHelper instance;


    public void SendEventFix(string category, Dictionary<string, string> parameters, int waitForFrames){
        StartCoroutine(FixForOneFrameSendEvent(category, parameters, waitForFrames));
    }

    IEnumerator FixForOneFrameSendEvent(string category, Dictionary<string, string> parameters, int waitForFrames){
        // Zero or negative waitForFrames sends the event immediately.
        for(int i = 0; i < waitForFrames; i++){
            yield return new WaitForEndOfFrame();
        }
        BELNERENProvider.SendEvent(category, parameters);
    }
}
