/*
 * Hide and Show set or clear HideInHierarchy on every active descendant while this object stays
 * visible; inactive descendants are skipped because GetComponentsInChildren is called without
 * true. CountChildren logs all descendants except itself, and every non-Transform component found
 * on it and below it.
 */
using UnityEngine;

public class HideHierarchy : MonoBehaviour
{
	public void Hide()
	{
		Transform[] children = GetComponentsInChildren<Transform>();
		foreach(Transform child in children)
			if(child != this.transform)
				child.gameObject.hideFlags = HideFlags.HideInHierarchy;
	}

	public void Show()
	{
		Transform[] children = GetComponentsInChildren<Transform>();
		foreach(Transform child in children)
			if(child != this.transform)
				child.gameObject.hideFlags = HideFlags.None;
	}

	public void CountChildren()
	{
		Transform[] nchildren = GetComponentsInChildren<Transform>(true);
		Component[] ncomponents = GetComponentsInChildren<Component>(true);
		Debug.Log(gameObject.name + " has " + (nchildren.Length - 1) + " children and " + (ncomponents.Length - nchildren.Length) + " components.");
	}
}
