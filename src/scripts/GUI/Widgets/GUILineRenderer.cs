/*
 * Builds a flat ribbon mesh through a list of points, one quad per segment, with each corner
 * pushed sideways by the segment direction turned 90 degrees about Y, scaled by _LineWidth and
 * that point's own width. SetPoints hides the object when there are fewer than two points. It
 * rebuilds the whole mesh (vertices, UVs and triangles) when the point count changes. When the
 * count matches, it only rewrites the cached vertex array in place. The mesh is created once, is
 * owned by this component and is destroyed with it.
 */
using UnityEngine;
using System.Collections.Generic;

public class GUILineRenderer : MonoBehaviour 
{
	public class GUILinePoint
	{
		public Vector3 pos;
		public float width;
		
		public GUILinePoint(Vector3 p, float w)
		{
			pos = p;
			width = w;
		}
	}
	
	public float _LineWidth 		= 1.0f;

	private Mesh    			m_Mesh;
	private MeshFilter 			m_COMeshFilter;
	
	private Vector3[]			m_Vertices;
	private int[]				m_Triangles;	
	private int 				m_nPoints ;
	
	
	//-----------------------------------------------------------------------------------
	void Awake()
	{
		// The object starts hidden and stays hidden until SetPoints receives at least two points.
		gameObject.SetActive(false);
		m_COMeshFilter 	= GetComponent<MeshFilter>();
		
		Vector3 lossyScale = transform.lossyScale;
		
		// Setting the local scale to the reciprocal of the lossy scale cancels the parents' scale
		// when the local scale started at 1. For example, a parent scale of 2 gives a local scale
		// of 0.5, and the world scale becomes 1.
		transform.localScale = new Vector3(1 / lossyScale.x,
		                                    1 / lossyScale.y,
		                                    1 / lossyScale.z);
	}

	//-----------------------------------------------------------------------------------
	public void SetPoints(List<GUILinePoint> vPoints)
	{	
		if(vPoints.Count > 1)
		{			
			gameObject.SetActive(true);
			// m_nPoints starts at 0, so the first call with two or more points always goes through
			// RebuildMesh.
			if(vPoints.Count != m_nPoints)
			{
				RebuildMesh(vPoints);
			}
			else
			{
				Vector3 pointToSide;
				Vector3 pointToSide1;
				
				int nOffsetVertexID = 0;
				
				for (int nLine = 0; nLine < vPoints.Count - 1; nLine++)
				{
		            pointToSide = vPoints[nLine + 1].pos - vPoints[nLine].pos;

		            // Turning the segment 90 degrees about Y gives a perpendicular in the XZ
		            // plane: a segment along +X yields (0,0,-1). Two equal points give a zero
		            // vector, which normalizes to zero and makes that quad zero wide.
		            pointToSide = Quaternion.Euler(0, 90, 0) * pointToSide;
		            pointToSide = pointToSide.normalized * _LineWidth;

		            pointToSide1 = pointToSide* -1;
		            
		            // Each segment owns four vertices, at indices 4n to 4n+3, because joints are
		            // not shared between segments.
		            nOffsetVertexID = nLine * 4;
		  
		            m_Vertices[0 + nOffsetVertexID] = vPoints[nLine].pos + pointToSide * vPoints[nLine].width;
		            m_Vertices[1 + nOffsetVertexID] = vPoints[nLine + 1].pos + pointToSide * vPoints[nLine + 1].width;

		            m_Vertices[2 + nOffsetVertexID] = vPoints[nLine].pos + pointToSide1 * vPoints[nLine].width;
		            m_Vertices[3 + nOffsetVertexID] = vPoints[nLine + 1].pos + pointToSide1 * vPoints[nLine + 1].width;
		        }
		       
		        // The vertex array is assigned again because the mesh keeps its own copy, so
		        // editing m_Vertices alone would change nothing on screen. The UVs built in
		        // RebuildMesh are kept.
		        m_Mesh.vertices 	= m_Vertices;
				m_Mesh.triangles 	= m_Triangles;
		        
				m_Mesh.RecalculateBounds ();
			}
		}
		else
		{
			gameObject.SetActive(false);
		}
	}
	
