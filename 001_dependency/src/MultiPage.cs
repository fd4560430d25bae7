/*
 * Scrolls a horizontal strip of pages by moving this transform to minus the page index times
 * pageWidth. A released drag past swipeThreshold picks the neighbouring page, raises
 * OnMapStartChange and animates there over 0.3 seconds in Update. GotoPage with zero time snaps at
 * once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MultiPage : MonoBehaviour
{
	public List<GameObject> pages = new List<GameObject>();
	public float pageWidth = 1024f;
	public float swipeThreshold = 100f;

	public event Action<int> OnMapStartChange;

	int current;
	float dragged;
	float moveFrom;
	float moveTime;
	float moveElapsed;

	public int currentIndex { get { return current; } }
	public GameObject currentPage { get { return pages[current]; } }
	public bool isAnimated { get { return moveElapsed < moveTime; } }

	public void GotoPage(int page, float time)
	{
		current = Mathf.Clamp(page, 0, pages.Count - 1);
		moveFrom = transform.localPosition.x;
		moveTime = time;
		moveElapsed = 0;
		if (time <= 0)
			Place(1);
	}

	void Place(float t)
	{
		var p = transform.localPosition;
		// For example, page 2 with the default width sits at x = -2048.
		p.x = Mathf.Lerp(moveFrom, -current * pageWidth, t);
		transform.localPosition = p;
	}

	void Update()
	{
		if (isAnimated)
		{
			moveElapsed += Time.deltaTime;
			// isAnimated requires moveElapsed, which starts at 0, to be below moveTime, so
			// moveTime is positive whenever this division runs.
			Place(Mathf.Clamp01(moveElapsed / moveTime));
		}
	}

	void OnDrag(Vector2 delta)
	{
		dragged += delta.x;
	}

	// A drag to the left past the threshold goes to the next page, to the right to the previous one.
	void OnPress(bool pressed)
	{
		if (pressed)
		{
			dragged = 0;
			return;
		}
		int page = current;
		// Example: dragging 150 to the left with a threshold of 100 gives -150 and moves to the
		// next page.
		if (dragged <= -swipeThreshold)
			page = Mathf.Min(current + 1, pages.Count - 1);
		else if (dragged >= swipeThreshold)
			page = Mathf.Max(current - 1, 0);
		dragged = 0;
		if (page == current)
			return;
		if (OnMapStartChange != null)
			OnMapStartChange(page);
		GotoPage(page, 0.3f);
	}
}
