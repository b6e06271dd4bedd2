/*
 * Keeps a static list of recommended items shared across the game, with FieldModel as the plain
 * data record for each item.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RecommandModel : MonoBehaviour {
	
	
	public static List<FieldModel> fieldList = new List<FieldModel>();
	
	/// <summary>
	/// Returns a random entry, or null when the list is empty.
	/// </summary>
	public static FieldModel GetField(){
		if(fieldList.Count > 0){
			int index = UnityEngine.Random.Range(0,RecommandModel.fieldList.Count);
			return RecommandModel.fieldList[index];
		}
		else{
			return null;
		}
		
	}
}

public class FieldModel {

	public string id{get;set;}
	public string name{get;set;}
	public string icon{get;set;}
	public string icon2{get;set;}
	public string description{get;set;}
	public string type{get;set;}
	public string url{get;set;}
	
}
