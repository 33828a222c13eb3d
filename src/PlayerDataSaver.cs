using UnityEngine;

public class PlayerDataSaver {

    /// <summary>
    /// Other game code sets and reads this; the constructor leaves it at its default.
    /// </summary>
    public ResourceCollection startingResource;

	// Use this for initialization
	public PlayerDataSaver () {
	
	
    }
}
