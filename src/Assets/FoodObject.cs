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
	Renderer[] mr;

	// Use this for initialization
	void Start ()
	{
		mr = gameObject.GetComponentsInChildren<Renderer> ();
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (world.getCell (x, y) == (char)CellType.CELL_FOOD) {
			foreach (Renderer rrr in mr) {
				rrr.enabled = true;
			}
		} else {
			foreach (Renderer rrr in mr) {
				rrr.enabled = false;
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
