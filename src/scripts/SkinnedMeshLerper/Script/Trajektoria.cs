/*
 * Builds a smooth curve through points from cubic Hermite segments and samples it by a 0..1 time
 * spread over the segments by chord length. Nodes are relative to root_position, which GetPosition
 * adds back with trajectoryScale. Nodes come from a Vector3 list or from JSON text of flat x, y, z
 * numbers, which ReadDataFile rotates, splines, resamples and splines again. Any node change must
 * be followed by BuildSpline, which fills what GetPosition reads, then by the length and preview
 * passes.
 */
using UnityEngine;
using Prime31;
using System.Collections.Generic;

/// <summary>
/// One node: velocity is its tangent, distance is the length of the segment starting here (0 on the
/// last node), and m is that segment's coefficient matrix.
/// </summary>
public class RNSData {
	public Vector3 position;
	public Vector3 velocity;
	public float distance;
	public Matrix4x4 m;
}

public class Trajektoria {
	public enum eTrajectoryWrapMode {DestroyUnit=0, StopAnim=1, LoopAnim=2, MoveForward=3,RandomBossTrajectory=4};
	private Vector3 root_position;
	private Transform root_rotation;	
	private Vector3 trajectoryScale = Vector3.one;
	private Matrix4x4 hermite;
	private List<RNSData> m_Nodes = new List<RNSData>();
	/// <summary>
	/// Sum of chord lengths, used to map time onto segments; realMaxDistance is the sampled curve
	/// length that GetMaxDistance returns.
	/// </summary>
	private float maxDistance;

	private float realMaxDistance;
	private List<Vector3> podglad;

	/// <summary>
	/// The rows form the cubic Hermite basis: multiplied by the rows p0, p1, m0, m1 they give the
	/// coefficients of t^3, t^2, t and 1.
	/// </summary>
	public Trajektoria() {
		hermite.SetRow(0, new Vector4(2.0f, -2.0f,  1.0f, 1.0f));
		hermite.SetRow(1, new Vector4(-3.0f, 3.0f, -2.0f, -1.0f));
		hermite.SetRow(2, new Vector4(0.0f, 0.0f,  1.0f, 0.0f));
		hermite.SetRow(3, new Vector4(1.0f, 0.0f,  0.0f, 0.0f));
	}
	public Trajektoria(List<Vector3> nodes) {
		hermite.SetRow(0, new Vector4(2.0f, -2.0f,  1.0f, 1.0f));
		hermite.SetRow(1, new Vector4(-3.0f, 3.0f, -2.0f, -1.0f));
		hermite.SetRow(2, new Vector4(0.0f, 0.0f,  1.0f, 0.0f));
		hermite.SetRow(3, new Vector4(1.0f, 0.0f,  0.0f, 0.0f));
		
		for(int i = 0; i < nodes.Count; i ++) {
			RNSData a = new RNSData();
			a.position = nodes[i];
			m_Nodes.Add(a);
		}
		
		BuildSpline();
		
		CalcRealMaxDistance();
		
		CalcPodglad();
	}
	public Trajektoria(List<Vector3> nodes, Vector3 root, Transform rotation) {
		hermite.SetRow(0, new Vector4(2.0f, -2.0f,  1.0f, 1.0f));
		hermite.SetRow(1, new Vector4(-3.0f, 3.0f, -2.0f, -1.0f));
		hermite.SetRow(2, new Vector4(0.0f, 0.0f,  1.0f, 0.0f));
		hermite.SetRow(3, new Vector4(1.0f, 0.0f,  0.0f, 0.0f));
		
		for(int i = 0; i < nodes.Count; i ++) {
			RNSData a = new RNSData();
			a.position = nodes[i];
			m_Nodes.Add(a);
		}
		
		root_position = root;
		
		root_rotation = rotation;
		
		BuildSpline();
		
		CalcRealMaxDistance();
		
		CalcPodglad();
	}
	public Trajektoria(string file, Vector3 root, Transform rotation, Vector3 scale) {
		trajectoryScale = scale;
		
		hermite.SetRow(0, new Vector4(2.0f, -2.0f,  1.0f, 1.0f));
		hermite.SetRow(1, new Vector4(-3.0f, 3.0f, -2.0f, -1.0f));
		hermite.SetRow(2, new Vector4(0.0f, 0.0f,  1.0f, 0.0f));
		hermite.SetRow(3, new Vector4(1.0f, 0.0f,  0.0f, 0.0f));

		root_position = root;
		
		root_rotation = rotation;
		
		ReadDataFile(file);
	}

