// Replaces the maker's Revit helper library (Welvidor.RevitAPI.ExtStorage): the extensible-storage schemas the helpers keep data in.
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB.ExtensibleStorage;

namespace Welvidor.RevitAPI.ExtStorage;

public static partial class CSchemaFactory
{
	/// <summary>The schema of element settings: one map of text values by name.</summary>
	public static readonly Guid SchemaId_ElementSettings = new Guid("57454c56-4553-4554-5449-4e4753000001");

	internal const string ValuesField = "Values";

	/// <summary>The schema of the id, made when the session does not have it yet.</summary>
	public static Schema GetSchema(Guid schemaId)
	{
		Schema schema = Schema.Lookup(schemaId);
		if (schema != null)
			return schema;
		SchemaBuilder builder = new SchemaBuilder(schemaId);
		builder.SetSchemaName("ElementSettings");
		builder.AddMapField(ValuesField, typeof(string), typeof(string));
		return builder.Finish();
	}
}
