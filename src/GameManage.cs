/*
 * Records its last awoken instance statically and, on GameWin, activates the assigned win screen
 * object.
 */
using UnityEngine;

public class GameManage : MonoBehaviour {

	public GameObject _gameWin;
	public GameObject _gameLose;

	public static GameManage instance { get; set; }

	void Awake()
	{
		instance = this;
	}

	public void GameWin(){
		_gameWin.SetActive (true);
	}
}
