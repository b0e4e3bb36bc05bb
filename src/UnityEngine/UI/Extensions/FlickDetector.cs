/*
 * Turns a quick, long drag into a scroll event on this object's EventTrigger. OnBeginDrag records
 * the start position and starts a timer that Update advances each frame. OnEndDrag calls OnFlick
 * only when the drag ends within 0.8 seconds and has moved more than flickThreshold pixels.
 * OnFlick builds its pointer event from the event system found by the object name EventSystem, so
 * Start must run first.
 */
namespace UnityEngine.UI.Extensions
{
	[RequireComponent (typeof (UnityEngine.EventSystems.EventTrigger))]
	[AddComponentMenu ("UI/Extensions/Flick Detector")]
	public class FlickDetector : MonoBehaviour, UnityEngine.EventSystems.IBeginDragHandler, UnityEngine.EventSystems.IEventSystemHandler, UnityEngine.EventSystems.IEndDragHandler, UnityEngine.EventSystems.IDragHandler
	{
		private UnityEngine.EventSystems.EventTrigger eventTrigger;
		private UnityEngine.EventSystems.EventSystem currentEventSystem;
		private bool flickTimer = false;
		private float flickTimeCount = 0f;

		public int flickThreshold = 50;
		private float flickTimeOut = 0.8f;

		private Vector3 startPosition = new Vector3 ();
		private Vector3 endPosition = new Vector3 ();

		void Start ()
		{
			eventTrigger = gameObject.GetComponent<UnityEngine.EventSystems.EventTrigger> ();
			currentEventSystem = GameObject.Find ("EventSystem").GetComponent<UnityEngine.EventSystems.EventSystem> ();
		}

		void Update ()
		{
			if (flickTimer) 
			{
				// This uses scaled time, so at a time scale of zero every drag stays under the
				// timeout.
				flickTimeCount += Time.deltaTime;
			}
		}

		#region IBeginDragHandler implementation

		public void OnBeginDrag (UnityEngine.EventSystems.PointerEventData eventData)
		{
			flickTimeCount = 0;
			flickTimer = true;
			startPosition = eventData.position;
			endPosition = eventData.position;
		}

		#endregion

		#region IEndDragHandler implementation

		public void OnEndDrag (UnityEngine.EventSystems.PointerEventData eventData)
		{
			if (flickTimeCount < flickTimeOut) 
			{
				endPosition = eventData.position;
				
				// Example: a drag from (0,0) to (30,40) covers exactly 50, which does not exceed
				// the default 50, so no flick fires.
				if (Vector3.Distance (startPosition, endPosition) > flickThreshold) 
				{
					OnFlick ();
				}
			}
			// The timer stops on every drag end, flick or not, and OnBeginDrag resets the count
			// for the next drag.
			flickTimer = false;
		}

		#endregion

		#region IDragHandler implementation

		public void OnDrag (UnityEngine.EventSystems.PointerEventData eventData) // required for dragging
		{

		}

		#endregion

		public void OnFlick ()
		{
			eventTrigger.OnScroll (new UnityEngine.EventSystems.PointerEventData (currentEventSystem));
		}
	}
}
