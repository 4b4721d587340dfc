/*
 * Converts animation sources found under each resource folder's Animation directory into JSON text
 * files, then builds one index file per folder that lists every generated atlas. Lua, tpsheet and
 * TexturePacker JSON sources become "meshAnimator" files with per-frame pivot, size and texture
 * coordinates. Aml XML sources become "splineAnimator" files that hold nested images and keyframe
 * points. The public importAnimation walks the folders, converts each source into a sibling
 * "<name>MA.txt" file, and only then runs the index pass, so the index sees the new outputs. The
 * spline import keeps its parent chain in a static stack that every push balances with a pop.
 */
using System;
using System.Collections.Generic;
using ni.algo;
using ni.algo.collection;
using ni.serialization;
using ni.ui;
using UnityEngine;
using System.Xml;
using System.Text;
using System.IO;
using ni.io.file;
using ni.utils.math;
using ni.utils.str;

namespace ni.animation
{
	/// <summary>
	/// Every member is static. The only state kept between calls is myNodesStack, which the spline
	/// import uses while it recurses.
	/// </summary>
	public static class AnimatorImporter
	{
		/// <summary>
		/// Collects, for one object and base sequence, the per-camera sequences of a TexturePacker
		/// import, so that missing camera directions can be mirrored from existing ones afterwards.
		/// </summary>
		private class SequenceHelper
		{
			/// <summary>
			/// The base sequence name without its camera segment. Mirrored copies are named
			/// "&lt;sequenceName&gt;/&lt;camera&gt;".
			/// </summary>
			public string sequenceName;
			/// <summary>
			/// The object's sequences array. Mirrored copies are appended to it.
			/// </summary>
			public JsonSerializer.Array sequences;
			/// <summary>
			/// Indexed by camera ID; camera IDs 0 to 7 are the slots the mirroring pass reads. A
			/// slot with no parsed sequence stays null.
			/// </summary>
			public AutoArray<JsonSerializer> sequencesData = new AutoArray<JsonSerializer>(8);
		}

		#region Import Mesh Animator

		/// <summary>
		/// A trimmed Lua line that starts with this text opens a sequence, and the sequence name
		/// follows the quote.
		/// </summary>
		private const string BEGIN_SEQUENCE = "texinfo = createTextureInfoEx('";
		/// <summary>
		/// A trimmed line that starts with this text closes the current sequence and carries its
		/// frame-rate value.
		/// </summary>
		private const string BEGIN_SEQUENCE_INFO = "addTextureInfoExNodes(texinfo";
		/// <summary>
		/// The number between this text and the next ")" is stored as the sequence's fps.
		/// </summary>
		private const string FRAMES = "frames, ";

		/// <summary>
		/// Reads the number that follows the first occurrence of key. It stops at the next comma,
		/// or at an earlier space, and divides the result by scale. For example, key "dx=" in
		/// "dx=150, dy=20" with scale 100 yields 1.5.
		/// </summary>
		private static float getValueFromLua (string line, string key, float scale = 1f)
		{
			int iBegin = line.IndexOf (key) + key.Length;
			int iEnd = line.IndexOf (",", iBegin);

			int whitespace = line.IndexOf (" ", iBegin);
			// A space before the comma ends the value early, so a value followed by " ," or by
			// another field is not over-read.
			if (iEnd > whitespace) 
			{
				iEnd = whitespace;
			}
		
			return line.Substring (iBegin, iEnd - iBegin).ParseToFloat () / scale;
		}

		/// <summary>
		/// Adds one sequence, starting at lines[index], to sequences. It returns the index of the
		/// line that closed the sequence, so the caller's loop resumes after it. When no closing
		/// line is found, it returns index + 1.
		/// </summary>
		private static int importMeshAnimatorSequenceFromLua (JsonSerializer.Array sequences, string[] lines, int index)
		{
			string line = lines [index];
			
			// Cuts the name out from after the opening prefix and drops the last three characters
			// of the untrimmed line, which close the call.
			string sequenceName = line.Substring (BEGIN_SEQUENCE.Length, line.Length - BEGIN_SEQUENCE.Length - 3);			

			JsonSerializer sequence = sequences.addItem ();
			sequence.add ("name", sequenceName);

			JsonSerializer.Array frames = sequence.addArray ("frames");
			for (int i = index + 1; i < lines.Length; ++i) 
			{
				line = lines [i].Trim ();
				if (line.StartsWith (BEGIN_SEQUENCE_INFO)) 
				{					
					int iBegin = line.IndexOf (FRAMES) + FRAMES.Length;
					int iEnd = line.IndexOf (")");
					string framesAmountString = line.Substring (iBegin, iEnd - iBegin);
					int fps = framesAmountString.ParseToInt ();
					sequence.add ("fps", fps);

					return i;
				}

				// Every line inside the sequence that contains "u=" becomes one frame. Positions
				// and sizes are divided by 100, and texture coordinates are kept as written.
				if (line.Contains ("u=")) 
				{
					JsonSerializer frame = frames.addItem ();

					frame.add ("px", getValueFromLua (line, "dx=", 100));
					frame.add ("py", getValueFromLua (line, "dy=", 100));
					frame.add ("w", getValueFromLua (line, "w=", 100));
					frame.add ("h", getValueFromLua (line, "h=", 100));
					frame.add ("u", getValueFromLua (line, "u="));
					frame.add ("v", getValueFromLua (line, "v="));
					frame.add ("cu", getValueFromLua (line, "cu="));
					frame.add ("cv", getValueFromLua (line, "cv="));
				}
			}
			return index + 1;
		}

