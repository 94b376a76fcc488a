/*
 * Builds and drives the visible simulation and launches an external evolution run. RegenerateWorld
 * builds a World from the UI fields, using a typed code, the last evolved codes or none. It places
 * floor tiles around the grid and food and eater objects inside, then schedules Step on a
 * repeating timer. Evolution runs on a background thread: it rewrites the parameter file from the
 * UI, runs an external program, parses its output into evolvedCodes and sets evolutionOver.
 * Update, on the main thread, notices that and rebuilds the world. Update also moves the camera
 * with the arrow keys and shows the selected eater's remembered cells with pooled markers.
 */
using UnityEngine;
using System.Collections.Generic;
using Assets;
using System.IO;
using System.Xml;
using UnityEngine.UI;

public class SimulationController : MonoBehaviour
{
	World world;
	Vector3 cameraOffset = new Vector3 (0, 15, -5);
	float cameraSpeed = 16;
	float cameraZoom;

	/// <summary>
	/// Eater views whose interpolation is reset after every world step; they are also in
	/// instantiatedObjects, which is used to destroy them.
	/// </summary>
	List<EaterObject> eaterObjects = new List<EaterObject> ();
	/// <summary>
	/// Pool of configMemorySize markers, reused to show the selected eater's visited cells.
	/// </summary>
	List<GameObject> memoryObjects = new List<GameObject> ();
	List<GameObject> instantiatedObjects = new List<GameObject> ();

	public GameObject floorPrefab;
	public GameObject foodPrefab;
	public GameObject eaterPrefab;
	public GameObject memoryPrefab;

	float stepRate = 0.4f;

	/// <summary>
	/// Set by the evolution thread and consumed in Update, so the rebuild happens on Unity's main
	/// thread.
	/// </summary>
	bool evolutionOver = false;
	/// <summary>
	/// Codes parsed from the last evolution run; while non-null they take precedence over a typed
	/// code. SpawnEater clears it.
	/// </summary>
	string[] evolvedCodes = null;

	GUIController gc;
	/// <summary>
	/// Memory length given to eaters and used as the marker pool size; replaced by the memory size
	/// field when the parameter file is rewritten.
	/// </summary>
	int configMemorySize = 15;

	public bool evolutionRunning {
		get;
		private set;
	}

	bool useMilestone = false;

	string dataPath = null;

	// Use this for initialization
	void Awake ()
	{
		evolutionRunning = false;
		dataPath = Application.dataPath;
	}
	
	// Use this for initialization
	void Start ()
	{
		gc = GameObject.Find ("GUIController").GetComponent<GUIController> ();

		RegenerateWorld ();
	}

	void InitializeMemory ()
	{
		foreach (GameObject g in memoryObjects) {
			Destroy (g);
		}

		memoryObjects.Clear ();

		// Markers start inactive; Update activates only as many as the selected eater has visited
		// entries.
		for (int i = 0; i < configMemorySize; i++) {
			GameObject g = Instantiate (memoryPrefab, Vector3.zero, Quaternion.identity) as GameObject;
			memoryObjects.Add (g);
			g.SetActive (false);
		}
	}

	// The world's size from the fields, 40 by 20 where they hold no number.
	void ReadWorldSize (out int width, out int height)
	{
		if (!int.TryParse(gc.worldWidthField.text, out width))
			width = 40;

		if (!int.TryParse(gc.worldHeightField.text, out height))
			height = 20;
	}

