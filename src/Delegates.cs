/*
 * Two parameterless void delegate types usable as callbacks.
 */
using UnityEngine;

public delegate void fallBackFunction();
public delegate void ptrFct();
