/*
 * Shows or hides the food model at one grid cell. Every frame it polls the linked World and
 * enables its renderers only while that cell holds food. Link must run before the first Update.
 */
using UnityEngine;
using Assets;

public class FoodObject : MonoBehaviour
{
	World world;
	int x, y;
	float colorLerp;
	Color startColor;
	Color endColor;
	float lerpRate = 5;
	Renderer[] renderers;

	// Use this for initialization
	void Start ()
	{
		renderers = gameObject.GetComponentsInChildren<Renderer> ();
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (world.getCell (x, y) == (char)CellType.CELL_FOOD) {
			foreach (Renderer r in renderers) {
				r.enabled = true;
			}
		} else {
			foreach (Renderer r in renderers) {
				r.enabled = false;
			}
		}
	}

	public void Link (World world, int x, int y)
	{
		this.world = world;
		this.x = x;
		this.y = y;
	}
}
