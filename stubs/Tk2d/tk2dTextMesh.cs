// Stand-in for 2D Toolkit's tk2dTextMesh: a text mesh that keeps its text, colour and sorting order; nothing is drawn.
using UnityEngine;

public class tk2dTextMesh : MonoBehaviour
{
	[SerializeField] string mText = "";
	[SerializeField] Color mColor = Color.white;
	[SerializeField] int mSortingOrder = 0;

	public string text { get { return mText; } set { mText = value ?? ""; } }
	public Color color { get { return mColor; } set { mColor = value; } }
	public int SortingOrder { get { return mSortingOrder; } set { mSortingOrder = value; } }
}
