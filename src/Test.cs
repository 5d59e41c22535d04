/*
 * Starts a coroutine at start-up that logs the loop index and current time nine times, skipping
 * index 5. After each log it waits three seconds by yielding on a nested coroutine.
 */
using UnityEngine;
using System.Collections;
using System;

public class Test : MonoBehaviour {
    
    public bool nextFlag = false;
    
    /// Use this for initialization
    void Start () {
        StartCoroutine(TestCoroutine());
    }
    
    public IEnumerator TestCoroutine()
    {
        for (int i = 0; i<10; i++)
        {
            if (i == 5)
            {
                continue;
            }
           
            Debug.Log("TestCoroutine: " + i + "|" + DateTime.Now);
            nextFlag = false;
            // Yielding on the started coroutine pauses this loop until its three-second wait ends.
            yield return StartCoroutine(TestCoroutine2());
        }
    }
    
    public IEnumerator TestCoroutine2()
    {
        yield return new WaitForSeconds(3f);
    }
    
	
	/// Update is called once per frame
	void Update () {
        
	}
}
