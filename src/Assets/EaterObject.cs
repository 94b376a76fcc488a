/*
 * Unity component that shows one Eater on the board, easing its transform toward the eater's grid
 * cell and facing each frame, and showing a selection marker while the GUIController has it
 * selected.
 */
using UnityEngine;
using Assets;

public class EaterObject : MonoBehaviour
{
	public Eater e;
	Vector3 newPosition;
	double interp;
	double interpSpeed = 2;
	public GUIController guiController;
	GameObject selectionQuad;

	// Use this for initialization
	void Start ()
	{
		guiController = GameObject.Find ("GUIController").GetComponent<GUIController> ();
		selectionQuad = transform.Find ("SelectionQuad").gameObject;

	}
	
	// Update is called once per frame
	void Update ()
	{
		newPosition = new Vector3 (e.x, 1, e.y);

		// interp climbs from 0 to 1 at 2 per second, so after ResetInterp a move settles in about
		// half a second; grid x maps to world X and grid y to world Z.
		transform.position = Vector3.Lerp (transform.position, newPosition, (float)interp);

		e.RecalculateFacing ();

		Quaternion newRotation = Quaternion.LookRotation (new Vector3 (e.dirX, 0, e.dirY));
		transform.rotation = Quaternion.Lerp (transform.rotation, newRotation, Time.deltaTime * 6);

		interp += interpSpeed * Time.deltaTime;

		if (interp >= 1)
			interp = 1;

		if (guiController.selectedEater == this) {
			selectionQuad.SetActive (true);
		} else {
			selectionQuad.SetActive (false);
		}
	}

	void OnMouseDown ()
	{
		guiController.selectedEater = this;
	}

	public void Link (Eater e)
	{
		this.e = e;
	}

	public void ResetInterp ()
	{
		interp = 0;
	}
}
