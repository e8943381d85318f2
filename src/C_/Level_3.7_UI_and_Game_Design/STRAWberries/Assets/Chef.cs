/*
 * Runs a chef who holds four recipes, each with food costs and a gold reward, and draws a centered
 * menu for browsing and cooking them. Player.OnGUI calls chefMenu on every GUI pass while the
 * player stands near, and attention during dialogue. Both set inMenu, which the next Update reads
 * to turn the chef toward the player and then clears. The chef therefore faces the player only
 * while those calls keep arriving each frame. chefMenu returns false after Cancel or a finished
 * cook so the caller can close its UI.
 */
using UnityEngine;
using Assets;

public class Chef : MonoBehaviour {

	private int		recepieAmount;
	private Recepie[] recepies;
	private int		currentRecepie;
	private Quaternion startRotation;
	private bool	inMenu;

	// Use this for initialization
	void Start () {
		// Sizes the recipe array and caps the Next button, so it must match the number of entries
		// filled in below.
		recepieAmount = 4;
		recepies = new Recepie[recepieAmount];
		int i = 0;
		recepies[i] = new Recepie();
		recepies[i].name = "Strawberry desert";
		// Food indices follow the labels in chefMenu and Player.food: 0 strawberries, 1
		// blueberries, 2 raspberries, 3 coffee beans.
		recepies[i].requiredFood[0] = 20;
		recepies[i].gold = 5;
		i++;
		recepies[i] = new Recepie();
		recepies[i].name = "Blueberry pie";
		recepies[i].requiredFood[1] = 40;
		recepies[i].gold = 40;
		i++;
		recepies[i] = new Recepie();
		recepies[i].name = "Smoothie";
		recepies[i].requiredFood[0] = 80;
		recepies[i].requiredFood[1] = 100;
		recepies[i].requiredFood[2] = 40;
		recepies[i].gold = 200;
		i++;
		recepies[i] = new Recepie();
		recepies[i].name = "Coffee cake";
		recepies[i].requiredFood[3] = 60;
		recepies[i].gold = 1000;
		i++;

		currentRecepie = 0;

		inMenu = false;
		// Kept so the chef can turn back to where it started once nobody is talking to it.
		startRotation = transform.rotation;
	}
	
	// Update is called once per frame
	void Update () {
		Quaternion lookRotation;
		if(inMenu) {
			Player player = FindObjectOfType<Player>();
			lookRotation = Quaternion.LookRotation(player.transform.position - transform.position);
		}
		else {
			lookRotation = startRotation;
		}
		// Moves 8% of the remaining rotation each frame, so the turn slows as it nears the target.
		transform.rotation = Quaternion.Lerp (transform.rotation, lookRotation, 0.08f);

		// Cleared every frame, so a caller must set it again each frame to keep the chef looking
		// at the player.
		inMenu = false;
	}

	public void attention() {
		inMenu = true;
	}

	public bool chefMenu() {
		inMenu = true;
		float x = 60.0f;
		float y = 60.0f;
		float width = 320.0f;
		float height = 240.0f;
		x = (Screen.width - width) *0.5f;
		// Centers the box: on a 1920x1080 screen x = (1920-320)/2 = 800 and y = (1080-240)/2 =
		// 420.
		y = (Screen.height - height) *0.5f;
		GUI.Box(new Rect(x,y, width, height), recepies[currentRecepie].name);
		if(GUI.Button (new Rect(x + 20, y + height - 46, 120, 24), "Cancel")) {
			return false;
		}
		// The Ok button is drawn only when the player holds every required amount.
		if(hasFoodForRecepie(recepies[currentRecepie]))
        if(GUI.Button (new Rect(x + width - 20 - 120, y + height - 46, 120, 24), "Ok")) {
			makeFromRecepie(recepies[currentRecepie]);
			return false;
		}

		// Previous and Next are hidden at the ends, so currentRecepie stays within
		// 0..recepieAmount-1.
		if(currentRecepie > 0)
        if(GUI.Button (new Rect(x + 20, y + height - 46 - 32, 120, 24), "Previous")) {
			currentRecepie--;
		}
		if(currentRecepie < recepieAmount -1)
        if(GUI.Button (new Rect(x + width - 20 - 120, y + height - 46 - 32, 120, 24), "Next")) {
			currentRecepie++;
		}
        GUI.Label(new Rect(x + 40, y + height - 46 - 64, 120, 24), "Gold: " + recepies[currentRecepie].gold);

		x += 20.0f;
		y += 40.0f;
		int foodTypeIndex = 0;
		// Only foods with a nonzero requirement get a line, and y advances 24 per line shown, so
		// the list has no gaps.
		if(recepies[currentRecepie].requiredFood[foodTypeIndex] > 0) {
			GUI.Label(new Rect(x + 20, y, 140, 24), "Strawberries: " + recepies[currentRecepie].requiredFood[foodTypeIndex]);
			y += 24;
		}
		foodTypeIndex++;
		if(recepies[currentRecepie].requiredFood[foodTypeIndex] > 0) {
			GUI.Label(new Rect(x + 20, y, 140, 24), "Blueberries: " + recepies[currentRecepie].requiredFood[foodTypeIndex]);
			y += 24;
		}
		foodTypeIndex++;
		if(recepies[currentRecepie].requiredFood[foodTypeIndex] > 0) {
			GUI.Label(new Rect(x + 20, y, 140, 24), "Raspberries: " + recepies[currentRecepie].requiredFood[foodTypeIndex]);
			y += 24;
		}
		foodTypeIndex++;
		if(recepies[currentRecepie].requiredFood[foodTypeIndex] > 0) {
			GUI.Label(new Rect(x + 20, y, 140, 24), "Coffee beans: " + recepies[currentRecepie].requiredFood[foodTypeIndex]);
			y += 24;
		}
		foodTypeIndex++;

		return true;
	}

	private bool hasFoodForRecepie(Recepie pRecepie) {
		Player player = FindObjectOfType<Player>();
		// Index i lines up with requiredFood because Player sizes food from Recepie.plantAmount.
		for(int i = 0; i < player.foodTypeAmount; ++i) {
			if(player.food[i] < pRecepie.requiredFood[i]) {
				return false;
			}
		}
		return true;
	}

	private void makeFromRecepie(Recepie pRecepie) {
		Player player = FindObjectOfType<Player>();
		for(int i = 0; i < player.foodTypeAmount; ++i) {
			// No clamp is applied here; chefMenu calls this only after hasFoodForRecepie has
			// passed.
			player.food[i] -= pRecepie.requiredFood[i];
		}
		player.gold += pRecepie.gold;
	}
}
