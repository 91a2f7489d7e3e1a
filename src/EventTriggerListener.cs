/*
 * Attaches a Unity EventTrigger subclass to a GameObject and forwards pointer, selection and drag
 * events to public delegate fields, so handlers are wired in code. Get returns the object's
 * existing listener or adds one, so repeated calls share one component per object. A static flag
 * mutes every forwarded callback on all instances while it is set. Click and drag callbacks also
 * pass only pointer ids -1 and 0.
 */
using UnityEngine;
using System;
using UnityEngine.EventSystems;


public class EventTriggerListener : EventTrigger

{
	/// <summary>
	/// Handlers receive the GameObject this component is on, not the event data.
	/// </summary>
	public delegate void VoidDelegate (GameObject go);

	public VoidDelegate onClick;

	public VoidDelegate onDown;

	public VoidDelegate onEnter;

	public VoidDelegate onExit;

	public VoidDelegate onUp;

	public VoidDelegate onSelect;

	public VoidDelegate onDeselect;

	public VoidDelegate onUpdateSelect;

	/// <summary>
	/// Drag handlers get the raw PointerEventData, so they can read positions and deltas.
	/// </summary>
	public Action<PointerEventData> onBeginDragListener;
	
	public Action<PointerEventData> onDragListener;
	
	public Action<PointerEventData> onEndDragListener;

	/// <summary>
	/// Static, so setting it true silences every listener at once until it is cleared.
	/// </summary>
	public static bool unactionLock = false;

	/// <summary>
	/// Reusing the existing component means assigning a handler twice overwrites the same field
	/// instead of stacking components.
	/// </summary>
	public static EventTriggerListener Get (GameObject go)
	{
		EventTriggerListener listener = go.GetComponent<EventTriggerListener> ();
		if (listener == null)
			listener = go.AddComponent<EventTriggerListener> ();
		return listener;
	}

	public override void OnPointerClick (PointerEventData eventData)
	{
		// In Unity's input module -1 is the left mouse button and 0 the first touch, so right or
		// middle clicks (-2, -3) and extra fingers (1 and up) are dropped.
		if (eventData.pointerId < -1 || eventData.pointerId > 0) {
			return;
		}
		if (onClick != null && !unactionLock) {
			onClick (gameObject); 
		}
	}

	/// <summary>
	/// Down, up, enter, exit and the selection events have no pointer id filter and fire for any
	/// button or finger.
	/// </summary>
	public override void OnPointerDown (PointerEventData eventData)
	{
		if (onDown != null && !unactionLock) {
			onDown (gameObject); 
		}
	}

	public override void OnPointerEnter (PointerEventData eventData)
	{
		if (onEnter != null && !unactionLock) {
			onEnter (gameObject); 
		}
	}

	public override void OnPointerExit (PointerEventData eventData)
	{
		if (onExit != null && !unactionLock) {
			onExit (gameObject); 
		}
	}

	public override void OnPointerUp (PointerEventData eventData)
	{
		if (onUp != null && !unactionLock) {
			onUp (gameObject); 
		}
	}

	public override void OnSelect (BaseEventData eventData)
	{
		if (onSelect != null && !unactionLock) {
			onSelect (gameObject);
		}
	}

	public override void OnDeselect (BaseEventData eventData)
	{
		if (onDeselect != null && !unactionLock) {
			onDeselect (gameObject);
		}
	}

	public override void OnUpdateSelected (BaseEventData eventData)
	{
		if (onUpdateSelect != null && !unactionLock) {
			onUpdateSelect (gameObject); 
		}
	}

	public override void OnBeginDrag (PointerEventData eventData)
	{
		// The log runs before the pointer filter, so filtered drags are logged too.
		Debug.Log ("OnBeginDrag eventData.pointerId:" + eventData.pointerId);
		if (eventData.pointerId < -1 || eventData.pointerId > 0) {
			return;
		}
		if (onBeginDragListener != null && !unactionLock) {
			onBeginDragListener(eventData);
		}
	}

	public override void OnDrag (PointerEventData eventData)
	{
		if (eventData.pointerId < -1 || eventData.pointerId > 0) {
			return;
		}
		if (onDragListener != null && !unactionLock) {
			onDragListener(eventData);
		}
	}

	public override void OnEndDrag (PointerEventData eventData)
	{
		if (eventData.pointerId < -1 || eventData.pointerId > 0) {
			return;
		}
		if (onEndDragListener != null && !unactionLock) {
			onEndDragListener(eventData);
		}
	}
}
