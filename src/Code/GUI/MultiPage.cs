/*
 * Groups MultiPageElement children into one page. AttachElement reparents an element, resets its
 * transform and flags any UITable or UIGrid to lay out again. Enable and Disable reach elements
 * only while the page is active. AutoPurge destroys an empty page and reports whether it did.
 */
using UnityEngine;
using System.Collections.Generic;

public class MultiPage : MonoBehaviour 
{
	public MultiPageController Controller;
	List<MultiPageElement> Elements;
	/// <summary>
	/// Filled in Start, so attaching before Start sets no reposition flag.
	/// </summary>
	UITable _table;
	UIGrid _grid;
	
	void Awake()
	{
		Elements = new List<MultiPageElement>();
	}
	
	void Start()
	{
		_table = GetComponent<UITable>();
		_grid = GetComponent<UIGrid>();
	}
	
	public void Enable()
	{
		if(gameObject.activeSelf && gameObject.activeInHierarchy)
		{
			foreach(MultiPageElement element in Elements)
			{
				element.Enable();
				// Each element's object also receives an Instanciate message; a missing receiver
				// is ignored.
				element.gameObject.SendMessage("Instanciate", SendMessageOptions.DontRequireReceiver);
				
			}
		}
	}
	
	public void Disable()
	{
		if(gameObject.activeSelf && gameObject.activeInHierarchy)
		{
			foreach(MultiPageElement element in Elements)
			{
				element.Disable();
			}
		}
	}
	
	public void DetachElement(MultiPageElement element)
	{
		// Page is cleared only when the element was in this page's list.
		if(Elements.Remove(element))
			element.Page = null;
	}
	
	public void AttachElement(MultiPageElement element)
	{
		Elements.Add(element);
		element.transform.parent = transform;
		element.transform.localScale = Vector3.one;
		element.transform.localPosition = Vector3.zero;
		element.Page = this;
		
		if(_table != null)
		{
			_table.repositionNow = true;
		}
		
		if(_grid != null)
		{
			_grid.repositionNow = true;
		}
	}
	
	public bool AutoPurge()
	{
		if(Elements.Count <= 0)
		{
			GameObject.Destroy(gameObject);
			return true;
		}
		return false;
	}
}
