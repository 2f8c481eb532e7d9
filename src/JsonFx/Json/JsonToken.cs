using System;

namespace JsonFx.Json
{
	/// <summary>
	/// Encapsulates the types of tokens in the JSON grammar
	/// </summary>
	internal enum JsonToken
	{
		/// <summary>
		/// End of stream.
		/// </summary>
		End,

		/// <summary>
		/// Unknown token.
		/// </summary>
		Undefined,

		/// <summary>
		/// Explicit null token.
		/// </summary>
		Null,

		/// <summary>
		/// False (bool) token.
		/// </summary>
		False,

		/// <summary>
		/// True (bool) token.
		/// </summary>
		True,

		/// <summary>
		/// NaN token (number).
		/// </summary>
		NaN,

		/// <summary>
		/// Positive Infinity token.
		/// </summary>
		PositiveInfinity,

		/// <summary>
		/// Negative Infinity token.
		/// </summary>
		NegativeInfinity,

		/// <summary>
		/// Number token.
		/// </summary>
		Number,

		/// <summary>
		/// String token.
		/// </summary>
		String,

		/// <summary>
		/// Array Start ([) token.
		/// </summary>
		ArrayStart,

		/// <summary>
		/// Array End (]) token.
		/// </summary>
		ArrayEnd,

		/// <summary>
		/// Object Start ({) token.
		/// </summary>
		ObjectStart,

		/// <summary>
		/// Object End (}) token.
		/// </summary>
		ObjectEnd,

		/// <summary>
		/// Name Delimiter (:) token.
		/// </summary>
		NameDelim,

		/// <summary>
		/// Value Delimiter (,) token.
		/// </summary>
		ValueDelim,

		/// <summary>
		/// Unquoted Name token.
		/// </summary>
		UnquotedName
	}
}