	public void	SwapTrajectoryData(string file) {
		ReadDataFile(file);
	}

	public void setRootPosition(Vector3 root) {
		root_position = root;
	}
	
	private void ReadDataFile(string file) {
		List<object> data = (List<object>)Json.decode(file);
		m_Nodes.Clear();
		// Entries are taken three at a time as x, y, z, each parsed from its string form.
		for(int i = 0; i < data.Count; i+=3) {
			RNSData a = new RNSData();
			
			double posx = float.Parse(data[i].ToString());
			
			double posy = float.Parse(data[i+1].ToString());
			
			double posz = float.Parse(data[i+2].ToString());
			
			Vector3 pos = new Vector3((float)posx, (float)posy, (float)posz);
			
			pos = root_rotation.rotation * pos;
			
			a.position = pos;
			m_Nodes.Add(a);
		}
		//Definiowanie nodow
		
		BuildSpline();
		
		List<Vector3> pozycje = new List<Vector3>();
		// Samples are equally spaced in time, which GetPosition spreads by distance, so the
		// rebuilt nodes lie roughly evenly along the curve.
		int spot_tot = 30;//iloœæ punktów na spline'ie
		for(int i=0; i!=spot_tot; i++) 
			pozycje.Add(GetPosition((float)i/(float)(spot_tot-1)));
		
		m_Nodes.Clear();
		for(int i = 0; i < pozycje.Count; i++) {
			RNSData a = new RNSData();
			// GetPosition added root_position, so it is removed here to keep the nodes relative to
			// the root.
			a.position = pozycje[i]-root_position;
			m_Nodes.Add(a);
		}
		
		BuildSpline();
		
		CalcRealMaxDistance();
		
		CalcPodglad();
	}
	
	private void CalcPodglad() {
		// The preview samples (about 150) exist only in the editor; elsewhere podglad stays null
		// and DrawGizmosSelected draws nothing.
		if(!Application.isEditor)
			return;
		
		podglad = new List<Vector3>();
		float dt = 1.0f/150f;
		for(float t = 0.0f; t<1.0f; t += dt) {			
			podglad.Add(GetPosition(t));
		}
	}
	
	/// <summary>
	/// Approximates arc length by summing chords between about 100 samples; a straight 10-unit path
	/// gives 10.
	/// </summary>
	private void CalcRealMaxDistance() {
		Vector3 last = GetPosition(0.0f);
		realMaxDistance = 0f;
		for(float t = 0.0f; t<1.0f; t += 0.01f) {
			Vector3 cur = GetPosition(t);
			
			realMaxDistance += Vector3.Distance(last, cur);
			
			last = cur;
		}
	}

