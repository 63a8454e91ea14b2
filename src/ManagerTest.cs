/*
 * On Start, this test component caches its transform and parses an embedded JSON sample with
 * SimpleJSON, then logs the parsed node. A second helper builds a child object that carries a
 * LongShotManager. It depends on the cached transform as the parent, so it has to run after Start
 * has set that field.
 */
using System.Text;
using UnityEngine;

public class ManagerTest : MonoBehaviour
{
	Transform thisTransform;

	//	Healer ------------------------
	LongShotManager	healerFireballManager;


	// Use this for initialization
	void Start()
	{
		// Cached first, because HealerFireballManager parents its new object under this transform.
		thisTransform = transform;

		JsonTest();
	}
	
	void JsonTest()
	{
		string jsonText = 	"{" +
							"   \"html_attributions\":[]," +
							"   \"results\":[" +
							"      {" +
							"         \"geometry\":{" +
							"            \"location\":{" +
							"               \"lat\":somelat,"+
							"               \"lng\":somelng"+
							"            }" +
							"         }," +
							"         \"icon\":\"someicon\"," +
							"         \"id\":\"someid\"," +
							"         \"name\":\"somename\"," +
							"         \"reference\":\"some_image_reference\"," +
							"         \"types\":[" +
							"            \"gas_station\"," +
							"            \"establishment\"" +
							"         ]," +
							"         \"vicinity\":\"Some Address\"" +
							"      }" +
							"   ]," +
							"   \"status\":\"OK\"" +
							"}";

		// The string is built at compile time, so the parse runs on the same input every time
		// Start runs.
		SimpleJSON.JSONNode jsonNode = SimpleJSON.JSON.Parse(jsonText);
		// Logged at error level, and the node is turned into a string by concatenation.
		Debug.LogError("jsonNode: " + jsonNode);
	}

	// Update is called once per frame
	void Update()
	{
	
	}

	void HealerFireballManager()
	{
		StringBuilder fileName = new StringBuilder();

		GameObject go = new GameObject("HealerFireballManager");
		// As a child of this object, the manager is destroyed together with this test object.
		go.transform.parent = thisTransform;
		healerFireballManager = go.AddComponent<LongShotManager>();
		healerFireballManager.Initialize("HealerFireball", 10);
	}
}
