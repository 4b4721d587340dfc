/*
 * Renders a resizable grid mesh of size_x by size_y cells whose column widths and row heights live
 * in myWidths and myHeights, with per-vertex UV coordinates in myUVX and myUVY. buildMesh
 * allocates the vertex, UV and triangle arrays and captures the starting grid through
 * storeOriginalSizes. updateMesh then writes vertex positions from the current sizes. Resizing
 * stretches only the inner columns or rows and keeps the first and last fixed. On
 * onApplyModifications each child is moved by mapping its first-seen position from the captured
 * grid onto the current one, so it keeps the same relative spot inside its cell.
 */
using System.Collections.Generic;
using UnityEngine;
using ni.game.based;

using ni.animation.mesh;
using ni.ee;
using ni.ee.components;
using ni.editors;
using ni.manuscript;
using ni.game.based.ui;
using ni.resources;
using ni.async;
using ni.serialization;
using ni.utils.material;
using ni.utils.mesh;
using ni.utils.str;
using ni.events;
using ni.exceptions;

namespace ni.ui
{	
	[ExecuteInEditMode] [RequireComponent(typeof(MeshFilter))] [RequireComponent(typeof(MeshCollider))] [RequireComponent(typeof(MeshRenderer))]
	public class Multiline : DisplayObject, IWindowControl // данный объект это объект мультилинии
	{	
		public MultilineApplier MULTILINE_APPLIER;
		/// <summary>
		/// Number of cells along each axis; buildMesh makes size_x+1 column entries and size_y+1
		/// row entries, one per vertex line.
		/// </summary>
		public int size_x = 3, size_y = 3;
		/// <summary>
		/// Column widths: updateMesh forces index 0 to 0, so entry j is the gap between vertex
		/// columns j-1 and j, and the running sum gives each vertex's x.
		/// </summary>
		public float[] myWidths;
		public float[] myHeights;
		/// <summary>
		/// Absolute U coordinate of each vertex column, not a width; an even split of 3 columns
		/// gives 0, 1/3, 2/3, 1.
		/// </summary>
		public float[] myUVX;
		public float[] myUVY;

		private Mesh myMesh;
		private Vector3[] myVertices = null;
		private Vector2[] myUV = null;
		public Str myTexturePath;
		private Texture myTexture;
		private MeshRenderer myRenderer;
		private float myMinWidth;
		/// <summary>
		/// Cumulative column boundaries of the grid as it was at the last storeOriginalSizes,
		/// without the leading zero; calculateCoord maps child coordinates from these onto the
		/// current widths.
		/// </summary>
		private float[] myOriginalXs;
		private float[] myOriginalYs;
		private MeshAnimatorComponent mac;
		private Material myMaterial;

		/// <summary>
		/// Total size, overwritten by updateMesh with the summed widths and heights; buildMesh
		/// splits it evenly when it creates new size arrays.
		/// </summary>
		private float myWidth = 1, myHeight = 1;
		/// <summary>
		/// Each child Transform's position the first time onApplyModifications saw it, used as the
		/// baseline for remapping; storeOriginalSizes clears it whenever it recaptures the grid.
		/// </summary>
		private Dictionary<object, PosAndSize> myChildrenOriginalPositions = new Dictionary<object, PosAndSize>();

		protected override void onCreated()
		{
			// The collider stays on the window manager's ignore list for the object's lifetime and
			// is taken off again in the destroy handler.
			MeshCollider mesh_collider = GetComponent<MeshCollider>();
			
			Core.windowManager.addColliderToIgnoreList(mesh_collider);
			
			addDestroyHandler(() =>
			{
				Core.windowManager.removeColliderFromIgnoreList(mesh_collider);
				
				MeshUtils.freeMesh(myMesh);

				// myRenderer is only set once setTexture has allocated the material, so it also
				// marks that there is a material to free.
				if (myRenderer != null)
				{
					MaterialUtils.freeMaterialHSBA(myMaterial);
				}
			});
		}
		
		public Texture getTexture()
		{
			return myTexture;
		}
		