		/// <summary>
		/// Produces a single-object meshAnimator file named after the Lua file. The object holds
		/// every sequence found in it.
		/// </summary>
		public static void importMeshAnimatorFromLua (string luaFile)
		{			
			string filePath = System.IO.Path.GetDirectoryName (luaFile);
			string fileName = System.IO.Path.GetFileNameWithoutExtension (luaFile);
			// The output is written next to the source as "<name>MA.txt". Any existing file is
			// removed first.
			string outputFile = filePath + "/" + fileName + "MA.txt";
			if (System.IO.File.Exists (outputFile)) 
			{
				System.IO.File.Delete (outputFile);
			}	

			JsonSerializer serializer = new JsonSerializer ();
			serializer.add ("atlas", fileName);
			serializer.add ("ver", "1.0");
			serializer.add ("format", "meshAnimator");
			JsonSerializer.Array objects = serializer.addArray ("objects");
			
			JsonSerializer obj = objects.addItem ();
			obj.add ("name", fileName);
			obj.add ("t", "object");
			
			JsonSerializer.Array sequences = obj.addArray ("sequences");

			TextFile file = new TextFile (luaFile);

			string fileString = file.read ();
			string[] lines = fileString.Split ('\n');
			
			if (lines != null) 
			{
				for (int i = 0; i < lines.Length; ++i) 
				{
					string line = lines [i].Trim ();
					if (line.StartsWith (BEGIN_SEQUENCE)) 
					{
						// The returned index is incremented by the loop, so scanning continues
						// after the sequence just read.
						i = importMeshAnimatorSequenceFromLua (sequences, lines, i);
					}
				}
			}
			TextFile outputTEXT = new TextFile (outputFile);
			// Line breaks are stripped so the serialized JSON ends up on a single line.
			outputTEXT.write (serializer.serializeWithoutIndent ().Replace ("\n", string.Empty).Replace ("\r", string.Empty));
		}

		/// <summary>
		/// Produces a meshAnimator file from a TexturePacker tpsheet file. Sprites are grouped into
		/// sequences named after their parent folder.
		/// </summary>
		public static void importMeshAnimatorFromTPSheet (string tpsheetFile)
		{
			string filePath = System.IO.Path.GetDirectoryName (tpsheetFile);
			string fileName = System.IO.Path.GetFileNameWithoutExtension (tpsheetFile);
			string outputFile = filePath + "/" + fileName + "MA.txt";
			if (System.IO.File.Exists (outputFile)) 
			{
				System.IO.File.Delete (outputFile);
			}	

			// Stays at 1 until a ":size=" line is read. Sprites listed before that line therefore
			// keep pixel values for u, v, cu and cv.
			float textureWidth = 1f;
			float textureHeight = 1f;

			JsonSerializer serializer = new JsonSerializer ();
			serializer.add ("atlas", fileName);
			serializer.add ("ver", "1.0");
			serializer.add ("format", "meshAnimator");
			JsonSerializer.Array objects = serializer.addArray ("objects");
			
			JsonSerializer currentObject = objects.addItem ();
			currentObject.add ("name", fileName);
			currentObject.add ("t", "object");

			JsonSerializer.Array currentSequences = currentObject.addArray ("sequences");			
			
			// Maps a sequence name to its frames array, so sprites from the same folder append to
			// one sequence even when they are not adjacent.
			Dictionary<string, JsonSerializer.Array> sequencesDict = new Dictionary<string, JsonSerializer.Array> ();

			TextFile file = new TextFile (tpsheetFile, Encoding.ASCII);
			string fileString = file.read ();
			string[] lines = fileString.Split ('\n');
			if (lines != null) 
			{
				for (int i = 0; i < lines.Length; ++i) 
				{
					string line = lines [i].Trim ();

					// Only lines containing "0;0;0;0" are treated as sprite lines.
					if (line.Contains ("0;0;0;0")) 
					{
						string[] words = line.Split (' ');
						// The name is the path segment before the last "/". For example,
						// "hero/run/0001;..." gives "run".
						int sepIndex = words [0].LastIndexOf ("/");
						int sepPreIndex = words [0].Substring (0, sepIndex).LastIndexOf ("/") + 1;
						string name = words [0].Substring (sepPreIndex, sepIndex - sepPreIndex);
						
						JsonSerializer.Array frames;
						if (sequencesDict.ContainsKey (name)) 
						{
							frames = sequencesDict [name];
						} 
						else 
						{
							JsonSerializer sequence = currentSequences.addItem ();
							sequence.add ("name", name);		
							sequence.add ("fps", 30);
							frames = sequence.addArray ("frames");
							sequencesDict [name] = frames;
						}

						// The first two ";" fields of the second space-separated word become the
						// pivot. Fields 1 to 4 of the first word are x, y, width and height in
						// pixels.
						string[] dpivot = words [1].Split (';');
						string[] p = words [0].Split (';');

						JsonSerializer frame = frames.addItem ();
						frame.add ("px", dpivot [0].ParseToFloat ());
						frame.add ("py", dpivot [1].ParseToFloat ());
						// Width and height are stored divided by 100. The same pixel width and
						// height divided by the texture size also give cu and cv.
						frame.add ("w", p [3].ParseToFloat () / 100f);
						frame.add ("h", p [4].ParseToFloat () / 100f);
						frame.add ("u", p [1].ParseToFloat () / textureWidth);
						frame.add ("v", p [2].ParseToFloat () / textureHeight);
						frame.add ("cu", p [3].ParseToFloat () / textureWidth);
						frame.add ("cv", p [4].ParseToFloat () / textureHeight);
					} 
					else if (line.Contains (":size=")) 
					{
						// Expects the line to start with ":size=". For example, ":size=1024x512"
						// sets the width to 1024 and the height to 512.
						string sizeString = line.Substring (":size=".Length).Trim ();
						string[] sizes = sizeString.Split ('x');
						
						textureWidth = sizes [0].ParseToFloat ();
						textureHeight = sizes [1].ParseToFloat ();
					}
				}
			}
			TextFile outputTEXT = new TextFile (outputFile);
			outputTEXT.write (serializer.serializeWithoutIndent ().Replace ("\n", string.Empty).Replace ("\r", string.Empty));
		}

