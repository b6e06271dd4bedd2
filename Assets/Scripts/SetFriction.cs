/*
 * On Start, gives this object's collider a new physics material with the inspector's friction
 * values.
 */
using UnityEngine;

public class SetFriction : MonoBehaviour 
{
	public float StaticFrictionFactor;
	public float DynamicFrictionFactor;

	// Use this for initialization
	void Start () 
	{
		PhysicMaterial newMaterial = new PhysicMaterial();
		newMaterial.staticFriction = StaticFrictionFactor;
		newMaterial.dynamicFriction = DynamicFrictionFactor;
		
		// The larger friction of the two touching surfaces is used.
		newMaterial.frictionCombine = PhysicMaterialCombine.Maximum;
		gameObject.collider.material = newMaterial;	
	}
	
}
