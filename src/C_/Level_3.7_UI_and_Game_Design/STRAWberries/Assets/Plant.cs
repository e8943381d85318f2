using UnityEngine;

public class Plant : MonoBehaviour {
	public int plantID;			// What kind of food this plant gives
	public int batchSize;		// How much food when harvested
	public float growingTime;	// How long it takes to grow (in seconds)

	public GameObject Leafs;
	public GameObject Fruit;

	private float progress;

	// Use this for initialization
	void Start () {
		progress = 0.0f;
	}
	
	// Update is called once per frame
	void Update () {
		if(progress < 1.0f) {
			// For example, a growingTime of 20 adds 0.05 per second.
			progress += Time.deltaTime/growingTime;
		}
		else {
			progress = 1.0f;
		}
		// Mathf.Lerp clamps t, so the leaves stay between 0.4 and 1.0 scale.
		float scale = Mathf.Lerp (0.4f, 1.0f, progress);
		Leafs.transform.localScale = new Vector3 (scale, scale, scale);
		// Fruit shows only when the plant is fully grown.
		if(progress < 1.0f) {
			Fruit.SetActive(false);
		}
		else {
			Fruit.SetActive(true);
		}
	}

	public float getProgress() {
		return progress;
	}

	public void reset() {
		progress = 0.0f;
	}
}