		/// <summary>
		/// Reads TexturePacker frames and appends objects to objects. The first path segment of
		/// each frame is the object type, the next is the object name, then the sequence, and
		/// optionally a camera segment. After all frames are read, missing camera directions are
		/// mirrored from existing ones.
		/// </summary>
		public static void importMeshAnimatorFromJSON_TexturePacker (string jsonFile, JsonSerializer json, JsonSerializer.Array objects)
		{
			Dictionary<string, JsonSerializer> objectsDictionary = new Dictionary<string, JsonSerializer> ();
			
			JsonSerializer meta = json.getObject ("meta");
			JsonSerializer size = meta.getObject ("size");
			// The texture size in pixels is used to normalise every frame rectangle into texture
			// coordinates.
			float textureWidth = size.getInt ("w", 0);
			float textureHeight = size.getInt ("h", 0);

			JsonSerializer.Array frames = json.getArray ("frames");
			if (frames != null) 
			{
				HashMap<string, SequenceHelper> sequencesHelper = new HashMap<string, SequenceHelper> ();

				Dictionary<string, JsonSerializer.Array> currentSequences = new Dictionary<string, JsonSerializer.Array> ();
		
				for (int i = 0; i < frames.size (); ++i) 
				{
					JsonSerializer frame = frames.getItem (i);
		
					// For example, "frames/unit/hero/run/3/0001.png" gives the type "unit" and the
					// remaining words "hero", "run", "3" and "0001.png".
					string filename = frame.getString ("filename", string.Empty).Replace ("frames/", string.Empty);
					string[] words = filename.Split ('/');
		
					string serType = words [0];
					string[] newWords = new string[words.Length - 1];
					for (int w = 0; w < newWords.Length; ++w) 
					{
						newWords [w] = words [w + 1];
					}
					words = newWords;

					// A single remaining word such as "hero_idle" is split on "_" into an object
					// name and a sequence name. An empty third word is appended so that
					// words.Length > 2 holds.
					if (words.Length == 1) 
					{
						words = words [0].Split ('_');
						if (words.Length == 2) 
						{
							words = new string[]{ words [0], words [1], string.Empty };
						}
					}

					// good ones: case 1: Name/Sequence/File /	case 2: Name/Res/N/EW
					//                           Name_Idle1   /			N/EW
					// bad ones : case 1: Name 								case 2: f 
					//					  Name_Idle1.png/Sequence.type
					if (words.Length < 2) 
					{
						// One word gets the default sequence "idle0". No words at all means the
						// path had no "/" after the type, so the frame is logged and skipped.
						if (words.Length == 1) 
						{
							words = new string[] { words[0], "idle0" };
						}
						else
						{
							Debug.LogError ("Error: " + filename);
							continue;
						}
					}

					// Objects are reused by name through objectsDictionary. An object's type comes
					// from the first frame that created it.
					string currentObjectName = words [0];
					JsonSerializer currentObject;
					JsonSerializer.Array currentSequences2;
					if (objectsDictionary.ContainsKey (currentObjectName)) 
					{
						currentObject = objectsDictionary [currentObjectName];
						currentSequences2 = currentObject.getArray ("sequences");
					}
					else
					{
						currentObject = objects.addItem ();	
						objectsDictionary.Add (currentObjectName, currentObject);		
						currentObject.add ("name", currentObjectName);		
						currentObject.add ("t", serType);
						currentSequences2 = currentObject.addArray ("sequences");
					}

					string sequenceName = words [1];
					// The helper is keyed by object name plus base sequence name, before any
					// camera segment is appended.
					SequenceHelper sequenceHelper = sequencesHelper [currentObjectName + sequenceName];
					int cameraID = -1;

					if (words.Length > 2) 
					{
						string originalSeqName = sequenceName;
						// Joins every middle segment, excluding the last one (the file name), onto
						// the sequence name. For "hero/run/3/0001.png" the result is "run/3".
						for (int w = 2; w < words.Length - 1; ++w) 
						{
							sequenceName += "/" + words [w];
						}

						if (words.Length > 2 && !string.IsNullOrEmpty (words [words.Length - 2])) 
						{
							// The second-to-last segment is read as a camera ID, so "3" selects
							// camera 3. Text that fails to parse gives -1 and no camera slot.
							cameraID = parseCamera (words [words.Length - 2]);
							if (sequenceHelper == null && cameraID != -1) 
							{
								sequenceHelper = new SequenceHelper ();
								sequenceHelper.sequenceName = words [1];
								sequencesHelper [currentObjectName + originalSeqName] = sequenceHelper;
							}
						}
					}
				
					JsonSerializer.Array currentFrames;
					// Frames are grouped by object name plus the full sequence name. A new
					// sequence defaults to 30 fps.
					if (currentSequences.ContainsKey (currentObjectName + sequenceName)) 
					{
						currentFrames = currentSequences [currentObjectName + sequenceName];
					} 
					else 
					{
						JsonSerializer sequence = currentSequences2.addItem ();
						sequence.add ("name", sequenceName);	
						sequence.add ("fps", 30);
						currentFrames = sequence.addArray ("frames");
						currentSequences [currentObjectName + sequenceName] = currentFrames;

						// Only the frame that creates a sequence registers it in its camera slot.
						// The helper is always non-null here, because it was created above for any
						// valid camera.
						if (cameraID != -1)
						{
							sequenceHelper.sequences = currentSequences2;
							sequenceHelper.sequencesData [cameraID] = sequence;
						}
					}
		
					JsonSerializer pivot = frame.getObject ("pivot");
					JsonSerializer frameFrame = frame.getObject ("frame");
					JsonSerializer spriteSourceSize = frame.getObject ("spriteSourceSize");
					// When the pivot is missing, the frame is skipped. Its sequence may already
					// have been created by this point.
					if (pivot == null) 
					{
						Debug.LogError ("Pivot is missing: " + currentObjectName);
						continue;
					}

					float fWidth = spriteSourceSize.getFloat ("w", 0);	
					float fHeight = spriteSourceSize.getFloat ("h", 0);
					JsonSerializer currentFrame = currentFrames.addItem ();

					//-- rotated managment
					JsonSerializer sourceSize = frame.getObject ("sourceSize");
					// A rotated frame is marked with r = 1. Its source width and height are
					// swapped to match how the rectangle lies in the atlas.
					if (frame.getBool ("rotated", false)) 
					{
						currentFrame.add ("r", 1);
						float tmp = fWidth;
						fWidth = fHeight;
						fHeight = tmp;
					}

					// Pivot in units of 100 pixels, measured from the trimmed rectangle's left and
					// bottom edges. For example, a source of 200x100 with pivot (0.5, 0) and a
					// trim of x=20, y=10, h=80 gives px = 2*0.5 - 0.2 = 0.8 and py = 0 -
					// (100-80-10)/100 = -0.1.
					float px = (sourceSize.getFloat ("w", 0) / 100f) * pivot.getFloat ("x", 0) - (spriteSourceSize.getFloat ("x", 0) / 100f);
					float py = (sourceSize.getFloat ("h", 0) / 100f) * pivot.getFloat ("y", 0) - ((sourceSize.getFloat ("h", 0) - spriteSourceSize.getFloat ("h", 0) - spriteSourceSize.getFloat ("y", 0)) / 100f);

					currentFrame.add ("px", px);
					currentFrame.add ("py", py);
					currentFrame.add ("w", frameFrame.getFloat ("w", 0) / 100f);
					currentFrame.add ("h", frameFrame.getFloat ("h", 0) / 100f);

					float normalX = frameFrame.getFloat ("x", 0) / textureWidth;
					// V is flipped to a bottom-left origin. For example, a 256-high texture, a
					// rectangle at y=50 and a height of 80 give (256-80-50)/256 ≈ 0.49.
					float normalY = (textureHeight - fHeight - frameFrame.getFloat ("y", 0)) / textureHeight;
					float normalWidth = fWidth / textureWidth;
					float normalHeight = fHeight / textureHeight;
					currentFrame.add ("u", normalX);
					currentFrame.add ("v", normalY);
					currentFrame.add ("cu", normalWidth);
					currentFrame.add ("cv", normalHeight);

					// The frame's rectangle relative to its pivot, from (-px, -py) to (w-px,
					// h-py). The object's minX/minY/maxX/maxY keep the union of all its frames.
					float rectPointsX = -px;
					float rectPointsY = -py;
					float rectPointsMaxX = currentFrame.getFloat ("w", 0) - px;
					float rectPointsMaxY = currentFrame.getFloat ("h", 0) - py;

					// The float extremes act as defaults, so the first frame always sets all four
					// bounds.
					float minX = currentObject.getFloat ("minX", float.MaxValue);
					float minY = currentObject.getFloat ("minY", float.MaxValue);
					float maxX = currentObject.getFloat ("maxX", float.MinValue);
					float maxY = currentObject.getFloat ("maxY", float.MinValue);

					if (minX > rectPointsX) 
					{
						currentObject.add ("minX", rectPointsX);
					}

					if (minY > rectPointsY) 
					{
						currentObject.add ("minY", rectPointsY);
					}

					if (maxX < rectPointsMaxX) 
					{
						currentObject.add ("maxX", rectPointsMaxX);
					}

					if (maxY < rectPointsMaxY) 
					{
						currentObject.add ("maxY", rectPointsMaxY);
					}
				}

				// -- copy cameras 
				var enumerator = sequencesHelper.GetEnumerator ();
				while (enumerator.MoveNext ())
				{
					HashMap<string, SequenceHelper>.Entry enumItem = enumerator.Current as HashMap<string, SequenceHelper>.Entry; 

					// Counts the camera slots that hold a parsed sequence.
					int camerasCount = 0;
					AutoArray<JsonSerializer> cameras = enumItem.Value.sequencesData;
					for (int i = 0; i < cameras.size (); ++i) 
					{
						if (cameras [i] != null) {
							camerasCount++;
						}
					}
						
					// Mirroring runs only when some, but not all eight, directions exist.
					if (camerasCount > 0 && camerasCount < 8) 
					{
						// Mirrored pairs are 1↔3, 0↔4, 5↔7 and 2↔6. A copy is never written back
						// into cameras, so a slot filled here cannot act as a source for a later
						// pair. When both slots of a pair are missing, neither is filled.
						if (cameras [1] == null) 
						{
							copyCameraFlipped (enumItem.Value, cameras, 3, 1);
						}
						if (cameras [0] == null) 
						{
							copyCameraFlipped (enumItem.Value, cameras, 4, 0);
						}
						if (cameras [7] == null) 
						{
							copyCameraFlipped (enumItem.Value, cameras, 5, 7);
						}
						if (cameras [5] == null) 
						{
							copyCameraFlipped (enumItem.Value, cameras, 7, 5);
						}
						if (cameras [4] == null) 
						{
							copyCameraFlipped (enumItem.Value, cameras, 0, 4);
						}
						if (cameras [3] == null) 
						{
							copyCameraFlipped (enumItem.Value, cameras, 1, 3);
						}
						if (cameras [2] == null) 
						{
							copyCameraFlipped (enumItem.Value, cameras, 6, 2);
						}
						if (cameras [6] == null) 
						{
							copyCameraFlipped (enumItem.Value, cameras, 2, 6);
						}						
					}
				}
			}
		}