		public void setTexture(Str texturePath)
		{
			myTexturePath = texturePath;
			var	resource = Core.resourceManager.getResource<Texture>(texturePath);
			// An unknown path is logged and raised as IllegalStateException; myTexturePath has
			// already been updated by then.
			if(resource == null)
			{
				Debug.LogError("Cannot find texture: "+texturePath);
				throw new IllegalStateException("Cannot find texture: "+texturePath);
			}
			setTexture(resource.resObject);
		}
		
		
		public void setTexture(Texture texture)
		{
			myTexture = texture;
			// The first call sets up rendering: a MeshAnimatorComponent with a stub animator over
			// myMesh, a BlackboardComponent and a new HSBA material. Later calls only swap the
			// texture. The stub wraps myMesh as it is now, so buildMesh has to run first.
			if (myRenderer == null)
			{
				myRenderer = GetComponent<MeshRenderer>();
				Entity entity = getEntity();
				mac = entity.addComponentAndReturn(Core.entityEngine.createComponent<MeshAnimatorComponent>());
				MeshAnimator ma = MeshAnimatorImpl.createStub(myMesh, myRenderer, Str.create(name), this);
				mac.meshAnimator = ma;
				entity.addComponent(Core.entityEngine.createComponent<BlackboardComponent>());
				myMaterial = MaterialUtils.allocMaterialHSBA("Multiline: "+name);
				myRenderer.sharedMaterial = myMaterial;
			}
			myMaterial.mainTexture = myTexture;
		}
		
		public override void setWindowX(float x)
		{
			transform.SetLocalX(x);
		} 
	
		public override void setWindowY(float y)
		{	
			transform.SetLocalY(y);
		}
	
		public override float getWindowX()
		{
			return transform.localPosition.x;
		}
	
		public override float getWindowY()
		{
			return transform.localPosition.y;
		}
		
		public float getMinWidth()
		{
			return myMinWidth;
		}
		
		public void setMinWidth(float value)
		{
			// Only setWindowWidth checks this floor; the current width is not compared against it
			// here.
			myMinWidth = value;
		}
		
		public void setPartWidth(int index, float width)
		{
			// Writes the size without rebuilding; it shows after the next updateMesh, which also
			// resets index 0 to 0.
			myWidths[index] = width;
		}
		
		public void setPartHeight(int index, float height)
		{
			myHeights[index] = height;
		}
		
		public float getPartWidth(int index)
		{
			return myWidths[index];
		}
		
		public float getPartHeight(int index)
		{
			return myHeights[index];
		}
		
		public int getPartWidthCount()
		{
			return myWidths.Length;
		}
		
		public int getPartHeightCount()
		{	
			return myHeights.Length;
		}
	
		
		public override void setWindowWidth(float width)
		{	
			// A width below myMinWidth is ignored, not clamped.
			if(myWidth == width || myMinWidth > width)
			{
				return;
			}			
			// Index 0 is always zero, so 1 and Length-1 are the first and last real columns; they
			// keep their width while columns 2..Length-2 share one scale factor. Example: widths
			// 0,10,20,10 (total 40) set to 60 give fixed 20, width2 40, coef 0.5, and the middle
			// column becomes 40.
			float firstAndLastColumnsWidth = myWidths[1] + myWidths[myWidths.Length - 1];
			float width2 = width - firstAndLastColumnsWidth;
			float   coef = (myWidth - firstAndLastColumnsWidth)/width2;
			// If the end columns alone already fill the new width, nothing changes. Vertices only
			// move on the next updateMesh.
			if(width2 > 0)
			{
				myWidth = width;
				for( int i = 2; i < myWidths.Length - 1; i++ )
				{
					myWidths[i] /= coef;
				}
			}			
		}	
		
		public override void setWindowHeight(float height)
		{
			if(myHeight == height)
			{
				return;
			}			
			// Same scaling as setWindowWidth, for rows, without a minimum check.
			float firstAndLastRowsHeight = myHeights[1] + myHeights[myHeights.Length - 1];
			float height2 = height - firstAndLastRowsHeight;
			float   coef = (myHeight - firstAndLastRowsHeight)/height2;
			if(height2 > 0)
			{
				myHeight = height;
				for( int i = 2; i < myHeights.Length - 1; i++ )
				{
					myHeights[i] /= coef;
				}
			}
		}
	
