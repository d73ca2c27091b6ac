using UnityEngine;

public class TransformSnap : MonoBehaviour {

	public Transform refTransfm;

	// Update is called once per frame
	void Update () {
		transform.position = refTransfm.position;
	}
}
