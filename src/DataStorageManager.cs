/*
 * Unity's Start calls the virtual Initialize, which is empty here for overrides to fill.
 */
using UnityEngine;

public class DataStorageManager : MonoBehaviour
{
	ZClassKeyValue	classKeyValue = new ZClassKeyValue();

	public DataStorageManager()
	{
	}

	void Start()
	{
		Initialize();
	}

	virtual public void Initialize()
	{
	}
}
