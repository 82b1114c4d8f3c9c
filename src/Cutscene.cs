using UnityEngine;
using System.Collections;

/// <summary>
/// This should be the base class for all cutscenes in the game.
/// 
/// </summary>
public abstract class Cutscene : MonoBehaviour {

	/// <summary>
	/// Play this instance.
	/// </summary>
    abstract public IEnumerator Play();
}
