// Stands in for the iTween tweening library: each call adds an iTween component to the target,
// and its Update runs the tween in the frame loop (ScaleUpdate steps at once, with no component).
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { linear, spring, easeInQuint, easeOutBounce }

	// Started tweens, to stop an older one of the same kind on the same object.
	static readonly List<iTween> running = new List<iTween>();

	string kind;
	Hashtable args;
	float time = 1f, delay, elapsed;
	bool local, unscaled, begun, preset, done, isColor;
	EaseType ease = EaseType.linear;
	Vector3 from, to, amount;
	Color fromColor, toColor;
	Quaternion startRotation;
	readonly System.Random random = new System.Random(1);

	public static Hashtable Hash(params object[] _args)
	{
		Hashtable table = new Hashtable(StringComparer.OrdinalIgnoreCase);
		for (int i = 0; i + 1 < _args.Length; i += 2)
			table[_args[i]] = _args[i + 1];
		return table;
	}

	public static void MoveTo(GameObject _target, Hashtable _args) { Launch(_target, "move", _args); }

	// Puts the object at "position" now and moves it back to where it is.
	public static void MoveFrom(GameObject _target, Hashtable _args)
	{
		iTween t = Launch(_target, "move", _args);
		t.to = t.GetPosition();
		t.from = (Vector3)t.args["position"];
		t.SetPosition(t.from);
		t.preset = true;
	}

	public static void RotateTo(GameObject _target, Hashtable _args) { Launch(_target, "rotate", _args); }
	public static void ValueTo(GameObject _target, Hashtable _args) { Launch(_target, "value", _args); }
	public static void PunchScale(GameObject _target, Hashtable _args) { Launch(_target, "punchscale", _args); }
	public static void PunchScale(GameObject _target, Vector3 _amount, float _time) { PunchScale(_target, Hash("amount", _amount, "time", _time)); }
	public static void PunchRotation(GameObject _target, Hashtable _args) { Launch(_target, "punchrotation", _args); }
	public static void ShakeScale(GameObject _target, Hashtable _args) { Launch(_target, "shakescale", _args); }
	public static void ShakeScale(GameObject _target, Vector3 _amount, float _time) { ShakeScale(_target, Hash("amount", _amount, "time", _time)); }
	public static void ShakePosition(GameObject _target, Hashtable _args) { Launch(_target, "shakeposition", _args); }

	// Called every frame: moves localScale a time-based part of the way to "scale".
	public static void ScaleUpdate(GameObject _target, Hashtable _args)
	{
		Hashtable a = new Hashtable(_args, StringComparer.OrdinalIgnoreCase);
		Vector3 target = (Vector3)a["scale"];
		float duration = a.Contains("time") ? Convert.ToSingle(a["time"]) : 1f;
		float step = duration > 0f ? Math.Min(1f, Time.deltaTime * 4f / duration) : 1f;
		Transform tr = _target.transform;
		tr.localScale = tr.localScale + (target - tr.localScale) * step;
	}

	static iTween Launch(GameObject _target, string _kind, Hashtable _args)
	{
		Hashtable a = new Hashtable(_args, StringComparer.OrdinalIgnoreCase);
		iTween t = _target.AddComponent<iTween>();
		t.kind = _kind;
		t.args = a;
		if (a.Contains("time")) t.time = Convert.ToSingle(a["time"]);
		if (a.Contains("delay")) t.delay = Convert.ToSingle(a["delay"]);
		t.local = a["islocal"] is bool && (bool)a["islocal"];
		t.unscaled = a["ignoretimescale"] is bool && (bool)a["ignoretimescale"];
		object e = a["easetype"];
		if (e is string) t.ease = (EaseType)Enum.Parse(typeof(EaseType), (string)e, true);
		else if (e is EaseType) t.ease = (EaseType)e;
		return t;
	}

	void Update()
	{
		if (done) return;
		elapsed += unscaled ? Time.unscaledDeltaTime : Time.deltaTime;
		if (elapsed < delay) return;
		if (!begun) Begin();
		float p = time > 0f ? Math.Min(1f, (elapsed - delay) / time) : 1f;
		Apply(p);
		if (p >= 1f)
		{
			done = true;
			running.Remove(this);
			Destroy(this);
		}
	}

	// Takes the start values when the delay is over; a newer tween of a kind replaces the older.
	void Begin()
	{
		begun = true;
		running.RemoveAll(t => t == null || t.done);
		foreach (iTween t in running)
			if (t.gameObject == gameObject && t.kind == kind)
			{
				t.done = true;
				Destroy(t);
			}
		running.RemoveAll(t => t.done);
		running.Add(this);
		startRotation = local ? transform.localRotation : transform.rotation;
		switch (kind)
		{
			case "move":
				if (!preset)
				{
					from = GetPosition();
					to = (Vector3)args["position"];
				}
				break;
			case "rotate":
				from = startRotation.eulerAngles;
				Vector3 end = (Vector3)args["rotation"];
				to = new Vector3(from.x + Turn(from.x, end.x), from.y + Turn(from.y, end.y), from.z + Turn(from.z, end.z));
				break;
			case "value":
				isColor = args["from"] is Color;
				if (isColor)
				{
					fromColor = (Color)args["from"];
					toColor = (Color)args["to"];
				}
				else
				{
					from = new Vector3(Convert.ToSingle(args["from"]), 0f, 0f);
					to = new Vector3(Convert.ToSingle(args["to"]), 0f, 0f);
				}
				break;
			case "punchscale":
			case "shakescale":
				from = transform.localScale;
				break;
			case "punchrotation":
				from = startRotation.eulerAngles;
				break;
			case "shakeposition":
				from = GetPosition();
				break;
		}
		if (args["amount"] is Vector3) amount = (Vector3)args["amount"];
	}

	void Apply(float _p)
	{
		float e = Ease(ease, _p);
		switch (kind)
		{
			case "move":
				SetPosition(from + (to - from) * e);
				break;
			case "rotate":
				SetRotation(Quaternion.Euler(from + (to - from) * e));
				break;
			case "value":
				object value = from.x + (to.x - from.x) * e;
				if (isColor)
					value = new Color(fromColor.r + (toColor.r - fromColor.r) * e, fromColor.g + (toColor.g - fromColor.g) * e,
						fromColor.b + (toColor.b - fromColor.b) * e, fromColor.a + (toColor.a - fromColor.a) * e);
				GameObject receiver = args["onupdatetarget"] as GameObject ?? gameObject;
				if (args["onupdate"] is string) receiver.SendMessage((string)args["onupdate"], value);
				break;
			case "punchscale":
				transform.localScale = from + amount * Punch(_p);
				break;
			case "punchrotation":
				SetRotation(_p >= 1f ? startRotation : Quaternion.Euler(from + amount * Punch(_p)));
				break;
			case "shakescale":
				transform.localScale = from + Shake(_p);
				break;
			case "shakeposition":
				SetPosition(from + Shake(_p));
				break;
		}
	}

	Vector3 GetPosition() { return local ? transform.localPosition : transform.position; }

	void SetPosition(Vector3 _value)
	{
		if (local) transform.localPosition = _value;
		else transform.position = _value;
	}

	void SetRotation(Quaternion _value)
	{
		if (local) transform.localRotation = _value;
		else transform.rotation = _value;
	}

	// The shorter signed turn, in degrees, from one angle to another.
	static float Turn(float _from, float _to)
	{
		float d = (_to - _from) % 360f;
		if (d > 180f) d -= 360f;
		if (d < -180f) d += 360f;
		return d;
	}

	// Out to the full amount at once, then swings back and forth, dying away to 0 at the end.
	static float Punch(float _p)
	{
		return (float)((1.0 - _p) * Math.Sin(5.0 * Math.PI * _p));
	}

	// A random offset within the amount on each axis, shrinking to 0 at the end.
	Vector3 Shake(float _p)
	{
		float k = 1f - _p;
		return new Vector3(amount.x * k * Random1(), amount.y * k * Random1(), amount.z * k * Random1());
	}

	float Random1() { return (float)(random.NextDouble() * 2.0 - 1.0); }

	static float Ease(EaseType _type, float _p)
	{
		if (_p >= 1f) return 1f;
		switch (_type)
		{
			case EaseType.spring:
				// A damped spring: reaches the end at a third of the time, overshoots it and settles back.
				return (float)(1.0 - Math.Cos(1.5 * Math.PI * _p) * Math.Exp(-4.0 * _p));
			case EaseType.easeInQuint:
				return _p * _p * _p * _p * _p;
			case EaseType.easeOutBounce:
				const float k = 7.5625f, w = 2.75f;
				if (_p < 1f / w) return k * _p * _p;
				if (_p < 2f / w) { _p -= 1.5f / w; return k * _p * _p + 0.75f; }
				if (_p < 2.5f / w) { _p -= 2.25f / w; return k * _p * _p + 0.9375f; }
				_p -= 2.625f / w;
				return k * _p * _p + 0.984375f;
			default:
				return _p;
		}
	}
}
