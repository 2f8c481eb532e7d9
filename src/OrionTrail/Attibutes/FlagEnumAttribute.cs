using UnityEngine;
using System;

namespace LanleVan.OrionTrail.Attibutes{
	public class FlagEnumAttribute : PropertyAttribute {
		public System.Type type;
		public FlagEnumAttribute(Type t) {
			type = t;
		}
	}
}