		public override float getWindowWidth()
		{
			return myWidth;
		}
	
		public override float getWindowHeight()
		{
			return myHeight;
		}
		
		protected override void onApplyModifications()
		{
			// Vertex positions are refreshed from the current sizes before the direct children are
			// remapped.
			updateMesh();			
			for (int i = 0; i < transform.childCount; i ++)
			{
				Transform child = transform.GetChild(i);
				PosAndSize startPosSize;
				// A missing key leaves startPosSize null, which marks a child seen for the first
				// time.
				myChildrenOriginalPositions.TryGetValue(child, out startPosSize);

				IWindowControl children = null;
				if (children != null)
				{
					PosAndSize posAndSize;
					if (startPosSize == null)
					{
						posAndSize = new PosAndSize(child.localPosition, children.getWindowWidth(), children.getWindowHeight());
						myChildrenOriginalPositions.Add(child, posAndSize);
					}
					else
						posAndSize = startPosSize;

					updateChildPosition(children, posAndSize);	
				}
				else
				{
					// The child's current local position is stored once as its baseline, with zero
					// size.
					PosAndSize posAndSize;
					if (startPosSize == null)
					{
						posAndSize = new PosAndSize(child.localPosition, 0, 0);
						myChildrenOriginalPositions.Add(child, posAndSize);
					}
					else
						posAndSize = startPosSize;
					
					updateChildPosition(child, posAndSize);
				}
			}
		}
		
		/// <summary>
		/// Maps a coordinate measured on the captured grid onto the current one. found is the last
		/// boundary at or below coord. The whole cells before it are summed, and the fraction
		/// through the containing cell is applied to that cell's current size. Past the last
		/// boundary the offset is kept. Example with boundaries 10,30,40 and sizes 0,10,40,10:
		/// coord 20 gives found 0 and 10+40*0.5 = 30; coord 5 gives 10*0.5 = 5; coord 45 gives 60+5
		/// = 65. Coordinates at or below zero stay as they are. Returns true only when the result
		/// moved.
		/// </summary>
		private bool calculateCoord(float[] originalCoords, float[] sizes, float coord, out float newCoord)
		{
			newCoord = coord;
			if (coord <= 0) return false;
			
			int found = -1;
			int maxValue = originalCoords.Length-1;
			for(int i = 0; i < originalCoords.Length;i++)
			{
				if(coord >= originalCoords[i])
				{
					found = i;
				}
			}
			float result = 0;
			for(int i = 1; i < found+2; i++)
			{
				result += sizes[i]; 
			}

			if(found == maxValue)
			{	result += (coord - originalCoords[maxValue]);
			} else
			{
				float beginCoord = 0;
				if (found != -1)
					beginCoord = originalCoords[found];
				float delta = originalCoords[found+1] - beginCoord;
				float perCent = (coord - beginCoord)/delta;
				result += sizes[found+2]*perCent; 
			}
			if (newCoord != result)
			{
				newCoord = result;
				return true;
			}
			return false;
		}

		private void updateChildPosition(object control, PosAndSize originalPosSize)
		{
			Transform cntr = (Transform)control;
			
			float x = originalPosSize.pos.x;
			// y is negated because rows grow downward (vertices sit at -windowH), so the mapping
			// works on positive distances from the top edge.
			float y = -originalPosSize.pos.y;
			
			bool changedX = calculateCoord(myOriginalXs, myWidths, x, out x);
			bool changedY = calculateCoord(myOriginalYs, myHeights, y, out y);

			if (changedX || changedY)
				cntr.localPosition = new Vector3(x, -y, cntr.localPosition.z);
		}
		
