/*
 * Declares a parameterless void callback type.
 */
using UnityEngine;

public delegate void NormallCallback();
