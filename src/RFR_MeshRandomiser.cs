/*
 * Gives each instance a random look: one override material on the base renderer, and, for each
 * optional sub-renderer, an even chance of being shown with a random material from its variants.
 */
using UnityEngine;

[System.Serializable]
public class OptionalMesh
{
	public Renderer mesh;
	public Material[] materialVariants; 
}


public class RFR_MeshRandomiser : MonoBehaviour
{
	public Renderer baseRenderer;
	public Material[] overrideMaterials;
	public OptionalMesh[] optionalSubobjects;

	void Start()
	{
		//apply textures
		int variant = Random.Range(0, overrideMaterials.Length);
		// The integer Range excludes its upper bound, so variant is a valid index.
		baseRenderer.material = overrideMaterials[variant];
		
		//enable/disable subobjects & change materials
		foreach(OptionalMesh om in optionalSubobjects)
		{	//some 50%
			om.mesh.enabled = false;
			if(Random.value > 0.5f)
			{
				//activate
				om.mesh.enabled = true;

				if(om.materialVariants.Length > 0)
				{
					//Choose random material
					var materialChoice = Random.Range(0, om.materialVariants.Length);
					om.mesh.material = om.materialVariants[materialChoice];
				}
			}
		}
	}
}