		private void updateChildPosition(IWindowControl windowControl, PosAndSize originalPosSize)	
		{
			float x = originalPosSize.pos.x;
			float y = -originalPosSize.pos.y;
			// The far corner is mapped too, so a control spanning several cells gets its new width
			// and height from the two mapped corners.
			float xx = originalPosSize.width + x;
			float yy = originalPosSize.height + y;

			bool changedX = calculateCoord(myOriginalXs, myWidths, x, out x);
			bool changedY = calculateCoord(myOriginalYs, myHeights, y, out y);
			bool changedXX = calculateCoord(myOriginalXs, myWidths, xx, out xx);
			bool changedYY = calculateCoord(myOriginalYs, myHeights, yy, out yy);

			if (changedX) windowControl.setWindowX(x);
			if (changedY) windowControl.setWindowY(-y);
			if (changedXX) windowControl.setWindowWidth(xx - x);
			if (changedYY) windowControl.setWindowHeight(yy - y);

			if (changedX || changedY || changedXX || changedYY)
				windowControl.applyModifications();
		}

		public void updateMesh()
		{
			// The leading entries are forced to zero so the first vertex column and row sit on the
			// origin.
			myWidths[0] = 0;
			myHeights[0] = 0;
			
			int _x = myWidths.Length;
			int _y = myHeights.Length;
			
			float currentX = 0;
			float windowH = 0;
			for (int i = 0; i < _y; i++)
			{
				currentX = 0;
				windowH+= myHeights[i];
				for (int j = 0; j < _x; j++)
				{
					currentX+= myWidths[j];
					// Vertices are row-major, index i*_x+j, matching the triangle indices from
					// buildMesh; buildMesh must already have allocated myVertices and myUV with
					// this count.
					int index = i * _x + j;
					myVertices[index] = new Vector3(currentX, -windowH, 0);
					// V is flipped because rows run downward while texture V runs upward.
					myUV[i*_x + j] = new Vector2(myUVX[j], 1f-myUVY[i]);
				}
			}
			
			myMesh.vertices = myVertices;
			myMesh.uv = myUV;
		
			// Every row sums the same widths, so the last row's currentX is the full width.
			myWidth = currentX;
			myHeight = windowH;
		} 
		
		public void buildMesh()
		{
			// size_x by size_y cells over (size_x+1)*(size_y+1) vertices, with two triangles per
			// cell.
			int tris_count = size_x * size_y;			 
			int _x = size_x + 1;
			int _y = size_y + 1;

			// Loaded arrays are kept when their length already fits; otherwise each cell gets an
			// even share. Example: size_x 3 and myWidth 3 give widths 0,1,1,1 and UVX 0, 1/3, 2/3,
			// 1.
			if (myWidths == null || myWidths.Length != _x)
			{
				myWidths = new float[_x];
				myUVX = new float[_x];
                myWidths[0] = 0;	
                for(int i = 1; i < _x;i++)
                {
                    myWidths[i] = 1f/size_x * myWidth;
                    myUVX[i] = (float) i/(float) size_x;
                } 
				
			}
			if (myHeights == null || myHeights.Length != _y)
			{
				myHeights = new float[_y];
				myUVY = new float[_y];
                myHeights[0] = 0;	
                for(int i = 1; i < _y;i++)
                {
                    myHeights[i] = 1f/size_y * myHeight;
                    myUVY[i] = (float) i/(float) size_y;
                } 				
			}
			storeOriginalSizes();			
			int t = tris_count*2;
			int verts = _x * _y;
			myVertices = new Vector3[verts];
			myUV = new Vector2[verts];
			
			int[] triangles = new int[t*3];
			for(int y = 0; y < size_y; y++)
			{
				for(int x = 0; x < size_x; x++)
				{
					// Six indices per cell: with v the top-left vertex, the triangles are v,
					// v+_x+1, v+_x and v, v+1, v+_x+1, both with the same winding.
					int vertNum = y * size_x + x;
					int pos = vertNum * 6;
					triangles[pos+0] = y * _x + x;
					triangles[pos+2] = y * _x + x + _x;
					triangles[pos+1] = y * _x + x + _x + 1;
					
					triangles[pos+3] = y * _x + x;
					triangles[pos+5] = y * _x + x + _x + 1;
					triangles[pos+4] = y * _x + x + 1;
				}		
			}
			myMesh = MeshUtils.getMesh();
			myMesh.name = "multiline: " + name;
			myMesh.Clear();
			// applyModifications runs between Clear and the triangle assignment; in Unity the
			// vertices a triangle list indexes must be on the mesh before the list is assigned.
			applyModifications();
			myMesh.triangles = triangles;
			myMesh.uv = myUV;
			
			MeshFilter mesh_filter = GetComponent<MeshFilter>();
			MeshCollider mesh_collider = GetComponent<MeshCollider>();
			
			mesh_filter.mesh = myMesh;
			mesh_collider.sharedMesh = myMesh;
		}
		
