/*
 * Scores a ball entering this hole at 100 times the shared multiplier and raises the multiplier
 * first when this is bonus hole 2. Like the other holes, it then draws the next bonus hole, moves
 * or hides the light, extends the score-100 streak, starts the score-100 animation window and
 * leaves the ball for Update to destroy a second later.
 */
using UnityEngine;

public class Hole2 : MonoBehaviour {
	float gameTime;
	bool isStart;
	string objectName;
	public ParticleSystem ps;
	public Camera mCamera;

	void Update () {
		// Same one-second delayed removal as the other holes. A second ball within that second
		// has the first one removed at once and takes its place.
		if (Time.time - gameTime > 1f && isStart) {
			Destroy(GameObject.Find(objectName));
			isStart = false;
		}
	}

	void OnTriggerEnter (Collider col) {
		if(VariableBank.Current.BonusHole == 2)
		{
			// The multiplier rises before the score line below reads it, so a bonus hit counts
			// itself. With CurrentBonus at 2, this goal adds 100 * 3 = 300.
			VariableBank.Current.CurrentBonus++;
			if(VariableBank.Current.IsVibration)
			{
				Handheld.Vibrate ();
			}
			if(VariableBank.Current.IsParticle) {
				Vector3 holePosition = Config.HolePositionArrays[VariableBank.Current.BonusHole - 1];
				ps.startSpeed = 32f;
				if (VariableBank.Current.RemainBallCount == 0) {
					ps.transform.position = Config.particleSystemNearPosition;
					ps.transform.rotation = Config.particleSystemNearRotation;
					float x1 = mCamera.transform.position.x - holePosition.x;
					float z1 = mCamera.transform.position.z - holePosition.z;
					float z2 = ps.transform.position.z - holePosition.z;
					float x2 = x1 * z2 / z1;
					//position fix
					ps.transform.position = new Vector3(-x2 - 6f, mCamera.transform.position.y, ps.transform.position.z);
				}
				else {
					ps.transform.position = Config.particleSystemSourcePosition;
					ps.transform.rotation = Config.particleSystemSourceRotation;
					float x1 = mCamera.transform.position.x - holePosition.x;
					float z1 = mCamera.transform.position.z - holePosition.z;
					float z2 = ps.transform.position.z - holePosition.z;
					float x2 = x1 * z2 / z1;
					//position fix
					ps.transform.position = new Vector3(holePosition.x + x2, mCamera.transform.position.y - 7f, ps.transform.position.z);
				}
				ps.playbackSpeed = 1.5f;
				ps.Play ();
			}
		}
		GameObject.Find("Audio").SendMessage("PlayAudio", AudioManager.audio_hole2);
		//score
		VariableBank.Current.Score += 100 * VariableBank.Current.CurrentBonus;
		//bonus hole
		if (VariableBank.Current.GoalBallCount < 8)
						VariableBank.Current.BonusHole = Random.Range (1, 6);
		else
						VariableBank.Current.BonusHole = 0;
		GameObject lightObj = GameObject.FindGameObjectWithTag("Light");
		//change bonus hole
		if (VariableBank.Current.BonusHole > 0) {
						lightObj.renderer.enabled = true;
						// Bonus hole numbers start at 1, so the position and scale tables are
						// indexed at BonusHole - 1.
						lightObj.transform.position = Config.HolePositionArrays [VariableBank.Current.BonusHole - 1];
						lightObj.transform.localScale = Config.HoleArrays [VariableBank.Current.BonusHole - 1];
				}
		else
						lightObj.renderer.enabled = false;
		//current score
		VariableBank.Current.GoalBallCount++;
		VariableBank.Current.Score100ContinueGoalCount++;//score 100
		//play score 100 animation
		if (!VariableBank.Current.IsPlayScore100Animation) {
			// The timer is only scheduled while the flag is clear, so further goals inside the
			// window do not extend it. The flag stays true until ChangePlayScore100Animation runs.
			Invoke("ChangePlayScore100Animation", Config.score100AnimTime);
		}
		VariableBank.Current.IsPlayScore100Animation = true;
		//remove ball
		if (isStart)
			Destroy(GameObject.Find(objectName));
		gameTime = Time.time;
		isStart = true;
		objectName = col.name;
	}
	/// <summary>
	/// Closes the score-100 animation window. CancelInvoke drops any pending call of this method
	/// that is still queued.
	/// </summary>
	void ChangePlayScore100Animation() {
		VariableBank.Current.IsPlayScore100Animation = false;
		CancelInvoke("ChangePlayScore100Animation");
	}
}
