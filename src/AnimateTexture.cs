/*
 * Applies the configured sorting layer and order to the renderer once. After that it scrolls the
 * mesh texture vertically every frame by shifting each UV by scrollSpeed times the frame time.
 */
using UnityEngine;

public class AnimateTexture : MonoBehaviour {
	public string sortingLayer;
	public int orderInLayer;
	public float scrollSpeed = 0.4f;
	
	// Use this for initialization
	void Start () {
		GetComponent<Renderer>().sortingLayerName = sortingLayer;
		GetComponent<Renderer>().sortingOrder = orderInLayer;
	}
	
	// Update is called once per frame
	void Update () {
		SwapUVs();		
	}
	
	void SwapUVs () {
		Mesh mesh = transform.GetComponent<MeshFilter>().mesh;
		Vector2[] uvs = mesh.uv;
		
		for (int i = 0; i < uvs.Length; i++) {
			uvs [i] += new Vector2(0f, scrollSpeed * Time.deltaTime);
		}
		
		mesh.uv = uvs;
	}
}
