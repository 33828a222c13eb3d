/*
 * Looks up entries of the list array by building name through a string indexer.
 */
using UnityEngine;
using System.Collections.Generic;

public class BuildingMaker : MonoBehaviour {
    public string dataFileName;
    
    public Building[] list;
    Dictionary<string, Building> bank;

    public Building this[string s] {
        get {
            // The dictionary is filled on first lookup only. For a duplicate name the later list
            // entry wins, and an unknown name throws.
            if (bank == null)
                _init();
            return bank[s];
        }
    }

    void _init()
    {
        bank = new Dictionary<string, Building>();
        foreach (Building b in list)
        {
            bank[b.data.buildingName] = b;
        }
    }

	// Update is called once per frame
	void Update () {

    }
}
