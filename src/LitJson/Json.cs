/*
 * Declares the writer-state enum and the IJsonWrapper contract. An IJsonWrapper can act as a list,
 * a dictionary or an ordered dictionary. It reports which JSON type it holds, gets and sets that
 * value as bool, double, int, long or string, and writes itself as JSON.
 */
#region Using Directives

using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using UnityEngine;

#endregion


namespace LitJson
{
	internal enum Condition
	{
		InArray,
		InObject,
		NotAProperty,
		Property,
		Value
	}

	public interface IJsonWrapper : IList, ICollection, IDictionary, IEnumerable,
			IOrderedDictionary
	{
		bool IsArray { get; }
		bool IsBoolean { get; }
		bool IsDouble { get; }
		bool IsInt { get; }
		bool IsLong { get; }
		bool IsObject { get; }
		bool IsString { get; }

		bool	GetBoolean ();
		double	GetDouble ();
		int		GetInt ();
		JsonType GetJsonType ();
		long	GetLong ();
		string	GetString ();

		void	SetBoolean (bool val);
		void	SetDouble (double val);
		void	SetInt (int val);
		void	SetJsonType (JsonType type);
		void	SetLong (long val);
		void	SetString (string val);

		string	ToJson ();
		void	ToJson (JsonWriter writer);
	}
}
