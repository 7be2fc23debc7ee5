/*
 * Declares a two-value language enum and a struct holding four unsigned integers.
 */
using UnityEngine;

public enum Language
{
	English,
	Danish,
}

struct ABCDStruct
{

    public uint A;
    public uint B;
    public uint C;
    public uint D;
}
