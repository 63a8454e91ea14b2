/*
 * Adds auto-repeat to the sell popup's add and subtract buttons. After a button is held for one
 * second, the count changes every 0.2 seconds until release.
 */
using UnityEngine;
using System.Collections;

public class Popup_Inventory_Sell_Button : MonoBehaviour {
	private string gameobjectName;
	// Use this for initialization
	void Start () {
		gameobjectName = this.gameObject.name;
	}

	void OnPress(bool isPressed){
		if(isPressed){
			// Starting the coroutine by name lets the string form of StopCoroutine end it on
			// release.
			this.StartCoroutine ("StartAutoClick");
		}else{
			this.StopCoroutine ("StartAutoClick");
		}
	}
	
	IEnumerator StartAutoClick(){
		yield return new WaitForSeconds (1f);
		while(true){
			if(gameobjectName == "Button_Add"){
				MSing.m.inventoryLayer.inventory_Sell.CountAdd(MSing.m.inventoryLayer.inventory_Sell.GetSellCount());
			}else{
				MSing.m.inventoryLayer.inventory_Sell.CountSubtract(MSing.m.inventoryLayer.inventory_Sell.GetSellCount());
			}
			yield return new WaitForSeconds(0.2f);
		}
	}
}
