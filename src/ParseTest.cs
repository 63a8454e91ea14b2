/*
 * Parser test harness: each helper creates a child object, adds one parser component and passes it
 * a data path. Start runs only the HeroOlympic helper. The chapter and shop helpers build their
 * paths from shared constants.
 */
using System.Text;
using UnityEngine;

public class ParseTest : MonoBehaviour {
	// Use this for initialization
	void Start () {

		HeroOlympicParserTest();
	}

	void HeroOlympicParserTest()
	{
		GameObject go = new GameObject("heroOlympic");
		go.transform.parent = transform;
		HeroOlympicParser ohp = go.AddComponent<HeroOlympicParser>();
		// This path is passed as a literal, without the ZCV.STR_BASE_LOCATION_DATA prefix the
		// other helpers add.
		ohp.Initialize("data/heroOlympic");
	}

	void ChapterObstacleParserTest()
	{
		StringBuilder fileName = new StringBuilder();
		StringBuilder filePath = new StringBuilder();
		
		// World and chapter are fixed. The world's index picks an entry in STR_STAGE_PREFIX, and
		// chapter 1 is formatted with STR_FILE_NUM_FORMAT, giving "stage" followed by that prefix
		// and that number.
		eWORLD	world = eWORLD.NORMAL; 
		int		chapter = 1;
		
		fileName.Length = 0;
		fileName.Append(eSTAGETYPE.stage.ToString());
		fileName.Append(StaticString.STR_STAGE_PREFIX[(int)world]);
		fileName.AppendFormat(StaticString.STR_FILE_NUM_FORMAT, chapter);
		
		filePath.Length = 0;
		// Full path: base location, then the world key, then "/", then the file name. The
		// GameObject gets only the file name.
		filePath.Append(ZCV.STR_BASE_LOCATION_DATA);
		filePath.Append(StaticString.STR_KEY_WORLD);
		filePath.Append("/");
		filePath.Append(fileName);
		
		GameObject go = new GameObject(fileName.ToString());
		go.transform.parent = transform;
		
		ChapterObstacleParser cop = go.AddComponent<ChapterObstacleParser>();
		Debug.LogError(filePath);
		cop.Initialize(filePath.ToString());
	}

	void ShopParserTest()
	{
		StringBuilder fileName = new StringBuilder();

		fileName.Length = 0;
		// Here one string holds both the base location and the ".xml" extension, and it serves as
		// both the object name and the Initialize argument.
		fileName.Append(ZCV.STR_BASE_LOCATION_DATA);
		fileName.Append("shop.xml");

		GameObject go = new GameObject(fileName.ToString());
		go.transform.parent = transform;

		ShopItemParser	sip = go.AddComponent<ShopItemParser>();
		sip.Initialize(fileName.ToString());
	}
}
