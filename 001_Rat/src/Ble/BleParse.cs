/*
 * Builds a set of named model objects from a token stream read out of a text file, using
 * whitespace and punctuation as separators. Construction parses everything at once: an optional
 * "#bbox" header is skipped, then one object is parsed per "[Object]" section and stored under the
 * name it reports. After that the class is a lookup facade, because nearly every query or builder
 * takes an object name and forwards to that object. An unknown name throws KeyNotFoundException
 * from the dictionary indexer, except in CreateMeshSource, which catches it.
 */
using System;
using System.Collections.Generic;

using Sce.PlayStation.Core;

namespace Rat.Ble
{
	public class BleParseOption
	{
		public string SourcePath="";
		public Vector3 Offset = new Vector3();
		public bool ConvertAxis = true;
	}
	
	public class BleModel
	{
		private BleParseOption parseOption;

		private Dictionary<string, BleObject> bleObjects = new Dictionary<string, BleObject>();

		public BleModel( string fullPath, BleParseOption newOption)
		{
			parseOption = newOption;
			
			// These characters are passed to the reader as its token separators, so brackets,
			// commas, colons and semicolons never show up in the tokens.
			char[] split={' ', '\n', '\r', '\t', '(', ')', ',', ':', ';'};
			Fil.FileReader reader = new Fil.FileReader( fullPath, split);
			this.parse( reader);
		}
		
		public void CreateModelPackage( out Mdl.ModelPackage dst)
		{
			dst = new Mdl.ModelPackage();
			int i=0;
			// The array has one slot per stored object and is filled in the dictionary's
			// enumeration order.
			dst.Models = new Mdl.Model3D[bleObjects.Keys.Count];
			
			foreach( string objName in bleObjects.Keys)
			{
				Mdl.Model3D newModel;
				bleObjects[objName].CreateModel( out newModel);
				dst.Models[i] = newModel;
				i++;
			}
		}
		
		public List<string> GetObjectNames()
		{
			List<string> retArr = new List<string>();
			foreach( string objName in bleObjects.Keys)
			{
				retArr.Add( objName);
			}
			return( retArr);
		}
		
		public List<string> GetDrawableObjectNames()
		{
			List<string> retArr = new List<string>();
			foreach( string objName in bleObjects.Keys)
			{
				// Each object decides for itself whether it is drawable, so this list can be
				// shorter than GetObjectNames.
				if( bleObjects[objName].IsDrawable() )
				{
					retArr.Add( objName);
				}
			}
			return( retArr);
		}
		
		public List<string> GetMaterialNames( string objectName)
		{
			return( bleObjects[objectName].GetMaterialNames() );
		}
		
		public bool HasTexutureAlpha( string objectName)
		{
			return( bleObjects[objectName].HasTextureAlpha() );
		}
		
		public bool HasVertexAlpha( string objectName)
		{
			return( bleObjects[objectName].HasVertexAlpha() );
		}
		
		public void CreateTriangles( ref List<float> dst, string objName, string materialName)
		{
			bleObjects[objName].CreateTriandles( ref dst, materialName);
		}
		
		public void CreateMeshSource( ref Gra.MeshSource dst, string objName, string newMeshID, Gra.VertexSet vSet)
		{
			// Any exception here is swallowed, including one for an unknown object name. A garbage
			// collection is forced and an error message is queued instead of rethrowing.
			try
			{
				bleObjects[objName].CreateMeshSource( ref dst, newMeshID, vSet);
			}
			catch
			{
				GC.Collect();
				Err.ErrorManager.Enqueue("create msource err.");
			}
		}
		
		public int GetFaceCount( string objName)
		{
			return( bleObjects[objName].GetFaceCount());
		}
		
		public void GetActionNames( out List<string> dst, string objName)
		{
			bleObjects[objName].GetActionNames( out dst);
		}
		public int GetActionCount( string objName)
		{
			return( bleObjects[objName].GetActionCount());
		}
		public void CreateMotion( out Mot.Motion dst, string objName, string bleActionName, string newMotionName)
		{
			bleObjects[objName].CreateMotion( out dst, bleActionName, newMotionName);
		}
		
		public void CreateArmature( out Mot.Armature dst, string objName, string newArmatureName)
		{
			bleObjects[objName].CreateArmature( out dst, newArmatureName);
		}
		
		public Vector3 GetMinPos( string objName)
		{
			return( bleObjects[objName].GetMinPos());
		}
		public Vector3 GetMaxPos( string objName)
		{
			return( bleObjects[objName].GetMaxPos());
		}

		private void parse( Fil.FileReader fReader)
		{
			// The first two tokens are consumed unconditionally before the header check.
			fReader.ReadNext();
			fReader.ReadNext();
			if( fReader.Get() == "#bbox")
			{
				parseTopBbox( fReader);
			}

			// Each object's Parse must leave the reader on the next section marker. If it did not
			// advance, this loop would never end.
			while( fReader.Get() == "[Object]")
			{
				BleObject newObject = new BleObject();
				newObject.Parse( fReader, parseOption);
				// A second object with the same name makes Dictionary.Add throw ArgumentException,
				// which aborts construction.
				bleObjects.Add( newObject.GetName(), newObject);
			}
		}
		
		private void parseTopBbox( Fil.FileReader fReader)
		{
			if( fReader.Get() == "#bbox")
			{
				// Exactly eight tokens after the header are skipped, so the bounds values are
				// discarded rather than stored.
				fReader.ReadNext();//min
				fReader.ReadNext();//x
				fReader.ReadNext();//?
				fReader.ReadNext();//max
				fReader.ReadNext();//x
				fReader.ReadNext();//?
				fReader.ReadNext();//?
				fReader.ReadNext();// separator
			}
		}

	}
}