		/// <summary>
		/// Appends to the helper's sequences a horizontally mirrored copy of camera cameraA, named
		/// for cameraB. It does nothing if cameraA has no sequence.
		/// </summary>
		private static void copyCameraFlipped (SequenceHelper sequenceHelper, AutoArray<JsonSerializer> cameras, int cameraA, int cameraB)
		{
			if (cameras [cameraA] == null) 
			{
				return;
			}

			JsonSerializer sequence = sequenceHelper.sequences.addItem ();
			// For example, base sequence "run" and cameraB 1 give the name "run/1".
			sequence.add ("name", sequenceHelper.sequenceName + "/" + cameraB);
			sequence.add ("fps", cameras [cameraA].getInt ("fps", 0));

			JsonSerializer.Array frames = cameras [cameraA].getArray ("frames");
			JsonSerializer.Array currentFrames = sequence.addArray ("frames");		
			for (int f = 0; f < frames.size (); ++f) 
			{
				JsonSerializer currentFrame = frames.getItem (f);
				JsonSerializer copiedFrame = currentFrames.addItem ();

				float px = currentFrame.getFloat ("px", 0f);
				float width = currentFrame.getFloat ("w", 0f);
				float py = currentFrame.getFloat ("py", 0f);
				float height = currentFrame.getFloat ("h", 0f);
				copiedFrame.add ("w", width);
				copiedFrame.add ("h", height);

				// For a rotated frame, the atlas's horizontal axis runs along v. The flip
				// therefore starts at v + cv and uses a negative cv instead of changing u.
				if (currentFrame.getInt ("r", 0) == 1)  
				{
					copiedFrame.add ("px", width - px);
					copiedFrame.add ("py", py);
					copiedFrame.add ("r", 1);
					copiedFrame.add ("u", currentFrame.getFloat ("u", 0f));
					copiedFrame.add ("v", currentFrame.getFloat ("v", 0f) + currentFrame.getFloat ("cv", 0f));
					copiedFrame.add ("cu", currentFrame.getFloat ("cu", 0f));
					copiedFrame.add ("cv", -currentFrame.getFloat ("cv", 0f));
				} 
				else 
				{
					// The pivot is mirrored within the frame width. Sampling starts at u + cu with
					// a negative cu, so the texture is read right to left. For example, u=0.2 and
					// cu=0.1 become u=0.3 and cu=-0.1.
					copiedFrame.add ("px", width - px);
					copiedFrame.add ("py", py);			
					copiedFrame.add ("u", currentFrame.getFloat ("u", 0f) + currentFrame.getFloat ("cu", 0f));
					copiedFrame.add ("v", currentFrame.getFloat ("v", 0f));
					copiedFrame.add ("cu", -currentFrame.getFloat ("cu", 0f));
					copiedFrame.add ("cv", currentFrame.getFloat ("cv", 0f));
				}
			}
		}

