/*
 * Declares an assembly-internal delegate type taking nothing and returning a string.
 */
using UnityEngine;

using ObveZa.Basic;

namespace ObveZa.MonoBehaviour.Profiler
{
	internal delegate string DrawScreen();
}
