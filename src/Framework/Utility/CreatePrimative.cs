using UnityEngine;

namespace LanleVan.Framework.Utility {
	public static class CreatePrimative {

		// Generation function:
		public static GameObject CreateCone()
		{
			// create the GameObject
			return CreateCone(
				12, 0f, 1f, 1f, // Standard cone
				Mathf.Atan(0.5f) * Mathf.Rad2Deg * 2, // radii as given by opening angle
				true, true, true);
		}
		
		public static GameObject CreateCone(int numVertices, float radiusTop, float radiusBottom, float length, float openingAngle, bool outside, bool inside, bool addCollider )
		{
			GameObject go = new GameObject("Cone");
			
			// potentially update the radiusTop and radiusBottom based on the opening Angle.
			if( openingAngle > 0f && openingAngle < 180f )
			{
				radiusTop = 0f;
				radiusBottom = length * Mathf.Tan( openingAngle * Mathf.Deg2Rad / 2);
			}
			
			// get the name from the game object
			string goName = go.name;
			
			// create the mesh
			Mesh mesh = new Mesh();
			mesh.name = goName;

			int nSides = (outside?1:0) + (inside?1:0);		// how many sides does the mesh have
			
			int nPolygons = outside && inside ? 2*numVertices : 0;	// index difference between same vertices with different normals
			
			// 2 vertex per slice layer, one for the smooth shaded normal of the cone, one for the flat shaded vertex for the top and bottom...
			Vector3[] vertices = new Vector3[2*nSides*numVertices];
			Vector3[] normals = new Vector3[2*nSides*numVertices];
			Vector2[] uv = new Vector2[2 * nSides * numVertices];
			int[] triangles;
			
			// our pre-calculation of the cone normals - this is actually the normal of the side of the cone - it has an angle... :-)
			float normModifier = Mathf.Atan((radiusBottom-radiusTop) / length);
			float normModifierSin = Mathf.Sin(normModifier);
			float normModifierCos = Mathf.Cos(normModifier);
			
			// our pre-calculations of where the vertices are, relative to the mesh centre...
			for( int i=0; i < numVertices; i++ )
			{
				float angleInc = 2*Mathf.PI * i / numVertices;			// where on the circle is this vertex
				float sin = Mathf.Sin(angleInc);
				float cos = Mathf.Cos(angleInc);
				
				float angleIncNext = 2*Mathf.PI * (i+0.5f) / numVertices;	// where is the next vertex
				float sinNext = Mathf.Sin(angleIncNext);
				float cosNext = Mathf.Cos(angleIncNext);
				
				// these are all relative to the mesh centre
				vertices[i] = new Vector3( radiusTop * cos, radiusTop * sin, 0f );
				vertices[i+numVertices] = new Vector3( radiusBottom * cos, radiusBottom * sin, length );
				
				if( radiusTop == 0 )
					normals[i] = new Vector3(cosNext * normModifierCos, sinNext * normModifierCos, -normModifierSin);
				else
					normals[i] = new Vector3(cos * normModifierCos, sin * normModifierCos, -normModifierSin);
				
				if( radiusBottom == 0 )
					normals[i+numVertices] = new Vector3(cosNext * normModifierCos, sinNext * normModifierCos, -normModifierSin);
				else
					normals[i+numVertices] = new Vector3(cos * normModifierCos, sin * normModifierCos, -normModifierSin);
				
				uv[i] = new Vector2(1f * i / numVertices, 1f);
				uv[i + numVertices] = new Vector2(1f * i / numVertices, 0f);
				
				if( outside && inside )
				{
					vertices[i+2*numVertices] = vertices[i];
					vertices[i+3*numVertices] = vertices[i+numVertices];
					uv[i + 2*numVertices] = uv[i];
					uv[i + 3*numVertices] = uv[i+numVertices];
				}
				
				// normals of reverse side...
				if( inside )
				{
					normals[i + nPolygons] = -normals[i];
					normals[i+numVertices + nPolygons] = -normals[i+numVertices];
				}

			}
			
			// assign it all to the mesh...
			mesh.vertices = vertices;
			mesh.normals = normals;
			mesh.uv = uv;

			// triangles order determines which is the outside and which is the inside of our mesh.
			int idx = 0;
			if( radiusTop == 0 )	// cone with flat base triangles
			{
				triangles = new int[numVertices*3*nSides];
				
				// the outside
				if( outside )
				{
					for(int i=0; i < numVertices; i++ )
					{
						triangles[idx++] = i+numVertices;
						triangles[idx++] = i;
						
						if( i == numVertices - 1 )
						{
							triangles[idx++] = numVertices;
						}
						else
						{
							triangles[idx++] = i+1+numVertices;
						}
					}
				}
				
				// the inside...
				if( inside )
				{
					for(int i=nPolygons; i < numVertices+nPolygons; i++)
					{
						triangles[idx++] = i;
						triangles[idx++] = i+numVertices;
						if( i == numVertices-1+nPolygons )
						{
							triangles[idx++] = numVertices+nPolygons;
						}
						else
						{
							triangles[idx++] = i+1+numVertices;
						}
					}
				}
			}
			else if( radiusBottom == 0 )	// cone with flat top triangles
			{
				triangles = new int[numVertices*3*nSides];
				
				//the outside
				if( outside )
				{
					for(int i=0; i < numVertices; i++ )
					{
						triangles[idx++] = i;
						if( i == numVertices-1 )
						{
							triangles[idx++] = 0;
						}
						else
						{
							triangles[idx++] = i+1;
						}
						
						triangles[idx++] = i+numVertices;
					}
				}
				
				// the inside
				if( inside )
				{
					for(int i=nPolygons; i < numVertices+nPolygons; i++)
					{
						if( i == numVertices-1+nPolygons )
						{
							triangles[idx++] = nPolygons;
						}
						else
						{
							triangles[idx++] = i+1;
						}
						
						triangles[idx++] = i;
						triangles[idx++] = i+numVertices;
					}
				}
			}
			else	// cone with flat top and bottom triangles and a rounded middle bits 
			{
				triangles = new int[numVertices*6*nSides];
				
				// the outside
				if( outside )
				{
					for( int i = 0; i < numVertices; i++ )
					{
						int nextIdx = i+1;
						if( nextIdx == numVertices )
						{
							nextIdx = 0;
						}
						
						triangles[idx++] = i;
						triangles[idx++] = nextIdx;
						triangles[idx++] = i+numVertices;
						triangles[idx++] = nextIdx+numVertices;
						triangles[idx++] = i+numVertices;
						triangles[idx++] = nextIdx;
					}
				}
				
				// the inside
				if( inside )
				{
					for( int i = (0 + nPolygons); i < numVertices + nPolygons; i++ )
					{
						int nextIdx = i+1;
						if( nextIdx == numVertices + nPolygons )
						{
							nextIdx = 0 + nPolygons;
						}
						
						triangles[idx++] = nextIdx;
						triangles[idx++] = i;
						triangles[idx++] = i+numVertices;
						triangles[idx++] = i+numVertices;
						triangles[idx++] = nextIdx+numVertices;
						triangles[idx++] = nextIdx;
					}
				}
			}
			
			// apply everything to our mesh...
			mesh.triangles = triangles;
			
			MeshFilter meshFilter = (MeshFilter)go.AddComponent(typeof(MeshFilter));
			meshFilter.sharedMesh = mesh;
			go.AddComponent(typeof(MeshRenderer));
			
			// use some hacky logic to get a Material::::
			
			// ouch...
			GameObject cube = GameObject.CreatePrimitive(PrimitiveType.Cube);
			cube.SetActive(false);
			Material material = cube.renderer.sharedMaterial;
			GameObject.DestroyImmediate(cube);
			go.renderer.sharedMaterial = material;
			
			if( addCollider )
			{
				MeshCollider meshCollider = (MeshCollider)go.AddComponent(typeof(MeshCollider));
				meshCollider.sharedMesh = meshFilter.sharedMesh;
			}
			
			return go;
		}
	}
}