		/// <summary>
		/// Returns -1 whenever ParseToInt throws, so a segment that is not a number simply means no
		/// camera.
		/// </summary>
		private static int parseCamera (string sequenceNamePart)
		{
			try
			{
				return sequenceNamePart.ParseToInt ();
			}
			catch(Exception)
			{				
			}

			return -1;
		}

		/// <summary>
		/// Writes a meshAnimator file for a JSON source. Only JSON with a "meta" object is
		/// converted; any other JSON still produces a file with an empty objects array.
		/// </summary>
		public static void importMeshAnimatorFromJSONs (string jsonFile)
		{
			string filePath = System.IO.Path.GetDirectoryName (jsonFile);
			string fileName = System.IO.Path.GetFileNameWithoutExtension (jsonFile);
			string outputFile = filePath + "/" + fileName + "MA.txt";
			if (System.IO.File.Exists (outputFile)) 
			{
				System.IO.File.Delete (outputFile);
			}	
			
			TextFile jsonTextFile = new TextFile (jsonFile, Encoding.ASCII);
			string fileString = jsonTextFile.read ();

			JsonSerializer json = new JsonSerializer ();
			json.unSerialize (fileString);

			JsonSerializer serializer = new JsonSerializer ();
			serializer.add ("atlas", fileName); 
			serializer.add ("ver", "1.0");
			serializer.add ("format", "meshAnimator");
			JsonSerializer.Array objects = serializer.addArray ("objects");
			
			if (json.getObject ("meta") != null) 
			{
				importMeshAnimatorFromJSON_TexturePacker (jsonFile, json, objects);
			}

			TextFile outputTEXT = new TextFile (outputFile);
			outputTEXT.write (serializer.serializeWithoutIndent ().Replace ("\n", string.Empty).Replace ("\r", string.Empty));
		}

		#endregion

		#region Animator Atlases

