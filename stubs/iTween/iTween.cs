// Stand-in for the iTween animation library: ScaleTo sets the target scale at once.
using System.Collections;
using UnityEngine;

public class iTween
{
	public enum LoopType { none, loop, pingPong }
	public enum EaseType { linear }

	public static Hashtable Hash (params object[] args)
	{
		var table = new Hashtable ();
		for (int i = 0; i + 1 < args.Length; i += 2)
			table [args [i]] = args [i + 1];
		return table;
	}

	public static void ScaleTo (GameObject target, Hashtable args) { target.transform.localScale = (Vector3)args ["scale"]; }
}
