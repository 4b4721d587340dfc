/*
 * Packs a set of PNG textures into one 1024 by 1024 atlas, then writes the image, a JSON table of
 * each image's rectangle and a generated enum of the image names. Files come either from addFile
 * or from processFolders, which scans each folder added by addPath. For folder entries to count,
 * processFolders must run before createAtlas.
 */
using ni.io.file;
using ni.serialization;
using ni.utils.str;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using ni.utils.generators;

namespace ni.tex 
{
	public class AtlasPacker 
	{
		List<string> myFolders = new List<string>();
		List<string> myFiles = new List<string>();

		public AtlasPacker ()
		{
		}

		public void addPath( string folder )
		{
			myFolders.Add( folder );
		}

		public void addFile( string file )
		{
			myFiles.Add( file );
		}

		public void processFolders()
		{
			for( int i = 0; i < myFolders.Count; i++ )
			{
				// Recursively gathers every .png under the folder into myFiles, alongside files
				// added directly.
				ni.io.file.FileUtils.getFiles( myFiles, myFolders[i], "*.png", SearchOption.AllDirectories );
			}
		}

		public void createAtlas( string destinationPath, string atlasName )
		{
			string[] imageNames = new string[ myFiles.Count ];
			Texture2D[] textures = new Texture2D[ myFiles.Count ];
			for( int i = 0; i < myFiles.Count; i++ )
			{
				string file = myFiles[i];
				string tmpBasePath = Path.GetDirectoryName( file );
				// Every file must live below Assets/Resources/Common/, because the prefix is cut
				// off by length to form the resource path. For example,
				// Assets/Resources/Common/ui/icons/btn.png loads ui/icons/btn. A file directly in
				// Common has a directory one character shorter than the prefix, which makes
				// Substring throw.
				tmpBasePath = tmpBasePath.Substring( "Assets/Resources/Common/".Length );
				string textureName = Path.GetFileNameWithoutExtension( file );
				imageNames[ i ] = textureName;
				textures[ i ] = Core.resourceManager.getResource<Texture2D>( Str.create( tmpBasePath + "/" + textureName ) ).resObject;
			}

			JsonSerializer serlzr = new JsonSerializer();
			JsonSerializer.Array uvs = serlzr.addArray( "uv", null );
			Texture2D atlas = new Texture2D( 1024, 1024 );
			// Uses zero padding and a 1024 maximum size. Unity returns one rect per texture, in
			// the same order and in normalized UV coordinates, so rects[i] belongs to
			// imageNames[i].
			Rect[] rects = atlas.PackTextures( textures, 0, 1024 );
			atlas.name = atlasName;

			atlas.Apply();
			for( int i = 0; i < rects.Length; i++ )
			{
				Rect rect = rects[i];
				JsonSerializer uvSRLZ = uvs.addItem();
				// Each uv entry records the image name and its UV rect as x, y, w and h.
				uvSRLZ.add( "n", imageNames[ i ] );
				uvSRLZ.add( "x", rect.x );
				uvSRLZ.add( "y", rect.y );
				uvSRLZ.add( "w", rect.size.x );
				uvSRLZ.add( "h", rect.size.y );
				Debug.LogError( string.Empty + imageNames[ i ] + " : x = " + rect.x + " y = " + rect.y + " w = " + rect.size.x + " h = " + rect.size.y );
			}

			TextFile txtFile = new TextFile( destinationPath + "/" + atlas.name + ".txt" );
			txtFile.write( serlzr.serializeWithoutIndent() );

			// The enum members come from the image names, in atlas order.
			EnumGenerator.generateEnum( "AtlasEnum", "SandboxAtlasEnum", imageNames );

			// The PNG and the .txt share atlasName as their file name inside destinationPath.
			var fs = new FileStream( destinationPath + "/" + atlas.name + ".png", FileMode.Create );
			var bw = new BinaryWriter( fs );
			bw.Write( atlas.EncodeToPNG() );
			bw.Close();
			fs.Close();
		}
	}
}
