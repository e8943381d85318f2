/*
 * Drives the player's movement, the orbit camera, the food and gold inventory, and every on-screen
 * menu. Each Update moves the character and places the camera. It then selects the nearest plant
 * within 2.5 units and handles Space, which opens the UI, and F, which harvests. OnGUI first plays
 * a scripted dialogue until it runs out or Escape is pressed. After that it shows the counts and
 * one menu: the chef's within 6 units, the buy menu when no plant is selected, or the plant menu
 * otherwise. The showUI flag gates these menus and also blocks walking and camera dragging while
 * they are open.
 */
using UnityEngine;
using Assets;

public class Player : MonoBehaviour {

	/// <summary>
	/// While true, menus are drawn, walking input is ignored and mouse dragging does not turn the
	/// camera.
	/// </summary>
	private bool		showUI;
	private Vector3		lastMousePosition;
	private float		cameraYaw;
	private float		cameraPitch;

	private GameObject	selectionCircle;
	private Plant		selectedPlant;

	/// <summary>
	/// Set from Recepie.plantAmount so food and each recipe's requiredFood share the same indices.
	/// </summary>
	public	int			foodTypeAmount;
	public	int[]		food;

	public	int			gold;

	private bool		isInStartSequence;
	/// <summary>
	/// Advanced only by dialog's Continue button; startSequence uses it to pick the current line.
	/// </summary>
	private int			startSequencePart;

	private bool		firstChefTalk;




	// Use this for initialization
	void Start () {
		// Start angles give camDir ≈ (sin(-π/2)·cos(0.2π), sin(0.2π), 0) ≈ (-0.81, 0.59, 0), so
		// the camera starts up and to the player's -x side.
		cameraYaw = -Mathf.PI*0.5f;
		cameraPitch = Mathf.PI*0.2f;

		foodTypeAmount = Recepie.plantAmount;
		food = new int[foodTypeAmount];
		for(int i = 0; i < foodTypeAmount; ++i) {
			food[i] = 0;
		}
		gold = 10;

		showUI = true;

		isInStartSequence = true;
		startSequencePart = 0;

		firstChefTalk = true;
	}
	
	void OnGUI () {
		if(isInStartSequence) {
			startSequence();
			return;
		}
		// Gold
		GUI.Label(new Rect(40, 40, 140, 24), "Gold: " + gold);
		// Food
		float y = 80.0f;
		GUI.Label(new Rect(40, y, 140, 24), "Strawberries: " + food[0]);
		y += 20;
		GUI.Label(new Rect(40, y, 140, 24), "Blueberries: " + food[1]);
		y += 20;
		GUI.Label(new Rect(40, y, 140, 24), "Raspberries: " + food[2]);
		y += 20;
		GUI.Label(new Rect(40, y, 140, 24), "Coffee beans: " + food[3]);
		y += 20;

		if(showUI) {
			Chef chef = FindObjectOfType<Chef>();
			// Compares squared distance against 6*6, so the chef menu appears within 6 units
			// without taking a square root.
			if((chef.transform.position - transform.position).sqrMagnitude < 6*6) {
				// Shown once, when the player first comes to the chef holding strawberries; until
				// Continue is pressed the early return keeps the chef menu hidden.
				if(firstChefTalk && food[0] > 0) {
					if(chef) {
						chef.attention();
					}
					if(dialog("Chef", "Wow, you grew those strawberries in less than a minute. How did you do that? And why did you cut down the entire plant just to get the fruit?", new Vector2(220, 60))) {
						firstChefTalk = false;
					}
					else {
						return;
					}
				}
				// chefMenu returns false after Cancel or cooking, which closes the UI here.
				showUI = chef.chefMenu();
			}
			else if(!selectedPlant) {
				plantBuyMenu();
			}
			else {
				plantModifyMenu();
			}
		}
	}

