/*
 * Serves as the base for objects placed on a map and built from JSON nodes. CreateMapObject
 * instantiates each type deriving from MapObject in the executing assembly. The first one that
 * accepts the node receives the data, loads from the node and gets the style. Show and Hide
 * forward to the owning module. The mode classes alias several names to the same integers.
 */
using UnityEngine;
using System.Reflection;
using System.Linq;

using SimpleJSON;

public abstract class MapObject{

	public DataNode Data{ get; set; }
	public AMapModule RefModule{get; protected set;}
	public float LastTimeShow{get;set;}
	public bool Show3D {get; set;}
	public Vector3 WorldCoordinates {get;set;} = Vector3.zero;

	public GPSCoords GPSCoord {get; protected set;}

	/// <summary>
	/// Key and value names used by GeoJSON features.
	/// </summary>
	public const string  cGeometryTag = "geometry", 
						cCoordinatesTag = "coordinates",
						cPropertiesTag = "properties",
						cTypeTag = "type",
						cType_Feature = "Feature",
						cType_Point = "Point";
	public GameObject gameObject {	get{return mGO;}}

	protected GameObject mGO;
	protected Style mStyle;

	public static MapObject CreateMapObject(JSONNode pNode, DataNode pAssociatedData, Style pStyle)
	{
		if(pNode == null || pAssociatedData == null) return null;
		// Select is lazy, so instances are created one by one and enumeration stops at the first
		// match.
		var objectTypes = 	(from t in Assembly.GetExecutingAssembly().GetTypes()
			where typeof(MapObject).IsAssignableFrom(t) && t != typeof(MapObject)
			select t).Select(t => System.Activator.CreateInstance(t) as MapObject);

		var node = pNode;
		if(node == null)
		{
			return null;
		}

		foreach(var o in objectTypes)
		{
			if(o != null && o.JSONNodeIsValidToCreateInstance(node))
			{
				o.Data = pAssociatedData;
				// A failure in LoadObject returns null rather than trying the remaining types.
				try{
					o.LoadObject(node);
					}
				catch
				{
					Debug.LogError("Fail to load map object : "+pAssociatedData.Name);
					return null;
				}
				// The style is set only after loading succeeds, so LoadObject runs with mStyle
				// still unset.
				o.mStyle = pStyle;
				return o;
			}
			if(o == null)
			{
				Debug.LogWarning("the object isn't a 'MapObject' : "+o);
			}
		}

		return null;
	}

	public abstract bool JSONNodeIsValidToCreateInstance(JSONNode pRoot);

	public abstract void LoadObject(JSONNode pRoot);

	public abstract GameObject CreateGameObject(AMapModule module, string pLanguage = "fr");

	public abstract Vector3 GetCamPositionToViewObject(string url);
	public abstract Vector3 GetCamPositionToViewObject();

	public void Show()
	{
		

		{
			if(RefModule != null)
			RefModule.Show(Data);
		}
	}

	public void Hide()
	{
		{
			if(RefModule != null)
			RefModule.Hide(Data);
		}
	}

	public abstract void SetMode(int mode);

	/// <summary>
	/// Names sharing a value are interchangeable, e.g. Idle and normal are both 0, Hidden and
	/// Disabled both 2.
	/// </summary>
	public static class Mode { public const int normal = 0, Idle = 0, selected = 1, Selected = 1, Hidden = 2, Disabled = 2, Running = 3, Simulation = 3; }
	public static class ModeEnum { public const int Default = Mode.normal, Highlight = Mode.selected; }
	public static class Highlight { public const int NONE = Mode.normal, SEMI = Mode.selected; }
}
