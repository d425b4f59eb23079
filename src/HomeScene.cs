using UnityEngine;

public class HomeScene : MonoBehaviour
{
	public static HomeScene home;
	public Configurations.State state;
}
