/*
 * Registers itself as the second player before running the shared Player initialization.
 */
using UnityEngine;

public class PlayerCoop : Player 
{
	protected override void Awake ()
	{
		secondPlayer = this;
		Init ();
	}
}
