/*
 * Keeps the scene's scroll direction and exposes itself through the static instance, which
 * CameraMovement reads. Start snapshots scrollDirection into direction and publishes the instance.
 * After that, Update takes each later change of scrollDirection into the snapshot.
 */
using UnityEngine;

/* Script to handle the scrolling direction variable, and keep it updated 
 * across the various scripts it's required within */
public class SpaceManager : MonoBehaviour
{
	/* This is a static variable, which means that this can be accessed from 
	 * anywhere via: SpaceManager.instance; */
	static public SpaceManager instance = null;
	
	/* This is public, when viewed from the inspector, so that you can 
	 * change the scrolling direction eaisly for testing */
	public ScrollDirection scrollDirection;
	/// <summary>
	/// Holds the value from Start, which Update keeps up to date.
	/// </summary>
	private ScrollDirection direction;
	
	void Start()
	{
		direction = scrollDirection;
		
		/* this.instance is a static variable, so this next line sets the 
		 * variable 'instance' to a reference of this script, which can then 
		 * be accessed easily from any where using SpaceManager.instance; */
		instance = this;
	}
	
	void Update()
	{
		if (direction != scrollDirection)
		{
			direction = scrollDirection;
		}
	}
}

// The directions the scene can scroll in
public enum ScrollDirection
{
	LeftToRight,
	RightToLeft,
	DownToUp,
	UpToDown,
}
