/*
 * Scores a ball entering this hole at 10 times the multiplier without a bonus check. It clears the
 * bonus hole, hides the light, zeroes the score-100 streak and leaves the ball for Update to
 * destroy one second later.
 */
using UnityEngine;

public class Hole7 : MonoBehaviour {
	float gameTime;
	bool isStart;
	string objectName;

	void Update () {
		if (Time.time - gameTime > 1f && isStart) {
			Destroy(GameObject.Find(objectName));
			isStart = false;
		}
	}

	void OnTriggerEnter (Collider col) {
		//current score
		VariableBank.Current.GoalBallCount++;
		VariableBank.Current.Score += 10 * VariableBank.Current.CurrentBonus;//score
		VariableBank.Current.BonusHole = 0;
		GameObject lightObj = GameObject.FindGameObjectWithTag("Light");
		lightObj.renderer.enabled = false;
		VariableBank.Current.Score100ContinueGoalCount = 0;//score 100 0
		//remove ball
		if (isStart)
			Destroy(GameObject.Find(objectName));
		gameTime = Time.time;
		isStart = true;
		objectName = col.name;
		GameObject.Find("Audio").SendMessage("PlayAudio", AudioManager.audio_hole7);
	}
}
