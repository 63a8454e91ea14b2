/*
 * A UI layer item. It finds the scene's LayerController lazily on first use and pops itself from
 * that controller when a child named exactly "Button_back" is clicked. Start wires up the buttons
 * through ZItem before calling Initialize.
 */
using UnityEngine;
using System;
using SimpleJSON;

public class ZLayer : ZItem
{
	public eLAYER layerType;

    LayerController __layerController;
    protected LayerController _layerController { 
        get { if(__layerController == null) __layerController = GameObject.FindObjectOfType<LayerController>(); 
            return __layerController; 
        }
        set { __layerController = value; }
    }

    protected void OnButtonClick_back() {
        _layerController.PopLayer(this);
    }

    public override void OnButtonClick(GameObject senderObject) {
        Debug.Log(gameObject.name + " OnButtonClick: " + senderObject.name);

        // Any other button name is only logged here, and subclasses handle it by overriding this
        // method.
        if(senderObject.name.CompareTo("Button_back") == 0) {
            OnButtonClick_back();
        }
    }

    //------------------------------------------//
    public override void Start() {
		base.Start();
        Initialize();
    }
}
