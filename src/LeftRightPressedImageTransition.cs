/*
 * Swaps two images between pressed and released sprites every frame, driven by flags that UI
 * events set through the three public setters.
 */
using UnityEngine;
using UnityEngine.UI;

public class LeftRightPressedImageTransition : MonoBehaviour{
	
	// Variables
	private bool buttonPressed, insideLeft, insideRight;
	public Image imageLeft, imageRight;
	public Sprite imageLeftPressed, imageRightPressed, imageLeftReleased, imageRightReleased;

	// Methods
	
	// Button Input
	public void Pressed(bool value){
		buttonPressed = value;
	}
	
	// Prievious Button Input
	public void InsideLeft(bool value){
		insideLeft = value;
	}
	
	// Next Button Input
	public void InsideRight(bool value){
		insideRight = value;
	}
	
	// Manage the Sprites given the Buttons/Toggle State
	private void Update(){
		
		// While pressed, inside-left is checked before inside-right, so both flags true shows left
		// pressed; pressed outside both also shows left pressed.
		if(buttonPressed){
			// Previous Button
			if(insideLeft){
				imageLeft.sprite = imageLeftPressed;
				imageRight.sprite = imageRightReleased;
			}
			// Toggle
			else if(insideRight){
				imageLeft.sprite = imageLeftReleased;
				imageRight.sprite = imageRightPressed;
			}
			else{
				imageLeft.sprite = imageLeftPressed;
				imageRight.sprite = imageRightReleased;
			}
		}
		else{
			// Not pressed shows both images released whatever the inside flags hold.
			imageLeft.sprite = imageLeftReleased;
			imageRight.sprite = imageRightReleased;
		}
	}
}