		/// <summary>
		/// Adds one entry to atlasesArray for a generated text file: the file's folder relative to
		/// localePath, followed by the atlas name.
		/// </summary>
		private static void processMeshAnimatorFile (string txtFile, string localePath, JsonSerializer.Array atlasesArray)
		{
			TextFile file = new TextFile (txtFile);
			string fileString = file.read ();
			JsonSerializer json = new JsonSerializer ();
			json.unSerialize (fileString);
			
			// Skips the file when getString returns null for any of the header keys.
			if (json.getString ("atlas", string.Empty) == null || json.getString ("ver", string.Empty) == null || 
			    json.getString ("format", string.Empty) == null) 
			{
				return; 
			}

			string atlasName = json.getString ("atlas", string.Empty);
			// Without an atlas name, the file name minus its last two characters is used. For
			// example, "heroMA" becomes "hero".
			if (string.IsNullOrEmpty (atlasName))
			{
				atlasName = Path.GetFileNameWithoutExtension (txtFile);
				atlasName = atlasName.Substring (0, atlasName.Length - 2);
			}

			// For example, localePath "Assets/Resources/EN" and the file
			// "Assets/Resources/EN/Animation/hero/heroMA.txt" with atlas "hero" give
			// "Animation/hero/hero".
			string path = Path.GetDirectoryName (txtFile).Replace ("\\", "/").Replace (localePath + "/", string.Empty) + "/" + atlasName;
			JsonSerializer atlasName_Path = atlasesArray.addItem ();
			atlasName_Path.add ("path", path);
		}

		#endregion

		#region Import Spline Animator

		/// <summary>
		/// Adds a "points" array of keyframes to an image from the "pos" children of movingPart.
		/// Positions are made relative to the pivot of the node on top of myNodesStack, not of
		/// serializer itself.
		/// </summary>
		private static void importSplineAnimatorFromXMLsMovingPart (JsonSerializer serializer, XmlNode movingPart, Texture2D tex)
		{
			JsonSerializer.Array movingParts = serializer.addArray ("points");

			XmlNodeList xmlNodeList = movingPart.ChildNodes;

			for(int i = 0; i < xmlNodeList.Count; i++)
			{
				XmlNode node = xmlNodeList.Item(i);

				//-- transformations
				if (node.Name == "pos")
				{
					// For a top-level animation, which has no "h", pivotY comes out as -py. For
					// example, a pivotY attribute of 50 is stored as py = -0.5 and read back here
					// as 0.5.
					JsonSerializer parent = myNodesStack.peek();
					float pivotX = parent.getFloat("px", 0f);
					float pivotY = parent.getFloat("h", 0f) - parent.getFloat("py", 0f);
					float px = parent.getFloat("ox", 0f);
					float py = parent.getFloat("oy", 0f);

					JsonSerializer currentFrame = movingParts.addItem ();
					
					if(node.Attributes["time"] != null && !string.IsNullOrEmpty (node.Attributes["time"].Value))
					{
						currentFrame.add ("t", node.Attributes["time"].Value.ParseToFloat ());
					}
	
					//-- Offset Changes
					if(node.Attributes["x"] != null && !string.IsNullOrEmpty (node.Attributes["x"].Value))
					{
						// A missing x or y attribute counts as 0 and still yields an offset point.
						// The Y axis is inverted, because the source measures y downwards.
						currentFrame.add ("x", (node.Attributes["x"].Value.ParseToFloat () / 100f) - pivotX - px);
					}
					else
					{
						currentFrame.add ("x", -pivotX - px);
					}

					if(node.Attributes["y"] != null && !string.IsNullOrEmpty (node.Attributes["y"].Value))
					{
						currentFrame.add ("y", -(node.Attributes["y"].Value.ParseToFloat () / 100f) + pivotY + py);
					}
					else
					{
						currentFrame.add ("y", pivotY + py);
					}

					//-- Transformations (angle, scale, alpha)
					if(node.Attributes["angle"] != null && !string.IsNullOrEmpty (node.Attributes["angle"].Value))
					{
						// The angle is read in radians, negated for the flipped Y axis and
						// converted to degrees. For example, 1.5708 becomes about -90.
						currentFrame.add ("r", -node.Attributes["angle"].Value.ParseToFloat () * Mathf.Rad2Deg);
					}

					if(node.Attributes["scaleX"] != null && !string.IsNullOrEmpty (node.Attributes["scaleX"].Value))
					{
						currentFrame.add ("sX", node.Attributes["scaleX"].Value.ParseToFloat ());
					}

					if(node.Attributes["scaleY"] != null && !string.IsNullOrEmpty (node.Attributes["scaleY"].Value))
					{
						currentFrame.add ("sY", node.Attributes["scaleY"].Value.ParseToFloat ());
					}
									
					if(node.Attributes["alpha"] != null && !string.IsNullOrEmpty (node.Attributes["alpha"].Value))
					{
						currentFrame.add ("a", node.Attributes["alpha"].Value.ParseToFloat ());
					}
				}
				else if (node.Name == "movingPart")
				{
					// For a nested movingPart child, the current image is pushed as the parent
					// that pos entries read their pivot from. The animation pass then runs over
					// the current moving part's children and adds an images array to this image.
					myNodesStack.push(serializer);
					importSplineAnimatorFromXMLsAnimation(serializer, movingPart, tex);
					myNodesStack.pop();
				}
			}
		}

