/*
 * Lays out pages of elements in a horizontally scrolling container, with one marker checkbox per
 * page and optional previous and next buttons. AddElement fills the last page and creates a new
 * page once the element count passes pages × ElementsPerPage. Setting CurrentPage clamps the index
 * and tweens the container to that page's offset; the tween's start and complete callbacks show
 * the target page and hide the other pages. Drag and press input, usually forwarded by the
 * elements, flips at most one page per press. FixedUpdate applies the spring offset while dragging
 * and queues a grid reposition after elements are reattached.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MultiPageController : MonoBehaviour {
	#region Static Fields
	public delegate int ElementComparer(MultiPageElement a, MultiPageElement b);
	#endregion

	#region Editor Fields
	public int ElementsPerPage;

	public GameObject PagePrefab;
	public GameObject ElementPrefab;
	public GameObject PageMarkerPrefab;

	public UIGrid PageContainer;
	public UIGrid MarkerContainer;

	/// <summary>
	/// Pages are kept in display order, and AddPage names each one by its index at creation.
	/// </summary>
	public List<MultiPage> Pages;
	/// <summary>
	/// Elements keeps the overall element order; after a reattach, element i sits on page i /
	/// ElementsPerPage.
	/// </summary>
	public List<MultiPageElement> Elements;

	public GameObject PrevButton;
	public GameObject NextButton;
	#endregion

	#region Private Fields
	/// <summary>
	/// Each marker is matched to a page by list index, so SetMarker can tick the marker that has
	/// the current page's index.
	/// </summary>
	List<UICheckbox> Markers;
	/// <summary>
	/// Holds the horizontal drag accumulated since the last press or release; OnPress resets it.
	/// </summary>
	float _currentDrag;
	bool _canDrag;
	bool _animating;
	/// <summary>
	/// Holds the local x the container should rest at for the current page; FixedUpdate springs
	/// back to it.
	/// </summary>
	float _pageScroll;
	float _springSpeed;
	/// <summary>
	/// Set by ReattachElements and cleared by FixedUpdate, which then starts the deferred
	/// reposition.
	/// </summary>
	bool _doReattach;
	private Transform _pageTransform;

	#endregion
	#region Tunable Parameters
	public float PageFlipTime = 0.2f;
	public float DragThreshold = 100;
	public float SpringDragAmount = 0.25f;
	public float SpringRecoverTime = 0.1f;
	public bool AutoHidePages = true;

	#endregion

	#region Properties
	private bool _pressed = true;
	/// <summary>
	/// Starting at -1 means the first assignment of a valid page differs from the stored value, so
	/// it triggers UpdateCurrentPage.
	/// </summary>
	private int _currentPage = -1;
	public int CurrentPage {
		get{
			return _currentPage;
		}

		set{
			// Out-of-range values are clamped rather than ignored: with 5 pages, setting 7 gives
			// 4.
			int wantedPage = Mathf.Clamp(value,0,Pages.Count-1);
			if(wantedPage != _currentPage)
			{
				_currentPage = wantedPage;
				UpdateCurrentPage();
			}
		}
	}
	#endregion

	#region Initialization Code
	void StartAnimation()
	{
		// While _animating is true, OnDrag and the FixedUpdate spring leave the container alone so
		// they do not fight the tween.
		_animating = true;

		if(Pages.Count > 0)
		{
			if(AutoHidePages)
			{
				NGUITools.SetActive(Pages[_currentPage].gameObject,true);
			}
			Pages[_currentPage].Enable();
		}
	}

	void StopAnimation()
	{
		// Only the current page stays enabled; every other page is disabled and, with
		// AutoHidePages, deactivated.
		for(int i = 0, length = Pages.Count;i < length;++i)
		{
			if(i != _currentPage)
			{
				Pages[i].Disable();
				if(AutoHidePages)
				{
					NGUITools.SetActive(Pages[i].gameObject,false);
				}
			}
		}
		_animating = false;
	}

	void UpdateButtons()
	{
		if(PrevButton != null)
		{
			NGUITools.SetActive(PrevButton, _currentPage > 0);
		}
		if(NextButton != null)
		{
			NGUITools.SetActive(NextButton, _currentPage < Pages.Count-1);
		}
	}

	void HideButtons()
	{
		if(PrevButton != null)
		{
			NGUITools.SetActive(PrevButton, false);
		}
		if(NextButton != null)
		{
			NGUITools.SetActive(NextButton, false);
		}
	}

	public void UpdateCurrentPage()
	{
		if(Pages.Count > 0)
		{
			// The container is offset so the chosen page's cell is centred: with cellWidth 400 and
			// page 2, the target x is -(200 + 800) = -1000.
			_pageScroll =  -(PageContainer.cellWidth / 2 + _currentPage * PageContainer.cellWidth);

		// iTween calls StartAnimation and StopAnimation on this object by name, which brackets the
		// _animating flag around the move.
		iTween.MoveTo(PageContainer.gameObject, iTween.Hash("x",_pageScroll,"islocal",true,"time",PageFlipTime, "easetype",iTween.EaseType.easeOutCubic,
		                                                    "onstarttarget",gameObject,"onstart","StartAnimation",
		              "oncompletetarget",gameObject, "oncomplete","StopAnimation"));
			SetMarker(_currentPage);
			UpdateButtons();
		}
		else
		{
			HideButtons();
		}
	}

	public void PrevPage()
	{
		CurrentPage = CurrentPage - 1;
	}

	public void NextPage()
	{
		CurrentPage = CurrentPage + 1;
	}

	void Awake()
	{
		Pages = new List<MultiPage>();
		Elements = new List<MultiPageElement>();
		Markers = new List<UICheckbox>();
		_pageTransform = PageContainer.transform;
		_pageScroll = -_pageTransform.localPosition.x;
	}

	public MultiPage AddPage()
	{
		GameObject n = NGUITools.AddChild(PageContainer.gameObject, PagePrefab);
		MultiPage newPage = n.AddComponent<MultiPage>();
		newPage.Controller = this;
		n.name = "Page_" + Pages.Count.ToString("D4");
		Pages.Add(newPage);
		PageContainer.repositionNow = true;
		UpdateMarkers();
		return newPage;
	}

	public MultiPageElement AddElement()
	{
		MultiPage currentPage = null;

		if(Pages.Count == 0)
		{
			currentPage = AddPage();
		}
		else
		{
			currentPage = Pages[Pages.Count-1]; // Last page
		}
		// The element is counted before the page check, so the comparison below already includes
		// it.
		GameObject newElement = (GameObject) Instantiate(ElementPrefab);
		MultiPageElement element = newElement.AddComponent<MultiPageElement>();
		Elements.Add(element);
		element.name = "Element_" + Elements.Count.ToString("D4");
		// With 6 per page and one full page, the 7th element gives 1 × 6 < 7, so a new page is
		// created and the element goes there.
		if(Pages.Count * ElementsPerPage < Elements.Count)
		{
			currentPage = AddPage();
		}

		currentPage.AttachElement(element);

		return element;
	}	

	public void ClearPages()
	{
		foreach(MultiPage thisPage in Pages)
		{
			NGUITools.Destroy(thisPage.gameObject);
		}
		Pages.Clear();
		Elements.Clear();
		CurrentPage = 0;
	}

	void ReattachElements()
	{
		for(int i = 0;i < Elements.Count;++i)
		{
			// Integer division assigns pages by index: with 6 per page, element 13 goes to page 2.
			// Pages must already hold enough pages, and each element's Page must be set.
			int p = i / ElementsPerPage;
			MultiPageElement e = Elements[i];
			MultiPage currPage = e.Page;
			currPage.DetachElement(e);
			Pages[p].AttachElement(e);
		}
		_doReattach = true;
	}

	IEnumerator RepositionContainers()
	{
		// Waiting for the end of the frame lets this frame's attach and detach changes land before
		// the grids lay out again.
		yield return new WaitForEndOfFrame();
		PageContainer.repositionNow = true;
		MarkerContainer.repositionNow = true;
		if(Pages.Count > 0){
			Pages[_currentPage].Enable();
		}
	}

	public void SortBy(IComparer<MultiPageElement> cmp)
	{
		Elements.Sort(cmp);
		for(int i = 0,length=Elements.Count;i < length;++i)
		{
			MultiPageElement elem = Elements[i];
			// Names are rebuilt from the sorted index so they follow the new order.
			elem.name = "Element_" + i.ToString("D4");
		}
		ReattachElements();
	}

	void PurgeEmptyPages()
	{
		// The comparison uses integer division: 12 elements at 6 per page gives 2, so with 2 pages
		// the purge is skipped.
		if(Elements.Count / ElementsPerPage != Pages.Count)
		{
			List<MultiPage> toDelete = new List<MultiPage>();
			foreach(MultiPage page in Pages)
			{
				if(page.AutoPurge())
					toDelete.Add(page);
			}

			bool needMarkerUpdate = false;
			foreach(MultiPage page in toDelete)
			{
				Pages.Remove(page);
				needMarkerUpdate = true;
			}

			if(needMarkerUpdate)
			{
				// Assigning the stored index again re-clamps it to the shrunken page list; the
				// page only re-tweens if the clamped value changes.
				CurrentPage = _currentPage;
				UpdateMarkers();
			}
		}
	}

	public void DeleteElement(MultiPageElement element)
	{
		// Only elements owned by this controller are detached and destroyed, but the reattach and
		// purge below run in either case.
		if(element.Page.Controller == this)
		{
			element.Page.DetachElement(element);
			Elements.Remove(element);
			DestroyObject(element.gameObject);
		}

	
		ReattachElements();
		PurgeEmptyPages();
	}



	#endregion
	#region Events
	public void OnDrag(Vector2 delta) 
	{
		if (_canDrag && !_animating) {

			_currentDrag += delta.x;

			// Drag deltas add up until they pass the threshold: with DragThreshold 100, moves of
			// -40 and -70 reach -110 and flip to the next page.
			if (_currentDrag < -DragThreshold) {
				CurrentPage++;
				// Clearing _canDrag limits each press to one flip until OnPress runs again.
				_canDrag = false;
			}
			else if (_currentDrag > DragThreshold) {
				CurrentPage--;
				_canDrag = false;
			}
		}
	}

	public void OnPress (bool press)
	{
		// This reset runs on both press and release, so a release also re-arms dragging and zeroes
		// the spring velocity.
		_currentDrag = 0;
		_canDrag = true;
		_pressed = press;
		_springSpeed = 0;
	}

	void SetMarker(int marker)
	{
		for(int i = 0, length = Markers.Count;i < length;++i)
		{
			Markers[i].isChecked = (i == marker);
		}
	}
	#endregion

	#region Private Methods
	void UpdateMarkers()
	{
		int markerDifference = Pages.Count - Markers.Count;

		// Add Markers
		if(markerDifference > 0)
		{
			for(int i = 0;i < markerDifference;++i)
			{
				GameObject newMarker = NGUITools.AddChild(MarkerContainer.gameObject, PageMarkerPrefab);
				UICheckbox check = newMarker.GetComponentInChildren<UICheckbox>();

				if(check != null)
				{
					check.radioButtonRoot = PageMarkerPrefab.transform;
					check.startsChecked = false;
					check.isChecked = false;
					check.optionCanBeNone = true;
					// A marker prefab without a checkbox is still instantiated but is not tracked,
					// so Markers can end up shorter than Pages.
					Markers.Add(check);
				}
				else
					Debug.LogWarning("PageMarkerPrefab does not have a checkbox !");
			}
		}
		else if(markerDifference < 0)
		{
			markerDifference = -markerDifference;
			Debug.Log("Will destroy " + markerDifference +  " markers");
			for(int i = 0;i < markerDifference;++i)
			{
				DestroyObject(Markers[i].gameObject);
			}
			// Surplus markers are removed from the front of the list, and the names are reindexed
			// below.
			Markers.RemoveRange(0, markerDifference);
		}

		// Update all names
		for(int i = 0, length = Markers.Count;i < length;++i)
		{
			Markers[i].name = "Marker_" + i.ToString("D4");
		}

		MarkerContainer.repositionNow = true;
		SetMarker(_currentPage);
	}

	#endregion


	void FixedUpdate()
	{
		if(_doReattach)
		{
			_doReattach = false;
			StartCoroutine(RepositionContainers());
		}
		if(_canDrag && !_animating)
		{
			Vector3 localPos = _pageTransform.localPosition;
			if(_pressed){

				// While pressed, the container follows the finger at a reduced rate: a drag of 80
				// with SpringDragAmount 0.25 shifts it by 20.
				localPos.x = _pageScroll + _currentDrag * SpringDragAmount;
			}
			else
			{
				// After release, SmoothDamp eases the container back to the page offset over
				// roughly SpringRecoverTime, carrying velocity in _springSpeed.
				localPos.x = Mathf.SmoothDamp(_pageTransform.localPosition.x,_pageScroll,ref _springSpeed,SpringRecoverTime);
			}
			_pageTransform.localPosition = localPos;
		}
	}

}