	private void startSequence() {
		Chef chef = FindObjectOfType<Chef>();
		if(chef) {
			chef.attention();
		}
		string cName = "Chef";
		Vector2 cPos = new Vector2(20, 20);
		string jName = "Jesse";
		Vector2 jPos = new Vector2(Screen.width*0.5f, 20);
		// Each call draws one line; pressing Continue bumps startSequencePart, so the next GUI
		// pass shows the next case, and anything past 21 ends the sequence.
		switch(startSequencePart) {
		case 0: if(dialog(cName, "It's really nice weather today...", cPos)) {} break;
		case 1: if(dialog(jName, "Yeah, it's very sunny...", jPos)) {} break;
		case 2: if(dialog(cName, "...", cPos)) {} break;
		case 3: if(dialog(jName, "Well, shall we get started?", jPos)) {} break;
		case 4: if(dialog(cName, "Yeah, better get to it.", cPos)) {} break;
		case 5: if(dialog(cName, "eeiieek!!!", cPos)) {} break;
		case 6: if(dialog(jName, "What!? What happened?", jPos)) {} break;
		case 7: if(dialog(cName, "We don't have any food left.", cPos)) {} break;
		case 8: if(dialog(jName, "Oh... Do you want me to go buy some?", jPos)) {} break;
		case 9: if(dialog(cName, "Yeah, let me just get the money.", cPos)) {} break;
		case 10: if(dialog(cName, "Oh, no!!!", cPos)) {} break;
		case 11: if(dialog(cName, "We don't have any money either.", cPos)) {} break;
		case 12: if(dialog(jName, "That's not good...", jPos)) {} break;
		case 13: if(dialog(cName, "Oh no! What do we do. We're gonna have to shut down...", cPos)) {} break;
		case 14: if(dialog(jName, "...", jPos)) {} break;
		case 15: if(dialog(jName, "If not...", jPos)) {} break;
		case 16: if(dialog(jName, "...", jPos)) {} break;
		case 17: if(dialog(cName, "What? If not what?", cPos)) {} break;
		case 18: if(dialog(jName, "It's so sunny outside.", jPos)) {} break;
		case 19: if(dialog(jName, "Maybe we could grow our own food.", jPos)) {} break;
		case 20: if(dialog(cName, "Pfft, yeah right, Good luck with that!", cPos)) {} break;
		case 21: if(dialog(jName, "Thanks!", jPos)) {} break;
		// Closing the UI here lets the player move straight away.
		default: isInStartSequence = false; showUI = false; break; // End of start sequence
		}
	}

	private bool dialog(string pName, string pText, Vector2 pWindowPosition) {
		float x = pWindowPosition.x;
		float y = pWindowPosition.y;
		float width = 320.0f;
		float height = 140.0f;
		GUI.Box(new Rect(x,y, width, height), pName);
		GUI.Label(new Rect(x+20, y+24, width-40, 72), pText);
		if(GUI.Button (new Rect(x + width - 140 - 10, y + height - 46, 140, 24), "Continue")) {
			// Also runs for the chef's first-talk dialog after the sequence has ended, where the
			// counter no longer drives anything.
			startSequencePart++;
			return true;
		}
		// Escape at any line ends the whole sequence with the UI closed, the same state as the
		// default case.
		if(Input.GetKeyDown (KeyCode.Escape)) { // Skip start sequence if escape is pressed
			isInStartSequence = false;
			showUI = false;
		}
		return false;
	}

	private void plantBuyMenu() {
		float x = 60.0f;
		float y = 60.0f;
		float width = 320.0f;
		float height = 240.0f;
		x = (Screen.width - width) *0.5f;
		y = (Screen.height - height) *0.5f;
		GUI.Box(new Rect(x,y, width, height), "Plants");
		if(GUI.Button (new Rect(x + 20, y + height - 46, 140, 24), "Cancel")) {
			showUI = false;
		}
		GUI.Label(new Rect(x + 20, y + height - 46 - 32, 140, 24), "Gold: " + gold);

		x += 20.0f;
		y += 40.0f;

		// Prefab names are loaded from Resources by spawnPlant, so each must match an asset there;
		// prices rise 5, 25, 100, 200.
		createPlantBuyButton(x, y, "Strawberries", "StrawberryPlantPrefab", 5);
		y += 32;
		createPlantBuyButton(x, y, "Blueberries", "BlueberryPlantPrefab", 25);
		y += 32;
		createPlantBuyButton(x, y, "Raspberries", "RaspberryPlantPrefab", 100);
		y += 32;
		createPlantBuyButton(x, y, "Coffee", "CoffeePlantPrefab", 200);
		y += 32;
	}

