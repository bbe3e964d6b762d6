/*
 * Draws editor gizmos for a grid in the colour curColor, either as a wire cube of side scale at
 * each closedGrid point or as lines spaced scale apart near the scene camera.
 */
using UnityEngine;
using System.Collections.Generic; 

public class GridDrawer : MonoBehaviour {
	
	[HideInInspector]
	public bool showClosedGrid;
	
	[HideInInspector]
	public bool showGrid;
	
	[HideInInspector]
	public List<Vector3> closedGrid;
	
	[HideInInspector]
	public float scale; 
	
	[HideInInspector]
	public Color curColor = Color.yellow;
	 
	void Start() 
	{
		closedGrid = new List<Vector3>();
	}
	
	// draw the grid gizmos
	void OnDrawGizmos()
	{   
		if(showGrid)
		{
			Gizmos.color = curColor;
			
			if(showClosedGrid)
			{ 
				// just show them boxes!
				foreach(var v3 in closedGrid)
				{
					Gizmos.DrawWireCube(v3, Vector3.one*scale);
				}
			}
			else
			{   
				// Lines cover 800 units above and below the camera and 1200 to each side.
				Vector3 position = Camera.current.transform.position;
				
				// only draw lines around the camera
				float y = position.y-800;
				while (y < position.y + 800)
				{
					// Each line snaps to a multiple of scale minus half a cell; with scale 10 and
					// y 23, Floor(2.3)*10-5 gives 15, so lines fall on cell edges.
					Gizmos.DrawLine(new Vector3(-10000, Mathf.Floor(y / scale) * scale - scale/2, 0), new Vector3(10000, Mathf.Floor(y / scale) * scale - scale/2, 0));
					y += scale ;
				}
				
				float x = position.x - 1200;
				while (x < position.x + 1200)
				{
					Gizmos.DrawLine(new Vector3(Mathf.Floor(x / scale) * scale - scale/2, -10000, 0), new Vector3(Mathf.Floor(x / scale) * scale - scale/2, 10000, 0));
					x += scale;
				}
			}
		}
	}
}