		/// <summary>
		/// Adds an "images" array to jsonAnimation with one entry per movingPart child. Each entry
		/// holds its texture rectangle, its pivot offset and its transform, and then gets its
		/// keyframes.
		/// </summary>
		private static void importSplineAnimatorFromXMLsAnimation (JsonSerializer jsonAnimation, XmlNode animation, Texture2D tex)
		{
			JsonSerializer.Array images = jsonAnimation.addArray ("images");

			XmlNodeList xmlNodeList = animation.ChildNodes;

			for(int i = 0; i < xmlNodeList.Count; i++)
			{
				XmlNode node = xmlNodeList.Item(i);

				if (node.Name == "movingPart")
				{	
					JsonSerializer img = images.addItem ();
	
					float tx = 0;
					float ty = 0;
					float tw = 0;
					float th = 0;
					float pivotX = 0;
					float pivotY = 0;

					// The texture attribute holds six ":"-separated numbers: x, y, width and
					// height in the atlas, then pivot X and Y. Without the attribute, all six stay
					// 0.
					if(node.Attributes["texture"] != null)
					{
						string[] texture = node.Attributes["texture"].Value.Split(':');

						tx = texture[0].ParseToFloat() ;
						ty = texture[1].ParseToFloat() ;
						tw = texture[2].ParseToFloat() ;
						th = texture[3].ParseToFloat() ;
						pivotX = texture[4].ParseToFloat() ;
						pivotY = texture[5].ParseToFloat() ;
					}

					img.add ("ox", pivotX / 100f);
					img.add ("oy", pivotY / 100f);

					if(node.Attributes["name"] != null && !string.IsNullOrEmpty (node.Attributes["name"].Value))
					{
						img.add ("name", node.Attributes["name"].Value);
					}

					if(node.Attributes["moving_type"] != null && !string.IsNullOrEmpty (node.Attributes["moving_type"].Value))
					{
						img.add ("type", node.Attributes["moving_type"].Value);
					}
					if(node.Attributes["order"] != null && !string.IsNullOrEmpty (node.Attributes["order"].Value))
					{
						img.add ("order", node.Attributes["order"].Value.ParseToInt ());
					}

					// -- transform
					if(node.Attributes["centerX"] != null && !string.IsNullOrEmpty (node.Attributes["centerX"].Value))
					{
						img.add ("px", (node.Attributes["centerX"].Value.ParseToFloat () / 100f) - (pivotX / 100f));
					}
					else
					{
						img.add ("px", -(pivotX / 100f));
					}
	
					if(node.Attributes["centerY"] != null && !string.IsNullOrEmpty (node.Attributes["centerY"].Value))
					{
						// Y is flipped inside the rectangle, so a center at the top edge (centerY
						// 0) gives th/100 plus the pivot offset.
						img.add ("py", (th / 100f) - (node.Attributes["centerY"].Value.ParseToFloat () / 100f) + (pivotY / 100f));
					}
					else
					{
						img.add ("py", (th / 100f) + (pivotY / 100f));
					}

					img.add ("w", tw / 100f);
					img.add ("h", th / 100f);
	
					// Normalised against the loaded texture's size, with v measured from the
					// bottom as in the TexturePacker import.
					float normalX = tx / tex.width;
					float normalY = (tex.height - th - ty) / tex.height;
					float normalWidth = tw / tex.width;
					float normalHeight = th / tex.height;
					img.add ("u", normalX);
					img.add ("v", normalY);
					img.add ("cu", normalWidth);
					img.add ("cv", normalHeight);
	
					importSplineAnimatorFromXMLsMovingPart(img, node, tex);
				}
			}
		}

		/// <summary>
		/// A shared parent chain for the spline import. Each push in this class is matched by a pop
		/// right after the recursive call.
		/// </summary>
		private static FiniteStack<JsonSerializer> myNodesStack = new FiniteStack<JsonSerializer>(uint.MaxValue);

		/// <summary>
		/// Converts an aml file into a splineAnimator file. It needs a texture with the same name,
		/// in the same folder, that the resource manager can load.
		/// </summary>
		public static void importSplineAnimatorFromXMLs (string localePath, string xmlFile)
		{
			string filePath = System.IO.Path.GetDirectoryName (xmlFile);
			string fileName = System.IO.Path.GetFileNameWithoutExtension (xmlFile);
			string outputFile = filePath + "/" + fileName + "MA.txt";
			if (System.IO.File.Exists (outputFile)) 
			{
				System.IO.File.Delete (outputFile);
			}	
		
			// The texture path is made relative to localePath before lookup.
			string path = filePath.Replace(localePath + "/", string.Empty);
			Texture2D tex = Core.resourceManager.getCommonResource<Texture2D>(Str.create(path + "/" + fileName)).resObject;			
			
			TextFile xmlTextFile = new TextFile (xmlFile, Encoding.ASCII);
			string fileString = xmlTextFile.read ();

			XmlDocument document=new XmlDocument();
			document.LoadXml(fileString);

			// Without a "root" element, no output is written. Any earlier output has already been
			// deleted at this point.
			XmlNodeList xmlNodeList = document.GetElementsByTagName ("root");
			if (xmlNodeList == null || xmlNodeList.Count == 0) 
			{
				return;
			}

			JsonSerializer serializer = new JsonSerializer ();
			serializer.add ("atlas", fileName);
			serializer.add ("ver", "1.0");
			serializer.add ("format", "splineAnimator");
			JsonSerializer.Array jsonAnimations = serializer.addArray ("animations");
			
			XmlNodeList root = xmlNodeList.Item(0).ChildNodes;

			for(int i = 0; i < root.Count; i++)
			{
				XmlNode node = root.Item(i);

				if (node.Name == "Animation")
				{	
					JsonSerializer animation = jsonAnimations.addItem ();

					// An Animation node must have both "id" and "time" attributes. Pivot
					// attributes are optional and are scaled by 1/100, with Y negated.
					animation.add ("name", node.Attributes["id"].Value);
					animation.add ("t", node.Attributes["time"].Value.ParseToFloat ());

					if(node.Attributes["pivotX"] != null && !string.IsNullOrEmpty (node.Attributes["pivotX"].Value))
					{
						animation.add ("px", node.Attributes["pivotX"].Value.ParseToFloat () / 100f);
					}

					if(node.Attributes["pivotY"] != null && !string.IsNullOrEmpty (node.Attributes["pivotY"].Value))
					{
						animation.add ("py", -node.Attributes["pivotY"].Value.ParseToFloat () / 100f);
					}

					// The animation is the parent that its top-level moving parts' points read
					// their pivot from.
					myNodesStack.push(animation);
					importSplineAnimatorFromXMLsAnimation(animation, node, tex);
					myNodesStack.pop();
				}
			}

			TextFile outputTEXT = new TextFile (outputFile);
			// Unlike the mesh imports, the output keeps whatever line breaks serialize produces.
			outputTEXT.write (serializer.serialize ());
		}

