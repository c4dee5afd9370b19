/*
 * Treats UI panels as a stack: each panel registers itself in a static list, and a child opens
 * only while its Parent is current, marking the parent as covered. isCurent is true for an active
 * panel with no open child, so CloseCurentPanel closes the topmost one.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

namespace game {
public class GamePanel : MonoBehaviour {

	[SerializeField]
	private GamePanel Parent;
	/// <summary>
	/// Set by a child panel's Open and cleared by its Close.
	/// </summary>
	private bool isChildIsActiv;

	static List<GamePanel> AllPanels = new List<GamePanel>();

	public bool isCurent
	{
		get
		{
			return(gameObject.activeSelf && !this.isChildIsActiv);
		}
	}
	
	void Start()
	{

		// A destroyed panel compares equal to null in Unity. Stale entries left by an unloaded
		// scene make the whole list reset, and the panels that start afterwards rebuild it.
		if (AllPanels.Exists ((GamePanel p) => p == null)) AllPanels.Clear ();

		if (!AllPanels.Contains (this)) AllPanels.Add (this);
	}


	static public void CloseCurentPanel ()
	{
		// While a destroyed entry is still listed, nothing is closed.
		if (AllPanels.Exists ((GamePanel p) => p == null)) return;

		foreach (var p in AllPanels)
		{
			if (p.isCurent)
			{
				p.Close ();
				break;
			}
		}
	}
	

	public void Open()
	{
		if (gameObject.activeSelf) return;

		if (Parent)
		{
			if (!Parent.isCurent) return;
			Parent.isChildIsActiv = true;
		}

		gameObject.SetActive(true);
		CSoundManager.buttonClick ();
	}

	public void Close()
	{
		if (!isCurent) return;

		if (Parent) Parent.isChildIsActiv = false;

		gameObject.SetActive(false);
		CSoundManager.buttonClick ();
	}
	
}
}
