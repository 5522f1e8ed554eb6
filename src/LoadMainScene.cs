/*
 * On start, loads the scene at build index 1 asynchronously and logs once loading has finished.
 */
using UnityEngine;
using System.Collections;

public class LoadMainScene : MonoBehaviour
{
	// Use this for initialization
	IEnumerator Start () 
	{
		AsyncOperation async = Application.LoadLevelAsync(1);
		yield return async;
		Debug.Log("Loading Main-scene completed."); 
	}
}
