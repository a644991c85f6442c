using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;

public class JSONTools {
	private const string INDENT_STRING = "    ";
	
	// read in JSON into a list, handling either strings or already parsed arrays
	public static List<object> ReadList( object obj ) 
	{
		if (obj != null) 
		{
			if ( obj.GetType() == typeof(string) ) 
			{
				return MiniJsonEL.Json.Deserialize( obj as string ) as List<object>;
			}
			return obj as List<object>;
		}
		return null;
	}
	
	//read an object and return it as an int
	public static int ReadInt( object obj ) {
		if (obj != null) {
			if (obj.GetType() == typeof(long) ) {
				long l = (long)obj;
				return (int)l;
			} else if (obj.GetType() == typeof(int) ) {
				return (int)obj;
			} else if (obj.GetType() == typeof(string)) {
				int i = 0;
				bool val = int.TryParse(obj.ToString(), out i);
				if (val) {
					return i;
				}
			}
		}
		return 0;
	}
	
	//read an object and return it as an uint
	public static uint ReadUInt( object obj ) {
		if (obj != null) {
			if (obj.GetType() == typeof(ulong) ) {
				ulong l = (ulong)obj;
				return (uint)l;
			} else if (obj.GetType() == typeof(uint) ) {
				return (uint)obj;
			} else if (obj.GetType() == typeof(string)) {
				uint i = 0;
				bool val = uint.TryParse(obj.ToString(), out i);
				if (val) {
					return i;
				} 
			}
		}
		return (uint)ReadInt(obj);
	}
	

	// read a double		
	public static double ReadDouble( object obj ) {
		if (obj != null) {
			if (obj.GetType() == typeof(long) ) {
				long l = (long)obj;
				return (double)l;
			} else if (obj.GetType() == typeof(int) ) {
				int i = (int)obj;
				return (double)i;
			} else if (obj.GetType() == typeof(float)) {
				return (float)obj;
			} else if (obj.GetType() == typeof(double)) {
				return (double)obj;
			} else if (obj.GetType() == typeof(string)) {
				double d = 0.0;
				bool val = double.TryParse(obj.ToString(), out d);
				if (val) {
					return d;
				}  
			}
		}
		return 0.0f;
	}
	
	//read a float
	public static float ReadFloat( object obj ) {
		double d = ReadDouble( obj );
		return System.Convert.ToSingle(d);
	}
	

	/// <summary>
	/// Re-indents compact JSON by four spaces per level; characters inside strings are left
	/// untouched.
	/// </summary>
	public static string FormatJson(string str) {
		// indentation level
		int indentLevel = 0;
		
		// are we in a quote string right now?
		bool quote = false;
		
		StringBuilder sb = new StringBuilder();
		
		// iterate through all the characters in the string
		for (int i = 0; i < str.Length; i++) 
		{
			char c = str[i];
			switch (c) {
			case '[':
			case '{': {
				// starting a new block, increase the indent level
				sb.Append(c);
				if (!quote) 
				{
					sb.AppendLine();
					System.Linq.Enumerable.Range(0, ++indentLevel).ForEach(item => sb.Append(INDENT_STRING));
				}
				break;
			}
			case ']':
			case '}': {
				// ending a new block; decrese the indent level
				if (!quote) 
				{
					sb.AppendLine();
					System.Linq.Enumerable.Range(0, --indentLevel).ForEach(item => sb.Append(INDENT_STRING));
				}
				sb.Append(c);
				break;
			}
			case '"': {
				sb.Append(c);
				bool escaped = false;
				int index = i;
				// A quote counts as escaped only after an odd number of backslashes, e.g. \\"
				// still closes the string.
				while (index > 0 && str[--index] == '\\')
					escaped = !escaped;
				if (!escaped) 
					quote = !quote;
				break;
			}
			case ',': {
				// comma ends the current line
				sb.Append(c);
				if (!quote) 
				{
					sb.AppendLine();
					System.Linq.Enumerable.Range(0, indentLevel).ForEach(item => sb.Append(INDENT_STRING));
				}
				break;
			}
			case ':': {
				// colon has a space after (purely for aesthetics)
				sb.Append(c);
				
				if (!quote)
					sb.Append(" ");
				break;
			}
			default: {
				// pass everything else through
				sb.Append(c);
				break;
			}
			}
		}
		
		return sb.ToString();
	}
	
	
}

static class MiniJsonExtensions
{
	/// <summary>
	/// Local ForEach so the indent loops can run over Enumerable.Range.
	/// </summary>
	public static void ForEach<T>(this System.Collections.Generic.IEnumerable<T> ie, System.Action<T> action)
	{
		foreach (var i in ie)
		{
			action(i);
		}
	}
}