		public override void serialize(JsonSerializer serializer)
		{
			base.serialize(serializer);
			serializer.add("size_x", size_x);
			serializer.add("size_y", size_y);			
			serializer.add("Width", myWidth);
			serializer.add("Height", myHeight);			
			serializer.add("minWidth", myMinWidth);
			if (myTexturePath != null)
				serializer.add("myTexturePath", myTexturePath);
			// Float arrays are stored as strings through SerializerHelper, and _unSerializeImpl
			// reads them back the same way.
			string value = SerializerHelper.stringFromArray(myWidths);
			serializer.add("myWidths", value);
			value = SerializerHelper.stringFromArray(myHeights);
			serializer.add("myHeights", value);
			value = SerializerHelper.stringFromArray(myUVX);
			serializer.add("myUVX", value);
			value = SerializerHelper.stringFromArray(myUVY);
			serializer.add("myUVY", value);
		}
		
		public void storeOriginalSizes()
		{
			myChildrenOriginalPositions.Clear();
			// Boundaries skip the zero at index 0: widths 0,10,20,10 give 10,30,40. Each array
			// needs at least two entries.
			myOriginalXs = new float[myWidths.Length-1];
			myOriginalXs[0] =  myWidths[1];
			for (int i = 1; i < myWidths.Length-1; i++)
			{
				myOriginalXs[i] = myWidths[i+1] + myOriginalXs[i-1];
			}
			myOriginalYs = new float[myHeights.Length-1];
			myOriginalYs[0] =  myHeights[1];
			for (int i = 1; i < myHeights.Length-1; i++)
			{
				myOriginalYs[i] = myHeights[i+1] + myOriginalYs[i-1];
			}
		}
		
		protected override void _unSerializeImpl(JsonSerializer serializer, bool callOnCreate)
		{
			// base gets false so onCreated runs only after this class has read its own fields.
			base._unSerializeImpl(serializer, false);
			size_x = serializer.getInt("size_x", 3);
			size_y = serializer.getInt("size_y", 3);			
			myWidth = serializer.getFloat("Width", 3);
			myHeight = serializer.getFloat("Height", 3);
			myMinWidth = serializer.getFloat("minWidth", 0);
			myTexturePath = serializer.getStr("myTexturePath", null);
			
			myWidths = SerializerHelper.floatArrayFromString(serializer.getString("myWidths", string.Empty));
			myHeights = SerializerHelper.floatArrayFromString(serializer.getString("myHeights", string.Empty));
			myUVX = SerializerHelper.floatArrayFromString(serializer.getString("myUVX", string.Empty));
			myUVY = SerializerHelper.floatArrayFromString(serializer.getString("myUVY", string.Empty));

			// buildMesh keeps the loaded arrays when their lengths match size_x+1 and size_y+1,
			// and it has to come before setTexture, whose first call wraps myMesh.
			buildMesh();
			if (myTexturePath != null)
				setTexture(myTexturePath);
			
			storeOriginalSizes();
			if (callOnCreate)
				onCreated();
		}
	}
	
	/// <summary>
	/// Baseline position and size of a child; being a class, a missing dictionary entry reads back
	/// as null.
	/// </summary>
	public class PosAndSize
	{
		public Vector3 pos;
		public float   width;
		public float   height;
		
		public PosAndSize(Vector3 pos, float width, float height)
		{
			this.height = height;
			this.width = width;
			this.pos = pos;
		}
	}
}
