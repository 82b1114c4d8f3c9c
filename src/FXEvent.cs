/*
 * Lets callers play one particle system from the array by its index.
 */
using UnityEngine;

public class FXEvent : MonoBehaviour 
{
    public ParticleSystem[] particleSystem;
    
    public void PlayFX(int i){
        particleSystem[i].Play();
    }
}
