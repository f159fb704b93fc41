// Stand-in for iTween: MoveTo puts the object at its target at once (then sends onstart/oncomplete),
// PunchScale ends where it starts, so it changes nothing.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { linear, easeOutCubic }

	public static Hashtable Hash(params object[] args)
	{
		Hashtable tabla = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2)
			tabla[args[i]] = args[i + 1];
		return tabla;
	}

	/// <summary>
	/// iTween moves the object over the given time and sends oncomplete frames later; here the jump
	/// and both messages happen within this call.
	/// </summary>
	public static void MoveTo(GameObject target, Hashtable args)
	{
		Enviar(target, args, "onstart");
		bool local = args.ContainsKey("islocal") && (bool)args["islocal"];
		Vector3 pos = args.ContainsKey("position") ? (Vector3)args["position"] : local ? target.transform.localPosition : target.transform.position;
		if (args.ContainsKey("x")) pos.x = Convert.ToSingle(args["x"]);
		if (args.ContainsKey("y")) pos.y = Convert.ToSingle(args["y"]);
		if (args.ContainsKey("z")) pos.z = Convert.ToSingle(args["z"]);
		if (local) target.transform.localPosition = pos;
		else target.transform.position = pos;
		Enviar(target, args, "oncomplete");
	}

	public static void PunchScale(GameObject target, Vector3 amount, float time)
	{
	}

	static void Enviar(GameObject target, Hashtable args, string clave)
	{
		if (!args.ContainsKey(clave)) return;
		GameObject destino = args.ContainsKey(clave + "target") ? (GameObject)args[clave + "target"] : target;
		destino.SendMessage((string)args[clave], args[clave + "params"], SendMessageOptions.DontRequireReceiver);
	}
}
