/*
 * Pairs a name with an integer score as public fields.
 */
using UnityEngine;

public class UserData{

	public string name;
	public int score;
}
