using UnityEngine;

public class ArrowController : MonoBehaviour
{
	public static float anglee;
	public static Vector3 punchPosition;
}