	//-----------------------------------------------------------------------------------
	private void RebuildMesh(List<GUILinePoint> vPoints)
	{
		m_nPoints = vPoints.Count;
		
		// N points make N-1 segments, each with 4 vertices and UVs and 6 triangle indices. For
		// example, 3 points give 8 vertices and 12 indices.
		Vector3[] vertices 	= new Vector3[(vPoints.Count-1) * 4];
		Vector2[] uv 		= new Vector2[(vPoints.Count-1) * 4];
		int[] triangles 	= new int[(vPoints.Count-1) * 6];
		
		Vector3 pointToSide;
		Vector3 pointToSide1;
		
		int nOffsetVertexID = 0;
		int nOffsetTrisID = 0;
		
		for (int nLine = 0; nLine < vPoints.Count - 1; nLine++)
		{
            pointToSide = vPoints[nLine + 1].pos - vPoints[nLine].pos;

            pointToSide = Quaternion.Euler(0, 90, 0) * pointToSide;
            pointToSide = pointToSide.normalized * _LineWidth;

            pointToSide1 = pointToSide* -1;
            
            nOffsetVertexID = nLine * 4;
			nOffsetTrisID = nLine * 6;			
            
            vertices[0+nOffsetVertexID] = vPoints[nLine].pos + pointToSide * vPoints[nLine].width;
            vertices[1+nOffsetVertexID] = vPoints[nLine + 1].pos + pointToSide * vPoints[nLine + 1].width;
            
            vertices[2+nOffsetVertexID] = vPoints[nLine].pos + pointToSide1 * vPoints[nLine].width;
            vertices[3+nOffsetVertexID] = vPoints[nLine + 1].pos + pointToSide1 * vPoints[nLine + 1].width;
            
            // UVs run from 0 to 1 along each segment and across it, so the texture repeats once
            // per segment.
            uv[0+nOffsetVertexID] = new Vector2(0, 1.0f);
            uv[1+nOffsetVertexID] = new Vector2(1.0f, 1.0f);
            uv[2+nOffsetVertexID] = new Vector2(0, 0);
            uv[3+nOffsetVertexID] = new Vector2(1.0f, 0);
            
            // Each quad is two triangles, (2,3,1) and (2,1,0) relative to the segment's first
            // vertex, written from the end of its six-slot block.
            triangles[5+nOffsetTrisID] = 0+nOffsetVertexID;
            triangles[4+nOffsetTrisID] = 1+nOffsetVertexID;
            triangles[3+nOffsetTrisID] = 2+nOffsetVertexID;
          
            triangles[2+nOffsetTrisID] = 1+nOffsetVertexID;
            triangles[1+nOffsetTrisID] = 3+nOffsetVertexID;
            triangles[0+nOffsetTrisID] = 2+nOffsetVertexID;
        }
       	
       	// The mesh is created on the first rebuild and reused after that. Clear drops the old
       	// triangles first, so assigning a shorter vertex array is not rejected for indices that
       	// point past its end.
       	if (!m_Mesh)
       	{
       		m_Mesh = new Mesh();
		}
		m_Mesh.Clear();

       	m_Mesh.vertices 		= vertices;
       	m_Mesh.uv 				= uv;
       	m_Mesh.triangles 		= triangles;
        m_Mesh.RecalculateNormals();
        m_Mesh.RecalculateBounds();
        
   	    m_Mesh.name = "GUI_LINE";
   	    
        m_COMeshFilter.mesh = m_Mesh;
        
        // These arrays are kept for the in-place update path in SetPoints, which relies on their
        // length matching m_nPoints.
        m_Vertices = vertices;
        m_Triangles = triangles;
	}
	
	//---------------------------------------------------------------------------------------------------
	void OnDestroy()
	{
		// A mesh created in code is not freed together with its GameObject, so it is destroyed
		// explicitly here.
		Destroy (m_Mesh);
	}
}
