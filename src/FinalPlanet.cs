using UnityEngine;

public class FinalPlanet : MonoBehaviour {

    public Transform clouds;

    // Use this for initialization
    void Start ()
    {
		
	}
	
    // Update is called once per frame
    void Update ()
    {
		
	}
}
