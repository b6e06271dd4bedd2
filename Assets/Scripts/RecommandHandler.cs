using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// Fetches the studio's promotion list into RecommandModel.fieldList. The list is the XML that
/// XmlSerializer writes for List&lt;FieldModel&gt;. On any failure the list stays empty and the
/// error is logged, so the pages keep their default icons.
/// </summary>
public class RecommandHandler
{
	public static string recommandUrl = "http://www.studio.example/recommand/list.xml";

	public static void ObtainRecommand ()
	{
		try {
			WebRequest wReq = WebRequest.Create (recommandUrl);
			using (WebResponse wResp = wReq.GetResponse ()) {
				using (Stream responseStream = wResp.GetResponseStream ()) {
					XmlSerializer serializer = new XmlSerializer (typeof(List<FieldModel>));
					List<FieldModel> fields = serializer.Deserialize (responseStream) as List<FieldModel>;
					RecommandModel.fieldList.AddRange (fields);
				}
			}
		} catch (Exception ex) {
			Debug.Log ("ObtainRecommand " + recommandUrl + ": " + ex.Message);
		}
	}
}
