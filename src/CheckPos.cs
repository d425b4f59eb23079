/*
 * Holds a position plus a flag and angle, both defaulting off.
 */
using UnityEngine;

public struct CheckPos
{
	public bool check;
	public float angle;
	public Vector3 position;

	public CheckPos(Vector3 pos,bool checkPos =false,float ang = 0)
	{
		check = checkPos;
		angle = ang;
		position = pos;
	}
}
