using System.Diagnostics.CodeAnalysis;

namespace JsonFx.Json
{
	/// <summary>
	/// Represents the spec delegate for debugging information (can be anonymous).
	/// </summary>
	public delegate void DebugInfoDelegate(string msg);
}
