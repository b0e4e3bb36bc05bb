// Stand-in for the Google Play Games plug-in's saved-state client types and its argument check.
using System;

namespace GooglePlayGames.BasicApi
{
	public interface OnStateLoadedListener { }

	public interface AppStateClient
	{
		void LoadState(int slot, OnStateLoadedListener listener);
		void UpdateState(int slot, byte[] data, OnStateLoadedListener listener);
	}
}

namespace GooglePlayGames.OurUtils
{
	public static class Misc
	{
		public static T CheckNotNull<T>(T value)
		{
			if (value == null) throw new ArgumentNullException();
			return value;
		}
	}
}
