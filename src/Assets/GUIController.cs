/*
 * Drives the evolution UI. While the SimulationController reports an evolution running, it locks
 * every settings control and animates a waiting message. It slides the settings panel in when the
 * mouse nears the right screen edge, and it shows the selected eater's program in a side panel.
 * Awake looks up scene objects by name, so objects with those names must exist when this component
 * wakes.
 */
using UnityEngine;
using UnityEngine.UI;

public class GUIController : MonoBehaviour
{
	SimulationController simulationController;
	Text evolutionLoadingText;
	Text eaterCodeText;
	RectTransform evolutionPanel;
	RectTransform currentEaterPanel;

	Button runEvolutionButton;
	Button spawnEaterButton;

	string defaultEvolutionLoadingText = "Evolving, please wait";

	public EaterObject selectedEater;

	public Toggle evolveAllToggle;
	public InputField worldWidthField;
	public InputField worldHeightField;
	public InputField numWorldsField;
	public InputField maxStepsField;
	public InputField popSizeField;
	public InputField memorySizeField;
	public Slider foodPercentageSlider;

	void Awake ()
	{
		simulationController = GameObject.Find ("SimulationController").GetComponent<SimulationController> ();

		evolutionLoadingText = GameObject.Find ("EvolutionLoadingText").GetComponent<Text> ();
		evolutionPanel = GameObject.Find ("EvolutionPanel").GetComponent<RectTransform> ();
		currentEaterPanel = GameObject.Find ("CurrentEaterPanel").GetComponent<RectTransform> ();

		runEvolutionButton = GameObject.Find ("RunEvolutionButton").GetComponent<Button> ();
		spawnEaterButton = GameObject.Find ("SpawnEaterButton").GetComponent<Button> ();
		eaterCodeText = GameObject.Find ("EaterCode").GetComponent<Text> ();

		evolutionLoadingText.text = defaultEvolutionLoadingText;

		// startthe repeating invocation of the evolution text (cheap "animation")
		InvokeRepeating ("changeEvolvingText", 0.0f, 0.5f);
	}

	// Update is called once per frame
	void Update ()
	{
		if (simulationController.evolutionRunning) {
			evolutionLoadingText.gameObject.SetActive (true);

			// Disable all buttons during evolution
			runEvolutionButton.interactable = false;
			evolveAllToggle.interactable = false;
			worldWidthField.interactable = false;
			worldHeightField.interactable = false;
			numWorldsField.interactable = false;
			maxStepsField.interactable = false;
			popSizeField.interactable = false;
			memorySizeField.interactable = false;
			foodPercentageSlider.interactable = false;
			spawnEaterButton.interactable = false;
		} else {
			// Outside evolution, Run stays disabled until the width, height, world count, step and
			// population fields are all non-empty; memory size may be left blank.
			evolutionLoadingText.gameObject.SetActive (false);

			// Enable all buttons without evolution
			if (worldWidthField.text.Length > 0 &&
			    worldHeightField.text.Length > 0 &&
			    numWorldsField.text.Length > 0 &&
			    maxStepsField.text.Length > 0 &&
			    popSizeField.text.Length > 0)
				runEvolutionButton.interactable = true;
			else
				runEvolutionButton.interactable = false;

			evolveAllToggle.interactable = true;
			worldWidthField.interactable = true;
			worldHeightField.interactable = true;
			numWorldsField.interactable = true;
			maxStepsField.interactable = true;
			popSizeField.interactable = true;
			memorySizeField.interactable = true;
			foodPercentageSlider.interactable = true;
			spawnEaterButton.interactable = true;
		}

		// Slideable restarts its animation only when the direction changes, so calling SlideIn or
		// SlideOut every frame does not restart it. The panel stays in while the mouse is inside
		// its rect, measured relative to the panel's position, and leaves otherwise.
		if (Input.mousePosition.x > Screen.width - 16)
			evolutionPanel.GetComponent<Slideable> ().SlideIn ();
		else if (!evolutionPanel.rect.Contains (Input.mousePosition - evolutionPanel.position))
			evolutionPanel.GetComponent<Slideable> ().SlideOut ();

		if (selectedEater != null) {
			currentEaterPanel.GetComponent<Slideable> ().SlideIn ();
			// Rebuilt every frame from the linked Eater while one is selected.
			eaterCodeText.text = selectedEater.e.getCodeText ();
		} else {
			currentEaterPanel.GetComponent<Slideable> ().SlideOut ();
		}
	}

	void changeEvolvingText ()
	{
		// The 21-character default gains one dot per call, so it shows up to three dots and resets
		// on the fourth call, when the length reaches 25.
		evolutionLoadingText.text += '.';
		if (evolutionLoadingText.text.Length > 24)
			evolutionLoadingText.text = defaultEvolutionLoadingText;
	}

	public void RunEvolution ()
	{
		simulationController.RunEvolution (false);
	}
}
