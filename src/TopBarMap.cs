/*
 * Writes the stored heart total into its label when updateHeart is called; the last awoken
 * instance is kept statically.
 */
using UnityEngine;
using UnityEngine.UI;

public class TopBarMap : MonoBehaviour {

	public Text heartText;

	public static TopBarMap instance { get; set; }

	void Awake()
	{
		instance = this;
	}

	public void updateHeart(){
		heartText.text = PlayerPrefs.GetInt (GameConstan.HEART).ToString ();
	}
}
