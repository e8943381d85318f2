using System.Linq;
using UnityEngine;
using Xunit;

// One class: the scene is static state. Each test loads it and plays the example's commands.
public class JobTests {
	/// <summary>
	/// Each Program.Run plays one extra frame after its command, so "wait 1" advances 31 frames;
	/// with no commands the result is null.
	/// </summary>
	private static string Play(params string[] commands) {
		Program.Load();
		string shown = null;
		foreach(string command in commands) {
			shown = Program.Run(command);
		}
		return shown;
	}

	private static Player Jesse { get { return Object.FindObjectOfType<Player>(); } }

	private static GameObject Find(string name) {
		// Prefabs have left the scene, so only live objects match; copies keep the prefab's name,
		// so "selectionCirclePrefab" finds the circle's copy.
		return Engine.scene.Find(g => g.name == name && g.activeSelf);
	}

	private static string BuyStrawberries() {
		// The expected effects are checked in ShopSellsOnlyWhatJesseAffordsAndPlantsItAhead: 5 of
		// Jesse's 10 gold spent and a plant 1.75 ahead of him.
		return Play("key Escape", "key Space", "click Strawberries");
	}

	[Fact]
	public void DialogueEndsAfterItsLinesOrAtEscapeAndLeavesTheHud() {
		// The 21st click of Continue shows the dialogue's last line, "Thanks!".
		string shown = Play(Enumerable.Repeat("click Continue", 21).ToArray());
		Assert.Contains("Label: Thanks!", shown);
		// The chef stands at x = 10 and Jesse at the origin, so a forward x near -1 means the chef
		// faces Jesse.
		Assert.True(Find("Chef").transform.forward.x < -0.9f);
		Program.Run("click Continue");
		// "wait 0" rounds to zero frames, so only the frame that Run always adds is shown, with no
		// input in it.
		shown = Program.Run("wait 0");
		foreach(string hud in new[] { "Gold: 10", "Strawberries: 0", "Blueberries: 0", "Raspberries: 0", "Coffee beans: 0" }) {
			Assert.Contains("Label: " + hud + "\n", shown);
		}
		Assert.DoesNotContain("Box:", shown);
		// Play reloads, so this is a fresh dialogue ended by Escape alone.
		shown = Play("key Escape");
		Assert.Contains("Label: Gold: 10", shown);
		Assert.DoesNotContain("Box:", shown);
	}

	[Fact]
	public void ShopSellsOnlyWhatJesseAffordsAndPlantsItAhead() {
		string shown = Play("key Escape", "key Space", "click Coffee");
		Assert.Contains("Label: Coffee\n", shown);
		Assert.DoesNotContain("Button: Coffee", shown);
		Assert.Equal(10, Jesse.gold);
		Program.Run("click Strawberries");
		Assert.Equal(5, Jesse.gold);
		Plant plant = Object.FindObjectOfType<Plant>();
		Assert.Equal(0, plant.plantID);
		Assert.Equal((0f, 0f, 1.75f), (plant.transform.position.x, plant.transform.position.y, plant.transform.position.z));
	}

	[Fact]
	public void PlantRipensOverItsGrowingTimeAndIsHarvestedOrDeleted() {
		BuyStrawberries();
		// "wait 10" is 300 frames; the strawberry prefab's growingTime is 20.
		Assert.DoesNotContain("Fruit at", Program.Run("wait 10"));
		Program.Run("key F");
		Assert.Equal(0, Jesse.food[0]);
		string shown = Program.Run("wait 10");
		Assert.Contains("Fruit at", shown);
		Assert.Contains("Leafs at (0.00, 0.00, 1.75) scale (1.00, 1.00, 1.00)", shown);
		shown = Program.Run("key F");
		// One harvest gives 10 strawberries, the strawberry prefab's batchSize.
		Assert.Equal(10, Jesse.food[0]);
		Assert.DoesNotContain("Fruit at", shown);
		Assert.Contains("Progress: 0%", Program.Run("key Space"));
		Program.Run("wait 20");
		Program.Run("click Harvest");
		Assert.Equal(20, Jesse.food[0]);
		Program.Run("key Space");
		Program.Run("click Delete plant");
		Assert.Null(Object.FindObjectOfType<Plant>());
		Assert.Null(Find("selectionCirclePrefab"));
	}

	[Fact]
	public void SelectionCircleStandsOnANearPlantAndGoesWhenJesseWalksAway() {
		BuyStrawberries();
		Assert.Equal(Object.FindObjectOfType<Plant>().transform.position, Find("selectionCirclePrefab").transform.position);
		Program.Run("hold W 1");
		Assert.Null(Find("selectionCirclePrefab"));
	}

	[Fact]
	public void JesseWalksAlongTheCameraOnTheGroundButNotInAMenu() {
		Play("key Escape", "hold W 2");
		Vector3 walked = Jesse.transform.position;
		// "hold W 2" is 60 frames of W at 1/30 s each.
		Assert.Equal(5.5f, walked.x, 0.01f);
		Assert.Equal(0f, walked.y);
		Assert.Equal(0f, walked.z, 0.01f);
		Program.Run("key Space");
		Program.Run("hold W 1");
		Assert.Equal(walked, Jesse.transform.position);
	}

	[Fact]
	public void CameraOrbitsJesseAndStaysAboveTheGround() {
		Vector3 focus = Vector3.up * 1.5f;
		// One frame with the left button held and the mouse moved 100 to the right.
		Play("key Escape", "drag 100 0");
		Vector3 camera = Camera.main.transform.position;
		Assert.Equal(4f, (camera - focus).magnitude, 0.01f);
		Assert.True(camera.z > 1);
		Program.Run("drag 0 257");
		// A large upward drag carries the camera down to the ground, where it comes closer than
		// the orbit radius of 4.
		Assert.Equal(0f, Camera.main.transform.position.y, 0.01f);
		Assert.True((Camera.main.transform.position - focus).magnitude < 4);
		Program.Run("drag 0 -10000");
		// A drag far the other way stops the camera straight above the focus: 1.5 + 4 = 5.5.
		Assert.Equal(5.5f, Camera.main.transform.position.y, 0.01f);
	}

	[Fact]
	public void ChefRemarksOnceThenCooksARecipeWhenTheFoodSuffices() {
		BuyStrawberries();
		Program.Run("wait 20");
		Program.Run("key F");
		Program.Run("wait 20");
		Program.Run("key F");
		Program.Run("hold W 2");
		Assert.Contains("Box: Chef", Program.Run("key Space"));
		string shown = Program.Run("click Continue");
		Assert.Contains("Box: Strawberry desert", shown);
		Assert.Contains("Button: Ok", shown);
		Assert.DoesNotContain("Button: Previous", shown);
		shown = Program.Run("click Next");
		Assert.Contains("Box: Blueberry pie", shown);
		Assert.DoesNotContain("Button: Ok", shown);
		Assert.True(Find("Chef").transform.forward.x < 0);
		Program.Run("click Previous");
		Program.Run("click Ok");
		// Two harvests gave 20 strawberries and the purchase left 5 gold, so cooking spent all 20
		// and brought the gold to 10.
		Assert.Equal((10, 0), (Jesse.gold, Jesse.food[0]));
		Program.Run("wait 2");
		// "wait 2" gives 60 frames for the chef to turn back.
		Assert.True(Find("Chef").transform.forward.z > 0.99f, "the chef turns back");
		shown = Program.Run("key Space");
		Assert.Contains("Box: Strawberry desert", shown);
		Assert.DoesNotContain("Button: Ok", shown);
		Assert.DoesNotContain("Box:", Program.Run("click Cancel"));
	}
}
