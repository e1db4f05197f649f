/*
 * Once at start, loads the shelf's sign, cup and shadow sprites from Resources, choosing paths by
 * whether CircuitNumber's circuit is locked and by its best position string.
 */
using UnityEngine;
using UnityEngine.UI;

public class CupShelve : MonoBehaviour{
	
	// Variables
	public Image Shadow, Cup, Sign;
	public int CircuitNumber;
	private string root = "Textures/Menues Assets/Trophy Room/";
	private string nullTexture = "Textures/Decorations/null";
	
	// Methods
	private void Start(){
		
		// Load Sign
		Sign.sprite = Resources.Load<Sprite>(CircuitsManager.CircuitLocked(CircuitNumber) ? nullTexture : root + CircuitNumber);
		
		// Best position "1", "2" or "3" loads the matching cup, e.g. "2" gives root + "Cups/2";
		// any other value loads the null texture.
		Cup.sprite = Resources.Load<Sprite>((CircuitsManager.GetCircuitBestPosition(CircuitNumber) == "1") ? 
			root + "Cups/1" :
			(CircuitsManager.GetCircuitBestPosition(CircuitNumber) == "2") ? 
			root + "Cups/2" :
			(CircuitsManager.GetCircuitBestPosition(CircuitNumber) == "3") ? 
			root + "Cups/3" :
			nullTexture);
		
		Shadow.sprite = Resources.Load<Sprite>((CircuitsManager.GetCircuitBestPosition(CircuitNumber) == "1" ||
			CircuitsManager.GetCircuitBestPosition(CircuitNumber) == "2" ||
			CircuitsManager.GetCircuitBestPosition(CircuitNumber) == "3") ?
			"Textures/FX/Shadow" : nullTexture);
	}
}
