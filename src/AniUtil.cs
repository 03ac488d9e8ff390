/*
 * Animates a public field or property of any object from a start value to an end value over time,
 * using reflection to write each step. Each constructor call registers the tween in a shared
 * static list. The caller must drive all tweens by calling the static Update once per frame with
 * the elapsed seconds. Each tick advances the tween's clock, turns the eased fraction of elapsed
 * over total time into an interpolated value, and writes it to the target. When time runs out, the
 * tween writes the exact end value, invokes its callback, and drops out of the list.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Reflection;
using Obtavik;


public class AniUtil
{
	protected static List<AniUtil> list;

	private object target;
	private string memberName = string.Empty;

	private object startValue = 0f;
	private object endValue = 0f;
	private float elapsedTime;
	private float totalTime;
	private ANIM_MODE animMode;
	private Ease.EASE_TYPE easeType;
	private fallBackFunction endDelegate;
	private System.Type type;

	/// <summary>
	/// Only float, int, Vector2, Vector3 and Color are accepted, and start and end must be the same
	/// type. Otherwise the constructor returns before storing anything, so the instance is never
	/// added to the list and never animates.
	/// </summary>
	public AniUtil (object obj, string varName, object start, object end, float duration, ANIM_MODE mode = ANIM_MODE.ONCE, Ease.EASE_TYPE easeFunction = Ease.EASE_TYPE.LINEAR, fallBackFunction fallback = null)
	{
		type = start.GetType ();
		if ((type != typeof (Vector3) && type != typeof (Vector2) && type != typeof (float) && type != typeof (Color) && type != typeof (int)) || start.GetType () != end.GetType ())
			return;

		target = obj;
		memberName = varName;
		startValue = start;
		endValue = end;
		totalTime = duration;
		easeType = easeFunction;
		animMode = mode;

		endDelegate = fallback;
		if (list == null) {
			list = new List<AniUtil> ();
		}
		list.Add (this);
	}

	public static void Update (float elapsed)
	{
		if (list != null) {
			for (int i = list.Count - 1; i >= 0; i--) {
				AniUtil u = list [i];
				u.elapsedTime += elapsed;
		
				object value = null;
		
				if (u.type == typeof(float)) {
					value = Mathf.Lerp ((float)u.startValue, (float)u.endValue, Ease.Evaluate (u.easeType, u.elapsedTime / u.totalTime));
				} else if (u.type == typeof(int)) {
					// Ints are interpolated as floats and then truncated. For example, going from
					// 0 to 10 with an eased fraction of 0.55 gives 5.5, which is written as 5.
					value = (int)Mathf.Lerp ((int)u.startValue, (int)u.endValue, Ease.Evaluate (u.easeType, u.elapsedTime / u.totalTime));
				} else if (u.type == typeof(Vector2)) {
					value = Vector2.Lerp ((Vector2)u.startValue, (Vector2)u.endValue, Ease.Evaluate (u.easeType, u.elapsedTime / u.totalTime));
				} else if (u.type == typeof(Vector3)) {
					value = Vector3.Lerp ((Vector3)u.startValue, (Vector3)u.endValue, Ease.Evaluate (u.easeType, u.elapsedTime / u.totalTime));
				} else if (u.type == typeof(Color)) {
					value = Color.Lerp ((Color)u.startValue, (Color)u.endValue, Ease.Evaluate (u.easeType, u.elapsedTime / u.totalTime));
				}

				// A public field with the member name is tried first, and a public property is
				// used only if no such field exists.
				System.Type objType = u.target.GetType();
				FieldInfo myFieldInfo = objType.GetField( u.memberName );
				if (myFieldInfo != null) {
					myFieldInfo.SetValue( u.target, value);
				} else {
					PropertyInfo prop = objType.GetProperty( u.memberName );
					prop.SetValue( u.target, value, null );
				}
		
				if (u.elapsedTime > u.totalTime) {
					if (myFieldInfo != null) {
						myFieldInfo.SetValue( u.target, u.endValue);
					} else {
						PropertyInfo prop = objType.GetProperty( u.memberName );
						prop.SetValue( u.target, u.endValue, null );
					}
					if (u.endDelegate != null) {
						u.endDelegate ();
					}
					// The list is walked from the end, so removing the current tween here does not
					// skip any other. A PING_PONG tween is appended at the end of the list, beyond
					// index i, so it first updates on the next call. It runs back once in ONCE
					// mode with the same callback.
					list.Remove (u);
					if (u.animMode == ANIM_MODE.PING_PONG) {
						new AniUtil (u.target, u.memberName, u.endValue, u.startValue, u.totalTime, ANIM_MODE.ONCE, u.easeType, u.endDelegate);
					}
				}
			}
		}
	}
}
