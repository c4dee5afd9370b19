/*
 * Clears the puzzle attention flag that the main menu shows. It then hides each Image under
 * parts_holder whose GameObject name is a profile property with a nonzero value.
 */
using UnityEngine;
using UnityEngine.UI;

namespace game {
public class PuzzleScene : MonoBehaviour {

	public GameObject parts_holder;
	
	// Use this for initialization
	void Start ()
	{
		if (CProfileManager.getProperty("puzzle_attention") != 0)
		{
			CProfileManager.setProperty("puzzle_attention", 0);
			CProfileManager.saveProfile();
		}


		Image[] parts = parts_holder.GetComponentsInChildren<Image>();
		foreach(Image im in parts)
		{
			if(CProfileManager.getProperty(im.name) != 0) im.gameObject.SetActive(false);
		}
	}
}
}
