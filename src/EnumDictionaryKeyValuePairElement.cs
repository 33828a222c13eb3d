/*
 * Contract for elements that are set up from one key/value pair.
 */
using UnityEngine;
using System.Collections.Generic;

public interface EnumDictionaryKeyValuePairElement <EnumType, ValueType>{
	void Initialize (KeyValuePair <EnumType, ValueType> v);
}