	public void RegenerateWorld (string eaterCode = null)
	{
		// Stops the previous world's repeating Step before that world is replaced.
		CancelInvoke ();

		// Delete all existing objects.
		foreach (GameObject g in instantiatedObjects) {
			Destroy (g);
		}
		instantiatedObjects.Clear ();
		eaterObjects.Clear ();
		int width, height;
		ReadWorldSize (out width, out height);

		// Half the slider fraction of all cells; for 40 by 20 with the slider at 0.5 that is
		// 40*20*0.5*0.5 = 200.
		int numFood = (int) (width * height * gc.foodPercentageSlider.value * 0.5f);

		// generate new world
		if (evolvedCodes == null) {
			if (eaterCode != null)
				world = new World (width, height, numFood, new string[] { eaterCode });
			else
				world = new World (width, height, numFood, null);
		} else
			world = new World (width, height, numFood, evolvedCodes);
		
		// update gameobjects to represent new state, step by step
		for (int y = -1; y < world.getHeight()+1; y++) {
			for (int x = -1; x < world.getWidth()+1; x++) {
				if (x == -1 || y == -1 || x == world.getWidth() || y == world.getHeight())
					instantiatedObjects.Add (Instantiate (floorPrefab, new Vector3 (x, 1, y), Quaternion.identity) as GameObject);
				else {
					GameObject go = Instantiate (foodPrefab, new Vector3 (x, 1, y), Quaternion.identity) as GameObject;
					go.GetComponent<FoodObject> ().Link (world, x, y);
					instantiatedObjects.Add (go);
				}
			}
		}

		if (world.eaters != null) {
			foreach (Eater e in world.eaters) {
				GameObject go = Instantiate (eaterPrefab, new Vector3 (e.x, 1, e.y), Quaternion.identity) as GameObject;
				go.GetComponent<EaterObject> ().Link (e);
			
				eaterObjects.Add (go.GetComponent <EaterObject> ());
				instantiatedObjects.Add (go);

				// Overrides the eater's default memory size so its visited list fits the marker
				// pool created next.
				e.configMemorySize = configMemorySize;
			}
		}

		InitializeMemory ();

		// set camera position
		Camera.main.transform.position = new Vector3 (world.getWidth () / 2, 1, world.getHeight () / 2) + cameraOffset;
		Camera.main.transform.rotation = Quaternion.LookRotation (new Vector3 (world.getWidth () / 2, 1, world.getHeight () / 2) - Camera.main.transform.position); 

		// start simulation
		InvokeRepeating ("Step", 0, stepRate);
	}

	void Update ()
	{
		// Check if evolution is complete.
		if (!evolutionRunning && evolutionOver) {
			RegenerateWorld ();
			evolutionOver = false;
		}

		// Controll camera.
		if (Input.GetKey (KeyCode.LeftArrow)) {
			Camera.main.transform.position += Vector3.left * Time.deltaTime * cameraSpeed;
		}
		if (Input.GetKey (KeyCode.RightArrow)) {
			Camera.main.transform.position += Vector3.right * Time.deltaTime * cameraSpeed;
		}
		if (Input.GetKey (KeyCode.UpArrow)) {
			Camera.main.transform.position += Vector3.forward * Time.deltaTime * cameraSpeed;
		}
		if (Input.GetKey (KeyCode.DownArrow)) {
			Camera.main.transform.position += Vector3.back * Time.deltaTime * cameraSpeed;
		}

		if (gc.selectedEater != null) {
			List<Assets.Coord> cl = gc.selectedEater.e.visited;
			for (int i = 0; i < cl.Count; i++) {
				memoryObjects [i].SetActive (true);
				memoryObjects [i].transform.position = new Vector3 (cl [i].x, 1, cl [i].y);
			}
		} else {
			for (int i = 0; i < memoryObjects.Count; i++) {
				memoryObjects [i].SetActive (false);
			}
		}
	}

	/// <summary>
	/// Advances the world one tick, then calls ResetInterp on every eater view.
	/// </summary>
	void Step ()
	{
		world.Step ();
		foreach (EaterObject e in eaterObjects) {
			e.ResetInterp ();
		}
	}

	/// <summary>
	/// Reads output.txt and skips lines of length 0 or 1. From each other line it takes the text
	/// between the first '&gt;' and the next '&lt;' after it, so "a&gt;XYZ&lt;b" yields "XYZ".
	/// </summary>
	void ParseEvolutionOutput ()
	{
		string text = System.IO.File.ReadAllText (@"output.txt");

		string[] allLines = text.Split ('\n');

		List<string> eaterCodes = new List<string> ();

		foreach (string l in allLines) {

			if (l.Length == 0 || l.Length == 1)
				continue;

			int startIndex = 0;
			int endIndex = 0;
			for (int i = 0; i < l.Length; i++) {
				if (l [i] == '>' && startIndex == 0)
					startIndex = i;

				if (l [i] == '<' && startIndex != 0 && endIndex == 0)
					endIndex = i;
			}

			string parsedLine = l.Substring (startIndex + 1, endIndex - startIndex - 1);

			eaterCodes.Add (parsedLine);

			Debug.Log (parsedLine);
		}

		evolvedCodes = eaterCodes.ToArray ();
	}

