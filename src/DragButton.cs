/*
 * Lets a UI element be dragged along x and maps its local x to a percentage. A drag moves the
 * position saved at the last pointer-up or setPercent by the pointer's x travel since
 * pointer-down. It then clamps local x into -95..265, and setPercent and getPercent map that span
 * of 360 onto 0..100.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
public class DragButton : MonoBehaviour ,IPointerDownHandler, IPointerUpHandler, IDragHandler{

	private Vector2 originalLocalPointerPosition;
	private Vector3 offsetPosition; 
	private RectTransform rectTransform;
	private Vector3 oldPosition;

	// Use this for initialization
	void Awake () {
		rectTransform = GetComponent<RectTransform>();
		oldPosition = transform.position;
	}

	void Start()
	{
		

	}

	// Update is called once per frame
	void Update () {

	}

	/// <summary>
	/// Records where the press started; OnDrag measures horizontal travel from this point.
	/// </summary>
	public void OnPointerDown (PointerEventData eventData)
	{
		offsetPosition = eventData.position;

	}
	public void OnPointerUp (PointerEventData eventData)
	{
		oldPosition = transform.position;
		
	}
	
	//Do this when dragging. 
	public void OnDrag (PointerEventData eventData)
	{
		Vector3 pos = eventData.position;
		float offsetX = pos.x - offsetPosition.x;
		Vector3 tmp_pos = oldPosition;
		tmp_pos.x += offsetX;
		
		this.transform.position = tmp_pos;
		
		if(rectTransform.localPosition.x < -95f) {
			Vector3 localPos = rectTransform.localPosition;
			localPos.x = -95f;
			rectTransform.localPosition = localPos;
		}
		if(rectTransform.localPosition.x > 265f) {
			Vector3 localPos = rectTransform.localPosition;
			localPos.x = 265f;
			rectTransform.localPosition = localPos;
		}
	}

	public void setPercent(float percent)
	{
		if(!isActiveAndEnabled)return;
		// Maps 0 to -95 and 100 to 265; for 50, 50 / 100 * 360 - 95 = 85.
		float x = percent/ 100f * 360f;
		x += -95f ;
		Vector3 localPos = rectTransform.localPosition;
		localPos.x = x;
		rectTransform.localPosition = localPos;
		// Refreshing the saved position stops a later drag from snapping back to the old spot.
		oldPosition = transform.position;
	}

	public float getPercent()
	{
		Vector3 localPos = rectTransform.localPosition;
		float x = localPos.x;
		// Inverse of setPercent: local x 85 gives (85 + 95) / 360 * 100 = 50.
		float percnet = (x - -95f)  / 360f * 100f;
		return percnet;
	}
}