	private void plantModifyMenu() {
		float x = 60.0f;
		float y = 60.0f;
		float width = 320.0f;
		float height = 240.0f;
		x = (Screen.width - width) *0.5f;
		y = (Screen.height - height) *0.5f;
		GUI.Box(new Rect(x,y, width, height), "Plants");
		if(GUI.Button (new Rect(x + 20, y + height - 46, 140, 24), "Cancel")) {
			showUI = false;
		}

		x += 20.0f;
		y += 40.0f;

		GUI.Label(new Rect(x, y, 140, 24), "Progress: " + (int)(selectedPlant.getProgress()*100) + "%");
		y += 32;
		// Harvest is offered only at full growth; it adds batchSize to the food slot given by
		// plantID and resets the plant to regrow.
		if(selectedPlant.getProgress() >= 1) {
			if(GUI.Button (new Rect(x, y, 140, 24), "Harvest")) {
				food[selectedPlant.plantID] += selectedPlant.batchSize;
				selectedPlant.reset();
				showUI = false;
			}
			GUI.Label(new Rect(x+150, y, 140, 24), "(f key)");
		}
		y += 32;
		if(GUI.Button (new Rect(x, y, 140, 24), "Delete plant")) {
			Destroy(selectedPlant.gameObject);
			// Clearing the selection makes OnGUI show the buy menu instead of this one.
			selectedPlant = null;
			Destroy(selectionCircle);
			showUI = false;
		}
	}
	
	private void createPlantBuyButton(float pX, float pY, string pName, string pPrefab, int pPrice) {
		// Plants the player cannot afford show as plain labels, so they cannot be clicked.
		if(gold >= pPrice) {
			if(GUI.Button (new Rect(pX, pY, 140, 24), pName)) {
				gold -= pPrice;
				spawnPlant(pPrefab);
				showUI = false;
			}
		}
		else {
			GUI.Label(new Rect(pX, pY, 140, 24), pName);
		}
		GUI.Label(new Rect(pX + 160, pY, 140, 24), pPrice + " coins");
	}

	private void spawnPlant(string pPrefab) {
		// Casts down from 1 unit above a point 1.75 units in front of the player; the plant
		// appears only if the ray hits a collider.
		Vector3 pos = transform.position + Vector3.up + transform.forward*1.75f;
		RaycastHit hit;
		if(Physics.Raycast(pos, Vector3.down, out hit)) {
			Object prefab = Resources.Load(pPrefab, typeof(GameObject));
			GameObject newPlant = (GameObject)Instantiate(prefab, hit.point, Quaternion.identity);
			// Random yaw so planted rows do not look identical.
			newPlant.transform.Rotate(0, Random.Range(0.0f, 360.0f), 0.0f);
		}
	}

	void Update () {
		movePlayer();
		setCameraTransform();
		updateSelection();
		if(Input.GetKeyDown(KeyCode.Space)) {
			showUI = true;
		}
		if(Input.GetKeyDown(KeyCode.F)) {
			// Same harvest as the menu button, but it leaves showUI unchanged so the player can
			// harvest without opening menus.
			if(selectedPlant && selectedPlant.getProgress() >= 1) {
				food[selectedPlant.plantID] += selectedPlant.batchSize;
				selectedPlant.reset();
			}
		}
	}

	void updateSelection() {
		// Starts huge so the first plant found always becomes the nearest.
		float minSqrDist = 100000000000;
		Plant nearestPlant = null;
		Plant[] allPlants = FindObjectsOfType<Plant>();
		foreach(Plant plant in allPlants) {
			float sqrMag = (transform.position - plant.transform.position).sqrMagnitude;
			if(sqrMag < minSqrDist) {
				nearestPlant = plant;
				minSqrDist = sqrMag;
			}
		}
		float selectionRange = 2.5f;
		// Squared range, 2.5² = 6.25, so only a plant closer than 2.5 units is selected.
		if(minSqrDist < selectionRange*selectionRange) {
			// The circle is created once, then moved while a plant stays in range.
			if(!selectionCircle) {
				Object prefab = Resources.Load("selectionCirclePrefab", typeof(GameObject));
				selectionCircle = (GameObject)Instantiate(prefab, nearestPlant.transform.position, Quaternion.identity);
			}
			else {
				selectionCircle.transform.position = nearestPlant.transform.position;
			}
			selectedPlant = nearestPlant;
		}
		else {
			if(selectionCircle) {
				Destroy(selectionCircle);
			}
			selectionCircle = null;
			selectedPlant = null;
		}
	}

