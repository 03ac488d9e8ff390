// Replacement of an outside library, written for this program: Prime31 TransitionKit (the
// TransitionKit singleton and its FadeTransition), only what the game calls. Nothing is drawn:
// the fade is kept as the alpha of a colour that goes to 1 while the screen is obscured.
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Prime31.TransitionKit
{
	/// <summary>
	/// Runs one transition at a time on a GameObject kept across scene loads, made on first use.
	/// </summary>
	public class TransitionKit : MonoBehaviour
	{
		static TransitionKit _instance;

		/// <summary>The screen cover: its alpha is 0 when the scene shows, 1 when it is hidden.</summary>
		public Color fadeColor = new Color (0f, 0f, 0f, 0f);
		public Shader shader;
		public Mesh mesh;
		public Texture2D texture;

		public static TransitionKit instance {
			get {
				if (_instance == null) {
					GameObject go = new GameObject ("TransitionKit");
					DontDestroyOnLoad (go);
					_instance = go.AddComponent<TransitionKit> ();
				}
				return _instance;
			}
		}

		/// <summary>Starts the delegate's transition; one still running is stopped first.</summary>
		public void transitionWithDelegate (TransitionKitDelegate transitionKitDelegate)
		{
			StopAllCoroutines ();
			StartCoroutine (transitionWithDelegateCoroutine (transitionKitDelegate));
		}

		IEnumerator transitionWithDelegateCoroutine (TransitionKitDelegate transitionKitDelegate)
		{
			shader = transitionKitDelegate.shaderForTransition ();
			mesh = transitionKitDelegate.meshForDisplay ();
			texture = transitionKitDelegate.textureForDisplay ();

			yield return StartCoroutine (transitionKitDelegate.onScreenObscured (this));

			shader = null;
			mesh = null;
			texture = null;
		}

		/// <summary>
		/// Moves the cover's alpha from one value to the other over duration seconds of unscaled
		/// time, so a transition started while the game is paused (timeScale 0) still ends.
		/// </summary>
		public IEnumerator fade (float from, float to, float duration)
		{
			float elapsed = 0f;
			while (elapsed < duration) {
				fadeColor.a = Mathf.Lerp (from, to, elapsed / duration);
				yield return null;
				elapsed += Time.unscaledDeltaTime;
			}
			fadeColor.a = to;
		}
	}

	/// <summary>
	/// Fades the screen to black, loads the scene of build index nextScene while it is hidden, then
	/// fades the new scene in. tex is the picture shown while hidden and icon a loading icon kept
	/// on screen meanwhile.
	/// </summary>
	public class FadeTransition : TransitionKitDelegate
	{
		public int nextScene = -1;
		public float duration = 0.5f;
		public Texture tex;
		public GameObject icon;

		public Shader shaderForTransition () { return Shader.Find ("prime[31]/Transitions/Fader"); }

		public Mesh meshForDisplay () { return null; }

		public Texture2D textureForDisplay () { return tex as Texture2D; }

		public IEnumerator onScreenObscured (TransitionKit transitionKit)
		{
			transitionKit.fadeColor = new Color (0f, 0f, 0f, 0f);
			yield return transitionKit.StartCoroutine (transitionKit.fade (0f, 1f, duration));

			GameObject shownIcon = null;
			if (icon != null) {
				shownIcon = UnityEngine.Object.Instantiate (icon);
				UnityEngine.Object.DontDestroyOnLoad (shownIcon);
				shownIcon.SetActive (true);
			}

			if (nextScene >= 0)
				SceneManager.LoadScene (nextScene);
			// The load happens at the end of the frame; the new scene starts on the next one.
			yield return null;

			yield return transitionKit.StartCoroutine (transitionKit.fade (1f, 0f, duration));

			if (shownIcon != null)
				UnityEngine.Object.Destroy (shownIcon);
		}
	}
}
