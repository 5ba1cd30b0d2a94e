/*
 * Animates a mesh every frame by raising each vertex from its first-seen position with a
 * travelling sine plus Perlin noise, then recomputes normals.
 */
using UnityEngine;

public class WaveGen : MonoBehaviour
{
	// Settings for how high the wave is going to be, how fast it is going to move through the mesh and how strong the noise is going to show
	public float scale = 0.1f;
	public float speed = 1.0f;
	public float noiseStrength = 1f;
	/// <summary>
	/// noiseWalk shifts where the noise is sampled along x. PerlinNoise returns roughly 0 to 1, so
	/// it lifts each vertex by up to about noiseStrength, never pushing it down.
	/// </summary>
	public float noiseWalk = 1f;
 
	// Holds the vertices of the original mesh, used as the base height for the sinus function
	Vector3[] baseHeight;
 
	void Update ()
    {
		// MeshFilter.mesh returns this object's own mesh instance, so other objects that use the
		// same mesh asset are not rippled.
		Mesh mesh = GetComponent<MeshFilter>().mesh;
 
		// Store the vertices the first time around
		if (baseHeight == null)
        {
			// Heights are always rebuilt from this first snapshot, so the offsets never accumulate
			// across frames.
			baseHeight = mesh.vertices;
        }
 
		// Make a new array to hold the new height
		Vector3[] vertices = new Vector3[baseHeight.Length];
        
		for (int i=0;i<vertices.Length;i++)
		{
			// Store the vertex we are working on
			Vector3 vertex = baseHeight[i];
 
			// Calculate the height on the new vertex by passing the vertex information and time to the function
			// The result shuold be sort of a small wave flow over the mesh that loops after 2PI seconds (the time it take for the sinus function to finish)
			vertex.y += Mathf.Sin( Time.time * speed + baseHeight[i].x + baseHeight[i].y + baseHeight[i].z) * scale;
			
			// "Spice up" the wave with some perlin noise
			// This will even out the movement of the wave a little bit and make it less like a straight machanical wave
			vertex.y += Mathf.PerlinNoise(baseHeight[i].x + noiseWalk, baseHeight[i].y + Mathf.Sin(Time.time * 0.1f)) * noiseStrength;
 
			// Assing the vertices new height value
			vertices[i] = vertex;
		}
 
		// Update the mesh
		mesh.vertices = vertices;
		// Without fresh normals, the lighting would keep shading the surface as the unmoved shape.
		mesh.RecalculateNormals();
	}
}
