/*
 * Byte-sized tags for value kinds. Primitives and strings use 0 to 15, the collection markers use
 * 128 to 130, and Object and Terminator take the top byte values 254 and 255.
 */
using System.Collections.Generic;

namespace ES3Internal
{
	#region ES3SpecialByte

	internal enum ES3SpecialByte : byte
	{
		Null = 0,
		Bool = 1,
		Byte = 2,
		Sbyte = 3,
		Char = 4,
		Decimal = 5,
		Double = 6,
		Float = 7,
		Int = 8,
		Uint = 9,
		Long = 10,
		Ulong = 11,
		Short = 12,
		Ushort = 13,
		String = 14,
		ByteArray = 15,
		Collection = 128,
		Dictionary = 129,
		CollectionItem = 130,
		Object = 254,
		Terminator = 255
	}

	#endregion
}
