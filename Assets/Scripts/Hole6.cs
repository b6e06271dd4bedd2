/*
 * Scores a ball entering this hole at 20 times the shared multiplier. When this is the bonus hole,
 * it raises the multiplier and plays its own particle placement first. It then draws the next
 * bonus hole, moves or hides the light, zeroes the score-100 streak and queues the ball for
 * removal one second later in Update.
 */
using UnityEngine;

public class Hole6 : MonoBehaviour {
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
		if(VariableBank.Current.BonusHole == 6)
		{
			VariableBank.Current.CurrentBonus++;
			if(VariableBank.Current.IsVibration)
			{
				Handheld.Vibrate ();
			}
			if(VariableBank.Current.IsParticle) {
				Vector3 holePosition = Config.HolePositionArrays[VariableBank.Current.BonusHole - 1];
				ps.startSpeed = 32f;
				// The near placement sits 10 below the camera with its x angle set to -60 degrees.
				// The source placement sits 12 below and raises startSpeed from 32 to 37 before
				// Play.
				if (VariableBank.Current.RemainBallCount == 0) {
					ps.transform.position = Config.particleSystemNearPosition;
					ps.transform.rotation = Config.particleSystemNearRotation;
					float x1 = mCamera.transform.position.x - holePosition.x;
					float z1 = mCamera.transform.position.z - holePosition.z;
					float z2 = ps.transform.position.z - holePosition.z;
					float x2 = x1 * z2 / z1;
					//position fix
					ps.transform.position = new Vector3(-x2, mCamera.transform.position.y - 10f, ps.transform.position.z);
					//rotation fix
					ps.transform.rotation = Quaternion.Euler(new Vector3(-60f, ps.transform.rotation.y, ps.transform.rotation.z));
				}
				else {
					ps.transform.position = Config.particleSystemSourcePosition;
					ps.transform.rotation = Config.particleSystemSourceRotation;
					float x1 = mCamera.transform.position.x - holePosition.x;
					float z1 = mCamera.transform.position.z - holePosition.z;
					float z2 = ps.transform.position.z - holePosition.z;
					// The source is then placed on the hole-to-camera line at its own z. For
					// example, a hole at x 2 with x2 = 2 puts it at x 4.
					float x2 = x1 * z2 / z1;
					//position fix
					ps.transform.position = new Vector3(holePosition.x + x2, mCamera.transform.position.y - 12f, ps.transform.position.z);
					//parameter fix
					ps.startSpeed = 37f;
				}
				ps.playbackSpeed = 1.5f;
				ps.Play ();
			}
		}
		// After the sound, the score grows by 20 times CurrentBonus. With CurrentBonus 1 a plain
		// goal adds 20, while a bonus goal first raises it to 2 and adds 40.
		GameObject.Find("Audio").SendMessage("PlayAudio", AudioManager.audio_hole6);
		//score
		VariableBank.Current.Score += 20 * VariableBank.Current.CurrentBonus;
		//bonus hole
		if (VariableBank.Current.GoalBallCount < 8)
						VariableBank.Current.BonusHole = Random.Range (1, 6);
		else
						VariableBank.Current.BonusHole = 0;
		GameObject lightObj = GameObject.FindGameObjectWithTag("Light");
		//change bonus hole
		if (VariableBank.Current.BonusHole > 0) {
						lightObj.renderer.enabled = true;
						lightObj.transform.position = Config.HolePositionArrays [VariableBank.Current.BonusHole - 1];
						lightObj.transform.localScale = Config.HoleArrays [VariableBank.Current.BonusHole - 1];
				}
		else
						lightObj.renderer.enabled = false;
		//current score
		VariableBank.Current.GoalBallCount++;
		// Like holes 3 and 7, this zeroes the score-100 streak.
		VariableBank.Current.Score100ContinueGoalCount = 0;//score 100 0
		//remove ball
		if (isStart)
			Destroy(GameObject.Find(objectName));
		gameTime = Time.time;
		isStart = true;
		objectName = col.name;
	}
}
