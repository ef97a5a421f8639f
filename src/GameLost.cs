/*
 * Records the last instance to run Awake in a static property and loads the Map scene when BackMap
 * is called.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameLost : MonoBehaviour {

	public static GameLost intance { get; set; }

	void Awake()
	{
		intance = this;
	}

	public void BackMap(){
		SceneManager.LoadScene ("Map");
	}
}
