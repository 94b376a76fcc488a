// Stand-in for Unity's UnityEngine.UI: the controls that the game's scripts read and set.
namespace UnityEngine.UI
{
	public class Selectable : MonoBehaviour
	{
		public bool interactable = true;
	}

	public class Button : Selectable
	{
		// What the scene has a click call.
		public System.Action onClick;
	}

	public class Toggle : Selectable
	{
		public bool isOn;
	}

	public class Slider : Selectable
	{
		public float value;
	}

	public class InputField : Selectable
	{
		public string text = string.Empty;
	}

	public class Text : MonoBehaviour
	{
		public string text = string.Empty;
	}

	public class Image : MonoBehaviour
	{
	}
}
