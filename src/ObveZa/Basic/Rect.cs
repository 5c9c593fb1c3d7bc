/*
 * One shared static zero Rect; the full qualification avoids this class's own name.
 */
using UnityEngine;

namespace ObveZa.Basic
{
	public static class Rect{
		public static UnityEngine.Rect temporary = new UnityEngine.Rect( 0, 0, 0, 0 );
	}
}
