/*
 * Supplies a transition's shader, display mesh and texture, plus a coroutine hook given the
 * TransitionKit once the screen is obscured.
 */
using UnityEngine;
using System.Collections;


namespace Prime31.TransitionKit
{
	public interface TransitionKitDelegate
	{
		Shader shaderForTransition();
        Mesh meshForDisplay();
        Texture2D textureForDisplay();

        IEnumerator onScreenObscured( TransitionKit transitionKit );
    }
}
