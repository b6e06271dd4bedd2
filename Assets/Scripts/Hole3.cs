/*
 * Scores a ball entering this hole at 50 times the shared multiplier. It uses the same bonus
 * check, particle burst, next-bonus draw, light move and one-second delayed ball removal as the
 * other holes, but it resets the consecutive score-100 goal count instead of increasing it.
 */
using UnityEngine;

public class Hole3 : MonoBehaviour {
	/// <summary>
	/// Time of the last goal, name of the ball awaiting removal and whether a removal is pending;
	/// Update uses all three.
	/// </summary>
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
		if(VariableBank.Current.BonusHole == 3)
		{
			VariableBank.Current.CurrentBonus++;
			if(VariableBank.Current.IsVibration)
			{
				Handheld.Vibrate ();
			}
			if(VariableBank.Current.IsParticle) {
				Vector3 holePosition = Config.HolePositionArrays[VariableBank.Current.BonusHole - 1];
				ps.startSpeed = 32f;
					// With no balls left, the effect starts from the near preset and its x angle
					// is set to -20 degrees. Otherwise it starts from the source preset, below the
					// camera.
					if (VariableBank.Current.RemainBallCount == 0) {
					ps.transform.position = Config.particleSystemNearPosition;
					ps.transform.rotation = Config.particleSystemNearRotation;
					float x1 =  mCamera.transform.position.x - holePosition.x;
					float z1 = mCamera.transform.position.z - holePosition.z;
					float z2 = ps.transform.position.z - holePosition.z;
					float x2 = x1 * z2 / z1;
					//position fix
					ps.transform.position = new Vector3(-x2, mCamera.transform.position.y, ps.transform.position.z);
					//particle rotation fix
					ps.transform.rotation = Quaternion.Euler(new Vector3(-20f, ps.transform.rotation.y, ps.transform.rotation.z));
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
		GameObject.Find("Audio").SendMessage("PlayAudio", AudioManager.audio_hole3);
		//score
		VariableBank.Current.Score += 50 * VariableBank.Current.CurrentBonus;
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
		// A goal here breaks the run of consecutive score-100 goals that holes 1 and 2 build up.
		VariableBank.Current.Score100ContinueGoalCount = 0;//score 100 0
		//remove ball
		if (isStart)
			Destroy(GameObject.Find(objectName));
		// Only one name is tracked, so a ball still pending was destroyed just above. The
		// one-second clock then restarts for this ball.
		gameTime = Time.time;
		isStart = true;
		objectName = col.name;
	}
}
