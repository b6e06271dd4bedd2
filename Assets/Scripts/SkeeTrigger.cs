/*
 * Sends each trigger entrant's name to the GamePlay-tagged object's AddForceByBall.
 */
using UnityEngine;

public class SkeeTrigger : MonoBehaviour {
	void OnTriggerEnter (Collider col) {
		GameObject.FindGameObjectWithTag("GamePlay").SendMessage("AddForceByBall",col.gameObject.name);
	}
}
