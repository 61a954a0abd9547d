/*
 * Provides a base for enum-like value objects. Each subclass exposes public static fields of its
 * own type, and each instance carries a string value, a data type, a description, a template and
 * an optional parent. GetAll walks those static fields by reflection to list every entry. Equality
 * and ordering rely on the Value string, with equality also requiring the same runtime type.
 * Subclasses supply a class name, an enumeration kind and a menu kind.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

public abstract class InfosEnum: IComparable {
	/// <summary>
	/// Type d'enumeration.
	/// </summary>
	public enum InfosType
	{
		String, 
		Float,
		Integer,
		Image,
		Color,
		ImageArray,
		StringArray,
		FloatArray,
		Node,
		NodeArray,
		Vector2,
		Vector3,
		Vector4,
		Boolean,
		Video,
		Font,
		Mesh
	}

	public enum EnumerationType
	{
		Data,
		Style,
		Config
	}

	public enum Template
	{
		Jalrobex,
		Departemental,
		Evlalin,
		Valvovo,
		Brirelio,
		All
	}

	public enum MenuType 
	{
		TemplateRoot,
		Module,
		Main,
		Popup,
		MenuItem,
		Breadcrumb,
		MapObject,
		Other
	}


	#region Getters & Setters

	public string Value { get; private set;}
	public InfosType Type { get; private set;}
	public string Description { get; private set; }
	public Template RefTemplate { get; private set;}
	public InfosEnum Parent;

	#endregion

	

	protected InfosEnum(string name, InfosType type, string desc, Template template, InfosEnum pParent = null)
	{
		Value = name;
		Type = type;
		Description = desc;
		Parent = pParent;
		RefTemplate = template;
	}

	public abstract string GetRefClassName();

	public abstract EnumerationType GetEnumType();

	public abstract MenuType GetMenuType();

	public override string ToString ()
	{
		return Value;
	}
	
	public static IEnumerable<T> GetAll<T>() where T : InfosEnum
	{
		// DeclaredOnly skips inherited fields, so only entries declared on T itself are returned.
		// Every public static field declared on T must hold a T, or Cast fails during enumeration.
		return typeof(T).GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.DeclaredOnly).Select(f => f.GetValue(null)).Cast<T>();
	}

	public override bool Equals(object obj)
	{
		InfosEnum otherInfo = obj as InfosEnum;

		if(otherInfo == null)
		{
			return false;
		}

		// Two entries from different subclasses with the same Value are not equal.
		bool res = GetType().Equals(obj.GetType());
		res &= Value.Equals(otherInfo.Value);
		return res;
	}

	public int CompareTo(object other)
	{
		// A null argument or one that is not an InfosEnum throws instead of returning an order.
		return Value.CompareTo(((InfosEnum)other).Value);
	}

	public override int GetHashCode ()
	{
		return base.GetHashCode ();
	}
}
