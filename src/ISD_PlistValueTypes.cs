/*
 * Value types a plist entry can hold, String 0 to Dictionary 5.
 */
using System;
using System.Collections.Generic;

public enum ISD_PlistValueTypes {

	String,
	Integer,
	Float,
	Boolean, 
	Array, 
	Dictionary

}
