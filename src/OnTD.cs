/*
 * Declares a one-field data holder and a MonoBehaviour that only logs fixed markers on start,
 * enable and disable.
 */
using UnityEngine;

public class SampleData{
    public string name;
}


public class Test : MonoBehaviour {

    void Start () {
        Debug.Log("3333333");

    }
	
	void Update () {

	}

    void OnEnable(){
        Debug.Log("000000000000000000000");
    }
    void OnDisable(){
        Debug.Log("11111111111111111111111");
    }
}
