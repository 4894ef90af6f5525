/*
 * Turns a lightning strike's segments into a renderable quad mesh, with four vertices and two
 * triangles per segment, sized once from the strike's segment count. Update asks the strike to
 * regenerate its segments between two points. RecalculateMesh then writes positions, tangents and
 * colors into reused arrays, hands them to one of two alternating meshes, and makes that mesh the
 * filter's shared mesh. Alpha rewrites only the alpha channel of the cached colors on whichever
 * mesh the filter currently shows.
 */
using System.Linq;
using UnityEngine;


namespace Lightning
{
	internal class LightningMesh
	{

		#region fields
		private Strike.BaseStrike strike;
		/// <summary>
		/// RecalculateMesh switches between these two on each call, so consecutive updates write to
		/// different Mesh objects.
		/// </summary>
		private Mesh[] internalMeshes = new Mesh[2];
		private int currentMeshIndex = 0;
		/// <summary>
		/// Working arrays reused by every recalculation; RebuildMesh fixes their length at four
		/// entries per segment.
		/// </summary>
		private Vector3[] vertecies;
		private Color32[] colors;
		private Vector3[] normals;
		private Vector4[] tangents;

		private MeshFilter meshFilter;

		private float alphaValue = 1f;
		#endregion

		#region propeties
		internal Mesh Mesh
		{
			get 
			{
				return internalMeshes[currentMeshIndex];
			}
		}

		internal float Alpha
		{
			get
			{
				return alphaValue;
			}
			set
			{
				// Clamped to 0..1 and then scaled to a byte, so 0.5 gives 127 after truncation.
				// This replaces the start and end fades set in RecalculateMesh until the next
				// update.
				alphaValue = Mathf.Clamp01(value);
				for(int i = 0; i< colors.Length;i++){
					colors[i].a = (byte)(255f*alphaValue);
				}
				meshFilter.sharedMesh.colors32 = colors;
			}
		}

		internal Strike.BaseStrike Strike
		{
			get 
			{
				return strike;
			}
		}
		#endregion

		#region construcor

		#region internal construcors
		/// <summary>
		/// The strike's SegmentsCount must already be final here, because the vertex arrays are
		/// sized from it only once.
		/// </summary>
		internal LightningMesh(MeshFilter meshFilter, Strike.BaseStrike strike)
		{
			this.meshFilter = meshFilter;
			this.strike = strike;
			RebuildMesh();
		}

		internal LightningMesh(MeshFilter meshFilter, int generationComplexity, int subGenerationsCount, float normalOffsetAmountFactor, float smallMagnitudeValue)
		{
			this.meshFilter = meshFilter;
			strike = new Strike.LightningStrikeWithChildren(generationComplexity,subGenerationsCount, normalOffsetAmountFactor, smallMagnitudeValue);
			RebuildMesh();
		}
		
		#endregion
		#endregion

		#region internal methods
		internal void Update(Vector3 from, Vector3 to, float normalOffsetAmountFactor= -1f, float smallMagnitudeValue= -1f)
		{
			// The two factors go to the strike unchanged, including the -1 defaults.
			strike.Create(ref from, ref to, normalOffsetAmountFactor, smallMagnitudeValue);
			RecalculateMesh();
		}

		internal void Update(Vector3 from, Vector3 to, Vector3 upVector, float normalOffsetAmountFactor=-1f, float smallMagnitudeValue=-1f)
		{
			strike.Create(ref from, ref to, ref upVector, normalOffsetAmountFactor, smallMagnitudeValue);
			RecalculateMesh();
		}
		#endregion

		#region private methods

		private void RebuildMesh()
		{
			int segmentsCount = strike.SegmentsCount;
			int segmentsVertexCount = segmentsCount*4;

			vertecies = new Vector3[segmentsVertexCount];
			colors = new Color32[segmentsVertexCount];
			normals = new Vector3[segmentsVertexCount];
			tangents = new Vector4[segmentsVertexCount];
			Vector2[] uv = new Vector2[segmentsVertexCount];
			for(int i = 0; i< segmentsVertexCount;i++)
			{
				vertecies[i] = Vector3.zero;
				colors[i] = new Color32(1,1,1,1);
				tangents[i] = new Vector4(0,0,0,0);

				// Gives the vertex's slot within its segment's quad: slots 0 and 3 sit at the
				// segment start, 1 and 2 at its end. Normals point right for 0 and 1 and left for
				// 2 and 3. UVs come out as 0→(1,1), 1→(1,0), 2→(0,0) and 3→(0,1).
				int collapsedIndex = i%4;

				normals[i] = (collapsedIndex >1?Vector3.left:Vector3.right)*0.1f;
				uv[i] = new Vector2(collapsedIndex>1?0:1,collapsedIndex%3==0?1:0);
			}

			// Two triangles per quad, (0,1,2) and (0,2,3), offset by 4 for each segment; segment 2
			// gives 8,9,10 and 8,10,11.
			int[] triangles = new int[segmentsCount*6];
            int l = 0;
			int k = 0;
            while (l < segmentsCount)
            {
                triangles[k] = l * 4;
                triangles[k + 1] = 1 + l * 4;
                triangles[k + 2] = 2 + l * 4;
                triangles[k + 3] = l * 4;
                triangles[k + 4] = 2 + l * 4;
                triangles[k + 5] = 3 + l * 4;
                l++;
                k += 6;
            }

			for(int i = 0; i< internalMeshes.Length;i++)
			{
				internalMeshes[i] = new Mesh();
				// Both meshes get the same indices and UVs here once; later updates replace only
				// vertices, colors and tangents.
				internalMeshes[i].MarkDynamic();
				internalMeshes[i].vertices = vertecies;
				internalMeshes[i].uv = uv;
				internalMeshes[i].colors32 = colors;
				internalMeshes[i].tangents = tangents;
				internalMeshes[i].normals = normals;
				internalMeshes[i].SetIndices(triangles, MeshTopology.Triangles, 0);
			}
		}

