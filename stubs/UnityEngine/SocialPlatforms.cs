// Stand-in for the Unity engine's social platform interfaces, as far as the sign-in service uses them.
using System;

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		void Authenticate(Action<bool> callback);
	}
}