	/// <summary>
	/// Draws the cached preview raised by the Wysokosc curve, then cubes rolled by Przechyl within
	/// ±0.1 of ppodglad, and moves the ghost to the first sample past ppodglad.
	/// </summary>
	public void DrawGizmosSelected(Vector3 root, AnimationCurve Przechyl, AnimationCurve Wysokosc, float ppodglad, GameObject ghost = null, Transform modelTransform = null, bool blokujRotacje=false) {
		Color chanColor = Color.magenta;
		chanColor.a = 0.25f;
		Gizmos.color = chanColor;
		
		Vector3 point_scale = new Vector3(0.5f, 0.0f, 0.25f);
		
		Vector3 delta = root-root_position;
		
		Matrix4x4 gizmo_matrix = Gizmos.matrix;
		
		if(podglad != null) {
			Vector3 position = podglad[0];
			for(int i = 0; i != podglad.Count; i++) {
				float time = (float)i/(float)podglad.Count;
				Vector3 offset = Vector3.zero;
				if(Wysokosc!=null)
					offset = Vector3.up * Wysokosc.Evaluate(time);
				Gizmos.DrawLine(position+delta, podglad[i]+offset+delta);
				position = podglad[i]+offset;
			}
			
			float cur = Mathf.Clamp01(ppodglad-0.1f); 
			float end = Mathf.Clamp01(ppodglad+0.1f); 
			
			position = GetPosition(cur);
			// The first sample is skipped, and each step is 4% of the window, giving about 25
			// cubes.
			cur += (end-cur)*0.04f;
			bool ghost_place=false;
			for(float cur_t = cur; cur_t< end; cur_t += (end-cur)*0.04f) {
				float przechyl = 0.0f;
				
				Vector3 offset = Vector3.zero;
				if(Wysokosc!=null)
					offset = Vector3.up * Wysokosc.Evaluate(cur_t);
				if(Przechyl!=null)
					przechyl = -Przechyl.Evaluate(cur_t);
				
				point_scale.z = (GetPosition(cur_t) - position).magnitude;
				
				Vector3 diff = GetPosition(cur_t)+offset - position;
				
				diff.Normalize();
				if(diff.magnitude<0.1f)
					diff=Vector3.forward;

				Quaternion rot = Quaternion.LookRotation(diff);
				
				Gizmos.matrix = Matrix4x4.TRS(position+delta, rot * Quaternion.AngleAxis(przechyl,Vector3.forward), Vector3.one);
				Gizmos.DrawCube(Vector3.zero, point_scale);
				
				Gizmos.matrix = gizmo_matrix;
				
				if(cur_t > ppodglad && ghost_place==false && ghost) {
					ghost_place = true;
					ghost.transform.position = GetPosition(cur_t)+offset+delta;
					if(blokujRotacje==false) {
						ghost.transform.rotation = rot;
						if(modelTransform)
							modelTransform.localRotation = Quaternion.AngleAxis(przechyl, Vector3.forward);
					}
				}
				
				position = GetPosition(cur_t) + offset;
			}
		}
	}

	public void DrawGizmos(Vector3 root) {		
		if(m_Nodes != null && m_Nodes.Count > 0) {
			Vector3 p = m_Nodes[0].position;
	        for(int i = 0; i != m_Nodes.Count; i++) {
				Gizmos.DrawLine(root+p, root+m_Nodes[i].position);
				p = m_Nodes[i].position;
			}
		}
	}   

	public float GetStartAngle() {
		// Yaw in degrees of the heading at the start, taken from a small step along the curve.
		return Quaternion.LookRotation((GetPosition(0.01f) - GetPosition(0.0f)).normalized).eulerAngles.y;
	}

	public float GetMaxDistance() {
		return realMaxDistance;
	}
    
	/// <summary>
	/// Times at or beyond 0 and 1 return the end nodes; otherwise a walk over node distances finds
	/// the segment. For segments of length 4 and 6, time 0.5 wants 5 and gives t = (5-4)/6 ≈ 0.17
	/// in the second segment.
	/// </summary>
	public Vector3 GetPosition(float time) {
		Vector3 temp;
		if(time >= 1.0f) {
			temp = root_position;
			temp.x *= trajectoryScale.x;
			temp += Vector3.Scale(m_Nodes[m_Nodes.Count-1].position, trajectoryScale);
			return temp;
		} else if(time <= 0.0f) {
			temp = root_position;
			temp.x *= trajectoryScale.x;
			temp += Vector3.Scale(m_Nodes[0].position,trajectoryScale);
			return temp;
	    } else {
	        float wanted_distance = time*maxDistance;
	        float accumulated_distance = 0.0f;
			
	        int index_near = 0;
	        while(accumulated_distance + m_Nodes[index_near].distance < wanted_distance && index_near < m_Nodes.Count) {
	            accumulated_distance += m_Nodes[index_near].distance;
	            index_near++;
	        }

			if(index_near >= m_Nodes.Count-1) {
				index_near = m_Nodes.Count-2;
			}
			
	        float t = wanted_distance - accumulated_distance;
	        t /= m_Nodes[index_near].distance;
	        
	        // Get segment position
	        Vector4 tvec = new Vector4(t*t*t, t*t, t, 1);
	        
			temp = root_position;
			temp.x *= trajectoryScale.x;
			temp += Vector3.Scale((Vector3)(m_Nodes[index_near].m * tvec),trajectoryScale);
	        return temp;
		}
	}
    