		private void RecalculateMesh()
		{
			// Moves to the other buffer before any writes.
			currentMeshIndex = (currentMeshIndex+1)%internalMeshes.Length;
			Vector3 localScale = strike.Direction;

			int currentPosition = 0;
			// Resets the stored alpha to match the fully opaque alpha written into the colors
			// below.
			alphaValue =1f;
			// Green and alpha at a strike's start point fade more as complexity rises: complexity
			// 5 gives 255 - 115 = 140.
			byte startAlpha = (byte)(255 - (byte)(strike.GenerationComplexity*23));
			byte endAlpha = 255;
			// The strike must yield no more segments than SegmentsCount, since each segment takes
			// the next four slots in the fixed arrays.
			foreach(LightningSegment segment in strike)
			{
				vertecies[currentPosition].x = vertecies[currentPosition+3].x = segment.start.x;
				vertecies[currentPosition].y = vertecies[currentPosition+3].y = segment.start.y;
				vertecies[currentPosition].z = vertecies[currentPosition+3].z = segment.start.z;

				vertecies[currentPosition+1].x = vertecies[currentPosition+2].x =  segment.end.x;
				vertecies[currentPosition+1].y = vertecies[currentPosition+2].y =  segment.end.y;
				vertecies[currentPosition+1].z = vertecies[currentPosition+2].z =  segment.end.z;

				// Every vertex carries the strike direction in xyz. W is -0.1 on vertices 0 and 1
				// and +0.1 on 2 and 3, so each pair that shares a position (0 with 3, 1 with 2)
				// differs only in that sign.
				tangents[currentPosition].x = tangents[currentPosition+1].x = tangents[currentPosition+2].x = tangents[currentPosition+3].x = localScale.x;
				tangents[currentPosition].y = tangents[currentPosition+1].y = tangents[currentPosition+2].y = tangents[currentPosition+3].y = localScale.y;
				tangents[currentPosition].z = tangents[currentPosition+1].z = tangents[currentPosition+2].z = tangents[currentPosition+3].z = localScale.z;
				tangents[currentPosition].w = tangents[currentPosition+1].w = -0.1f;
				tangents[currentPosition+2].w = tangents[currentPosition+3].w = 0.1f;

				colors[currentPosition].r = colors[currentPosition+1].r = colors[currentPosition+2].r = colors[currentPosition+3].r = segment.boltMajority;
				colors[currentPosition].g = colors[currentPosition+1].g = colors[currentPosition+2].g = colors[currentPosition+3].g = colors[currentPosition].a = colors[currentPosition+1].a = colors[currentPosition+2].a = colors[currentPosition+3].a = endAlpha;

				// End-point segments get green and alpha zeroed on their end vertices 1 and 2.
				// Start-point segments use startAlpha on vertices 0 and 3, so a segment flagged as
				// both fades at both ends without the two steps touching the same vertices.
				if((segment.segmentType & LightningSegment.SegmentType.EndPoint)!=0)
				{
					colors[currentPosition+2].g = colors[currentPosition + 1].g = colors[currentPosition + 2].a = colors[currentPosition + 1].a = 0;
				}

				if((segment.segmentType & LightningSegment.SegmentType.StartPoint)!=0)
				{
					colors[currentPosition].g = colors[currentPosition + 3].g = colors[currentPosition].a = colors[currentPosition + 3].a = startAlpha;
				}

				currentPosition += 4;
			}

			internalMeshes[currentMeshIndex].vertices  = vertecies;
			internalMeshes[currentMeshIndex].colors32 = colors;
			internalMeshes[currentMeshIndex].tangents = tangents;
			// Bounds are recomputed because vertex positions moved; without this, culling would
			// use the old extent.
			internalMeshes[currentMeshIndex].RecalculateBounds();
			meshFilter.sharedMesh = internalMeshes[currentMeshIndex];
		}

		#endregion
	}
}
