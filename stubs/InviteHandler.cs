// Plain stand-in for the GameSlyce invite plug-in (GameSlyce.InviteHandler): the invite is printed.
using UnityEngine;

namespace GameSlyce
{
	public class InviteHandler
	{
		public static InviteHandler instance = new InviteHandler();
		public void StartInviting() => Player.Print("[GameSlyce] invite friends");
	}
}