	void movePlayer () {
		CharacterController controller = GetComponent< CharacterController>();
		Vector3 inputVec = Vector3.zero;
		// Input counts only with menus closed and feet on the ground; gravity below still applies
		// either way.
		if(!showUI && controller.isGrounded) {
			inputVec += getInputVector();
		}
		// Rotates input into camera space, so W walks away from the camera.
		inputVec = Camera.main.transform.rotation*(inputVec);
		
		// Skips turning when there is no input; the horizontal projection keeps the player upright
		// even when the camera looks down.
		if(inputVec.sqrMagnitude > 0.0001f) {
			Quaternion newRotation = new Quaternion();
			Vector3 xzMoveDir = new Vector3(inputVec.x, 0, inputVec.z);
			newRotation.SetLookRotation(xzMoveDir, Vector3.up);
			transform.rotation = Quaternion.Lerp (transform.rotation, newRotation, 0.08f);
		}

		// A constant downward push keeps the controller grounded; total speed is 3.4 units per
		// second.
		inputVec += Vector3.down;
		controller.Move(inputVec*3.4f*Time.deltaTime);
	}

	private Vector3 getInputVector() {
		Vector3 inputVec = Vector3.zero;
		if(Input.GetKey(KeyCode.W) || Input.GetKey(KeyCode.UpArrow)) {
			inputVec += Vector3.forward;
		}
		if(Input.GetKey(KeyCode.S) || Input.GetKey(KeyCode.DownArrow)) {
			inputVec += Vector3.back;
		}
		if(Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.LeftArrow)) {
			inputVec += Vector3.left;
		}
		if(Input.GetKey(KeyCode.D) || Input.GetKey(KeyCode.RightArrow)) {
			inputVec += Vector3.right;
		}
		// Normalized so diagonals are not faster: (1,0,1) becomes about (0.707, 0, 0.707).
		return inputVec.normalized;
	}

	private void setCameraTransform() {
		if(Input.GetMouseButton(0) && !showUI) {
			Vector3 mouseDrag = Input.mousePosition - lastMousePosition;
			float camRotationSpeed = 0.004f;
			cameraYaw += mouseDrag.x*camRotationSpeed;
			cameraPitch -= mouseDrag.y*camRotationSpeed;
			// Kept just short of ±π/2 so camDir never points straight up or down, where a look
			// rotation with Vector3.up has no clear heading.
			float maxPitch = Mathf.PI*0.5f - 0.0001f;
			if(cameraPitch < -maxPitch) { cameraPitch = -maxPitch; }
			if(cameraPitch >  maxPitch) { cameraPitch =  maxPitch; }
		}
		// Updated every frame, even without a drag, so pressing the button later does not cause a
		// jump.
		lastMousePosition = Input.mousePosition;

		Vector3 focusPoint = transform.position + Vector3.up*1.5f;
		// Spherical coordinates around a point 1.5 units above the player; the camera sits 4 units
		// out along this direction.
		Vector3 camDir = new Vector3(	Mathf.Sin(cameraYaw)*Mathf.Cos(cameraPitch),
										Mathf.Sin(cameraPitch),
										Mathf.Cos(cameraYaw)*Mathf.Cos(cameraPitch));
		Vector3 camPos = camDir*4.0f;
		camPos = camPos + focusPoint;

		RaycastHit hit;
		// If anything lies between the focus point and the desired camera spot, the camera moves
		// to the hit point so it does not see through walls.
		if(Physics.Raycast(focusPoint, camPos-focusPoint, out hit, (camPos - focusPoint).magnitude)) {
			Camera.main.transform.position = hit.point;
		}
		else {
			Camera.main.transform.position = camPos;
		}

		Quaternion newRotation = new Quaternion();
		Vector3 camToFocus = focusPoint - Camera.main.transform.position;
		newRotation.SetLookRotation(camToFocus, Vector3.up);
		Camera.main.transform.rotation = newRotation;
		
	}
}