	/// <summary>
	/// Needs at least two nodes, since the end tangents read a neighbour.
	/// </summary>
	public void BuildSpline() {
		// build lengths
		maxDistance = 0;
		for(int i = 1; i < m_Nodes.Count; i++) {
			float distance = (m_Nodes[i-1].position-m_Nodes[i].position).magnitude;
			maxDistance += distance;
			m_Nodes[i-1].distance = distance;
		}
		// calc velocities
		for(int i = 1; i < m_Nodes.Count-1; i++) {
			// An interior tangent is the normalized difference of the unit vectors to the next and
			// previous nodes, pointing along the path through the node.
			Vector3 a = m_Nodes[i+1].position - m_Nodes[i].position;
			Vector3 b = m_Nodes[i-1].position - m_Nodes[i].position;
			a.Normalize();
			b.Normalize();
			m_Nodes[i].velocity = a-b;
			m_Nodes[i].velocity.Normalize();
		}
		
		m_Nodes[0].velocity = GetStartVelocity(0);
		m_Nodes[m_Nodes.Count-1].velocity = GetEndVelocity(m_Nodes.Count-1);
		
		// Five passes of Smooth refine the tangents before the segments are built.
		for(int i = 0; i < 5; i++)
			Smooth();
		
		// create points
		for(int i = 0; i != m_Nodes.Count-1; i++) {
		    // Tangents are scaled by the segment length because each segment's t runs only from 0
		    // to 1.
		    Vector3 m = m_Nodes[i].velocity * m_Nodes[i].distance;
		    Vector3 n = m_Nodes[i+1].velocity * m_Nodes[i].distance;
	        Matrix4x4 points;
			{
				points = new Matrix4x4();
				// The one-index setter is column-major, so columns 0–2 take x, y, z and rows 0–3
				// hold p0, p1, m and n.
				points[0] = m_Nodes[i].position.x;
				points[4] = m_Nodes[i].position.y;
				points[8] = m_Nodes[i].position.z;
						
				points[1] = m_Nodes[i+1].position.x;
				points[5] = m_Nodes[i+1].position.y;
				points[9] = m_Nodes[i+1].position.z;
				
				points[2] = m.x;
				points[6] = m.y;
				points[10] = m.z;
				
				points[3] = n.x;
				points[7] = n.y;
				points[11] = n.z;
				
				points = hermite*points;
			}		

			// Transposed so that m times (t^3, t^2, t, 1) gives the point's x, y and z.
			m_Nodes[i].m = points.transpose;
		}
	}
	
	/// <summary>
	/// Each node's new tangent is written one step later, so every value in a pass is computed from
	/// the tangents as they were before that pass.
	/// </summary>
	private void Smooth() {
		Vector3 new_velocity;
		
		Vector3 last_velocity = GetStartVelocity(0);
		for(int i = 1; i < m_Nodes.Count-1; i++) {
			new_velocity = GetEndVelocity(i)*m_Nodes[i].distance + GetStartVelocity(i)*m_Nodes[i-1].distance;
			new_velocity /= m_Nodes[i-1].distance+m_Nodes[i].distance;
			
			m_Nodes[i-1].velocity = last_velocity;
			
			last_velocity = new_velocity;
		}
		m_Nodes[m_Nodes.Count-1].velocity = GetEndVelocity(m_Nodes.Count-1);
		m_Nodes[m_Nodes.Count-2].velocity = last_velocity;
	}
	private Vector3 GetStartVelocity(int index) {
		Vector3 up = 3*(m_Nodes[index+1].position - m_Nodes[index].position)/m_Nodes[index].distance;
		// For nodes at (0,0,0) and (2,0,0), distance 2 and next tangent (1,0,0): up is (3,0,0) and
		// the result is (1,0,0).
		return (up - m_Nodes[index+1].velocity)*0.5f;
	}
	
	private Vector3 GetEndVelocity(int index) {
		Vector3 up = 3*(m_Nodes[index].position - m_Nodes[index-1].position)/m_Nodes[index-1].distance;
		return (up - m_Nodes[index-1].velocity)*0.5f;
	}
}