		#endregion

		/// <summary>
		/// Binds the file and target array to a delegate, so processing can run after the main
		/// pass.
		/// </summary>
		private static @async.VoidDelegate createDelegate(string f, string localePath, JsonSerializer.Array atlasesArray)
		{
			return delegate()
			{
				processMeshAnimatorFile (f, localePath, atlasesArray);
			};
		}
	
		/// <summary>
		/// Rebuilds the index of every atlas text file under path and writes it as
		/// engineMeshAnimator.txt when global is set, otherwise as meshAnimator.txt.
		/// </summary>
		private static void prepareMeshAnimatorTxt (string path, string localePath, bool global)
		{
			JsonSerializer serializer = new JsonSerializer ();
			JsonSerializer.Array atlasesArray = serializer.addArray ("atlases");
			List<@async.VoidDelegate> delayedActions = new List<@async.VoidDelegate> ();

			string[] files = System.IO.Directory.GetFiles (path, "*.txt", System.IO.SearchOption.AllDirectories);
			for (int i = 0; i < files.Length; ++i) 
			{
				// Both names are checked because Contains is case-sensitive, and
				// "engineMeshAnimator.txt" does not contain "meshAnimator.txt".
				if (!files [i].Contains ("meshAnimator.txt") && !files [i].Contains ("engineMeshAnimator.txt"))
				{
					string file = files [i].Replace ("\\", "/");
					// Files under the custom animation folder are deferred, so their entries come
					// after all others in the atlases array.
					if (!file.StartsWith ("Assets/Resources/Common/Animation/custom"))
					{
						processMeshAnimatorFile (file, localePath, atlasesArray);
					} 
					else 
					{
						delayedActions.Add(createDelegate(file, localePath, atlasesArray));
					}
				}
			}

			// do delayed actions
			for(int i = 0; i < delayedActions.Count; ++i)
			{
				@async.VoidDelegate action = delayedActions[i];
				action.Invoke ();
			}

			// write atlasses
			string globalFile;
			if (global) 
			{
				globalFile = "/engineMeshAnimator.txt";
			} 
			else 
			{
				globalFile = "/meshAnimator.txt";
			}
			string TXTfile = path + globalFile;
			if (System.IO.File.Exists (TXTfile)) 
			{
				System.IO.File.Delete (TXTfile);
			} 
			TextFile atlasesTXT = new TextFile (TXTfile);
			atlasesTXT.write (serializer.serialize ());
		}

		/// <summary>
		/// Converts every source file under localePath/Animation, when processSources is set, and
		/// then always rebuilds that folder's index. A missing folder only logs a warning.
		/// </summary>
		private static void importAnimation (string localePath, bool global, bool processSources = true)
		{
			string path = localePath + "/Animation";
			if (!System.IO.Directory.Exists (path))
			{
				Debug.LogWarning ("AnimatorImporter, folder does not exist: " + path);
				return;
			}

			// Extensions are matched case-sensitively. Any other file is ignored here, but .txt
			// files are still indexed afterwards.
			if (processSources)
			{
				string[] files = System.IO.Directory.GetFiles (path, "*.*", System.IO.SearchOption.AllDirectories);
				for (int i = 0; i < files.Length; ++i) 
				{
					string file = files [i];
					if (file.EndsWith (".lua")) 
					{
						importMeshAnimatorFromLua (file);
					} 
					else if (file.EndsWith (".tpsheet")) 
					{
						importMeshAnimatorFromTPSheet (file);
					} 
					else if (file.EndsWith (".json")) 
					{
						importMeshAnimatorFromJSONs (file);
					}
					else if (file.EndsWith (".aml")) 
					{
						importSplineAnimatorFromXMLs (localePath, file);
					}
				}
			}

			prepareMeshAnimatorTxt (path, localePath, global);
		}

		/// <summary>
		/// Processes each top-level folder of Assets/Resources with a non-global index, then each
		/// top-level folder of Assets/Engine/Resources with the engine index.
		/// </summary>
		public static void importAnimation (bool processSources = true)
		{
			// localized files
			string[] resource = System.IO.Directory.GetDirectories ("Assets/Resources", "*.*", System.IO.SearchOption.TopDirectoryOnly);
			if (resource != null) 
			{
				for (int folder = 0; folder < resource.Length; ++folder) 
				{
					string path = resource [folder].Replace ("\\", "/");
					importAnimation (path, false, processSources);
				}
			}

			// engine files
			string[] engine_resource = System.IO.Directory.GetDirectories ("Assets/Engine/Resources", "*.*", System.IO.SearchOption.TopDirectoryOnly);
			if (engine_resource != null) 
			{
				for (int folder = 0; folder < engine_resource.Length; ++folder) 
				{
					string path = engine_resource [folder].Replace ("\\", "/");
					importAnimation (path, true, processSources);
				}
			}
		}
	}
}
