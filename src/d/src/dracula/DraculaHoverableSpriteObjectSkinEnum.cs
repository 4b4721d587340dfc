//#auto generated file
using System;
using ni;
using ni.exceptions;
using UnityEngine;

public static class DraculaHoverableSpriteObjectSkinEnum {
	public const string NAME = "HoverableSpriteObjectSkinEnum";//#auto
	public static Enum fromString(string value){
		throw new IllegalArgumentException("wrong enum value: " + value);
	}
		public enum Enum{//#auto
		}		public static void registerInCore(){//#auto
		}//#auto
}//#auto
