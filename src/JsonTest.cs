/*
 * Round-trips an enum-keyed dictionary of upgrade levels through Newtonsoft JSON on start, then
 * logs one restored field to check that keys and values survive serialization.
 */
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;

public class JsonTest : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
        JetUpgrades first = new JetUpgrades(1, 2, 3);
        JetUpgrades second = new JetUpgrades(0, 1, 0);
     
        Dictionary<Jets, JetUpgrades> upgradesDict = new Dictionary<Jets, JetUpgrades>();
        upgradesDict.Add(Jets.F_16, first);
        upgradesDict.Add(Jets.F_22, second);

        string json = JsonConvert.SerializeObject(upgradesDict);

        // Reassigning the variable means the lookup below reads only deserialized data, not the
        // objects built above.
        upgradesDict = JsonConvert.DeserializeObject<Dictionary<Jets, JetUpgrades>>(json);
        JetUpgrades jetUp = upgradesDict[Jets.F_16];
        int value = jetUp.speedLevel;
        Debug.Log(value);
    }
}
