/*
 * Handles a ball dropping into this hole's trigger, using the shared VariableBank.Current state.
 * On the bonus hole the multiplier rises, the device may vibrate and a particle burst is aimed
 * along the hole-to-camera line. The score then grows by 100 times the multiplier, a new bonus
 * hole is drawn and the light is moved to it. Update destroys the ball a second later.
 */
using UnityEngine;

public class Hole1 : MonoBehaviour {
	float gameTime;
	bool isStart;
	string objectName;
	public ParticleSystem ps;
	public Camera mCamera;

	void Update () {
		if (Time.time - gameTime > 1f && isStart) {
			Destroy(GameObject.Find(objectName));
			isStart = false;
		}
	}

	void OnTriggerEnter (Collider col) {
		if (VariableBank.Current.BonusHole == 1) {
			VariableBank.Current.CurrentBonus++;
			if (VariableBank.Current.IsVibration) {
				Handheld.Vibrate();
			}
			if (VariableBank.Current.IsParticle) {
				Vector3 holePosition = Config.HolePositionArrays[VariableBank.Current.BonusHole - 1];
				ps.startSpeed = 32f;
				if (VariableBank.Current.RemainBallCount == 0) {
					ps.transform.position = Config.particleSystemNearPosition;
					ps.transform.rotation = Config.particleSystemNearRotation;
					float x1 = mCamera.transform.position.x - holePosition.x;
					float z1 = mCamera.transform.position.z - holePosition.z;
					float z2 = ps.transform.position.z - holePosition.z;
					// Similar triangles: x2 is how far, in x, the line from the hole to the camera
					// lies from the hole at the particle system's z. Example: camera 8 right of
					// and 20 beyond the hole, system 5 beyond it, gives x2 = 8 * 5 / 20 = 2.
					float x2 = x1 * z2 / z1;
					//position fix
					ps.transform.position = new Vector3(-x2 + 6f, mCamera.transform.position.y, ps.transform.position.z);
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
		GameObject.Find("Audio").SendMessage("PlayAudio", AudioManager.audio_hole1);
		//score
		VariableBank.Current.Score += 100 * VariableBank.Current.CurrentBonus;
		//bonus hole
		if (VariableBank.Current.GoalBallCount < 8) {
			// Random.Range with int arguments excludes the maximum, so the next bonus hole is 1 to
			// 5. GoalBallCount is read before the increment below, so goals one to eight still
			// draw a hole. From the ninth goal the bonus is cleared and the light is hidden.
			VariableBank.Current.BonusHole = Random.Range(1, 6);
		}
		else {
			VariableBank.Current.BonusHole = 0;
		}
		GameObject lightObj = GameObject.FindGameObjectWithTag("Light");
		//change bonus hole
		if (VariableBank.Current.BonusHole > 0) {
			lightObj.renderer.enabled = true;
			lightObj.transform.position = Config.HolePositionArrays[VariableBank.Current.BonusHole - 1];
			lightObj.transform.localScale = Config.HoleArrays[VariableBank.Current.BonusHole - 1];
		}
		else {
			lightObj.renderer.enabled = false;
		}
		//current score
		VariableBank.Current.GoalBallCount++;
		VariableBank.Current.Score100ContinueGoalCount++;//score 100
		//play score 100 animation
		if (!VariableBank.Current.IsPlayScore100Animation) {
			Invoke("ChangePlayScore100Animation", Config.score100AnimTime);
		}
		VariableBank.Current.IsPlayScore100Animation = true;
		//remove ball
		if (isStart)
			Destroy(GameObject.Find(objectName));
		gameTime = Time.time;
		objectName = col.name;
		isStart = true;
	}
	void ChangePlayScore100Animation() {
		VariableBank.Current.IsPlayScore100Animation = false;
		CancelInvoke("ChangePlayScore100Animation");
	}
}