	/// <summary>
	/// Allows one run at a time: evolutionRunning is set before the thread starts, so a second call
	/// only logs.
	/// </summary>
	public void RunEvolution (bool useMilestone)
	{
		System.Threading.Thread thread = null;

		if (!evolutionRunning) {
			evolutionRunning = true;
			this.useMilestone = useMilestone;
			thread = new System.Threading.Thread (EvolutionThread);
			try {
				thread.Start ();
			} catch (System.Exception) {
				Debug.LogError ("Unable to start evolution thread.");
			}
		} else {
			Debug.Log ("Evolution thread already running.");
		}
	}

	/// <summary>
	/// Rewrites parameters.txt in place. For each /ECF/Registry/Entry, its key attribute selects
	/// the UI value that replaces its text, and unrecognised keys are kept. With evolveAll on,
	/// singularMode becomes 0, otherwise 1.
	/// </summary>
	void UpdateECFConfigFile ()
	{
		// load the config file		
		XmlDocument xmldoc = new XmlDocument ();
		// With no resolver, external references in the document are not fetched during Load.
		xmldoc.XmlResolver = null;
		string filename = "parameters.txt";
		xmldoc.Load (filename);

		XmlNodeList nodes = xmldoc.SelectNodes ("/ECF/Registry/Entry");

		int w, h;
		ReadWorldSize (out w, out h);

		foreach (XmlNode node in nodes) {
			XmlAttribute a = node.Attributes ["key"];

			if (a.Value.Equals ("singularMode")) {
				if (gc.evolveAllToggle.isOn)
					node.InnerText = "0";
				else
					node.InnerText = "1";
			} else if (a.Value.Equals ("worldWidth"))
				node.InnerText = w.ToString ();
			else if (a.Value.Equals ("worldHeight"))
				node.InnerText = h.ToString ();
			else if (a.Value.Equals ("worldFood")) {
				// Same formula as RegenerateWorld, so the evolved world gets the same food count
				// as the displayed one.
				int numFood = (int)(w * h * gc.foodPercentageSlider.value * 0.5f);
				node.InnerText = numFood.ToString ();
			} else if (a.Value.Equals ("numWorlds"))
				node.InnerText = gc.numWorldsField.text;
			else if (a.Value.Equals ("maxSteps"))
				node.InnerText = gc.maxStepsField.text;
			else if (a.Value.Equals ("population.size"))
				node.InnerText = gc.popSizeField.text;
			else if (a.Value.Equals ("memorySize")) {
				node.InnerText = gc.memorySizeField.text;
				// Also applied locally, so the next rebuilt world gives eaters and markers this
				// memory size.
				configMemorySize = int.Parse (gc.memorySizeField.text);
			}

			Debug.Log (a.Value + ": " + node.InnerText);
		}

		xmldoc.Save (filename);
	}

	/// <summary>
	/// Drops any evolved codes so that the code typed in EaterInputField is used on its own.
	/// </summary>
	public void SpawnEater ()
	{
		evolvedCodes = null;

		// get code from layout field
		string eaterText = GameObject.Find ("EaterInputField").GetComponent<InputField> ().text;

		// regenerate
		RegenerateWorld (eaterText);
	}

	/// <summary>
	/// Background run: updates the parameter file, starts the external program with it, waits for
	/// it to exit and parses its output. Any exception is logged, and evolutionRunning is cleared
	/// either way; evolutionOver is set only when every step succeeded.
	/// </summary>
	private void EvolutionThread ()
	{
		try {
			UpdateECFConfigFile ();		

			// These threads delegate the simulation start to the evolution script
			System.Diagnostics.Process process = null;
			try {
				// staight up running the process
				process = new System.Diagnostics.Process ();
				System.Diagnostics.ProcessStartInfo pInfo = new System.Diagnostics.ProcessStartInfo ();

				pInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Normal;
				pInfo.FileName = "Jedilice.exe";

				if (!useMilestone)
					pInfo.Arguments = "parameters.txt";
				else
					pInfo.Arguments = "parameters.txt";

				process.StartInfo = pInfo;
				// a run that fails leaves no output to be read as its own
				File.Delete ("output.txt");
				process.Start ();

				// Waits in one-second slices until the process exits.
				do {
				} while (!process.WaitForExit(1000));
			
				Debug.Log ("Process exit code: " + process.ExitCode);
			} finally {
				if (process != null) {
					process.Close ();
				}
			}

			// If output.txt is missing, ReadAllText throws, the catch below logs it and
			// evolutionOver stays false.
			ParseEvolutionOutput ();
			
			evolutionOver = true;
		} catch (System.Exception e) {
			Debug.LogError (e);
		}
		evolutionRunning = false;
	}
}
