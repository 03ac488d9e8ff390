using UnityEngine;
using System.Collections.Generic;
using System.Reflection;
using Obtavik;


/// <summary>
/// Running tweens live in a shared list. The static Update advances them and writes into a public
/// field or property found by name.
/// </summary>
public class AniUtil
{
	protected static List<AniUtil> list;

	private object o;
	private string v = string.Empty;

	private object s = 0f;
	private object e = 0f;
	private float t;
	private float d;
	private ANIM_MODE m;
	private Ease.EASE_TYPE f;
	private fallBackFunction endDelegate;
	private System.Type type;

	public AniUtil (object obj, string varName, object start, object end, float duration, ANIM_MODE mode = ANIM_MODE.ONCE, Ease.EASE_TYPE easeFunction = Ease.EASE_TYPE.LINEAR, fallBackFunction fallback = null)
	{
		type = start.GetType ();
		// Only float, int, Vector2, Vector3 and Color are accepted, with start and end of the same
		// type. Otherwise nothing is registered.
		if ((type != typeof (Vector3) && type != typeof (Vector2) && type != typeof (float) && type != typeof (Color) && type != typeof (int)) || start.GetType () != end.GetType ())
			return;

		o = obj;
		v = varName;
		s = start;
		e = end;
		d = duration;
		f = easeFunction;
		m = mode;

		endDelegate = fallback;
		if (list == null) {
			list = new List<AniUtil> ();
		}
		list.Add (this);
	}

	public static void Update (float elapsed)
	{
		if (list != null) {
			// Runs backwards because finished tweens are removed mid-loop. Reverse legs appended
			// at the end wait until the next call.
			for (int i = list.Count - 1; i >= 0; i--) {
				AniUtil u = list [i];
				u.t += elapsed;
		
				object value = null;
		
				if (u.type == typeof(float)) {
					value = Mathf.Lerp ((float)u.s, (float)u.e, Ease.Evaluate (u.f, u.t / u.d));
				} else if (u.type == typeof(int)) {
					// The cast truncates: 0 to 10 at 0.55 gives 5.
					value = (int)Mathf.Lerp ((int)u.s, (int)u.e, Ease.Evaluate (u.f, u.t / u.d));
				} else if (u.type == typeof(Vector2)) {
					value = Vector2.Lerp ((Vector2)u.s, (Vector2)u.e, Ease.Evaluate (u.f, u.t / u.d));
				} else if (u.type == typeof(Vector3)) {
					value = Vector3.Lerp ((Vector3)u.s, (Vector3)u.e, Ease.Evaluate (u.f, u.t / u.d));
				} else if (u.type == typeof(Color)) {
					value = Color.Lerp ((Color)u.s, (Color)u.e, Ease.Evaluate (u.f, u.t / u.d));
				}

				System.Type objType = u.o.GetType();
				FieldInfo myFieldInfo = objType.GetField( u.v );
				if (myFieldInfo != null) {
					myFieldInfo.SetValue( u.o, value);
				} else {
					PropertyInfo prop = objType.GetProperty( u.v );
					prop.SetValue( u.o, value, null );
				}
		
				// The exact end value is written on finishing, since the eased value need not land
				// on it.
				if (u.t > u.d) {
					if (myFieldInfo != null) {
						myFieldInfo.SetValue( u.o, u.e);
					} else {
						PropertyInfo prop = objType.GetProperty( u.v );
						prop.SetValue( u.o, u.e, null );
					}
					if (u.endDelegate != null) {
						u.endDelegate ();
					}
					list.Remove (u);
					// The reverse leg swaps start and end and uses ONCE, so it stops after
					// returning. The fallback runs after each leg.
					if (u.m == ANIM_MODE.PING_PONG) {
						new AniUtil (u.o, u.v, u.e, u.s, u.d, ANIM_MODE.ONCE, u.f, u.endDelegate);
					}
				}
			}
		}
	}
}
