/*
 * Simulates a one-dimensional water surface on the upper half of a mesh's vertices. Start copies
 * their x values into vertex with zero height. Each Update, a click raises the middle point by
 * 0.5. Each point then moves toward the average of itself and its neighbours through a damped
 * velocity, and the heights are written back into the mesh.
 */
using UnityEngine;

public class WaterVertexModTest : MonoBehaviour {

	private Vector2[] vertex;
	int size;
	
	private float[] newHeight;
	private float[] velocity;
	private float velocityDamping = 0.999999f;
	private float timeScale = 20.0f;
	
	void Start () {
		
		Mesh mesh = transform.GetComponent<MeshFilter>().mesh;
        Vector3[] verts = mesh.vertices;
        size = verts.Length / 2;
		
		newHeight = new float[size];
		velocity = new float[size];
		vertex = new Vector2[size];
		
		int j=0;
        for (int i = size; i < verts.Length; i++)
		{
			vertex[j] = new Vector2(verts[i].x,0f);
			j++;
		}
	}
	
	
	void Update () {
		Mesh mesh = transform.GetComponent<MeshFilter>().mesh;
        Vector3[] verts = mesh.vertices;
		
		if ( Input.GetMouseButtonDown(0))
		{
			vertex[size/2].y = vertex[size/2].y + 0.5f;
		}
		
		for (int i = 1; i < size - 1; i++)
        {
            int iLeft = i-1;
            int iRight = i+1;
            // Endpoints are never averaged and newHeight keeps equalling their height, so their
            // velocity stays zero and both ends stay pinned.
            newHeight[i] = (vertex[i].y + vertex[iLeft].y + vertex[iRight].y) / 3f;
        }
		
		for (int i = 0; i < size; i++)
        {
			velocity[i] = velocity[i] + (newHeight[i] - vertex[i].y);
		    velocity[i] *= velocityDamping;
			// Steps scale with frame time but are clamped to 1. At 30 fps this gives about 0.67,
			// and at 20 fps or slower a full step.
			float deltaTimeMul = Time.deltaTime * timeScale;
			if ( deltaTimeMul > 1.0f)
				deltaTimeMul = 1.0f;

			newHeight[i] += (velocity[i] * deltaTimeMul);
			vertex[i] = new Vector2(vertex[i].x,newHeight[i]);
		}
		
		for(int i=0; i < vertex.Length; i ++)
		{
			verts[i + size] = new Vector3(vertex[i].x,vertex[i].y,0);
		}
		
        mesh.vertices = verts;
    }
}
