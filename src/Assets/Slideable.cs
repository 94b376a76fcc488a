using UnityEngine;
using UnityEngine.UI;

public class Slideable : MonoBehaviour
{
	public enum Direction
	{
		Left,
		Right,
		Top,
		Bottom
	}

	;
	public float SlideDelay;
	public Direction SlideFrom;
	public float SlideSpeed = 1;
	float SlidePercentage;

	bool slidingIn, slidingOut;

	Vector3 defaultPosition;
	Vector3 offscreenPosition;
	RectTransform rectTransform;
	RectTransform canvas;
	public GameObject canvasObject;

	Image image;
	Text text;

	public bool Dormant {
		get;
		set;
	}

	// Use this for initialization
	void Awake ()
	{
	}
	
	// Use this for initialization
	void Start ()
	{
		if (canvasObject == null)
			Debug.LogError ("Canvas object not set for " + name);

		rectTransform = GetComponent<RectTransform> ();
		image = GetComponent<Image> ();
		text = GetComponentInChildren<Text> ();
		canvas = canvasObject.GetComponent<RectTransform> ();
				
		defaultPosition = rectTransform.anchoredPosition;

		// Offscreen position is entirely decided by the Direction it will slide from.
		if (SlideFrom == Direction.Left) {
			offscreenPosition = new Vector2 (-canvas.rect.width / 2 - (rectTransform.rect.width / 2), rectTransform.anchoredPosition.y);
		} else if (SlideFrom == Direction.Right) {
			offscreenPosition = new Vector2 (canvas.rect.width / 2 + (rectTransform.rect.width / 2), rectTransform.anchoredPosition.y);
		} else if (SlideFrom == Direction.Bottom) {
			offscreenPosition = new Vector2 (rectTransform.anchoredPosition.x, -canvas.rect.height / 2 - (rectTransform.rect.height / 2));
		} else if (SlideFrom == Direction.Top) {
			offscreenPosition = new Vector2 (rectTransform.anchoredPosition.x, canvas.rect.height / 2 + (rectTransform.rect.height / 2));
		}

		// Snap it there so it's out of sight when actually it starts.
		rectTransform.anchoredPosition = offscreenPosition;

		Dormant = true; // Dormant means inactive, something the Object just Tweens to when initialized.
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (!Dormant) {
			Vector3 from = offscreenPosition;
			Vector3 to = defaultPosition;

			if (slidingOut) {
				from = defaultPosition;
				to = offscreenPosition;
			}

			SlidePercentage += SlideSpeed * Time.deltaTime;

			if (SlidePercentage >= 1)
				SlidePercentage = 1;

			rectTransform.anchoredPosition = Vector2.Lerp (from, to, SlidePercentage);
		}
	}

	public void SlideIn ()
	{
		// Start in animation if it hasn't already started.
		if (!slidingIn) {
			slidingOut = false;
			slidingIn = true;
			SlidePercentage = 0;
			Dormant = false;
		}
	}

	public void SlideOut ()
	{
		// Start out animation if it hasn't already started.
		if (!slidingOut) {
			slidingIn = false;
			slidingOut = true;
			SlidePercentage = 0;
		}
	}
}
